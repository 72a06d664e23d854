/*
 * Represents a one-dimensional weighted point as a raw value and a weight called the flavor, whose
 * coordinate is value divided by flavor. Add, ScalarMultiply and ScaleAndAdd act on the raw pair,
 * so blends are formed in weighted form, and the coordinate comes back only through
 * GetRangeValues. SetRangeValues goes the other way, multiplying a coordinate by a flavor.
 * Arithmetic and SetRangeValues return new instances; only the Value setter and deserialization
 * change a point in place.
 */
using System;
using System.Collections.Generic;
using FenleLio.Framework;
using FenleLio.Math;

namespace FenleLio.Math.Blossoming
{
    public class DoubleControlPoint : LightWeightPersistableBase, IControlPoint<DoubleControlPoint>, FenleLio.Math.IControlPoint<DoubleControlPoint>, ICloneable
    {
        /// <summary>
        /// Default point: coordinate 0 with flavor 1.
        /// </summary>
        public DoubleControlPoint()
        {
            _value = 0.0;
            _flavor = 1.0;
        }

        public DoubleControlPoint(double value, double flavor = 1.0)
        {
            _value = value;
            _flavor = flavor;
        }

        public DoubleControlPoint(DoubleControlPoint other) : this(other._value, other._flavor)
        {
        }

        public double Value
        { 
            get 
            {
                return _value;
            } 
            set 
            {
                _value = value; 

                RaiseNotifyPersistableStateChanged();
            }
        }

        /// <summary>
        /// Adds scale times the other point to both value and flavor; (1,1).ScaleAndAdd(2, (3,1))
        /// gives (7,3), coordinate 7/3.
        /// </summary>
        public DoubleControlPoint ScaleAndAdd(double scale, DoubleControlPoint otherControlPt)
        {
            return new DoubleControlPoint(_value + scale * otherControlPt._value, _flavor + scale * otherControlPt._flavor);
        }

        #region IControlPoint<DoubleControlPoint> Members

        public int Dimension { get { return 1; } }

        /// <summary>
        /// Divides by the flavor: value 6 with flavor 2 gives coordinate 3. A flavor of 0 gives an
        /// infinite or NaN result under double division.
        /// </summary>
        public IList<double> GetRangeValues()
        {
            return new [] { _value/_flavor };
        }

        public DoubleControlPoint SetRangeValues(IList<double> rangeValues)
        {
            // Exactly one value is required because the dimension is always 1.
            if (rangeValues.Count != 1)
            {
                throw new ArgumentException("The list had zero or more than one value", "rangeValues");
            }
            // Keeps the current flavor and stores the given number multiplied by the flavor
            // as the raw value.
            return new DoubleControlPoint(rangeValues[0] * _flavor, _flavor);
        }

        /// <summary>
        /// Like the overload above but with the given flavor: coordinate 3 with flavor 2 stores
        /// value 6.
        /// </summary>
        public DoubleControlPoint SetRangeValues(IList<double> rangeValues, double flavor)
        {
            if (rangeValues.Count != 1)
            {
                throw new ArgumentException("The list had zero or more than one value", "rangeValues");
            }
            return new DoubleControlPoint(rangeValues[0] * flavor, flavor);
        }

        public double Flavor { get { return _flavor; } }

        #endregion

        #region IControlPoint<DoubleControlPoint> Members


        public DoubleControlPoint ExtractType()
        {
            return Clone() as DoubleControlPoint;
        }

        /// <summary>
        /// Scaling value and flavor together leaves the coordinate unchanged: (6,2) times 3 is
        /// (18,6), still 3.
        /// </summary>
        public DoubleControlPoint ScalarMultiply(double scale)
        {
            return new DoubleControlPoint(scale*_value, scale*_flavor);
        }

        /// <summary>
        /// Adds raw values and flavors, so (2,1) + (6,2) gives (8,3), coordinate 8/3, a weighted
        /// average of 2 and 3 rather than their sum.
        /// </summary>
        public DoubleControlPoint Add(DoubleControlPoint other)
        {
            return new DoubleControlPoint(other._value + _value, other._flavor + _flavor);
        }

        #endregion

        #region IControlPoint Members


        /// <summary>
        /// Returns the raw value, not divided by the flavor, and passes the flavor back separately.
        /// </summary>
        public IList<double> GetRangeValues(out double flavor)
        {
            flavor = _flavor;
            return new[] { _value };
        }

        #endregion

        #region IFenleLioSerializable Members

        /// <summary>
        /// Stores the raw value and the flavor, not the coordinate.
        /// </summary>
        public override void SerializeSimpleTypeMembers(IFenleLioSimpleTypeWriter writer)
        {
            base.SerializeSimpleTypeMembers(writer);
            writer.WriteValue("Value", _value);
            writer.WriteValue("Flavor", _flavor);
        }

        public override void DeserializeSimpleTypeMembers(IFenleLioSimpleTypeReader reader)
        {
            base.DeserializeSimpleTypeMembers(reader);
            reader.ReadValue("Value", out _value);
            reader.ReadValue("Flavor", out _flavor);
        }


        #endregion

        private double _value;
        private double _flavor;
    }
}
