using System;
using System.Collections.Generic;
using System.Linq;
using FenleLio.Framework;
using FenleLio.Math;
using System.Diagnostics.CodeAnalysis;

namespace FenleLio.Geometry.Topology
{
    /// <summary>
    /// Each loop use associates a face use with a loop and describes whether the loop points in the same direction, or opposite to, the normal to the face geometry.  An ordered set of loop edges identifies it in a topological context.
    /// </summary>
    [NoAutoRoundTripTest]
    public class LoopUse : TopologyBase, ILoopUse
    {
        /// <summary>
        /// The ordered list of edge uses associated with this loopuse.
        /// </summary>
        protected List<IEdgeUse> _edgeUses;

        /// <summary>
        /// The (replaceable) loop being held in this topological context.
        /// </summary>
        protected ILoop _loop;

        /// <summary>
        /// The face use that owns this loop use.
        /// </summary>
        protected IFaceUse _faceUse;

        /// <summary>
        ///  A flag indicating whether the parent face's normal has been reversed in this relationship.
        /// </summary>
        protected bool _reverseNormal;

        /// <summary>
        /// Intermediate indices list used for serializingthe list of EdgeUses.
        /// </summary>
        protected List<PersistableTuple<int, int>> _edgeUseIndices;


        /// <summary>
        /// Initializes a new instance of the <see cref="LoopUse"/> class.
        /// </summary>
        public LoopUse()
        {
            // Every link starts null so the write-once setters for Brep, FaceUse and Loop can each
            // be assigned exactly once after deserialization creates this object empty.
            _brep = null;
            _faceUse = null;
            _loop = null;
            _reverseNormal = false;
            // Both lists start empty rather than null; ResolveReferences and serialization iterate
            // them without null checks.
            _edgeUses = new List<IEdgeUse>();
            _edgeUseIndices = new List<PersistableTuple<int, int>>();
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="LoopUse"/> class.
        /// </summary>
        public LoopUse(IBrep brep, IFaceUse faceUse, ILoop loop, bool rev)
        {
            _brep = brep;
            _faceUse = faceUse;
            _edgeUses = new List<IEdgeUse>();
            _loop = loop;
            _reverseNormal = rev;
            _edgeUseIndices = new List<PersistableTuple<int, int>>();
        }

        /// <summary>
        /// Gets the index of this loop use within the loop uses of its <see cref="ILoop"/>.
        /// </summary>
        public int Index
        {
            get
            {
                if (_loop != null)
                {
                    // Returns -1 when the loop does not hold this use, matching the result when no
                    // loop is set.
                    return _loop.LoopUses.IndexOf((ILoopUse)this);
                }
                else
                {
                    return -1;
                }
            }
        }

        /// <summary>
        /// Gets the edge uses.
        /// </summary>
        /// <value>The edge uses.</value>
        public IList<IEdgeUse> EdgeUses
        {
            get
            {
                return _edgeUses;
            }
        }

        /// <summary>
        /// Gets or sets the loop.
        /// </summary>
        /// <value>The loop.</value>
        public ILoop Loop
        {
            get
            {
                return _loop;
            }
            set
            {
                // Write-once: a second assignment throws even if it would pass the same loop, so
                // relinking a loop use needs a new instance.
                if (_loop != null)
                {
                    throw new InvalidOperationException("Cannot change the loop associated with a loop use.");
                }
                _loop = value;
                RaiseNotifyPropertyChanged("Loop");
            }
        }

        /// <summary>
        /// Gets or sets the face use.
        /// </summary>
        /// <value>The face use.</value>
        public IFaceUse FaceUse
        {
            get
            {
                return _faceUse;
            }
            set
            {
                // Write-once like Loop; assigning null while still unset is allowed and leaves the
                // use free to be assigned later.
                if (_faceUse != null)
                {
                    throw new InvalidOperationException("Cannot change face use of loop use.");
                }
                _faceUse = value;
                RaiseNotifyPropertyChanged("FaceUse");
            }
        }


        /// <summary>
        /// Gets a value indicating whether [normal is reversed].
        /// </summary>
        /// <value><c>true</c> if [normal is reversed]; otherwise, <c>false</c>.</value>
        public bool NormalIsReversed
        {
            get
            {
                return _reverseNormal;
            }
        }

        /// <summary>
        /// Gets the <see cref="IShell"/>.
        /// </summary>
        /// <returns>Returns null if this loop use is not assocaited with a face.</returns>
        public IShell Shell
        {
            get
            {
                IShell shell = null;
                // A loop use with no face use has no shell; callers must handle the null.
                if (_faceUse != null)
                {
                    shell = _faceUse.Shell;
                }
                return shell;
            }
        }

        /// <summary>
        /// Gets or sets the <see cref="IBrep"/>.
        /// </summary>
        public IBrep Brep
        {
            get
            {
                return _brep;
            }
            set
            {
                // Write-once; deserialization and parent resolution only fill the brep when it is
                // still null.
                if (_brep != null)
                {
                    throw new InvalidOperationException("Cannot change the owning brep of this loop use.");
                }
                _brep = value;
                RaiseNotifyPropertyChanged("Brep");
            }
        }

        /// <summary>
        /// Resolves inter-element references when the parent element has just finished loading its hierarchy.
        /// <para>
        /// Loads edgeuses that were persisted by index from a parent brep.
        /// </para>
        /// </summary>
        public void ResolveReferences()
        {
            // Index pairs are only turned into edge uses when the brep and its edges are present;
            // otherwise stored indices are dropped at the end without effect.
            if (_brep != null && _brep.Edges != null)
            {
                foreach (PersistableTuple<int, int> indexPair in this._edgeUseIndices)
                {
                    // Item1 indexes the brep's edges and Item2 indexes that edge's uses; pairs out
                    // of either range are skipped silently rather than throwing.
                    if (indexPair.Item1 > -1 && indexPair.Item1 < _brep.Edges.Count())
                    {
                        IEdge theEdge = _brep.Edges.ElementAt(indexPair.Item1);
                        if ( theEdge != null)
                        {
                            if (indexPair.Item2 > -1 && indexPair.Item2 < theEdge.EdgeUses.Count)
                            {
                                // The Contains check keeps a duplicate pair, or a use already
                                // present, from being added twice, so repeated resolution does not
                                // grow the list.
                                if (!this._edgeUses.Contains(theEdge.EdgeUses[indexPair.Item2]))
                                {
                                    this._edgeUses.Add(theEdge.EdgeUses[indexPair.Item2]);
                                }
                            }
                        }
                    }
                }
            }
            // Runs over all edge uses, including ones added before loading, so each is resolved
            // and back-linked to this loop use.
            foreach (IEdgeUse theEdgeUse in _edgeUses)
            {
                theEdgeUse.ResolveReferences();
                // Only an unset back link is filled, because the LoopUse setter may throw once
                // set.
                if (theEdgeUse.LoopUse == null)
                {
                    theEdgeUse.LoopUse = this;
                }
            }
            // Cleared so a later resolve does not re-apply stale indices.
            _edgeUseIndices.Clear();
        }

        /// <summary>
        /// Serialize Simple members write.
        /// </summary>
        public override void SerializeSimpleTypeMembers(IFenleLioSimpleTypeWriter writer)
        {
            base.SerializeSimpleTypeMembers(writer);
            writer.WriteValue("reverseNormal", _reverseNormal);
        }

        /// <summary>
        /// Serializes the compound members writer.
        /// </summary>
        public override void SerializeCompoundTypeMembers(IFenleLioCompoundTypeWriter writer)
        {
            base.SerializeCompoundTypeMembers(writer);
            // The index list is rebuilt here from the live edge uses; its contents from loading
            // are not reused.
            _edgeUseIndices.Clear();
            foreach (IEdgeUse theEdgeUse in _edgeUses)
            {
                // Edge uses whose edge is not in this brep, or with no brep set, are left out of
                // the saved file and are lost on reload.
                if (_brep != null && _brep.Edges.Contains(theEdgeUse.Edge))
                {
                    // Example: an edge at position 2 in the brep whose use is second in its own
                    // list is stored as (2, 1).
                    int index = _brep.Edges.ToList().IndexOf(theEdgeUse.Edge);
                    int useIndex = theEdgeUse.Edge.EdgeUses.IndexOf(theEdgeUse);
                    _edgeUseIndices.Add(new PersistableTuple<int, int>(index, useIndex));
                }
            }
            writer.WriteGenericCollection<PersistableTuple<int, int>>("EdgeUseIndices", "EdgeUse", _edgeUseIndices);
            // Cleared after writing so the transient list holds nothing between saves.
            _edgeUseIndices.Clear();
        }

        /// <summary>
        /// Deserializes the non-reference members.
        /// </summary>
        public override void DeserializeSimpleTypeMembers(IFenleLioSimpleTypeReader reader)
        {
            base.DeserializeSimpleTypeMembers(reader);
            bool reverseNormal;
            if (reader.ReadValue("reverseNormal", out reverseNormal))
            {
                _reverseNormal = reverseNormal;
            }
        }

        /// <summary>
        /// Deserializes the reference members.
        /// </summary>
        public override void DeserializeCompoundTypeMembers(IFenleLioCompoundTypeReader reader)
        {
            base.DeserializeCompoundTypeMembers(reader);
            List<PersistableTuple<int, int>> indices = new List<PersistableTuple<int, int>>();
            // The stored pairs are only kept until ResolveReferences runs, which needs the brep's
            // edges already loaded.
            if (reader.ReadGenericCollection<PersistableTuple<int, int>>("EdgeUseIndices", "EdgeUse", indices))
            {
                _edgeUseIndices.Clear();
                _edgeUseIndices.AddRange(indices);
            }
        }
    }

}
