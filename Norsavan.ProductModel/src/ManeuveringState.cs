/*
 * Holds the maneuvering state as a list of four doubles, with named properties mapping drift
 * angle, wetted length, X_ag and X_wetMin to indices 0 to 3. It implements IList<double> over that
 * list, so the state can be updated as a whole vector or element by element. Edits through the
 * indexer, Update and the list methods raise a persistable-state change notification. Attenuation
 * models read the named properties, and the Hooft model treats DriftAngle as radians.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using FenleLio.Framework;

namespace Norsavan.ProductModel
{
    public class ManeuveringState : 
        PersistableBase, IList<double>
    {
        List<double> _state;
        /// <summary>
        /// Length of a new state; the named properties assume indices 0 to 3 exist, so Insert,
        /// RemoveAt, Remove, Clear, or deserializing a shorter list, shift or remove the values
        /// they read.
        /// </summary>
        const int _NStates = 4;

        public ManeuveringState()
        {
            _state = new List<double>();
            for (int i = 0; i < _NStates; i++)
                _state.Add(0);
        }

        public void Update(IList<double> state)
        {
            if (state == null)
                throw new ArgumentNullException("state cannot be null");
            // The incoming vector must match the current length; a fresh state takes exactly four
            // values.
            if (this.Count != state.Count)
                throw new ArgumentException("state vector must have same length as ManeuveringState");
            // Each changed element raises its own notification through the indexer, and one more
            // is raised after the loop even if nothing changed.
            for(int i = 0; i < state.Count; i++)
                this[i] = state[i];
            this.RaiseNotifyPersistableStateChanged();
        }

        public double this[int i]
        {
            get => _state[i];
            set
            {
                // Notification is skipped when the value is unchanged, so repeated writes of the
                // same state don't mark the model as modified.
                if (_state[i] != value)
                {
                    _state[i] = value;
                    RaiseNotifyPersistableStateChanged();
                }
            }
        }

        public double DriftAngle
        {
            get => this[0];
            set => this[0] = value;
        }
        public double WetLength
        {
            get => this[1];
            set => this[1] = value;
        }

        public double X_ag
        {
            get => this[2];
            set => this[2] = value;
        }
        public double X_wetMin
        {
            get => this[3];
            set => this[3] = value;
        }

        #region PersistableBase overrides
        public override void SerializeSimpleTypeMembers(FenleLio.Framework.IFenleLioSimpleTypeWriter writer)
        {
            base.SerializeSimpleTypeMembers(writer);
            writer.WriteValueCollection("State", _state);
        }

        public override void DeserializeSimpleTypeMembers(FenleLio.Framework.IFenleLioSimpleTypeReader reader)
        {
            base.DeserializeSimpleTypeMembers(reader);
            ICollection<double> x = new List<double>();
            // Replaces the list with the stored values, whatever their count; if the key is
            // absent, the current values are kept.
            if (reader.ReadValueCollection<double>("State", x))
                _state = new List<double>(x);
        }
        #endregion 

        #region IList<double> Members

        public int IndexOf(double item)
        {
            return _state.IndexOf(item);
        }

        public void Insert(int index, double item)
        {
            _state.Insert(index, item);
            this.RaiseNotifyPersistableStateChanged();
        }

        public void RemoveAt(int index)
        {
            _state.RemoveAt(index);
            this.RaiseNotifyPersistableStateChanged();
        }

        #endregion

        #region ICollection<double> Members

        public void Add(double item)
        {
            _state.Add(item);
            this.RaiseNotifyPersistableStateChanged();
        }

        public void Clear()
        {
            _state.Clear();
            this.RaiseNotifyPersistableStateChanged();
        }

        public bool Contains(double item)
        {
            return _state.Contains(item);
        }

        public void CopyTo(double[] array, int arrayIndex)
        {
            _state.CopyTo(array, arrayIndex);
        }

        public int Count => _state.Count;

        public bool IsReadOnly => false;

        public bool Remove(double item)
        {
            this.RaiseNotifyPersistableStateChanged();
            return _state.Remove(item);
        }

        #endregion

        #region IEnumerable<double> Members

        public IEnumerator<double> GetEnumerator()
        {
            return _state.GetEnumerator();
        }

        #endregion

        #region IEnumerable Members

        IEnumerator IEnumerable.GetEnumerator()
        {
            return _state.GetEnumerator();
        }

        #endregion
    }
}
