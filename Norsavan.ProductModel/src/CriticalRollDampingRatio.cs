/*
 * Turns a fixed fraction of critical roll damping into a damping coefficient. The critical value 2
 * × rollInertia × omegaNat is fixed at construction. The parameterless GetDamping returns the
 * ratio times that value, and the other overload scales it up with speed and with the ratio of
 * natural to encounter frequency.
 */
using System;

namespace Norsavan.ProductModel
{
    public class CriticalRollDampingRatio : IRollDamping
    {
        private double _ratio0;
        private double _omegaNat;
        private double _criticalDamping;
        private NondimParameters _nd;

        public CriticalRollDampingRatio(NondimParameters nd, double ratio, double rollInertia, double omegaNat)
        {
            _nd = nd;
            _ratio0 = ratio;
            _omegaNat = omegaNat;
            _criticalDamping = 2 * rollInertia * omegaNat;
        }

        public double CriticalRatio { get { return _ratio0; } }

        public double GetDamping()
        {
            return _ratio0 * _criticalDamping;
        }

        public double GetDamping(double speed, double omegaE, double amp = Double.NaN)
        {
            // An encounter frequency near zero returns no damping, so the division by omegaE below
            // never sees zero.
            if (Math.Abs(omegaE) < 1.0E-6)
            {
                return 0.0;
            }
            double b0 = _ratio0 * _criticalDamping;
            double ratio = _omegaNat / omegaE;
            // Note the following formula is from Motorwise.  Ikeda formula uses Fn rather than Fh
            double fh0 = speed / Math.Sqrt(_nd.G * _nd.Length);
            // Example: fh0 = 0.3 and omegaE = omegaNat give 1 + 0.8 × (1 − e^−3) × 1 ≈ 1.76, so
            // damping grows by 76%. At zero speed the scale is exactly 1.
            double scale = 1.0 + 0.8 * (1.0 - Math.Exp(-10.0 * fh0)) * ratio * ratio;
            return b0 * scale;
        }

        public bool IsNonlinear { get { return false; } }

        public RollDampingType Method { get { return RollDampingType.CriticalRatio; } }
    }
}
