using System;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.Collections.Generic;
using System.Collections;

using FenleLio.Framework;
using FenleLio.Math;
using FenleLio.ProductModel;
using DisplayNameAttribute = FenleLio.Framework.DisplayNameAttribute;

namespace Norsavan.ProductModel
{
    /// <summary>
    /// An instance attribute holding the data associated with the naturaly yaw decay test.
    /// </summary>
    [TypeConverter(typeof(YawDecayInstanceAttributeConverter))]
    public class YawDecayInstanceAttribute : InstanceAttributeBase<SpeedPeriodDecayDictionary>
    {
        [NoAutoInitializeAttribute()]
        BSpline1p<ValueControlPoint> _decayToShipSpeed;
        [NoAutoInitializeAttribute()]
        BSpline1p<ValueControlPoint> _periodToShipSpeed;

        private double _proportionalGain;
        private int _degree;

        public YawDecayInstanceAttribute()
        {
            _degree = 3;
            _proportionalGain = 0.0;
            _decayToShipSpeed = null;
            _periodToShipSpeed = null;
        }

        public YawDecayInstanceAttribute(SpeedPeriodDecayDictionary data, int degree, double proportionalGain)
            : base(data)
        {
            // Data and degree have to be valid.
            if (data == null)
            {
                throw new ArgumentNullException("SpeedPeriodDecayDictionary of speed, yaw period and decay coefficient can not be null.");
            }

            if (data.Count < degree + 1)
            {
                throw new ArgumentOutOfRangeException("The number of data points must be one more than degree.");
            }

            _degree = degree;
            _proportionalGain = proportionalGain;

            _decayToShipSpeed = Data.CreateDecayBSpline(_degree);

            _periodToShipSpeed = Data.CreatePeriodBSpline(_degree);


            if (_decayToShipSpeed == null || _periodToShipSpeed == null)
            {
                throw new InvalidOperationException("SortedDictionary of speed, yaw period and decay coefficient failed to spline properly");
            }
        }


        #region IYawDecayInstanceAttribute Members

        /// <summary>
        /// Get the proportional gain of the yaw autopilot.
        /// </summary>
        [Unit()]
        [Category("")]
        [DisplayName("Proportional Gain")]
        [ReadOnly(true)]
        [TypeConverter(typeof(UnitConverter))]
        [Description("The proportional gain used in the autopilot analysis.")]
        [PropertyOrder(1)]
        public double ProportionalGain
        {
            get { return _proportionalGain; }
            set
			{
				_proportionalGain = value;
			}
        }


        /// <summary>
        /// Get the vessel speeds associated with the yaw decay data.
        /// </summary>
        [Unit(DerivedDimension.Velocity)]
        [Category("")]
        [DisplayName("Speeds")]
        [Description("The vessels speeds covering the yaw decay data associated with this attribute.")]
        [TypeConverter(typeof(UnitizedCollectionConverter))]
        [PropertyOrder(2)]
        public IList<double> Speeds
        {
            get { return Data.Speeds; }
        }

        /// <summary>
        /// Get yaw the periods computed from the yaw data.
        /// </summary>
        [Unit(BaseDimension.Time)]
        [Category("")]
        [DisplayName("Yaw Periods")]
        [Description("The yaw periods computed from the yaw decay simulations used to create this attribute.")]
        [TypeConverter(typeof(UnitizedCollectionConverter))]
        [PropertyOrder(3)]
        public IList<double> Periods
        {
            get { return Data.Periods; }
        }


        /// <summary>
        /// Get the decay coefficients computed from the yaw data.
        /// </summary>
        [Unit()]
        [Category("")]
        [DisplayName("Yaw Decay Coefficients")]
        [Description("The yaw decay coefficients computed from the yaw decay simulations used to create this attribute.")]
        [TypeConverter(typeof(UnitizedCollectionConverter))]
        [PropertyOrder(4)]
        public IList<double> DecayCoefficients
        {
            get { return Data.DecayCoefficients; }
        }

        /// <summary>
        /// Get the degree of the bspline used to fit the yaw data
        /// </summary>
        [Category("")]
        [DisplayName("Bspline Degree")]
        [Description("The degree of the bspline used to interpolate the roll decay data.")]
        [PropertyOrder(5)]
        public int Degree
        {
            get { return _degree; }
        }


        /// <summary>
        /// Evaluate the decay value from a specified speed.
        /// </summary>
        /// <param name="shipSpeed"></param>
        /// <returns></returns>
        public double EvaluateDecay(double shipSpeed)
        {
            return _decayToShipSpeed.Evaluate(shipSpeed, true).Value;
        }

        /// <summary>
        /// Evaluate the yaw period from a specified speed.
        /// </summary>
        /// <param name="shipSpeed"></param>
        /// <returns></returns>
        public double EvaluateYawPeriod(double shipSpeed)
        {
            return _periodToShipSpeed.Evaluate(shipSpeed, true).Value;
        }



        #endregion

        #region InstanceAttributeBase Members

        public override void DeserializeSimpleTypeMembers(IFenleLioSimpleTypeReader reader)
        {
            base.DeserializeSimpleTypeMembers(reader);

            reader.ReadValue("proportionalGain", out _proportionalGain);
            reader.ReadValue("degree", out _degree);


        }

        /// <summary>
        /// Called after deserialization is complete to perform any additional steps required to prepare
        /// the object for use.
        /// </summary>

        [NoPrePostDeserialize()]
        public override void PostDeserialize()
        {

            base.PostDeserialize();

            _decayToShipSpeed = Data.CreateDecayBSpline(_degree);

            _periodToShipSpeed = Data.CreatePeriodBSpline(_degree);


            if (_decayToShipSpeed == null || _periodToShipSpeed == null)
            {
                throw new InvalidOperationException("SortedDictionary of speed, yaw period and decay coefficient failed to spline properly");
            }

        }

        public override void SerializeSimpleTypeMembers(IFenleLioSimpleTypeWriter writer)
        {
            base.SerializeSimpleTypeMembers(writer);

            writer.WriteValue("proportionalGain", _proportionalGain);
            writer.WriteValue("degree", _degree);

        }

        #endregion
    }
}
