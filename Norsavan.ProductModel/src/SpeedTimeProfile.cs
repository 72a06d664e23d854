/*
 * Holds time shares keyed by speed in a sorted dictionary, in ascending speed order, plus an
 * enabled flag. The dictionary members forward to the inner dictionary. Those that change it, like
 * the Enabled setter, raise a persistable state-changed notification. Serialization writes the
 * flag as a simple value and the dictionary as a compound entry. Reading either back replaces the
 * field only when the reader reports it found.
 */
using System;
using System.Collections.Generic;
using FenleLio.Framework;

namespace Norsavan.ProductModel
{
    public class SpeedTimeProfile : PersistableBase, IDictionary<double, double>
    {
        /// <summary>
        /// Keys are speeds and values their time shares; the sorting means Keys, Values and
        /// enumeration all run in ascending speed.
        /// </summary>
        private SortedDictionary<double, double> _data;
        private bool _enabled;

        public SpeedTimeProfile()
        {
            _data = new SortedDictionary<double,double>();
            _enabled = false;
        }

        /// <summary>
        /// Copies the entries into a new dictionary, so later edits to either profile leave the
        /// other unchanged.
        /// </summary>
        public SpeedTimeProfile(SpeedTimeProfile other)
        {
            _data = new SortedDictionary<double, double>(other._data);
            _enabled = other._enabled;
        }

        /// <summary>
        /// Pairs speeds[i] with speedTimePercents[i]; a repeated speed makes SortedDictionary.Add
        /// throw ArgumentException partway through. A new profile starts disabled.
        /// </summary>
        public SpeedTimeProfile(IList<double> speeds, IList<double> speedTimePercents)
        {
            if (speeds == null || speedTimePercents == null)
            {
                throw new ArgumentNullException("Speed and/or speedTimePercents list can not be null");
            }
            if (speeds.Count != speedTimePercents.Count)
            {
                throw new ArgumentOutOfRangeException("Speed and/or speedTimePercents list do not contain the same number of elements.");
            }

            _data = new SortedDictionary<double, double>();
            for (int i = 0; i < speeds.Count; i++)
            {
                _data.Add(speeds[i], speedTimePercents[i]);
            }
            _enabled = false;
        }

        public bool Enabled
        {
            get { return _enabled; }
            set
            {
                _enabled = value;
                RaiseNotifyPersistableStateChanged();
            }
        }

        /// <summary>
        /// An empty profile returns positive infinity here and negative infinity from
        /// MaxPercentTime.
        /// </summary>
        public double MinPercentTime()
        {
            double minTime = double.PositiveInfinity;
            foreach (KeyValuePair<double, double> kvp in _data)
            {
                if (minTime >= kvp.Value)
                {
                    minTime = kvp.Value;
                }
            }
            return minTime;
        }

        public double MaxPercentTime()
        {
            double maxTime = double.NegativeInfinity;
            foreach (KeyValuePair<double, double> kvp in _data)
            {
                if (maxTime <= kvp.Value)
                {
                    maxTime = kvp.Value;
                }
            }
            return maxTime;
        }

        /// <summary>
        /// An empty profile sums to 0; values are summed as stored, with no normalisation.
        /// </summary>
        public double Sum
        {
            get
            {
                double sum = 0;
                foreach (KeyValuePair<double, double> kvp in _data)
                {
                    sum += kvp.Value;
                }
                return sum;
            }
        }

        #region IDictionary<double,double> Members

        /// <summary>
        /// Throws on a duplicate speed, whereas the indexer setter adds or overwrites.
        /// </summary>
        public void Add(double key, double value)
        {
            _data.Add(key, value);
            RaiseNotifyPersistableStateChanged();
        }

        public bool ContainsKey(double key)
        {
            return _data.ContainsKey(key);
        }

        public ICollection<double> Keys
        {
            get { return _data.Keys; }
        }

