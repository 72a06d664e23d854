using System;
using System.Collections.Generic;
using FenleLio.Framework;
using FenleLio.Geometry;
using FenleLio.Math;
using System.Linq;

namespace FenleLio.Geometry.Topology
{
    /// <summary>
    /// A zero-dimensional geometry location such that any vertex uses that reference it are expected to acknowledge its existence as part of their geometry.
    /// </summary>
    public class Vertex : TopologyBase, IVertex
    {
        /// <summary>
        /// The point occupied by this vertex.
        /// </summary>
        protected Point3DVal _point;

        /// <summary>
        /// The list of vertex uses for this vertex.
        /// </summary>
        protected List<IVertexUse> _vertexUses;

        /// <summary>
        /// Initializes a new instance of the <see cref="Vertex"/> class.
        /// </summary>
        public Vertex()
        {
            _brep = null;
            // A default point is set so Point is never unset before deserialization fills it.
            _point = new Point3DVal();
            _vertexUses = new List<IVertexUse>();
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="Vertex"/> class.
        /// </summary>
        public Vertex(IBrep brep, Point3DVal point)
        {
            _brep = brep;
            _point = point;
            _vertexUses = new List<IVertexUse>();
        }

        /// <summary>
        /// Gets the index of this vertex within its owning brep.
        /// </summary>
        public int Index
        {
            get
            {
                if (_brep != null)
                {
                    // Index is -1 when unowned or not listed by the brep.
                    return _brep.Vertices.ToList().IndexOf(this);
                }
                else
                {
                    return -1;
                }
            }
        }

        /// <summary>
        /// Gets the vertex uses.
        /// </summary>
        /// <value>The vertex uses.</value>
        public IList<IVertexUse> VertexUses
        {
            get
            {
                return _vertexUses;
            }
        }

        /// <summary>
        /// Gets or sets the point this Vertex interpolates.
        /// </summary>
        public Point3DVal Point
        {
            get
            {
                return _point;
            }
            // Unlike the link setters, the point is freely replaceable and raises the persistable
            // change event.
            set
            {
                _point = value;
                RaiseNotifyPersistablePropertyChanged("Point");
            }
        }

        /// <summary>
        /// Gets or sets the brep.
        /// </summary>
        /// <value>The brep.</value>
        public IBrep Brep
        {
            get
            {
                return _brep;
            }
            set
            {
                if (_brep != null)
                {
                    throw new InvalidOperationException("Cannot change the owning brep of this vertex.");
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
            foreach (IVertexUse theVertexUse in _vertexUses)
            {
                // Calls the write-once Brep setter on each use; a use that already has a brep
                // throws here.
                theVertexUse.Brep = _brep;
            }
        }

        /// <summary>
        /// Serialize Simple members write.
        /// </summary>
        public override void SerializeSimpleTypeMembers(IFenleLioSimpleTypeWriter writer)
        {
            base.SerializeSimpleTypeMembers(writer);
            writer.WriteValue("Point", _point);
        }

        /// <summary>
        /// Serializes the compound members writer.
        /// </summary>
        public override void SerializeCompoundTypeMembers(IFenleLioCompoundTypeWriter writer)
        {
            base.SerializeCompoundTypeMembers(writer);
            // Vertex uses are saved in full under their vertex.
            writer.WriteGenericCollection<IVertexUse>("VertexUses", "VertexUse", _vertexUses);
        }

        /// <summary>
        /// Deserializes the non-reference members.
        /// </summary>
        public override void DeserializeSimpleTypeMembers(IFenleLioSimpleTypeReader reader)
        {
            base.DeserializeSimpleTypeMembers(reader);
            Point3DVal point;
            if (reader.ReadValue("Point", out point))
            {
                _point = point;
            }
        }

        /// <summary>
        /// Deserializes the reference members.
        /// </summary>
        public override void DeserializeCompoundTypeMembers(IFenleLioCompoundTypeReader reader)
        {
            base.DeserializeCompoundTypeMembers(reader);
            List<IVertexUse> theVertexUses = new List<IVertexUse>();
            if (reader.ReadGenericCollection<IVertexUse>("VertexUses", "VertexUse", theVertexUses))
            {
                _vertexUses.Clear();
                _vertexUses.AddRange(theVertexUses);
                // Each loaded use is linked back to this vertex here; any use that already has a
                // vertex or brep makes these setters throw.
                foreach (IVertexUse theVertexUse in this._vertexUses)
                {
                    theVertexUse.Vertex = this;
                    // The brep may still be null at this point; ResolveReferences sets it again
                    // later.
                    theVertexUse.Brep = this._brep;
                }
            }
        }

    }
}
