using System;
using System.Collections;
using System.Collections.Generic;

using FenleLio.Framework;
using FenleLio.Math;
using FenleLio.Geometry;

namespace Norsavan.ProductModel
{
    /// <summary>
    /// Dictionary that maps the pump flow coefficient Q/(n·D³) to the head coefficient
    /// ψ = gH/(n·D)² (Item1) and the nozzle efficiency (Item2) of a waterjet pump.
    /// </summary>
    public class QHPStar
        : PersistableBase, IDictionary<double, PersistableTuple<double, double>>
    {
        /// <summary>
        /// Kept sorted by flow coefficient, so Keys and Values stay aligned and ascending for the
        /// splines.
        /// </summary>
        private SortedDictionary<double, PersistableTuple<double, double>> _data = null;
        /// <summary>
        /// Set by every change to the table. Interpolate rebuilds the splines only when this is
        /// true.
        /// </summary>
        private bool _dataChanged = false;
        private BSpline1p<ValueControlPoint> _headCoefficient = null;
        private BSpline1p<ValueControlPoint> _nozzleEfficiency = null;

        public QHPStar()
            : base()
        {
            _data = new SortedDictionary<double, PersistableTuple<double, double>>();
            _dataChanged = false;
        }

        /// <summary>
        /// A duplicate flow coefficient in the source throws, because Add does not overwrite.
        /// </summary>
        public QHPStar(IDictionary<double, PersistableTuple<double, double>> data)
            : base()
        {
            _data = new SortedDictionary<double, PersistableTuple<double, double>>();
            foreach (var pair in data)
                Add(pair);
            _dataChanged = true;
        }

        /// <summary>
        /// Returns (head coefficient, nozzle efficiency) at the flow coefficient from splines of
        /// the given degree. Both are 0.0 when the table is empty. A flow coefficient outside the
        /// table is clamped to the spline range, which holds the end values.
        /// </summary>
        public PersistableTuple<double, double> Interpolate(
            int degree,
            double flowCoefficient)
        {
            double head = 0.0;
            double efficiency = 0.0;

            if (_dataChanged)
            {
                _headCoefficient = BuildBSpline(degree, true);
                _nozzleEfficiency = BuildBSpline(degree, false);

                _dataChanged = false;
            }

            if (_headCoefficient != null && _nozzleEfficiency != null)
            {
                var cpv = _headCoefficient.Evaluate(_headCoefficient.Range.ClampValue(flowCoefficient), true);
                if (cpv != null)
                    head = cpv.Value;
                cpv = _nozzleEfficiency.Evaluate(_nozzleEfficiency.Range.ClampValue(flowCoefficient), true);
                if (cpv != null)
                    efficiency = cpv.Value;
            }
            return new PersistableTuple<double, double>(head, efficiency);
        }

        /// <summary>
        /// Uses the flow coefficients as the parameter and the head coefficients (or the nozzle
        /// efficiencies) as control values, paired by their shared sorted order. Null for an empty
        /// table.
        /// </summary>
        internal BSpline1p<ValueControlPoint> BuildBSpline(int degree, bool head)
        {
            if (_data.Count == 0)
                return null;

            var keys = new double[Keys.Count];
            IList<ValueControlPoint> cpts = new List<ValueControlPoint>();
            foreach (var val in Values)
                cpts.Add(new ValueControlPoint(head ? val.Item1 : val.Item2));
            Keys.CopyTo(keys, 0);
            BSpline1p<ValueControlPoint> b = new BSpline1p<ValueControlPoint>(Math.Min(degree, keys.Length - 1), keys, cpts);
            return b;
        }

        /// <summary>
        /// Adds a row by its parts. This throws if the flow coefficient is already present.
        /// </summary>
        public void Add(double flowCoefficient, double headCoefficient, double nozzleEfficiency)
        {
            Add(flowCoefficient, new PersistableTuple<double, double>(headCoefficient, nozzleEfficiency));
        }

        #region IDictionary<double,PersistableTuple<double,double>> Members

        public void Add(double key, PersistableTuple<double, double> value)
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

        public bool TryGetValue(double key, out PersistableTuple<double, double> value)
        {
            return _data.TryGetValue(key, out value);
        }

        public ICollection<PersistableTuple<double, double>> Values
        {
            get { return _data.Values; }
        }

        public PersistableTuple<double, double> this[double key]
        {
            get
            {
                return _data[key];
            }
            set
            {
                _data[key] = value;
                _dataChanged = true;
                RaiseNotifyPersistableStateChanged();
            }
        }

        #endregion

        #region ICollection<KeyValuePair<double,PersistableTuple<double,double>>> Members

        public void Add(KeyValuePair<double, PersistableTuple<double, double>> item)
        {
            Add(item.Key, item.Value);
        }

        /// <summary>
        /// Drops the cached splines along with the data.
        /// </summary>
        public void Clear()
        {
            _data.Clear();
            _headCoefficient = null;
            _nozzleEfficiency = null;
            RaiseNotifyPersistableStateChanged();
        }

        /// <summary>
        /// Matches on the flow coefficient only.
        /// </summary>
        public bool Contains(KeyValuePair<double, PersistableTuple<double, double>> item)
        {
            return _data.ContainsKey(item.Key);
        }

        public void CopyTo(KeyValuePair<double, PersistableTuple<double, double>>[] array, int arrayIndex)
        {
            _data.CopyTo(array, arrayIndex);
        }

        public int Count
        {
            get { return _data.Count; }
        }

        public bool IsReadOnly
        {
            get { return ((IDictionary<double, PersistableTuple<double, double>>)_data).IsReadOnly; }
        }

        public bool Remove(KeyValuePair<double, PersistableTuple<double, double>> item)
        {
            return Remove(item.Key);
        }

        #endregion

        #region IEnumerable Members

        public IEnumerator<KeyValuePair<double, PersistableTuple<double, double>>> GetEnumerator()
        {
            return ((IDictionary<double, PersistableTuple<double, double>>)_data).GetEnumerator();
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return (IEnumerator)_data.GetEnumerator();
        }

        #endregion

        /// <summary>
        /// Replaces _data only if reading "Data" succeeds.
        /// </summary>
        public override void DeserializeCompoundTypeMembers(IFenleLioCompoundTypeReader reader)
        {
            base.DeserializeCompoundTypeMembers(reader);
            IDictionary<double, PersistableTuple<double, double>> tmp =
                new SortedDictionary<double, PersistableTuple<double, double>>();
            if (SerializationHelper.ReadGenericDictionary(reader, "Data", tmp))
                _data = new SortedDictionary<double, PersistableTuple<double, double>>(tmp);
        }

        /// <summary>
        /// Forces the splines to be rebuilt from the loaded table on the next Interpolate.
        /// </summary>
        public override void PostDeserialize()
        {
            base.PostDeserialize();
            _dataChanged = true;
        }

        public override void SerializeCompoundTypeMembers(IFenleLioCompoundTypeWriter writer)
        {
            base.SerializeCompoundTypeMembers(writer);
            SerializationHelper.WriteGenericDictionary<double, PersistableTuple<double, double>>(writer,
                "Data", _data);
        }
    }
}
