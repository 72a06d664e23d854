using System.Linq;
using FenleLio.Framework;

namespace Norsavan.ProductModel
{
    /// <summary>
    /// This class contains the magnitude and phase of an amplitduinal response.
    /// </summary>
    public class MagnitudePhase : PersistableBase, IPersistable
    {
        private double _magnitude;
        private double _phase;

        /// <summary>
        /// The default constructor.
        /// </summary>
        public MagnitudePhase()
        {
            _magnitude = 0.0;
            _phase = 0.0;
        }

        /// <summary>
        /// Constructs a response from a magnitude and a phase.
        /// </summary>
        /// <param name="magnitude"> The magnitude </param>
        /// <param name="phase"> The phase </param>
        public MagnitudePhase(double magnitude, double phase)
        {
            _magnitude = magnitude;
            _phase = phase;
        }
        
        /// <summary>
        /// The magnitude of the complex response.
        /// </summary>
        public double Magnitude
        {
            get
            {
                return _magnitude;
            }
            set
            {
                _magnitude = value;
                // The field setters notify persistence of the change, but the constructors and
                // deserialization set the fields directly and do not notify.
                RaiseNotifyPersistablePropertyChanged("Magnitude");
            }
        }

        /// <summary>
        /// The phase of the complex response.
        /// </summary>
        public double Phase
        {
            get
            {
                return _phase;
            }
            set
            {
                _phase = value;
                RaiseNotifyPersistablePropertyChanged("Phase");
            }
        }

        #region Persistence

        public override void DeserializeSimpleTypeMembers(IFenleLioSimpleTypeReader reader)
        {
            base.DeserializeSimpleTypeMembers(reader);

            double val;
            // Fields missing from the stored data keep their current values, 0.0 after the default
            // constructor.
            if (reader.ReadValue("magnitude", out val))
            {
                _magnitude = val;
            }

            if (reader.ReadValue("phase", out val))
            {
                _phase = val;
            }
        }

        public override void SerializeSimpleTypeMembers(IFenleLioSimpleTypeWriter writer)
        {
            base.SerializeSimpleTypeMembers(writer);

            writer.WriteValue("magnitude", _magnitude);
            writer.WriteValue("phase", _phase);
        }

        #endregion
    }
}
