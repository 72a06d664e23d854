using System;
using FenleLio.Framework;
using FenleLio.Geometry.Topology;

namespace FenleLio.Geometry.Topology
{
    /// <summary>
    /// An ordered, named back relationship between an edge use and a vertex.  The relation is intended to label where the vertex lies in relation to the edge.
    /// </summary>
    public class VertexUse : TopologyBase, IVertexUse
    {
        /// <summary>
        /// The vertex that is being related to the edge use.
        /// </summary>
        [NoAutoInitialize]
        protected IVertex _vertex;

        /// <summary>
        /// The edge use it this vertex use is located in/assosiated with.
        /// </summary>
        /// <value>The edge use.</value>
        [NoAutoInitialize]
        protected IEdgeUse _edgeUse;

        /// <summary>
        /// Initializes a new instance of the <see cref="VertexUse"/> class.
        /// </summary>
        public VertexUse()
        {
            // Links start null so each write-once setter can be assigned once after loading.
            _brep = null;
            _edgeUse = null;
            _vertex = null;
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="VertexUse"/> class.
        /// </summary>
        public VertexUse(IBrep brep, IEdgeUse edgeUse, IVertex vertex)
        {
            _brep = brep;
            _edgeUse = edgeUse;
            _vertex = vertex;
        }

        /// <summary>
        /// Gets the index of this vertex use within the vertex uses of its vertex.
        /// <para>
        /// The list of vertex uses itself is ordered - they are mutually exclusive and unique in their parent's data.
        /// </para>
        /// </summary>
        public int Index
        {
            get
            {
                if (_vertex != null)
                {
                    // -1 when the vertex does not list this use, same as having no vertex.
                    return _vertex.VertexUses.IndexOf(this);
                }
                else
                {
                    return -1;
                }
            }
        }

        /// <summary>
        /// Gets or sets the vertex.
        /// </summary>
        /// <value>The vertex.</value>
        public IVertex Vertex
        {
            get
            {
                return _vertex;
            }
            set
            {
                // Write-once; Vertex deserialization relies on this being unset when it links the
                // use.
                if (_vertex != null)
                {
                    throw new InvalidOperationException("Cannot change vertex associated with vertex use.");
                }
                _vertex = value;
                RaiseNotifyPropertyChanged("Vertex");
            }
        }

        /// <summary>
        /// Gets or sets the edgeUse.
        /// </summary>
        /// <value>The edgeUse.</value>
        public IEdgeUse EdgeUse
        {
            get
            {
                return _edgeUse;
            }
            set
            {
                // Write-once; an edge use can be set only while none is held.
                if (_edgeUse != null)
                {
                    throw new InvalidOperationException("Cannot change edge use of vertex use.");
                }
                _edgeUse = value;
                RaiseNotifyPropertyChanged("EdgeUse");
            }
        }

        /// <summary>
        /// Gets the logical <see cref="IShell"/> that this vertex belongs to according to its edge use..
        /// </summary>
        /// <returns>Null if this vertex use is not associated with a face.</returns>
        public IShell Shell
        {
            get
            {
                IShell result = null;
                // Without an edge use there is no shell, so the result is null.
                if (_edgeUse != null)
                {
                    result = _edgeUse.Shell;
                }
                return result;
            }
        }

        /// <summary>
        /// Gets or sets the <see cref="IBrep"/> hosting this Topology element..
        /// </summary>
        public IBrep Brep
        {
            get
            {
                return _brep;
            }
            set
            {
                // Write-once; Vertex.ResolveReferences assigns this and would throw on a second
                // call with a brep already set.
                if (_brep != null)
                {
                    throw new InvalidOperationException("Cannot change the owning brep of this vertex use.");
                }
                _brep = value;
                RaiseNotifyPropertyChanged("Brep");
            }
        }

        /// <summary>
        /// Resolves inter-element references when the parent element has just finished loading its hierarchy.
        /// </summary>
        public void ResolveReferences()
        {
        }

        /// <summary>
        /// Serialize Simple members write.
        /// </summary>
        public override void SerializeSimpleTypeMembers(IFenleLioSimpleTypeWriter writer)
        {
            // Only base members are saved; the vertex and edge use links are rebuilt by their
            // owners, not persisted here.
            base.SerializeSimpleTypeMembers(writer);
        }

        /// <summary>
        /// Serializes the compound members writer.
        /// </summary>
        public override void SerializeCompoundTypeMembers(IFenleLioCompoundTypeWriter writer)
        {
            base.SerializeCompoundTypeMembers(writer);
        }

        /// <summary>
        /// Deserializes the non-reference members.
        /// </summary>
        public override void DeserializeSimpleTypeMembers(IFenleLioSimpleTypeReader reader)
        {
            base.DeserializeSimpleTypeMembers(reader);
        }

        /// <summary>
        /// Deserializes the reference members.
        /// </summary>
        public override void DeserializeCompoundTypeMembers(IFenleLioCompoundTypeReader reader)
        {
            base.DeserializeCompoundTypeMembers(reader);
        }
    }
}
