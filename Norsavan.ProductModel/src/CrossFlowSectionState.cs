/*
 * Holds a state vector of five doubles for a cross-flow section, with named accessors for Reynolds
 * number, heel angle, draft, beam and wetted area in slots 0 through 4. Changes made through the
 * indexer, Update or the IList members raise the persistable-state-changed notice. The vector is
 * saved and restored as one value collection named State. Because the type is a writable IList,
 * callers can add or remove slots, so Count is not fixed at five.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using FenleLio.Framework;

using TPair = System.Tuple<System.Guid, double>;

namespace Norsavan.ProductModel
{
    public class CrossFlowSectionState : PersistableBase, IList<double>
    {
        #region fields

        private List<double> _state;

        /// <summary>
        /// Sets the starting length only. Later Add, Insert, RemoveAt, Clear or a deserialized
        /// vector can change Count.
        /// </summary>
        private const int _NStates = 5;

        #endregion

        #region constructors

        /// <summary>
        /// Starts with five zeros, so the named properties and a five-element Update work at once.
        /// </summary>
        public CrossFlowSectionState()
        {
            _state = new List<double>();
            for (int i = 0; i < _NStates; i++)
            {
                _state.Add(0);
            }
        }

        #endregion

        #region methods

        /// <summary>
        /// Copies a whole vector slot by slot through the indexer. Each slot whose value changes
        /// raises its own notice, and one more notice follows at the end. The lengths must match:
        /// against the default five slots, a three-element vector throws ArgumentException before
        /// anything is copied.
        /// </summary>
        public void Update(IList<double> state)
        {
            if (state == null)
            {
                throw new ArgumentNullException("state cannot be null");
            }
            if (Count != state.Count)
            {
                throw new ArgumentException("state vector must have same length as CrossFlowSectionState");
            }
            for (int i = 0; i < state.Count; i++)
            {
                this[i] = state[i];
            }
            RaiseNotifyPersistableStateChanged();
        }

        #endregion

        #region properties

        /// <summary>
        /// The setter raises a notice only when the value differs, so setting slot 2 to the draft
        /// it already holds does nothing. The index must fall within the current list.
        /// </summary>
        public double this[int i]
        {
            get
            {
                return _state[i];
            }
            set
            {
                if (_state[i] != value)
                {
                    _state[i] = value;
                    RaiseNotifyPersistableStateChanged();
                }
            }
        }

        /// <summary>
        /// The named accessors assume the default layout. If RemoveAt or Clear has shortened the
        /// list, reading a missing slot throws.
        /// </summary>
        public double Reynolds
        {
            get { return this[0]; }
            set { this[0] = value; }
        }

        public double HeelAngle
        {
            get { return this[1]; }
            set { this[1] = value; }
        }

        public double Draft
        {
            get { return this[2]; }
            set { this[2] = value; }
        }

        public double Beam
        {
            get { return this[3]; }
            set { this[3] = value; }
        }

        public double WetArea
        {
            get { return this[4]; }
            set { this[4] = value; }
        }

        #endregion

        #region ISerializableMixin

        public override void SerializeSimpleTypeMembers(IFenleLioSimpleTypeWriter writer)
        {
            base.SerializeSimpleTypeMembers(writer);
            writer.WriteValueCollection("State", _state);
        }

        /// <summary>
        /// If State is absent, the current values are kept (five zeros for a new instance). If it
        /// is present, the stored list replaces the vector outright, so a saved vector of three
        /// values gives a Count of three.
        /// </summary>
        public override void DeserializeSimpleTypeMembers(IFenleLioSimpleTypeReader reader)
        {
            base.DeserializeSimpleTypeMembers(reader);
            ICollection<double> values = new List<double>();
            if (reader.ReadValueCollection("State", values))
            {
                _state = new List<double>(values);
            }
        }

        #endregion

        #region IList implementer

        public int IndexOf(double item)
        {
            return _state.IndexOf(item);
        }

        public void Insert(int index, double item)
        {
            _state.Insert(index, item);
            RaiseNotifyPersistableStateChanged();
        }

        public void RemoveAt(int index)
        {
            _state.RemoveAt(index);
            RaiseNotifyPersistableStateChanged();
        }

        public void Add(double item)
        {
            _state.Add(item);
            RaiseNotifyPersistableStateChanged();
        }

        public void Clear()
        {
            _state.Clear();
            RaiseNotifyPersistableStateChanged();
        }

        public bool Contains(double item)
        {
            return _state.Contains(item);
        }

        public void CopyTo(double[] array, int arrayIndex)
        {
            _state.CopyTo(array, arrayIndex);
        }

        public int Count
        {
            get { return _state.Count; }
        }

        /// <summary>
        /// Reports writable, which allows callers to resize the vector that Update checks against.
        /// </summary>
        public bool IsReadOnly
        {
            get { return false; }
        }

        public bool Remove(double item)
        {
            RaiseNotifyPersistableStateChanged();
            return _state.Remove(item);
        }

        public IEnumerator<double> GetEnumerator()
        {
            return _state.GetEnumerator();
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return _state.GetEnumerator();
        }

        #endregion
    }
}