        /// <summary>
        /// The state change is raised whatever the result, including when the key was absent.
        /// </summary>
        public bool Remove(double key)
        {
            bool result = _data.Remove(key);
            RaiseNotifyPersistableStateChanged();
            return result;
        }

        public bool TryGetValue(double key, out double value)
        {
            return _data.TryGetValue(key, out value);
        }

        public ICollection<double> Values
        {
            get { return _data.Values; }
        }

        /// <summary>
        /// Lookup needs an exact double match, and a missing speed throws KeyNotFoundException;
        /// TryGetValue avoids the throw.
        /// </summary>
        public double this[double key]
        {
            get
            {
                return _data[key];
            }
            set
            {
                _data[key] = value;
                RaiseNotifyPersistableStateChanged();
            }
        }

        #endregion

        #region ICollection<KeyValuePair<double,double>> Members

        /// <summary>
        /// The cast is needed because SortedDictionary implements this Add explicitly; a duplicate
        /// key throws as with Add(key, value).
        /// </summary>
        public void Add(KeyValuePair<double, double> item)
        {
            (_data as ICollection<KeyValuePair<double, double>>).Add(item);
            RaiseNotifyPersistableStateChanged();
        }

        public void Clear()
        {
            _data.Clear();
            RaiseNotifyPersistableStateChanged();
        }

        /// <summary>
        /// Matches both key and value, unlike ContainsKey.
        /// </summary>
        public bool Contains(KeyValuePair<double, double> item)
        {
            return (_data as ICollection<KeyValuePair<double, double>>).Contains(item);
        }

        public void CopyTo(KeyValuePair<double, double>[] array, int arrayIndex)
        {
            _data.CopyTo(array, arrayIndex);
        }

        public int Count
        {
            get { return _data.Count; }
        }

        public bool IsReadOnly
        {
            get { return (_data as ICollection<KeyValuePair<double, double>>).IsReadOnly; }
        }

        /// <summary>
        /// Removes an entry only when both its key and value match.
        /// </summary>
        public bool Remove(KeyValuePair<double, double> item)
        {
            bool result = (_data as ICollection<KeyValuePair<double, double>>).Remove(item);
            RaiseNotifyPersistableStateChanged();
            return result;
        }

        public IEnumerator< KeyValuePair<double,double> > GetEnumerator()
        {
 	        return _data.GetEnumerator();
        }

        #endregion

        #region IEnumerable Members

        System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator()
        {
            return _data.GetEnumerator();
        }

        #endregion

        public override void DeserializeSimpleTypeMembers(IFenleLioSimpleTypeReader reader)
        {
            base.DeserializeSimpleTypeMembers(reader);
            bool e = false;
            // A missing entry leaves the current flag as it is, which is false for a new instance.
            if (reader.ReadValue("enabled", out e))
                _enabled = e;
        }

        public override void DeserializeCompoundTypeMembers(IFenleLioCompoundTypeReader reader)
        {
            base.DeserializeCompoundTypeMembers(reader);

            // Reads into a scratch dictionary first, so a failed read leaves _data unchanged.
            IDictionary<double, double> doubles = new SortedDictionary<double, double>();
            if (SerializationHelper.ReadGenericDictionary(reader, "SpeedTimeProfile", doubles))
                _data = new SortedDictionary<double, double>(doubles);
        }

        public override void SerializeSimpleTypeMembers(IFenleLioSimpleTypeWriter writer)
        {
            base.SerializeSimpleTypeMembers(writer);
            writer.WriteValue("enabled", _enabled);
        }

        /// <summary>
        /// The entry name must match the one read in DeserializeCompoundTypeMembers.
        /// </summary>
        public override void SerializeCompoundTypeMembers(IFenleLioCompoundTypeWriter writer)
        {
            base.SerializeCompoundTypeMembers(writer);
            SerializationHelper.WriteGenericDictionary<double, double>(writer, "SpeedTimeProfile", _data);
        }
	}
}
