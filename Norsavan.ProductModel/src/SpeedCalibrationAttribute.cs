/*
 * Holds speed calibration data as a list of (speed, period, decay coefficient) triples and builds
 * one-parameter B-splines over speed from it: one for period, one for decay. The spline builders
 * and Equals sort the stored triples by speed in place. So the order reported by Speeds, Periods
 * and DecayCoefficients is whatever the last sort or load left. The whole list is persisted as one
 * generic collection under "Dictionary". A companion converter turns a speed calibration attribute
 * into a fixed label when converting to string.
 */
using System;
using System.Collections.Generic;
using FenleLio.Math;
using FenleLio.Framework;
using System.ComponentModel;
using System.Globalization;

namespace Norsavan.ProductModel
{
    public class SpeedCalibrationInstanceAttributeConverter : SortedGlobalizedObjectConverter
    {
        public override object ConvertTo(ITypeDescriptorContext context, System.Globalization.CultureInfo culture,
            object value, Type destinationType)
        {
            // Only string conversion of a SpeedCalibrationInstanceAttribute is intercepted; every
            // other value or target type goes to the base converter.
            if (destinationType == typeof(string) && value is SpeedCalibrationInstanceAttribute)
            {
                return "Speed Calibration Attribute";
            }
            return base.ConvertTo(context, culture, value, destinationType);
        }
    }

    public class SpeedPeriodDecayDictionary : PersistableBase, IEquatable<SpeedPeriodDecayDictionary>
    {
        #region Constructors

        public SpeedPeriodDecayDictionary()
        {
            _data = new List<PersistableTuple<double, double, double>>();
        }

        /// <summary>
        /// Copies the incoming list so later changes to the caller's list do not reach this
        /// dictionary, though the tuple objects themselves are shared.
        /// </summary>
        public SpeedPeriodDecayDictionary(IList<PersistableTuple<double, double, double>> data)
        {
            _data = new List<PersistableTuple<double, double, double>>(data);
        }

        #endregion

        #region Methods
        public int Count
        {
            get
            {
                return _data.Count;
            }
        }

        /// <summary>
        /// Uses speeds as the spline's parameter values and decay coefficients (Item3) as its
        /// control values, in ascending speed order.
        /// </summary>
        public BSpline1p<ValueControlPoint> CreateDecayBSpline(int degree)
        {
            // Sorting by the sign of the speed difference orders ascending; for speeds 5 and 2,
            // Math.Sign(3) is 1, so 2 comes first. This reorders the stored list permanently.
            _data.Sort((a, b) => Math.Sign(a.Item1 - b.Item1));
            IList<double> res = new List<double>();
            IList<ValueControlPoint> cntl = new List<ValueControlPoint>();

            foreach (var entry in _data)
            {
                res.Add(entry.Item1);
                cntl.Add(new ValueControlPoint(entry.Item3));
            }
            return new BSpline1p<ValueControlPoint>(degree, res, cntl);
        }

        /// <summary>
        /// Same as CreateDecayBSpline, but the control values are the periods (Item2).
        /// </summary>
        public BSpline1p<ValueControlPoint> CreatePeriodBSpline(int degree)
        {
            _data.Sort((a, b) => Math.Sign(a.Item1 - b.Item1));
            IList<double> res = new List<double>();
            IList<ValueControlPoint> cntl = new List<ValueControlPoint>();

            foreach (var entry in _data)
            {
                res.Add(entry.Item1);
                cntl.Add(new ValueControlPoint(entry.Item2));
            }
            return new BSpline1p<ValueControlPoint>(degree, res, cntl);
        }

        /// <summary>
        /// Each of these three getters builds a fresh list from the current stored order, so
        /// editing the returned list never changes the stored data.
        /// </summary>
        [Unit(DerivedDimension.Speed)]
        [TypeConverter(typeof(UnitizedCollectionConverter))]
        public IList<double> Speeds
        {
            get
            {
                IList<double> res = new List<double>();
                foreach (var entry in _data)
                {
                    res.Add(entry.Item1);
                }
                return res;
            }
        }

        [Unit(BaseDimension.Time)]
        [TypeConverter(typeof(UnitizedCollectionConverter))]
        public IList<double> Periods
        {
            get
            {
                IList<double> res = new List<double>();
                foreach (var entry in _data)
                {
                    res.Add(entry.Item2);
                }
                return res;
            }
        }

        [Unit]
        [TypeConverter(typeof(UnitizedCollectionConverter))]
        public IList<double> DecayCoefficients
        {
            get
            {
                IList<double> res = new List<double>();
                foreach (var entry in _data)
                {
                    res.Add(entry.Item3);
                }
                return res;
            }
        }
        #endregion

        #region IEquatable<SpeedPeriodDecayDictionary> Members

        /// <summary>
        /// Two dictionaries of different length are unequal at once; otherwise both lists are
        /// sorted by speed so entries can be compared position by position with exact double
        /// equality.
        /// </summary>
        public bool Equals(SpeedPeriodDecayDictionary other)
        {
            if (_data.Count != other._data.Count)
                return false;

            _data.Sort((a, b) => Math.Sign(a.Item1 - b.Item1));
            other._data.Sort((a, b) => Math.Sign(a.Item1 - b.Item1));

            for (int i = 0; i < _data.Count; i++)
            {
                if (_data[i].Item1 != other._data[i].Item1 ||
                    _data[i].Item2 != other._data[i].Item2 ||
                    _data[i].Item3 != other._data[i].Item3)
                    return false;
            }

            return true;
        }

        #endregion

        #region Serialization
        public override void DeserializeCompoundTypeMembers(IFenleLioCompoundTypeReader reader)
        {
            base.DeserializeCompoundTypeMembers(reader);
            List<PersistableTuple<double, double, double>> dictionaryData = new List<PersistableTuple<double, double, double>>();
            // The stored list is replaced only when the reader finds a "Dictionary" entry;
            // otherwise the existing data is kept.
            if (SerializationHelper.ReadGenericCollection(reader, "Dictionary", dictionaryData))
            {
                _data = new List<PersistableTuple<double, double,double>>(dictionaryData);
            }
        }

        public override void SerializeCompoundTypeMembers(IFenleLioCompoundTypeWriter writer)
        {
            base.SerializeCompoundTypeMembers(writer);
            SerializationHelper.WriteGenericCollection<PersistableTuple<double, double, double>>(writer, "Dictionary", _data);
        }
        #endregion
        #region Private Data

        private List<PersistableTuple<double, double, double>> _data = null;

        #endregion

    }
}
