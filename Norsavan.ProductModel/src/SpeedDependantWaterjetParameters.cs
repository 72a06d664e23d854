/*
 * Stores, per boat speed, a triple of wake fraction, thrust deduction and capture height in a
 * sorted dictionary, and answers queries at any speed by evaluating one B-spline per component.
 * Every member that changes the table sets a dirty flag and raises the persistable state-changed
 * notification. Interpolate rebuilds the three splines from the current entries only when that
 * flag is set, then clears it. Persistence writes and reads the whole table under the name "Data",
 * and PostDeserialize marks the splines stale so the first query after loading rebuilds them.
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
    /// Dictionary that maps speed (u0, in m/sec) to wake fraction (w), thrust deduction (t)
    /// and capture height (z) for a given boat.
    /// </summary>
    public class SpeedDependantWaterjetParameters
        : PersistableBase, IDictionary<double, PersistableTuple<double, double, double>>
    {
        /// <summary>
        /// Sorted by speed, so Keys and Values enumerate in the same ascending order; the spline
        /// builders rely on this to pair each speed with its own tuple.
        /// </summary>
        private SortedDictionary<double, PersistableTuple<double, double, double>> _data = null;
        /// <summary>
        /// True whenever the table may differ from what the cached splines were built from; only
        /// Interpolate clears it.
        /// </summary>
        private bool _dataChanged = false;
        /// <summary>
        /// Cached splines, built lazily by Interpolate and set to null by Clear.
        /// </summary>
        private BSpline1p<ValueControlPoint> _wjWakeFraction = null;
        private BSpline1p<ValueControlPoint> _wjThrustDeduction = null;
        private BSpline1p<ValueControlPoint> _wjCaptureHeight = null;

        public SpeedDependantWaterjetParameters()
            : base()
        {
            _data = new SortedDictionary<double, PersistableTuple<double, double, double>>();
            // An empty table has nothing to interpolate, so no rebuild is requested.
            _dataChanged = false;
        }

        public SpeedDependantWaterjetParameters(IDictionary<double, PersistableTuple<double, double, double>> data)
            : base()
        {
            _data = new SortedDictionary<double, PersistableTuple<double, double, double>>();
            foreach (var pair in data)
                Add(pair);
            // For an empty source no Add runs, so this line alone marks the table dirty.
            _dataChanged = true;
        }

        /// <summary>
        /// The degree takes effect only when a rebuild happens; while the data is unchanged, later
        /// calls reuse splines built with the earlier degree, whatever degree they pass.
        /// </summary>
        public PersistableTuple<double, double, double> Interpolate(
            int degree,
            double u0)
        {
            // These defaults are returned for any component whose spline evaluation yields null.
            double w = 0.0;
            double t = 0.0;
            double z = 0.0;

            if (_dataChanged)
            {
                // All three splines are rebuilt together from the same state of the table, so they
                // share the same speed parameters.
                _wjWakeFraction = BuildWakeFractionBSpline(degree);
                _wjThrustDeduction = BuildThrustDeductionBSpline(degree);
                _wjCaptureHeight = BuildCaptureHeightBSpline(degree);

                _dataChanged = false;
            }

            if (_wjWakeFraction != null || _wjThrustDeduction != null || _wjCaptureHeight != null)
            {
                // Each spline is evaluated at u0 as passed through its own Range.ClampValue.
                var cpv = _wjWakeFraction.Evaluate(_wjWakeFraction.Range.ClampValue(u0), true);
                if (cpv != null)
                    w = cpv.Value;
                cpv = _wjThrustDeduction.Evaluate(_wjThrustDeduction.Range.ClampValue(u0), true);
                if (cpv != null)
                    t = cpv.Value;
                cpv = _wjCaptureHeight.Evaluate(_wjCaptureHeight.Range.ClampValue(u0), true);
                if (cpv != null)
                    z = cpv.Value;
            }
            return new PersistableTuple<double, double, double>(w, t, z);
        }

        /// <summary>
        /// Example: entries added at speeds 12, 8 and 10 enumerate as 8, 10, 12, so keys becomes
        /// [8, 10, 12] and the control points are the Item1 values of those speeds in the same
        /// order.
        /// </summary>
        internal BSpline1p<ValueControlPoint> BuildWakeFractionBSpline(int degree)
        {
            var keys = new double[Keys.Count];
            IList<ValueControlPoint> cpts = new List<ValueControlPoint>();
            foreach (var val in Values)
                cpts.Add(new ValueControlPoint(val.Item1));
            Keys.CopyTo(keys, 0);
            BSpline1p<ValueControlPoint> b = new BSpline1p<ValueControlPoint>(degree, keys, cpts);
            return b;
        }

        /// <summary>
        /// Same construction as the wake fraction builder, with Item2 as control point values.
        /// </summary>
        internal BSpline1p<ValueControlPoint> BuildThrustDeductionBSpline(int degree)
        {
            var keys = new double[Keys.Count];
            IList<ValueControlPoint> cpts = new List<ValueControlPoint>();
            foreach (var val in Values)
                cpts.Add(new ValueControlPoint(val.Item2));
            Keys.CopyTo(keys, 0);
            BSpline1p<ValueControlPoint> b = new BSpline1p<ValueControlPoint>(degree, keys, cpts);
            return b;
        }

        /// <summary>
        /// Same construction, with Item3 as control point values.
        /// </summary>
        internal BSpline1p<ValueControlPoint> BuildCaptureHeightBSpline(int degree)
        {
            var keys = new double[Keys.Count];
            IList<ValueControlPoint> cpts = new List<ValueControlPoint>();
            foreach (var val in Values)
                cpts.Add(new ValueControlPoint(val.Item3));
            Keys.CopyTo(keys, 0);
            BSpline1p<ValueControlPoint> b = new BSpline1p<ValueControlPoint>(degree, keys, cpts);
            return b;
        }


        /// <summary>
        /// Packs the values in the order Item1 to Item3 that the builders read; a speed already
        /// present makes SortedDictionary.Add throw before the flag is set.
        /// </summary>
        public void Add(double u0, double wakeFraction, double thrustDeduction, double captureHeight)
        {
            _data.Add(u0, new PersistableTuple<double, double, double>(wakeFraction, thrustDeduction, captureHeight));
            _dataChanged = true;
            RaiseNotifyPersistableStateChanged();
        }

        #region IDictionary<double,PersistableTuple<double,double,double>> Members

        public void Add(double key, PersistableTuple<double, double, double> value)
        {
            _data.Add(key, value);
            _dataChanged = true;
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
        /// Marks the splines stale and notifies only when an entry was actually removed.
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

        public bool TryGetValue(double key, out PersistableTuple<double, double, double> value)
        {
            return _data.TryGetValue(key, out value);
        }

        public ICollection<PersistableTuple<double, double, double>> Values
        {
            get { return _data.Values; }
        }

        public PersistableTuple<double, double, double> this[double key]
        {
            get
            {
                return _data[key];
            }
            set
            {
                // Inserts or overwrites, so unlike Add this never throws for an existing speed.
                _data[key] = value;
                _dataChanged = true;
                RaiseNotifyPersistableStateChanged();
            }
        }

        #endregion

        #region ICollection<KeyValuePair<double,PersistableTuple<double,double,double>>> Members

        public void Add(KeyValuePair<double, PersistableTuple<double, double, double>> item)
        {
            _data.Add(item.Key, item.Value);
            _dataChanged = true;
            RaiseNotifyPersistableStateChanged();
        }

        public void Clear()
        {
            // The cached splines are dropped, but the dirty flag is left as it is.
            _data.Clear();
            _wjWakeFraction = null;
            _wjThrustDeduction = null;
            _wjCaptureHeight = null;
            RaiseNotifyPersistableStateChanged();

        }

        /// <summary>
        /// Matches on the speed alone; the tuple in the item is not compared.
        /// </summary>
        public bool Contains(KeyValuePair<double, PersistableTuple<double, double, double>> item)
        {
            return _data.ContainsKey(item.Key);
        }

        public void CopyTo(KeyValuePair<double, PersistableTuple<double, double, double>>[] array, int arrayIndex)
        {
            _data.CopyTo(array, arrayIndex);
        }

        public int Count
        {
            get { return _data.Count; }
        }

        public bool IsReadOnly
        {
            get { return ((IDictionary<double, PersistableTuple<double, double, double>>)_data).IsReadOnly; }
        }

        public bool Remove(KeyValuePair<double, PersistableTuple<double, double, double>> item)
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

        #region IEnumerable<KeyValuePair<double,PersistableTuple<double,double,double>>> Members

        public IEnumerator<KeyValuePair<double, PersistableTuple<double, double, double>>> GetEnumerator()
        {
            // Going through the interface returns the pairs as an IEnumerator instead of
            // SortedDictionary's struct enumerator.
            return ((IDictionary<double, PersistableTuple<double, double, double>>)_data).GetEnumerator();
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
            IDictionary<double, PersistableTuple<double, double, double>> tmp =
                new SortedDictionary<double, PersistableTuple<double, double, double>>();
            // The table replaces _data only when the read reports success; otherwise the existing
            // contents stay.
            if (SerializationHelper.ReadGenericDictionary(reader, "Data", tmp))
                _data = new SortedDictionary<double, PersistableTuple<double, double, double>>(tmp);
        }

        public override void PostDeserialize()
        {
            base.PostDeserialize();
            // Loading assigns _data without touching the flag, so it is set here to force a
            // rebuild on the next Interpolate.
            _dataChanged = true;
        }

        public override void SerializeSimpleTypeMembers(IFenleLioSimpleTypeWriter writer)
        {
            base.SerializeSimpleTypeMembers(writer);
        }

        public override void SerializeCompoundTypeMembers(IFenleLioCompoundTypeWriter writer)
        {
            base.SerializeCompoundTypeMembers(writer);
            SerializationHelper.WriteGenericDictionary<double, PersistableTuple<double, double, double>>(writer,
                "Data", _data);
        }
    }
}
