using System;
using FenleLio.Math;
using FenleLio.Framework.Business;
using FenleLio.Framework;
namespace FenleLio.ProductModel
{
    /// <summary>
    /// Models a controllable parameter of a product (ie, control variable)
    /// Example 1 (Parameter to vary): A magnetic valve where the set-point is a pressure on the magnet
    /// Example 2 (Tracking objective variable): A thrust vane, where the set-point is an angle.
    /// The magnitude of the thrust acting on the mass of an object is a function of the orientation of the vane.
    /// A simple model (not including many effects such as aerodyanamics) would be 
    /// Force = Thrust * Cos( Angle where the angle is the angle relative to 'Thrust' )
    /// Setting the angle of the vane to 90 degree forces the net force on the Object to be zero.
    /// We are tracking-the-angle, which serves as the objective, in this example.
    /// </summary>
    public class InstantaneousActuator : EntityBase, IActuator
    {
        #region Data members

        Extent1d _validExtent;

        #endregion

        #region Constructors / Initialization / Serialization
        
        public InstantaneousActuator()
            :base()
        { 
            // An open extent leaves commands unclamped.
            _validExtent = Extent1d.Open;
        }

        public InstantaneousActuator(InstantaneousActuator other)
            : base()
        {
            // Copies the extent so that changing one actuator's limits does not change the other.
            _validExtent = new Extent1d(other._validExtent);
        }

        public InstantaneousActuator(double minValue, double maxValue)
            :base()
        {
            _validExtent = new Extent1d(minValue, maxValue);
        }

        /// <summary>
        /// Specifies the minimum value that the controller command can take on.
        /// </summary>
        public double MinimumValue
        {
            get
            {
                return _validExtent.Min;
            }
            set
            {
                // No check is made that the minimum stays at or below the maximum.
                _validExtent.Min = value;
                RaiseNotifyPersistablePropertyChanged("MinimumValue");
            }
        }

        /// <summary>
        /// Specifies the maximum value that the controller command can take on.
        /// </summary>
        public double MaximumValue
        {
            get
            {
                return _validExtent.Max;
            }
            set
            {
                _validExtent.Max = value;
                RaiseNotifyPersistablePropertyChanged("MaximumValue");
            }
        }
        public override void DeserializeCompoundTypeMembers(IFenleLioCompoundTypeReader reader)
        {
            base.DeserializeCompoundTypeMembers(reader);
            IFenleLioSerializable serializable = null;
            if (reader.ReadAndCreateInstance("Extent", out serializable))
            {
                _validExtent = (Extent1d)serializable;
            }
        }

        public override void SerializeCompoundTypeMembers(IFenleLioCompoundTypeWriter writer)
        {
            base.SerializeCompoundTypeMembers(writer);
            writer.WriteSerializableInstance("Extent", _validExtent);
        }

        #endregion

        #region IActuator Interface

        /// <summary>
        /// Indicates whether the model is providing an actuation response over time
        /// </summary>
        public bool IsDynamic
        {
            get { return false; }
        }


        /// <summary>
        /// Sets the value to the clamped command at once and returns a zero rate, so the integrator
        /// does not move it further; a command of 12 with extent [0, 10] gives value 10.
        /// </summary>
        public double Evaluate(IControlVariable controlVariable, double controlVariableRate)
        {
            controlVariable.Value = _validExtent.ClampValue(controlVariable.CommandedValue);
            return 0.0;
        }


        /// <summary>
        /// Always zero because the response is instantaneous; assignments are ignored.
        /// </summary>
        public double TimeConstant
        {
            get
            {
                return 0.0;
            }
            set
            {
            }
        }
        #endregion
    }
}
