using System.ComponentModel;
using FenleLio.Framework;

namespace FenleLio.ProductModel
{
    /// <summary>
    /// Contains 3 or 4 values that define the behavior of a PID controller.
    /// </summary>
    [TypeConverter(typeof(PIDControllerValuesConverter))]
    [RefreshProperties(RefreshProperties.All)]
    public class PIDControllerValues : PersistableBase
    {
        double _p;
        double _i;
        double _d;
        double _maxIntegral;
        /// <summary>
        /// Default Constructor
        /// </summary>
        public PIDControllerValues()
            : this(0, 0, 0, 0)
        {
        }
        /// <summary>
        /// Constructor with values.
        /// </summary>
        public PIDControllerValues(double proportional = 0, double integral = 0, double derivative = 0, double maxIntegral = 0)
        {
            // All four values default to zero, so a controller built with the default constructor
            // produces no output until gains are set.
            _p = proportional;
            _i = integral;
            _d = derivative;
            _maxIntegral = maxIntegral;
        }
        /// <summary>
        /// The maximum contribution of the integral term.
        /// </summary>
        [TypeConverter(typeof(UnitConverter))]
        [RefreshProperties(RefreshProperties.All)]
        [PropertyOrder(3)]
        public virtual double MaxIntegral
        {
            // MaxIntegral is listed last in the grid by PropertyOrder(3), even though it comes
            // first in the serialized data.
            get { return _maxIntegral; }
            set
            {
                // Every setter raises the change notification even when the new value equals the
                // old one.
                _maxIntegral = value;
                RaiseNotifyPersistablePropertyChanged("MaxIntegral");
            }
        }
        /// <summary>
        /// The proportional gain of the PID controller.
        /// </summary>
        [TypeConverter(typeof(UnitConverter))]
        [RefreshProperties(RefreshProperties.All)]
        [PropertyOrder(0)]
        public virtual double ProportionalGain
        {
            get { return _p; }
            set
            {
                _p = value;
                RaiseNotifyPersistablePropertyChanged("ProportionalGain");
            }
        }
        /// <summary>
        /// The integral gain of the PID controller.
        /// </summary>
        [TypeConverter(typeof(UnitConverter))]
        [RefreshProperties(RefreshProperties.All)]
        [PropertyOrder(1)]
        public virtual double IntegralGain
        {
            get { return _i; }
            set
            {
                _i = value;
                RaiseNotifyPersistablePropertyChanged("IntegralGain");
            }
        }
        /// <summary>
        /// The derivative gain of the PID controller.
        /// </summary>
        [TypeConverter(typeof(UnitConverter))]
        [RefreshProperties(RefreshProperties.All)]
        [PropertyOrder(2)]
        public virtual double DerivativeGain
        {
            get { return _d; }
            set
            {
                _d = value;
                RaiseNotifyPersistablePropertyChanged("DerivativeGain");
            }
        }

        #region manual serialization
        /// <summary>
        /// Method to deserialize the controller values.
        /// </summary>
        public override void DeserializeSimpleTypeMembers(IFenleLioSimpleTypeReader reader)
        {
            // Each key is read on its own, so a key missing from the stored data leaves that field
            // at its constructor value instead of failing the load.
            base.DeserializeSimpleTypeMembers(reader);
            double value;
            if (reader.ReadValue("maxIntegral", out value))
                _maxIntegral = value;
            if (reader.ReadValue("proportionalGain", out value))
                _p = value;
            if (reader.ReadValue("integralGain", out value))
                _i = value;
            if (reader.ReadValue("derivativeGain", out value))
                _d = value;
        }
        /// <summary>
        /// Method to serialize the controller values.
        /// </summary>
        public override void SerializeSimpleTypeMembers(IFenleLioSimpleTypeWriter writer)
        {
            base.SerializeSimpleTypeMembers(writer);
            // The key names written here must match those read in DeserializeSimpleTypeMembers;
            // renaming one makes older saved data silently fall back to the defaults.
            writer.WriteValue("maxIntegral", _maxIntegral);
            writer.WriteValue("proportionalGain", _p);
            writer.WriteValue("integralGain", _i);
            writer.WriteValue("derivativeGain", _d);
        }
        #endregion
    }
}
