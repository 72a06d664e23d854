using System;
using System.Collections.Generic;
using System.Linq;
using System.Diagnostics.CodeAnalysis;
using FenleLio.Framework;
using FenleLio.Math;

namespace FenleLio.Geometry.Topology
{
    /// <summary>
    /// A set of edge and/or face connected oriented faces whose open side has a bounded curvature.
    /// <para>
    /// A shell describes the surface of some region of space.  This element may be used if the region assocaited with the shell (the volume implicitly defined by the near side of the shell) is unambiguous, or using enclosing shells.  An unbounded region may have unbounded shells, though often in this case the shell specifies a symmetry/translation elemnt implying a replicated surface area which maychange the meaning of the shell.
    /// </para>
    /// </summary>
    /// <remarks>
    /// Each face use in a shell is adjacent to zero, one, or two edge uses and shares each edge use or no edge uses with an adjacent face use.
    /// The normal of each face in the shell orients the shell and must point towards the region containing the shell.
    /// </remarks>
    [NoAutoRoundTripTest]
    public class Shell : TopologyBase, IShell
    {

        /// <summary>
        /// The region associated with this shell.
        /// </summary>
        protected IRegion _region;

        /// <summary>
        /// The list of face uses that are approximately the shell.
        /// <para>
        /// Faces that share an edge or vertex should approximately share that edge or vertex.
        /// </para>
        /// </summary>
        protected List<IFaceUse> _faceUses;

        /// <summary>
        /// Intermediate indices list used for serializingthe list of Faces used to create the list of Face uses.
        /// </summary>
        protected List<PersistableTuple<int, int>> _faceUseIndices;

        /// <summary>
        /// Initializes a new instance of the <see cref="Shell"/> class.
        /// </summary>
        public Shell()
        {
            _brep = null;
            _region = null;
            // Lists start empty so resolution and serialization can loop without null checks.
            _faceUses = new List<IFaceUse>();
            _faceUseIndices = new List<PersistableTuple<int, int>>();
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="Shell"/> class.
        /// </summary>
        public Shell(IBrep brep, IRegion region)
        {
            _brep = brep;
            _region = region;
            // The face uses list is filled by ResolveReferences from saved index pairs, not by
            // deserialization.
            _faceUses = new List<IFaceUse>(); ;
            _faceUseIndices = new List<PersistableTuple<int, int>>();
        }

        /// <summary>
        /// Gets the index of this shell within its owning brep.
        /// </summary>
        public int Index
        {
            get
            {
                if (_brep != null)
                {
                    // Index is -1 when unowned or not listed by the brep.
                    return _brep.Shells.ToList().IndexOf(this);
                }
                else
                {
                    return -1;
                }
            }
        }

        /// <summary>
        /// Gets the face uses.
        /// </summary>
        /// <value>The surface uses.</value>
        public IList<IFaceUse> FaceUses
        {
            get
            {
                return _faceUses;
            }
        }

        /// <summary>
        /// Gets or sets the region.
        /// </summary>
        /// <value>The region.</value>
        public IRegion Region
        {
            get
            {
                return _region;
            }
            set
            {
                // Write-once; a shell cannot move between regions.
                if (_region != null)
                {
                    throw new InvalidOperationException("Cannot change the owning region of a shell.");
                }
                _region = value;
                RaiseNotifyPropertyChanged("Region");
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
                    throw new InvalidOperationException("Cannot change the owning brep of this shell.");
                }

                _brep = value;
                RaiseNotifyPropertyChanged("Brep");
            }
        }

        /// <summary>
        /// Resolves inter-element references when the parent element has just finished loading its hierarchy.
        /// <para>
        /// Loads faceuses that were persisted by index from a parent brep.
        /// </para>
        /// </summary>
        public void ResolveReferences()
        {
            if (_brep != null && _brep.Faces != null)
            {
                foreach (PersistableTuple<int, int> indexPair in this._faceUseIndices)
                {
                    // Item1 indexes the brep's faces and Item2 that face's uses; out-of-range
                    // pairs are dropped silently.
                    if (indexPair.Item1 > -1 && indexPair.Item1 < _brep.Faces.Count())
                    {
                        IFace theFace = _brep.Faces.ElementAt(indexPair.Item1);
                        if (theFace != null)
                        {
                            if (indexPair.Item2 > -1 && indexPair.Item2 < theFace.FaceUses.Count)
                            {
                                // Skips a face use already present so duplicate pairs or repeat
                                // calls add nothing.
                                if (!this._faceUses.Contains(theFace.FaceUses[indexPair.Item2]))
                                {
                                    this._faceUses.Add(theFace.FaceUses[indexPair.Item2]);
                                }
                            }
                        }
                    }
                }
            }
            foreach (IFaceUse theFaceUse in _faceUses)
            {
                // Assigned unconditionally, so the face use's Shell setter is called on every
                // resolve, even if a shell is already set.
                theFaceUse.Shell = this;
                // The shell link is set before the face use resolves its own children, so they can
                // already reach this shell.
                theFaceUse.ResolveReferences();
            }
            _faceUseIndices.Clear();
        }

        /// <summary>
        /// Serialize Simple members write.
        /// </summary>
        public override void SerializeSimpleTypeMembers(IFenleLioSimpleTypeWriter writer)
        {
            base.SerializeSimpleTypeMembers(writer);
        }

        /// <summary>
        /// Serializes the compound members writer.
        /// </summary>
        public override void SerializeCompoundTypeMembers(IFenleLioCompoundTypeWriter writer)
        {
            base.SerializeCompoundTypeMembers(writer);
            _faceUseIndices.Clear();
            foreach (IFaceUse theFaceUse in _faceUses)
            {
                // Face uses whose face is outside this brep are not saved and vanish on reload.
                if (_brep != null && _brep.Faces.Contains(theFaceUse.Face))
                {
                    int index = _brep.Faces.ToList().IndexOf(theFaceUse.Face);
                    // Example: the third use of the fifth brep face is saved as (4, 2).
                    int useIndex = theFaceUse.Face.FaceUses.ToList().IndexOf(theFaceUse);
                    _faceUseIndices.Add(new PersistableTuple<int, int>(index, useIndex));
                }
            }
            writer.WriteGenericCollection<PersistableTuple<int, int>>("FaceUseIndices", "FaceUse", _faceUseIndices);
            _faceUseIndices.Clear();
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
            List<PersistableTuple<int, int>> indices = new List<PersistableTuple<int, int>>();
            if (reader.ReadGenericCollection<PersistableTuple<int, int>>("FaceUseIndices", "FaceUse", indices))
            {
                _faceUseIndices.Clear();
                _faceUseIndices.AddRange(indices);
            }
        }
    }

}
