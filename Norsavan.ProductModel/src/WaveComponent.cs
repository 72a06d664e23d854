using System;
using System.ComponentModel;
using FenleLio.Framework;

namespace Norsavan.ProductModel
{
    /// <summary>
    /// Base of the single small amplitude gravity waves. The wave function argument is
    /// ωt + ε − k(x cos β + y sin β); subclasses set the dispersion relation (Omega, Period and the
    /// phase and group speeds) from the wave number and depth.
    /// </summary>
    [TypeConverter(typeof(WaveComponentConverter))]
    public abstract class WaveComponent : PersistableBase, IWaveComponent
    {
        /// <summary>Two Pi.</summary>
        protected const double _TWOPI = 2.0 * Math.PI;

        private double _g;
        private double _a;
        private double _k;
        private double _phase;
        private double _beta;
        private double _depth;
        private double _cosBeta;
        private double _sinBeta;

        #region Constructors

        /// <summary>
        /// A zero amplitude wave in deep water under standard gravity.
        /// </summary>
        protected WaveComponent()
        {
            _g = Gravity.StandardG;
            _depth = double.PositiveInfinity;
            Type = GravityWaveType.Linear;
            SetBeta(0.0);
        }

        /// <summary>
        /// A wave of the given amplitude, wave number, phase (radians) and heading (radians).
        /// </summary>
        protected WaveComponent(double gravity, double amplitude, double waveNumber, double epsilon, double beta)
            : this()
        {
            if (gravity <= 0.0) { throw new ArgumentOutOfRangeException(nameof(gravity), "Gravity must be positive."); }
            if (waveNumber < 0.0) { throw new ArgumentOutOfRangeException(nameof(waveNumber), "The wave number cannot be negative."); }

            _g = gravity;
            _a = amplitude;
            _k = waveNumber;
            _phase = epsilon;
            SetBeta(beta);
        }

        /// <summary>
        /// A copy of another wave component's values.
        /// </summary>
        protected WaveComponent(IWaveComponent otherWave)
            : this()
        {
            if (otherWave == null) { throw new ArgumentNullException(nameof(otherWave)); }

            _g = otherWave.G;
            _a = otherWave.A;
            _k = otherWave.K;
            _phase = otherWave.Phase;
            _depth = otherWave.Depth;
            Omega = otherWave.Omega;
            Period = otherWave.Period;
            Vphase = otherWave.Vphase;
            Vgroup = otherWave.Vgroup;
            Type = otherWave.Type;
            SetBeta(otherWave.Beta);
        }

        #endregion

        #region IWaveComponent

        /// <summary>The linear wave amplitude (half the crest to trough height).</summary>
        public double A
        {
            get { return _a; }
            protected set { _a = value; }
        }

        /// <summary>The circular frequency.</summary>
        public double Omega { get; protected set; }

        /// <summary>The period.</summary>
        public double Period { get; protected set; }

        /// <summary>The wave number.</summary>
        public double K
        {
            get { return _k; }
            protected set { _k = value; }
        }

        /// <summary>The wavelength, 2π/k.</summary>
        public double Lambda
        {
            get { return _TWOPI / _k; }
        }

        /// <summary>The phase speed.</summary>
        public double Vphase { get; protected set; }

        /// <summary>The group speed.</summary>
        public double Vgroup { get; protected set; }

        /// <summary>The phase offset ε (radians).</summary>
        public double Phase
        {
            get { return _phase; }
            protected set { _phase = value; }
        }

        /// <summary>The propagation direction (radians).</summary>
        public double Beta
        {
            get { return _beta; }
            protected set { SetBeta(value); }
        }

        /// <summary>Cosine of Beta.</summary>
        public double CosBeta
        {
            get { return _cosBeta; }
        }

        /// <summary>Sine of Beta.</summary>
        public double SinBeta
        {
            get { return _sinBeta; }
        }

        /// <summary>k cos β.</summary>
        public double KcosBeta
        {
            get { return _k * _cosBeta; }
        }

        /// <summary>k sin β.</summary>
        public double KsinBeta
        {
            get { return _k * _sinBeta; }
        }

        /// <summary>The order of the wave theory.</summary>
        public GravityWaveType Type { get; protected set; }

        /// <summary>The gravitational constant.</summary>
        public double G
        {
            get { return _g; }
            protected set { _g = value; }
        }

        /// <summary>The mean water depth (infinite in deep water).</summary>
        public double Depth
        {
            get { return _depth; }
            protected set { _depth = value; }
        }

        /// <summary>
        /// Copy this wave component with a different phase.
        /// </summary>
        public abstract IWaveComponent CopyWithPhaseChange(double newPhase);

        /// <summary>
        /// The wave function argument ωt + ε − k(x cos β + y sin β).
        /// </summary>
        public double EvaluateArg(double x, double y, double t)
        {
            return EvaluateTimeArg(t) + EvaluateSpaceArg(x, y);
        }

        /// <summary>
        /// The wave function argument at the particle's position and time.
        /// </summary>
        public double EvaluateArg(ref FluidParticleState particle)
        {
            return EvaluateArg(particle.X, particle.Y, particle.T);
        }

        /// <summary>
        /// The time part of the argument, ωt + ε.
        /// </summary>
        public double EvaluateTimeArg(double t)
        {
            return Omega * t + _phase;
        }

        /// <summary>
        /// The space part of the argument, −k(x cos β + y sin β).
        /// </summary>
        public double EvaluateSpaceArg(double x, double y)
        {
            return -(KcosBeta * x + KsinBeta * y);
        }

        #endregion

        private void SetBeta(double beta)
        {
            _beta = beta;
            _cosBeta = Math.Cos(beta);
            _sinBeta = Math.Sin(beta);
        }

        #region Serialization

        public override void DeserializeSimpleTypeMembers(IFenleLioSimpleTypeReader reader)
        {
            base.DeserializeSimpleTypeMembers(reader);

            double value;
            if (reader.ReadValue("G", out value)) { _g = value; }
            if (reader.ReadValue("A", out value)) { _a = value; }
            if (reader.ReadValue("K", out value)) { _k = value; }
            if (reader.ReadValue("Omega", out value)) { Omega = value; }
            if (reader.ReadValue("Phase", out value)) { _phase = value; }
            if (reader.ReadValue("Beta", out value)) { SetBeta(value); }
            if (reader.ReadValue("Depth", out value)) { _depth = value; }
        }

        public override void SerializeSimpleTypeMembers(IFenleLioSimpleTypeWriter writer)
        {
            base.SerializeSimpleTypeMembers(writer);

            writer.WriteValue("G", _g);
            writer.WriteValue("A", _a);
            writer.WriteValue("K", _k);
            writer.WriteValue("Omega", Omega);
            writer.WriteValue("Phase", _phase);
            writer.WriteValue("Beta", _beta);
            writer.WriteValue("Depth", _depth);
        }

        #endregion
    }
}
