/*
 * Holds, per boat speed, a triple of gross thrust, waterjet resistance and mass flow rate, and
 * interpolates all three at an arbitrary speed through lazily built B-splines. The sorted
 * dictionary is the single source of truth; the three splines are a cache derived from it, guarded
 * by a dirty flag that every mutation sets and that Interpolate clears after rebuilding. Each
 * builder pairs the ascending speeds with one tuple component as control points. The table
 * persists as one generic dictionary named "Data", and PostDeserialize forces a rebuild after
 * loading.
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
    /// Dictionary that maps speed (u0, in m/sec) to gross thrust, waterjet resistance
    /// and mass flow rate for a given boat.
    /// </summary>
    public class WaterjetCFDData
        : PersistableBase, IDictionary<double, PersistableTuple<double, double, double>>
    {
        /// <summary>
        /// Kept sorted so Keys and Values line up index by index in ascending speed, which the
        /// builders depend on.
        /// </summary>
        private SortedDictionary<double, PersistableTuple<double, double, double>> _data = null;
        /// <summary>
        /// Set by every mutation and by PostDeserialize; cleared only after Interpolate rebuilds
        /// the splines.
        /// </summary>
        private bool _dataChanged = false;
        /// <summary>
        /// Spline caches derived from _data; Clear resets them to null.
        /// </summary>
        private BSpline1p<ValueControlPoint> _wjGrossThrust = null;
        private BSpline1p<ValueControlPoint> _wjResistance = null;
        private BSpline1p<ValueControlPoint> _wjMassFlowRate = null;

        public WaterjetCFDData()
            : base()
        {
            _data = new SortedDictionary<double, PersistableTuple<double, double, double>>();
            _dataChanged = false;
        }

        public WaterjetCFDData(IDictionary<double, PersistableTuple<double, double, double>> data)
            : base()
        {
            _data = new SortedDictionary<double, PersistableTuple<double, double, double>>();
            foreach (var pair in data)
                Add(pair);
            // Needed for an empty source, where no Add call would set the flag.
            _dataChanged = true;
        }

        /// <summary>
        /// The result packs gross thrust, resistance and mass flow rate in that order into the
        /// vector's three components.
        /// </summary>
        public Vector3DVal Interpolate(
            int degree,
            double u0)
        {
            // Any component whose spline evaluation returns null stays 0.0.
            double grossThrust = 0.0;
            double wjResistance = 0.0;
            double wjMassFlowRate = 0.0;

            // The degree argument is honoured only here; later calls with a different degree reuse
            // the existing splines until the table changes.
            if (_dataChanged)
            {
                // Builds thrust, resistance and mass flow in that order, all from the same table
                // state.
                _wjGrossThrust = BuildThrustGrossBSpline(degree);
                _wjResistance = BuildWaterjetResistanceBSpline(degree);
                _wjMassFlowRate = BuildMassFlowRateBSpline(degree);

                _dataChanged = false;
            }

            if (_wjGrossThrust != null || _wjMassFlowRate != null || _wjResistance != null)
            {
                // u0 is passed through each spline's own Range.ClampValue before evaluation.
                var cpv = _wjGrossThrust.Evaluate(_wjGrossThrust.Range.ClampValue(u0), true);
                if (cpv != null)
                    grossThrust = cpv.Value;
                cpv = _wjResistance.Evaluate(_wjResistance.Range.ClampValue(u0), true);
                if (cpv != null)
                    wjResistance = cpv.Value;
                cpv = _wjMassFlowRate.Evaluate(_wjMassFlowRate.Range.ClampValue(u0), true);
                if (cpv != null)
                    wjMassFlowRate = cpv.Value;
            }
            return new Vector3DVal(grossThrust, wjResistance, wjMassFlowRate);
        }

        /// <summary>
        /// Example: speeds 6, 9, 14 stored with gross thrusts 40, 55, 70 give keys [6, 9, 14] and
        /// control points [40, 55, 70]; Item1 supplies the values.
        /// </summary>
        internal BSpline1p<ValueControlPoint> BuildThrustGrossBSpline(int degree)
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
        /// Reads Item3, the third value given to the four-argument Add.
        /// </summary>
        internal BSpline1p<ValueControlPoint> BuildMassFlowRateBSpline(int degree)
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
        /// Reads Item2, the second value given to the four-argument Add.
        /// </summary>
        internal BSpline1p<ValueControlPoint> BuildWaterjetResistanceBSpline(int degree)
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
        /// Stores the values as Item1, Item2, Item3 in argument order; a repeated speed makes
        /// SortedDictionary.Add throw and leaves the flag unchanged.
        /// </summary>
        public void Add(double u0, double thrustGross, double wjResistance, double wjMassFlowRate)
        {
            _data.Add(u0, new PersistableTuple<double, double, double>(thrustGross, wjResistance, wjMassFlowRate));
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
        /// Returns false and leaves the cache valid when the speed is absent.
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
                // Overwrites an existing speed or adds a new one; either way the splines are
                // marked stale.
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
            // The dirty flag is not touched here; only the cached splines and the entries are
            // cleared.
            _data.Clear();
            _wjGrossThrust = null;
            _wjMassFlowRate = null;
            _wjResistance = null;
            RaiseNotifyPersistableStateChanged();

        }

        public bool Contains(KeyValuePair<double, PersistableTuple<double, double, double>> item)
        {
            // Only the speed is checked; the tuple carried by the item is ignored.
            return _data.ContainsKey(item.Key);
        }

        public void CopyTo(KeyValuePair<double, PersistableTuple<double, double, double>>[] array, int arrayIndex)
        {
            // Pairs are copied in ascending speed order.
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
            // The interface cast yields the pairs through IEnumerator rather than the struct
            // enumerator of SortedDictionary.
            return ((IDictionary<double, PersistableTuple<double, double, double>>)_data).GetEnumerator();
        }

        #endregion

        #region IEnumerable Members

        IEnumerator IEnumerable.GetEnumerator()
        {
            // Boxes the struct enumerator for the non-generic interface.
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
            // A successful read replaces the whole table; on failure the previous _data is kept.
            if (SerializationHelper.ReadGenericDictionary(reader, "Data", tmp))
                _data = new SortedDictionary<double, PersistableTuple<double, double, double>>(tmp);
        }

        public override void PostDeserialize()
        {
            base.PostDeserialize();
            // Deserialization changes _data directly, so the splines must be rebuilt on next use.
            _dataChanged = true;
        }

        public override void SerializeSimpleTypeMembers(IFenleLioSimpleTypeWriter writer)
        {
            base.SerializeSimpleTypeMembers(writer);
        }

        public override void SerializeCompoundTypeMembers(IFenleLioCompoundTypeWriter writer)
        {
            base.SerializeCompoundTypeMembers(writer);
            // Writes the table under "Data", matching the name read back during deserialization.
            SerializationHelper.WriteGenericDictionary<double, PersistableTuple<double, double, double>>(writer,
                "Data", _data);
        }
    }
}
