/*
 * Holds inlet loss values keyed by inlet velocity ratio and interpolates between them with a
 * single cached B-spline. Mutations update the sorted dictionary, set a dirty flag and raise the
 * persistable state-changed notification. Interpolate rebuilds the spline only when the flag is
 * set. The table is saved and loaded as one dictionary named "Data", after which PostDeserialize
 * marks the spline stale.
 */
using System;
using System.Collections;
using System.Collections.Generic;

using FenleLio.Framework;
using FenleLio.Math;
using FenleLio.Geometry;

namespace Norsavan.ProductModel
{
    /// <summary>
    /// Dictionary that maps inlet velocity ratio (ivr) to inlet loss.
    /// </summary>
    public class WaterJetInletLosses
        : PersistableBase, IDictionary<double, double>
    {
        /// <summary>
        /// Sorted by ratio, so Keys and Values enumerate in matching ascending order for the
        /// builder.
        /// </summary>
        private SortedDictionary<double, double> _data = null;
        /// <summary>
        /// Tells Interpolate whether _inletLosses must be rebuilt from _data.
        /// </summary>
        private bool _dataChanged = false;
        private BSpline1p<ValueControlPoint> _inletLosses = null;

        public WaterJetInletLosses()
            : base()
        {
            _data = new SortedDictionary<double, double>();
            _dataChanged = false;
        }

        public WaterJetInletLosses(IDictionary<double, double> data)
            : base()
        {
            _data = new SortedDictionary<double, double>();
            foreach (var pair in data)
                Add(pair);
            // Covers an empty source, where the loop calls Add zero times.
            _dataChanged = true;
        }

        /// <summary>
        /// The degree matters only when a rebuild occurs; otherwise the spline built with the
        /// earlier degree is reused.
        /// </summary>
        public double Interpolate(
            int degree,
            double ivr)
        {
            double value = 0.0;

            if (_dataChanged)
            {
                _inletLosses = BuildInletLossesBSpline(degree);

                _dataChanged = false;
            }

            // With the spline null, as after Clear when no rebuild is pending, the method returns
            // 0.0.
            if (_inletLosses != null)
            {
                // The ratio is passed through the spline's Range.ClampValue, and a null evaluation
                // leaves the result at 0.0.
                var cpv = _inletLosses.Evaluate(_inletLosses.Range.ClampValue(ivr), true);
                if (cpv != null)
                    value = cpv.Value;
            }
            return value;
        }

        /// <summary>
        /// Example: ratios 0.5, 0.8, 1.2 with losses 0.10, 0.06, 0.09 give keys [0.5, 0.8, 1.2] and
        /// control points [0.10, 0.06, 0.09], paired by position.
        /// </summary>
        internal BSpline1p<ValueControlPoint> BuildInletLossesBSpline(int degree)
        {
            var keys = new double[Keys.Count];
            IList<ValueControlPoint> cpts = new List<ValueControlPoint>();
            foreach (var val in Values)
                cpts.Add(new ValueControlPoint(val));
            Keys.CopyTo(keys, 0);
            BSpline1p<ValueControlPoint> b = new BSpline1p<ValueControlPoint>(degree, keys, cpts);
            return b;
        }

        /// <summary>
        /// A ratio already present makes SortedDictionary.Add throw; the flag and notification are
        /// then skipped.
        /// </summary>
        public void Add(double ivr, double inletLoss)
        {
            _data.Add(ivr, inletLoss);
            _dataChanged = true;
            RaiseNotifyPersistableStateChanged();
        }

        #region IDictionary<double,double> Members

        public bool ContainsKey(double key)
        {
            return _data.ContainsKey(key);
        }

        public ICollection<double> Keys
        {
            get { return _data.Keys; }
        }

        /// <summary>
        /// Invalidates the spline only when an entry was removed.
        /// </summary>
        public bool Remove(double key)
        {
            var v = _data.Remove(key);
            if (v)
            {
                _dataChanged = true;
                RaiseNotifyPersistableStateChanged();
            }
            return v;
        }

        public bool TryGetValue(double key, out double value)
        {
            return _data.TryGetValue(key, out value);
        }

        public ICollection<double> Values
        {
            get { return _data.Values; }
        }

        public double this[double key]
        {
            get
            {
                return _data[key];
            }
            set
            {
                // Inserts or overwrites without throwing on an existing ratio.
                _data[key] = value;
                _dataChanged = true;
                RaiseNotifyPersistableStateChanged();
            }
        }

        #endregion

        #region ICollection<KeyValuePair<double,double>> Members

        public void Add(KeyValuePair<double, double> item)
        {
            _data.Add(item.Key, item.Value);
            _dataChanged = true;
            RaiseNotifyPersistableStateChanged();
        }

        public void Clear()
        {
            // Drops the cached spline; the dirty flag keeps whatever value it had.
            _data.Clear();
            _inletLosses = null;
            RaiseNotifyPersistableStateChanged();

        }

        public bool Contains(KeyValuePair<double, double> item)
        {
            // Compares ratios only; the loss value in the item is not checked.
            return _data.ContainsKey(item.Key);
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
            get { return ((IDictionary<double, double>)_data).IsReadOnly; }
        }

        public bool Remove(KeyValuePair<double, double> item)
        {
            var v = _data.Remove(item.Key);
            if (v)
            {
                _dataChanged = true;
                RaiseNotifyPersistableStateChanged();
            }
            return v;
        }

        #endregion

        #region IEnumerable<KeyValuePair<double,double>> Members

        public IEnumerator<KeyValuePair<double, double>> GetEnumerator()
        {
            return ((IDictionary<double, double>)_data).GetEnumerator();
        }

        #endregion

        #region IEnumerable Members

        IEnumerator IEnumerable.GetEnumerator()
        {
            return (IEnumerator)_data.GetEnumerator();
        }

        #endregion

        public override void DeserializeSimpleTypeMembers(IFenleLioSimpleTypeReader reader)
        {
            base.DeserializeSimpleTypeMembers(reader);
        }

        public override void DeserializeCompoundTypeMembers(IFenleLioCompoundTypeReader reader)
        {
            base.DeserializeCompoundTypeMembers(reader);
            IDictionary<double, double> tmp =
                new SortedDictionary<double, double>();
            // The read fills a temporary dictionary first, so a failed read keeps the current
            // table.
            if (SerializationHelper.ReadGenericDictionary(reader, "Data", tmp))
                _data = new SortedDictionary<double, double>(tmp);
        }

        public override void PostDeserialize()
        {
            base.PostDeserialize();
            // Forces the spline rebuild that deserialization itself does not request.
            _dataChanged = true;
        }

        public override void SerializeSimpleTypeMembers(IFenleLioSimpleTypeWriter writer)
        {
            base.SerializeSimpleTypeMembers(writer);
        }

        public override void SerializeCompoundTypeMembers(IFenleLioCompoundTypeWriter writer)
        {
            base.SerializeCompoundTypeMembers(writer);
            SerializationHelper.WriteGenericDictionary<double, double>(writer,
                "Data", _data);
        }
    }
}
