/*
 * Scales an inner ODE function by a B-spline ramp over the first RampTime seconds, and passes it
 * through unchanged before time zero and after the ramp. The spline is defined on u from 0 to 1.
 * Each evaluation divides time by _rampTime, so changing RampTime needs no rebuild but changing
 * the degree does. The three-output Evaluate applies the product rule so that the derivative
 * matches the ramped value. Serialization stores only the three settings, and PostDeserialize
 * rebuilds the spline.
 */
using System;
using FenleLio.Framework;
using THMath = FenleLio.Math;

namespace FenleLio.ProductModel
{
    using Math = System.Math;

    public class ODEFunctionRampDecorator : ODEFunctionWrapper
    {
        /// <summary>
        /// The parameterless constructor does not set this; PostDeserialize builds it, so such an
        /// instance must be deserialized before Evaluate reaches the spline.
        /// </summary>
        [NoAutoInitialize]
        private THMath.BSpline1p<THMath.ValueControlPoint> _bsplineRamp;
        private double _rampTime; // time in seconds to ramp function up from zero.
        private int _rampDegree; // smoothness of ramp. >= 2.
        private bool _hasZeroDisplacementOffset;

        public ODEFunctionRampDecorator()
        {
            _rampTime = 60.0;
            _rampDegree = 3;
            _hasZeroDisplacementOffset = true;
        }

        /// <summary>
        /// rampDegree is not clamped here as it is in the RampDegree setter, so a value outside 2
        /// to 5 is stored as given while the degree-2 spline is built.
        /// </summary>
        public ODEFunctionRampDecorator(IODEFunction innerFunction, double rampTime = 60.0, int rampDegree = 3, bool hasZeroDisplacementOffset = true)
            : base(innerFunction)
        {
            _rampDegree = rampDegree;
            _rampTime = rampTime;
            _bsplineRamp = CreateBsplineRamp(rampDegree);
            _hasZeroDisplacementOffset = hasZeroDisplacementOffset;
        }

        private THMath.BSpline1p<THMath.ValueControlPoint> CreateBsplineRamp(int rampDegree)
        {
            THMath.KnotVector knotVector;
            THMath.ValueControlPoint[] controlPoints;

            // Any degree other than 3, 4 or 5 falls to the degree-2 case. Degrees 2 and 3 use four
            // control values and degrees 4 and 5 use six, each half 0 and half 1.
            switch (rampDegree)
            {
                default:
                case 2:
                    knotVector = new THMath.KnotVector(2, 4, THMath.KnotVector.KnotVectorType.Interpolatory);
                    controlPoints = new THMath.ValueControlPoint[]
                    {
                        new THMath.ValueControlPoint(0), new THMath.ValueControlPoint(0), new THMath.ValueControlPoint(1), new THMath.ValueControlPoint(1)
                    };
                    break;
                case 3:
                    knotVector = new THMath.KnotVector(3, 4, THMath.KnotVector.KnotVectorType.Interpolatory);
                    controlPoints = new THMath.ValueControlPoint[]
                    {
                        new THMath.ValueControlPoint(0), new THMath.ValueControlPoint(0), new THMath.ValueControlPoint(1), new THMath.ValueControlPoint(1)
                    };
                    break;
                case 4:
                    knotVector = new THMath.KnotVector(4, 6, THMath.KnotVector.KnotVectorType.Interpolatory);
                    controlPoints = new THMath.ValueControlPoint[]
                    {
                        new THMath.ValueControlPoint(0), new THMath.ValueControlPoint(0), new THMath.ValueControlPoint(0),
                        new THMath.ValueControlPoint(1), new THMath.ValueControlPoint(1), new THMath.ValueControlPoint(1)
                    };
                    break;
                case 5:
                    knotVector = new THMath.KnotVector(5, 6, THMath.KnotVector.KnotVectorType.Interpolatory);
                    controlPoints = new THMath.ValueControlPoint[]
                    {
                        new THMath.ValueControlPoint(0), new THMath.ValueControlPoint(0), new THMath.ValueControlPoint(0),
                        new THMath.ValueControlPoint(1), new THMath.ValueControlPoint(1), new THMath.ValueControlPoint(1)
                    };
                    break;
            }
            return new THMath.BSpline1p<THMath.ValueControlPoint>(knotVector, controlPoints);
        }


        public double RampTime
        {
            get { return _rampTime; }
            // Only u = time / _rampTime depends on this, so the spline is left as it is.
            set { _rampTime = value; RaiseNotifyPersistablePropertyChanged("RampTime"); }
        }

