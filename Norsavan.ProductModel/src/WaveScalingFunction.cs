using FenleLio.Framework;
using FenleLio.Geometry;
using FenleLio.Math;

namespace Norsavan.ProductModel
{
    /// <summary>
    /// A class that describes a simple linear amplitude scaling event with ramp up and ramp down.
    /// </summary>
    public class WaveScalingFunction : PersistableBase
    {
        #region fields
        /// <summary>
        /// the start time of the "event"
        /// </summary>
        protected double _startTime;

        /// <summary>
        /// the duration time of the event
        /// </summary>
        protected double _duration;

        /// <summary>
        /// the scaling factor applied to the amplitude during the event
        /// </summary>
        protected double _scaleFactor;

        /// <summary>
        /// the duration of the transition period (ramp up) of this event
        /// </summary>
        protected double _transitionTimeStart;

        /// <summary>
        /// the transition duration (ramp down) following the event time
        /// </summary>
        protected double _transitionTimeEnd;

        /// <summary>
        /// The type of this wave event scaling function
        /// </summary>
        protected WaveEvolutionType _evoType;

        /// <summary>
        /// a cached value for efficiency of computation
        /// </summary>
        protected double _startPlusTransition;

        /// <summary>
        /// a cached value for efficiency of computation
        /// </summary>
        protected double _totalEventTime;

        /// <summary>
        /// a cached value for efficiency of computation
        /// </summary>
        protected double _startTransitionDurationTime;

        /// <summary>
        /// a cached value for efficiency of computation
        /// </summary>
        protected double _scaleFactorMinusOne;

        #endregion
        /// <summary>
        /// Constructor for WaveScalingFunction with default values.
        /// </summary>
        public WaveScalingFunction()
        {
            //Set it to none
            _evoType = WaveEvolutionType.None;
        }

        /// <summary>
        /// Constructor for WaveScalingFunction.
        /// </summary>
        /// <param name="startTime"></param>
        /// <param name="duration"></param>
        /// <param name="scaleFactor"></param>
        /// <param name="transitionTime"></param>
        /// <param name="evoType"></param>
        public WaveScalingFunction(double startTime, double duration, double scaleFactor, double transitionTime, WaveEvolutionType evoType)
            : this()
        {
            // The cached boundaries below are derived once here; after deserialization they come
            // back as stored rather than being recomputed, so stored values must stay consistent
            // with the raw times.
            _startTime = startTime;
            _duration = duration;
            _scaleFactor = scaleFactor;
            // One transition time serves both the ramp up and the ramp down.
            _transitionTimeEnd = transitionTime;
            _transitionTimeStart = transitionTime;
            _evoType = evoType;
            // Example: start 10, transition 2, duration 5 gives ramp up over 10 to 12, full scale
            // over 12 to 17, ramp down over 17 to 19.
            _startPlusTransition = _startTime + _transitionTimeStart;
            _totalEventTime = _startPlusTransition + _transitionTimeEnd + _duration;
            _startTransitionDurationTime = _startPlusTransition + _duration;
            // Stored as scale minus one so the ramps interpolate between 1 and the scale factor; a
            // factor below 1 makes the ramps go downward.
            _scaleFactorMinusOne = _scaleFactor - 1.0;
        }

        #region public function to compute amplitude
        /// <summary>
        /// Returns the amplitude for a given t.
        /// </summary>
        /// <param name="t"></param>
        /// <returns></returns>
        public double ScaleAmplitude(double t)
        {
            // Any evolution type not listed in the switch falls through with a factor of 0, so its
            // waves vanish.
            double s = 0.0;
            switch (_evoType)
            {
                case WaveEvolutionType.Linear:
                    if (t < _startTime)
                    {
                        s = 1.0;
                    }
                    else if (t >= _startTime && t < _startPlusTransition)
                    {
                        // Example: start 10, transition 2, scale 3 at t = 11 gives 1 + 0.5 * 2 =
                        // 2. A transition time of zero skips this branch, because the interval is
                        // empty.
                        s = 1.0 + (t - _startTime) / (_transitionTimeStart) * _scaleFactorMinusOne;
                    }
                    else if (t >= _startPlusTransition && t <= _startTransitionDurationTime)
                    {
                        s = _scaleFactor;
                    }
                    else if (t > _startTransitionDurationTime && t < _totalEventTime)
                    {
                        // Mirrors the ramp up: the factor falls linearly from the scale factor
                        // back to 1 over the end transition.
                        s = _scaleFactor - (t - _startTransitionDurationTime) / (_transitionTimeEnd) * _scaleFactorMinusOne;
                    }
                    else
                    {
                        s = 1.0;
                    }
                    break;
                case WaveEvolutionType.None:
                    s = 1.0;
                    break;
            }
            return s;
        }

        #endregion

        #region public properties
        /// <summary>
        /// The EvolutionType of this wave scaling amplitude function.
        /// </summary>
        public WaveEvolutionType EvolutionType
        {
            get { return _evoType; }
        }
        #endregion

        #region Serialization
        /// <summary>
        /// Deserialize the simple types.
        /// </summary>
        /// <param name="reader"></param>
        public override void DeserializeSimpleTypeMembers(IFenleLioSimpleTypeReader reader)
        {
            base.DeserializeSimpleTypeMembers(reader);
            double val;
            if (reader.ReadValue("startTime", out val))
            {
                _startTime = val;
            }
            if (reader.ReadValue("duration", out val))
            {
                _duration = val;
            }
            if (reader.ReadValue("transitionStart", out val))
            {
                _transitionTimeStart = val;
            }
            if (reader.ReadValue("transitionEnd", out val))
            {
                _transitionTimeEnd = val;
            }
            if (reader.ReadValue("scaleFactor", out val))
            {
                _scaleFactor = val;
            }
            // The derived boundaries are read as stored; a file that omits them leaves them at
            // zero, so the ramp windows no longer match the raw times.
            if (reader.ReadValue("startPlusTransition", out val))
            {
                _startPlusTransition = val;
            }
            if (reader.ReadValue("totalEventTime", out val))
            {
                _totalEventTime = val;
            }
            if (reader.ReadValue("startTransitionDuration", out val))
            {
                _startTransitionDurationTime = val;
            }
            if (reader.ReadValue("scaleFactorMinusOne", out val))
            {
                _scaleFactorMinusOne = val;
            }
            WaveEvolutionType evo;
            if (reader.ReadValue<WaveEvolutionType>("evolutionType", out evo))
            {
                _evoType = evo;
            }
        }

        /// <summary>
        /// Serialize the simple types.
        /// </summary>
        /// <param name="writer"></param>
        public override void SerializeSimpleTypeMembers(IFenleLioSimpleTypeWriter writer)
        {
            base.SerializeSimpleTypeMembers(writer);
            writer.WriteValue("startTime", _startTime);
            writer.WriteValue("duration", _duration);
            writer.WriteValue("transitionStart", _transitionTimeStart);
            writer.WriteValue("transitionEnd", _transitionTimeEnd);
            writer.WriteValue("scaleFactor", _scaleFactor);
            writer.WriteValue("startPlusTransition", _startPlusTransition);
            writer.WriteValue("totalEventTime", _totalEventTime);
            writer.WriteValue("startTransitionDuration", _startTransitionDurationTime);
            writer.WriteValue("scaleFactorMinusOne", _scaleFactorMinusOne);
            writer.WriteValue<WaveEvolutionType>("evolutionType", _evoType);
        }
        #endregion
    }
}
