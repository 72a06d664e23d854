using FenleLio.Framework;
using FenleLio.Framework.Business;
using FenleLio.Geometry;
using FenleLio.Math;
using FenleLio.ProductModel;

namespace Norsavan.ProductModel
{
    /// <summary>
    /// This is a wrapper for a wave environment that adds a B-Spline filter mechanism
    /// to start the waves from zero. Note that this isn't exactly how Lin does it in OCEANS.
    /// Lin's method ramps up the exciting forces and ship responses from zero. However, that
    /// would be quite inconvenient in our architecture, so we do it this way.
    /// </summary>
    /// <remarks>
    /// The ramp dictates how long it will take for the wave to start. Increasing the degree makes the ramping
    /// smoother. The ramp imposes some serious requirements on the solvers because we can no longer assume harmonic input.
    /// Therefore the system must be solved in the time domain rather than the frequency-domain because we cannot
    /// have complex values for standard sinusoidal inputs.
    /// </remarks>
    public class WaveEnvironmentRampDecorator: WaveEnvironmentWrapper
    {
        /// <summary>
        /// The spline is rebuilt from the degree in PostDeserialize rather than being serialized.
        /// </summary>
        [NoAutoInitialize]
        BSpline1p<ValueControlPoint> _bsplineRamp;
        double _rampTime;
        int _rampDegree;

        /// <summary>
        /// This constructor leaves the ramp time at zero and the spline null. Both must be restored
        /// by deserialization before any evaluation.
        /// </summary>
        public WaveEnvironmentRampDecorator() { }
        public WaveEnvironmentRampDecorator(IWaveEnvironment innerWaveEnvironment, double rampTime = 60,
            int rampDegree = 3)
            : base(innerWaveEnvironment)
        {
            _rampTime = rampTime;
            _rampDegree = rampDegree;
            _bsplineRamp = CreateBsplineRamp(rampDegree);
        }

        /// <summary>
        /// Only degrees 1 to 5 are supported. Any other value falls back to the linear ramp. The
        /// control points run from 0 to 1, so the ramp rises from calm water to full amplitude over
        /// the parameter range 0 to 1.
        /// </summary>
        BSpline1p<ValueControlPoint> CreateBsplineRamp(int rampDegree)
        {
            KnotVector kv;
            ValueControlPoint[] cp;
            switch (rampDegree)
            {
                case 1:
                    kv = new KnotVector(1,2,KnotVector.KnotVectorType.Uniform);
                    cp = new ValueControlPoint[2] { new ValueControlPoint(0.0), new ValueControlPoint(1.0) };
                    break;
                case 2:
                    kv = new KnotVector(2,4,KnotVector.KnotVectorType.Uniform);
                    cp = new ValueControlPoint[4] { new ValueControlPoint(0.0), new ValueControlPoint(0.0),
                        new ValueControlPoint(1.0), new ValueControlPoint(1.0)};
                    break;
                case 3:
                    kv = new KnotVector(3,4,KnotVector.KnotVectorType.Uniform);
                    cp = new ValueControlPoint[4] { new ValueControlPoint(0.0), new ValueControlPoint(0.0),
                        new ValueControlPoint(1.0), new ValueControlPoint(1.0)};
                    break;
                case 4:
                    kv = new KnotVector(4, 6, KnotVector.KnotVectorType.Uniform);
                    cp = new ValueControlPoint[6] { new ValueControlPoint(0.0), new ValueControlPoint(0.0), new ValueControlPoint(0.0),
                        new ValueControlPoint(1.0), new ValueControlPoint(1.0), new ValueControlPoint(1.0)};
                    break;
                case 5:
                    kv = new KnotVector(5, 6, KnotVector.KnotVectorType.Uniform);
                    cp = new ValueControlPoint[6] { new ValueControlPoint(0.0), new ValueControlPoint(0.0), new ValueControlPoint(0.0),
                        new ValueControlPoint(1.0), new ValueControlPoint(1.0), new ValueControlPoint(1.0)};
                    break;
                default:
                    kv = new KnotVector(1, 2, KnotVector.KnotVectorType.Uniform);
                    cp = new ValueControlPoint[2] { new ValueControlPoint(0.0), new ValueControlPoint(1.0) };
                    break;
            }
            return new BSpline1p<ValueControlPoint>(kv, cp);
        }

        public double RampTime
        {
            get { return _rampTime; }
            set
            {
                _rampTime = value;
                RaiseNotifyPersistablePropertyChanged("RampTime");
            }
        }


        public int RampDegree
        {
            get { return _rampDegree; }
            set
            {
                _rampDegree = value;
                _bsplineRamp = CreateBsplineRamp(value);
                RaiseNotifyPersistablePropertyChanged("RampDegree");
            }
        }