        public int RampDegree
        {
            get { return _rampDegree; }
            set 
            { 
                // Degrees below 2 become 2, and the spline is rebuilt at once so that the next
                // evaluation uses it.
                _rampDegree = Math.Max(2, value);
                _bsplineRamp = CreateBsplineRamp(_rampDegree);
                RaiseNotifyPersistablePropertyChanged("RampDegree"); 
            }
        }

        public bool HasZeroDisplacementOffset
        {
            get { return _hasZeroDisplacementOffset; }
            set { _hasZeroDisplacementOffset = value; RaiseNotifyPersistablePropertyChanged("HasZeroDisplacementOffset"); }
        }

        /// <summary>
        /// Only the scale is applied; HasZeroDisplacementOffset has no effect on this form.
        /// </summary>
        public override double Evaluate(double arg)
        {
            return base.Evaluate(arg) * GetRampScale(arg);
        }

        /// <summary>
        /// With _rampTime 60, time 30 gives u = 0.5 and the spline value there, while time 90 (u =
        /// 1.5) or time -5 gives 1. With _rampTime 0, u is infinite, or NaN at time 0; both fail
        /// the test and give 1.
        /// </summary>
        public double GetRampScale(double time)
        {
            double rampScale = 1.0;
            double u = time / _rampTime;
            if (u >= 0 && u < 1.0)
            {
                rampScale = _bsplineRamp.Evaluate(u, true).Value;
            }
            return rampScale;
        }

        // Used in numerical simulations to evaluate this and its first derivative and integral.
        public override double Evaluate(double time, out double firstDerivative, out double integralFrom0)
        {
            double value = base.Evaluate(time, out firstDerivative, out integralFrom0);

            double u = time / _rampTime;
            double rampScale = 1.0;
            double v = integralFrom0;
            double w = value;
            double x = firstDerivative;

            // This bound includes u = 1, whereas GetRampScale excludes it.
            if (u >= 0 && u <= 1.0)
            {
                THMath.ValueControlPoint[] derivativeScaleControlPoints;
                // Entries 1 and 2 of derivativeScaleControlPoints serve as the scale's first and
                // second derivatives in u; dividing by _rampTime and its square gives derivatives
                // in time.
                rampScale = _bsplineRamp.Evaluate(u, out derivativeScaleControlPoints, true).Value;

                // With scale s, inner value f, derivative f' and integral I, this branch returns
                // the time derivative of s·I: value s f + s' I, derivative s f' + 2 s' f + s'' I,
                // and integral s I. x is computed first because it needs the unscaled w.
                if (_hasZeroDisplacementOffset)
                {
                    x = x * rampScale + 2 * w * derivativeScaleControlPoints[1].Value / _rampTime + ((derivativeScaleControlPoints.Length > 2) ? v * derivativeScaleControlPoints[2].Value / (_rampTime * _rampTime) : 0);
                    w = w * rampScale + v * derivativeScaleControlPoints[1].Value / _rampTime;
                    integralFrom0 = integralFrom0 * rampScale;
                }
                else
                {
                    // Product rule for s·f; integralFrom0 is passed on unscaled.
                    x = x * rampScale + w * derivativeScaleControlPoints[1].Value / _rampTime;
                    w = w * rampScale;
                }
            }

            // Assign return values.
            firstDerivative = x;
            return w;
        }

        #region IFenleLioSimpleAndCompoundTypeSerialization Members

        /// <summary>
        /// The base writes the inner function separately as a compound member.
        /// </summary>
        public override void SerializeSimpleTypeMembers(IFenleLioSimpleTypeWriter writer)
        {
            base.SerializeSimpleTypeMembers(writer);
            writer.WriteValue("rampTime", _rampTime);
            writer.WriteValue("rampDegree", _rampDegree);
            writer.WriteValue("hasZeroDisplacementOffset", _hasZeroDisplacementOffset);
        }

        public override void DeserializeSimpleTypeMembers(IFenleLioSimpleTypeReader reader)
        {
            base.DeserializeSimpleTypeMembers(reader);
            reader.ReadValue("rampTime", out _rampTime);
            reader.ReadValue("rampDegree", out _rampDegree);
            reader.ReadValue("hasZeroDisplacementOffset", out _hasZeroDisplacementOffset);
        }

        [NoPrePostDeserialize]
        public override void PostDeserialize()
        {
            base.PostDeserialize();
            // _rampDegree comes from DeserializeSimpleTypeMembers without the setter's clamp, so
            // the switch default covers out-of-range values.
            _bsplineRamp = CreateBsplineRamp(_rampDegree);
        }

        #endregion
    }
}
