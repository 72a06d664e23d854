using FenleLio.Framework;
using FenleLio.Math;

namespace FenleLio.ProductModel
{
    /// <summary>
    /// A persistable class implementing IODEFunction for a harmonic rate.
    /// f(x) = A*omega*cos(omega*x + phi) + Offset
    /// </summary>
    public class HarmonicODEFunction : PersistableBase, IODEFunction
    {
        /// <summary>
        /// The default constructor.
        /// </summary>
        public HarmonicODEFunction()
        {
            _amp = 0;
            _freq = 0;
            _phase = 0;
            _offset = 0;
        }
        /// <summary>
        /// Create with a known value.
        /// </summary>
        public HarmonicODEFunction(double amp, double frequency, double phase, double offset = 0)
        {
            _amp = amp;
            _freq = frequency;
            _phase = phase;
            _offset = offset;
        }

        #region IMathematicalODEFunction implementation
        /// <summary>
        /// The offset added to the function value.
        /// </summary>
        public double AmplitudeOffset
        {
            get { return _offset; }
        }
        /// <summary>
        /// Fetch the amplitude.
        /// </summary>
        public double Amplitude
        {
            get { return _amp; }
        }
        /// <summary>
        /// Fetch the frequency.
        /// </summary>
        public double Frequency
        {
            get { return _freq; }
        }
        /// <summary>
        /// Fetch the phase.
        /// </summary>
        public double Phase
        {
            get { return _phase; }
        }

        #region IFunction implementation
        /// <summary>
        /// The actual function implementation.
        /// </summary>
        public double Evaluate(double arg)
        {
            // This is the time derivative of A*sin(omega*t + phi) plus Offset; for example, A=2,
            // omega=3, phi=0 at t=0 gives 6 plus Offset.
            return _amp * _freq * System.Math.Cos(_freq * arg + _phase) + _offset;
        }
        #endregion

        #region IMathematicalODEFunction implementation
        /// <summary>
        /// Evaluate the function's value and its derivatives.
        /// </summary>
        public double Evaluate(double time, out double firstDerivative, out double integralFrom0)
        {
            // Derivative of the value above, so the acceleration matches the velocity it gives.
            firstDerivative = -_amp*_freq*_freq*System.Math.Sin(_freq*time + _phase);
            // Integral from 0 of the value: with A=2, omega=3, phi=0, offset=0 at t=pi/6 this
            // gives 2*(sin(pi/2)-0) = 2. It is zero at time 0 whatever the phase.
            integralFrom0 = _offset*time + _amp*(System.Math.Sin(_freq*time+_phase) - System.Math.Sin(_phase));
            return Evaluate(time);
        }

        /// <summary>
        /// The lower bound of the domain for which the function is defined.
        /// </summary>
        public double LowerBound
        {
            get { return Double.NegativeInfinity; }
        }
        /// <summary>
        /// The upper bound of the domain for which the function is defined.
        /// </summary>
        public double UpperBound
        {
            get { return Double.PositiveInfinity; }
        }
        #endregion
        #endregion

        #region Serialization
        /// <summary>
        /// Overrides SerializeSimpleTypeMembers to write local simple types.
        /// </summary>
        public override void SerializeSimpleTypeMembers(IFenleLioSimpleTypeWriter writer)
        {
            base.SerializeSimpleTypeMembers(writer);
            writer.WriteValue("amp", _amp);
            writer.WriteValue("freq", _freq);
            writer.WriteValue("phase", _phase);
            writer.WriteValue("offset", _offset);
        }
        /// <summary>
        /// Overrides DeserializeSimpleTypeMembers to read local simple types.
        /// </summary>
        public override void DeserializeSimpleTypeMembers(IFenleLioSimpleTypeReader reader)
        {
            base.DeserializeSimpleTypeMembers(reader);
            // NaN is only a starting value; a field changes only when its key reads successfully.
            double d = Double.NaN;
            if (reader.ReadValue("amp", out d))
                _amp = d;
            if (reader.ReadValue("freq", out d))
                _freq = d;
            if (reader.ReadValue("phase", out d))
                _phase = d;
            if (reader.ReadValue("offset", out d))
                _offset = d;
        }
        #endregion

        private double _amp;
        private double _freq;
        private double _phase;
        private double _offset;
    }
}
