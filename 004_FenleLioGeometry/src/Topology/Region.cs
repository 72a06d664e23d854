using System;
using System.Collections.Generic;
using System.Linq;
using FenleLio.Framework;
using FenleLio.Math;

namespace FenleLio.Geometry.Topology
{
    /// <summary>
    /// A volume to the left of its defining shells.
    /// <para>
    /// If you imagine the shells as being made of cardboard, then the regions are the volumes associated with those topological surfaces immersed or floating in a medium that is continuous across those boundaries.  The region typically requires shells having normals facing outwards to be recognized as such.
    /// </para>
    /// </summary>
    /// <remarks>
    /// <para>
    /// Each solid or closed region in a B-rep is bounded by one or more faces-sets called shells. A solid region has an outer shell (which does not mean “on the outside”) that encompasses all of the region’s boundary and may have one or more inner shells.
    /// A void shell represents the boundary of a topological hole in a solid region. A void shell must be contained in an outer shell, or in the face of another void shell containing it. Each void shell typically corresponds to a physical void or hole, although the void shell might also represent an unused region, such as an internal relief.
    /// </para>
    /// <para>
    /// Each shell in a B-rep is an edge and/or face connected shell of co-oriented edges and faces that share two and only two edge uses. Each region in a B-rep is composed of one or more disjoint shells.
    /// </para>
    /// </remarks>
    public class Region : TopologyBase, IRegion
    {

        /// <summary>
        /// The set of shells that contains this region.
        /// </summary>
        protected List<IShell> _shells;

        /// <summary>
        /// Identifies this region as the infinite region, which is an assumption that the region's content is open and/or unbounded.
        /// </summary>
        protected bool _isInfinite;

        /// <summary>
        /// Initializes a new instance of the <see cref="Region"/> class.
        /// </summary>
        public Region()
        {
            _brep = null;
            // Shells start as an empty list so mesh and extent walks never meet null.
            _shells = new List<IShell>();
            _isInfinite = false;
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="Region"/> class.
        /// </summary>
        public Region(IBrep brep)
        {
            _brep = brep;
            _shells = new List<IShell>();
            _isInfinite = false;
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="Region"/> class.
        /// </summary>
        public Region(IBrep brep, bool isInfinite)
        {
            _brep = brep;
            _shells = new List<IShell>();
            _isInfinite = isInfinite;
        }


        /// <summary>
        /// Gets the index of this region within its owning brep.
        /// </summary>
        public int Index
        {
            get
            {
                if (_brep != null)
                {
                    // Index is -1 when unowned or when the brep does not list this region.
                    return _brep.Regions.ToList().IndexOf(this);
                }
                else
                {
                    return -1;
                }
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
                // Write-once; PostDeserialize of parents relies on assigning only when still null.
                if (_brep != null)
                {
                    throw new InvalidOperationException("Cannot change the owning brep of a region.");
                }

                _brep = value;
                RaiseNotifyPropertyChanged("Brep");
            }
        }

        /// <summary>
        /// Gets the shells.
        /// </summary>
        /// <value>The shells.</value>
        public IList<IShell> Shells 
        { 
            get 
            {   
                return _shells;
            } 
        }

        /// <summary>
        /// Gets a value indicating whether this instance is the infinite region, associated with ambient or pervading surroundings, which are assumed to exist.
        /// </summary>
        public bool IsInfiniteRegion
        {
            get
            {
                return _isInfinite;
            }
        }

        /// <summary>
        /// Resolves inter-element references when the parent element has just finished loading its hierarchy.
        /// </summary>
        public void ResolveReferences()
        {
            foreach (IShell shell in _shells)
            {
                shell.ResolveReferences();
            }
        }

        /// <summary>
        /// Wrapper for delegated mesh creation call.
        /// </summary>
        /// <returns>Returns null if object has no mesh or fails to produce a mesh.</returns>
        public virtual IMesh CreateMesh()
        {
            Mesh result = null;
            foreach (IShell theShell in this.Shells)
            {
                foreach (IFaceUse theFaceUse in theShell.FaceUses)
                {
                    // Any face with no mesh or an empty mesh makes the whole region return null,
                    // not a partial mesh.
                    IMesh faceMesh = theFaceUse.Face.CreateMesh();
                    if (faceMesh == null || faceMesh.FaceListCount == 0)
                    {
                        return null;
                    }
                    // The mesh is only created once a face yields geometry, so a region with no
                    // shells or no face uses returns null.
                    if (result == null)
                    {
                        result = new Mesh();
                    }
                    result.Append(faceMesh);
                }
            }
            return result;
        }

        /// <summary>
        /// Gets the extents.
        /// </summary>
        /// <value>The extents.</value>
        public virtual Extent3d Extents
        {
            get 
            {
                // Starts from a default extent; with no edge uses the result is that default.
                Extent3d result = new Extent3d();
                foreach (IShell theShell in this.Shells)
                {
                    foreach (IFaceUse theFaceUse in theShell.FaceUses)
                    {
                        foreach (ILoopUse theLoopUse in theFaceUse.LoopUses)
                        {
                            foreach (IEdgeUse theEdgeUse in theLoopUse.EdgeUses)
                            {
                                // Every edge use's edge and curve must be non-null here, or this
                                // throws.
                                result.IncludeExtent(theEdgeUse.Edge.Curve.Extents);
                            }
                        }
                    } 
                }
                return result;
            }
        }

        /// <summary>
        /// Serializes the simple members.
        /// </summary>
        /// <param name="writer">The writer.</param>
        public override void SerializeSimpleTypeMembers(IFenleLioSimpleTypeWriter writer)
        {
            base.SerializeSimpleTypeMembers(writer);
            writer.WriteValue("isInfinite", _isInfinite);
        }

        /// <summary>
        /// Serializes the compound members.
        /// </summary>
        public override void SerializeCompoundTypeMembers(IFenleLioCompoundTypeWriter writer)
        {
            base.SerializeCompoundTypeMembers(writer);
            // Shells are written in full here, unlike loop and face uses, which are written as
            // indices.
            writer.WriteGenericCollection<IShell>("Shells", "Shell", _shells);
        }

        /// <summary>
        /// Deserializes the simple members.
        /// </summary>
        /// <param name="reader">The reader.</param>
        public override void DeserializeSimpleTypeMembers(IFenleLioSimpleTypeReader reader)
        {
            base.DeserializeSimpleTypeMembers(reader);
            bool value;
            if (reader.ReadValue("isInfinite", out value))
            {
                _isInfinite = value;
            }
        }

        /// <summary>
        /// Deserializes the compound members.
        /// </summary>
        /// <param name="reader">The reader.</param>
        public override void DeserializeCompoundTypeMembers(IFenleLioCompoundTypeReader reader)
        {
            base.DeserializeCompoundTypeMembers(reader);
            List<IShell> theShells = new List<IShell>();
            // Existing shells are kept when the collection is absent from the stream.
            if (reader.ReadGenericCollection<IShell>("Shells", "Shell", theShells))
            {
                _shells.Clear();
                _shells.AddRange(theShells);
            }
        }

        /// <summary>
        /// Called when [deserialize].
        /// </summary>
        public override void PostDeserialize()
        {
            base.PostDeserialize();
            foreach (IShell theShell in _shells)
            {
                // Back links are filled only where unset, since the Region and Brep setters throw
                // once a value exists.
                if (theShell.Region == null)
                {
                    theShell.Region = this;
                }
                if (theShell.Brep == null)
                {
                    theShell.Brep = _brep;
                }
            }
        }
    }
}