        bool EvaluateRamp(double time, out double[] derivatives)
        {
            derivatives = new double[3];
            // The time is scaled to the spline parameter, where 0 is the start of the ramp and 1
            // is full amplitude. A zero RampTime gives infinity or NaN here.
            double rampParameter = (time) / (RampTime);
            // Once past the ramp, callers fall back to the unramped inner values. Negative times
            // are not clamped and go straight to the spline.
            if(rampParameter > 1.0)
            {
                return false;
            }
            ValueControlPoint[] rampVals;
            _bsplineRamp.Evaluate(rampParameter,
                out rampVals, true);
            derivatives[0] = rampVals[0].Value;
            // The chain rule gives d/dt = (d/du) / RampTime. For example, a slope of 1 with a 60 s
            // ramp becomes 1/60 per second.
            derivatives[1] = rampVals[1].Value / RampTime;
            // The second derivative is read only for degrees 2 to 5, because a degree 1 spline,
            // which is also the fallback, returns too few derivatives for index 2.
            derivatives[2] = (RampDegree > 1 && RampDegree <= 5) ? rampVals[2].Value / (RampTime * RampTime) : 0.0;
            return true;
        }

        #region IWaveEnvironment Members.

        public override bool Evaluate(IEnvironmentState state)
        {
            return base.Evaluate(state);
        }

        public override void EvaluateAll(double x, double y, double z, double t,
            out double depth, out double pressure, out Vector3DVal orbitalVelocity, out Vector3DVal orbitalAcceleration)
        {
            base.EvaluateAll(x, y, z, t, out depth, out pressure, out orbitalVelocity, out orbitalAcceleration);
            double[] rampDerivs;
            if (EvaluateRamp(t, out rampDerivs))
            {
                orbitalAcceleration = orbitalAcceleration * rampDerivs[0] + orbitalVelocity * rampDerivs[1];
                orbitalVelocity = orbitalVelocity * rampDerivs[0];
            }
        }

        public override Vector3DVal EvaluateOrbitalVelocity(
            double x, double y, double z, double t,
            IFunction<double, double> filter = null)
        {
            double[] rampDerivs;
            if (EvaluateRamp(t, out rampDerivs))
            {
                double depth, pressure;
                Vector3DVal orbitalVelocity;
                Vector3DVal orbitalAcceleration;
                base.EvaluateAll(x, y, z, t,
                out depth, out pressure, out orbitalVelocity, out orbitalAcceleration);
                // During the ramp the velocity is scaled by the ramp value. It runs a full EvaluateAll
                // and ignores the filter argument.
                return orbitalVelocity * rampDerivs[0];
            }
            else
                return base.EvaluateOrbitalVelocity(x, y, z, t, filter);
        }


        public override Vector3DVal EvaluateOrbitalVelocityAtFreeSurface(double x, double y, double t)
        {
            double[] rampDerivs;
            if (EvaluateRamp(t, out rampDerivs))
            {
                double depth, pressure;
                Vector3DVal orbitalVelocity;
                Vector3DVal orbitalAcceleration;
                // The surface height is found first, already ramped, and the point is then placed
                // just below it so the evaluation stays inside the fluid.
                double waveHeight = EvaluateWaveHeight(x, y, t);
                base.EvaluateAll(x, y, waveHeight - MathUtil.EffZero, t,
                out depth, out pressure, out orbitalVelocity, out orbitalAcceleration);
                return orbitalVelocity * rampDerivs[0];
            }
            else
                return base.EvaluateOrbitalVelocityAtFreeSurface(x, y, t);
        }


        public override double EvaluatePressure(double x, double y, double z, double t)
        {
            // We can't scale the pressure, how would only part of the fluid get half the pressure of the rest of it?
            // This doesn't make sense.
            return base.EvaluatePressure(x, y, z, t);
        }

        public override double EvaluateWaveHeight(double x, double y, double t)
        {
            double[] rampDerivs;
            if (EvaluateRamp(t, out rampDerivs))
                return base.EvaluateWaveHeight(x, y, t) * rampDerivs[0];
            else
                return base.EvaluateWaveHeight(x, y, t);
        }
        #endregion

        #region Serialization

        public override void SerializeSimpleTypeMembers(IFenleLioSimpleTypeWriter writer)
        {
            base.SerializeSimpleTypeMembers(writer);
            writer.WriteValue("rampDegree", _rampDegree);
            writer.WriteValue("rampTime", _rampTime);
        }

        public override void DeserializeSimpleTypeMembers(IFenleLioSimpleTypeReader reader)
        {
            base.DeserializeSimpleTypeMembers(reader);

            int rampDegree;
            // Missing values keep their current fields. The spline is rebuilt afterwards in
            // PostDeserialize.
            if (reader.ReadValue("rampDegree", out rampDegree))
              _rampDegree = rampDegree;

            double rampTime;
            if (reader.ReadValue("rampTime", out rampTime))
                _rampTime = rampTime;
        }

        [NoPrePostDeserialize]
        public override void PostDeserialize()
        {
            base.PostDeserialize();
            // The degree read from the stream must be turned back into a spline here, or every
            // ramped evaluation hits a null spline.
            _bsplineRamp = CreateBsplineRamp(_rampDegree);
        }
        #endregion
    }
}
