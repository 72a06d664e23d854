using System;
using System.Collections.Generic;
using System.ComponentModel;
using FenleLio.Framework;
using FenleLio.Math;
using DisplayNameAttribute = FenleLio.Framework.DisplayNameAttribute;

namespace Norsavan.ProductModel
{
    /// <summary>
    /// Instance attribute for roll decay data over vessel speed.
    /// </summary>
    [TypeConverter(typeof(RollDecayInstanceAttributeConverter))]
    public class RollDecayInstanceAttribute : InstanceAttributeBase<SpeedPeriodDecayDictionary> 
    {
        /// <summary>
        /// Construct and initialize a default RollDecayAttribute.
        /// </summary>
        public RollDecayInstanceAttribute()
            : base()
        {
            _degree         = 3;
            _initialRateP   = 0.0;
            _decayToShipSpeed = null;
            _periodToShipSpeed = null;
        }

        /// <summary>
        /// Construct and initialize an RollDecayAttribute from vessels speeds, associated roll periods, 
        /// and roll decay coefficients along with a desired spline degree and initial rate.
        /// </summary>
        public RollDecayInstanceAttribute(SpeedPeriodDecayDictionary data, int degree, double initialRateP)
            : base(data)
        {
            if (data == null)
            {
                throw new ArgumentNullException("SpeedPeriodDecayDictionary of speed, Roll period and decay coefficient can not be null.");
            }

            // A spline of degree d needs at least d + 1 points; the default degree 3 needs four
            // speeds.
            if (data.Count < degree+1)
            {
                throw new ArgumentOutOfRangeException("The number of data points must be one more than degree.");
            }

            _degree         = degree;
            _initialRateP   = initialRateP;
            // The splines are derived from Data and not serialized; PostDeserialize must rebuild
            // them the same way.
            _decayToShipSpeed  = Data.CreateDecayBSpline(_degree);
            _periodToShipSpeed     = Data.CreatePeriodBSpline(_degree);

            if (_decayToShipSpeed == null || _periodToShipSpeed == null)
            {
                throw new InvalidOperationException("SortedDictionary of speed, Roll period and decay coefficient failed to spline properly");
            }

        }

        /// <summary>
        /// Initial rate of parameter P to be used in the roll autopilot analysis.
        /// </summary>
        [Unit(DerivedDimension.AngularAcceleration)]
        [TypeConverter(typeof(UnitConverter))]
        [ReadOnly(true)]
        [DisplayName("Initial Rate of P")]
        [Category("")]
        [Description("The initial rate p used in the autopilot analysis.")]
        [PropertyOrder(1)]
        public double InitialRateP
        {
            get
            {
                return _initialRateP;
            }
            set
            {
                _initialRateP = value;
            }
        }

        /// <summary>
        /// Collection of ship speeds associated with the roll decay simulations.
        /// </summary>
        [Unit(DerivedDimension.Velocity)]
        [TypeConverter(typeof(UnitizedCollectionConverter))]
        [DisplayName("Speeds")]
        [Category("")]
        [Description("The vessels speeds covering the roll decay data associated with this attribute.")]
        [PropertyOrder(2)]
        public IList<double> Speeds
        {
            get
            {
                return Data.Speeds;
            }
        }

        /// <summary>
        /// Collection of roll period values associated with the roll decay simulations run at the associate speeds.
        /// </summary>
        [Unit(BaseDimension.Time)]
        [TypeConverter(typeof(UnitizedCollectionConverter))]
        [DisplayName("Roll Periods")]
        [Category("")]
        [Description("The roll periods computed from the roll decay simulations used to create this attribute.")]
        [PropertyOrder(3)]
        public IList<double> Periods
        {
            get
            {
                return Data.Periods;
            }
        }
        /// <summary>
        /// Collection of roll decay coefficients associated with the roll decay simulations run at the associate speeds.
        /// </summary>
        [Unit]
        [TypeConverter(typeof(UnitizedCollectionConverter))]
        [DisplayName("Roll Decay Coefficients")]
        [Category("")]
        [Description("The roll decay coefficients computed from the roll decay simulations used to create this attribute.")]
        [PropertyOrder(4)]
        public IList<double> DecayCoefficients
        {
            get
            {
                return Data.DecayCoefficients;
            }
        }

        /// <summary>
        /// The degree of the bspline used to interpolate the data.
        /// </summary>
        [DisplayName("Bspline Degree")]
        [Category("")]
        [Description("The degree of the bspline used to interpolate the roll decay data.")]
        [PropertyOrder(5)]
        public int Degree
        {
            get
            {
                return _degree;
            }
        }

        /// <summary>
        /// Query the decay coefficient at a desired ship speed.
        /// </summary>
        public double EvaluateDecay(double shipSpeed)
        {
            // Evaluation goes through the spline with its true flag; callers get the value at any
            // speed the spline accepts.
            return _decayToShipSpeed.Evaluate(shipSpeed,true).Value;
        }

        /// <summary>
        /// Query the roll decay period at a desired ship speed.
        /// </summary>
        public double EvaluateRollPeriod(double shipSpeed)
        {
            return _periodToShipSpeed.Evaluate(shipSpeed,true).Value;
        }

        /// <summary>
        /// Deserialize simple type data in the FenleLio Serialization format.
        /// </summary>
        public override void DeserializeSimpleTypeMembers(IFenleLioSimpleTypeReader reader)
        {
            base.DeserializeSimpleTypeMembers(reader);
            reader.ReadValue("initialRateP", out _initialRateP);
            // Degree must be read before PostDeserialize runs, since the splines are rebuilt from
            // it.
            reader.ReadValue("degree", out _degree);
        }

        /// <summary>
        /// Post deserialization steps.
        /// </summary>
        [NoPrePostDeserialize]
        public override void PostDeserialize()
        {
            base.PostDeserialize();
            // Rebuilding here keeps the splines in step with the deserialized data and degree; a
            // null result throws.
            _decayToShipSpeed     = Data.CreateDecayBSpline(_degree);
            _periodToShipSpeed    = Data.CreatePeriodBSpline(_degree);

            if (_decayToShipSpeed == null || _periodToShipSpeed == null)
            {
                throw new InvalidOperationException("SortedDictionary of speed, Roll period and decay coefficient failed to spline properly");
            }
        }

        /// <summary>
        /// Serialize simple types in the FenleLio serialization format to the writer provided.
        /// </summary>
        public override void SerializeSimpleTypeMembers(IFenleLioSimpleTypeWriter writer)
        {
            base.SerializeSimpleTypeMembers(writer);
            writer.WriteValue("initialRateP", _initialRateP);
            writer.WriteValue("degree", _degree);
        }

        /// <summary>
        /// Excluded from automatic initialization because these are always built from Data and the
        /// degree.
        /// </summary>
        [NoAutoInitialize]
        BSpline1p<ValueControlPoint> _decayToShipSpeed; // NURBS for roll decay coefficient versus ship speed.
        [NoAutoInitialize]
        BSpline1p<ValueControlPoint> _periodToShipSpeed;    // NURBS for roll period versus ship speed.
        private double _initialRateP;
        private int    _degree;
    }
}
