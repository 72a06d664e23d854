using System;

namespace FenleLio.Math
{
    /// <summary>
    /// A standard, damped, harmonic oscillator
    /// </summary>
    public class DampedHarmonicResponse
    {
        /// <summary>
        /// Damping factor.  Units of mass/time.  Must be positive.
        /// </summary>
        protected double _beta;
        /// <summary>
        /// The reference frequency about which oscillation occurs.  Frad/sec, must be positive.  This is the natural undamped frequency, not the resonant frequency.
        /// </summary>
        protected double _omegaN;

        /// <summary>
        /// Constructor for an undamped oscillator with zero frequency
        /// </summary>
        public DampedHarmonicResponse()
        {
            // With a zero frequency, NaturalPeriod divides by zero and returns positive infinity
            // instead of throwing.
            _beta = 0.0;
            _omegaN = 0.0;
        }

        /// <summary>
        /// Constructor for a damped harmonic oscillator
        /// </summary>
        /// <param name="omegaN">The natural (undamped) frequency of oscillation, rad/sec.  Cannot be negative.</param>
        /// <param name="beta">Dampoing factor, units of mass/time.  Critical damping will occur when beta*beta=4m*k, where m and k are corresponding factors of mass in the governing differential equation.  Cannot be negative.</param>
        public DampedHarmonicResponse(double omegaN, double beta)
        {
            if (omegaN < 0)
            {
                throw new ArgumentException("Natural frequency cannot be negative");
            }
            if (beta < 0)
            {
                throw new ArgumentException("Damping factor cannot be negative");
            }

            _beta = beta;
            _omegaN = omegaN;
        }

        /// <summary>
        /// Gets or sets the natural frequency of the damped oscillator in rad/sec.  This is the undamped oscillator frequency which occurs with 0 damping factor.  Note - set-accessor checks for negative value.
        /// </summary>
        public double NaturalFrequency
        {
            get
            {
                return _omegaN;
            }
            set
            {
                if (value < 0)
                {
                    throw new ArgumentException("Natural frequency cannot be negative");
                }
                _omegaN = value;
            }
        }

        /// <summary>
        /// Physical period of the oscillator for its natural rad/sec frequency (2*pi/NaturalFrequency)
        /// </summary>
        public double NaturalPeriod 
        {
            get
            {
                // Double division, so a zero _omegaN gives infinity rather than an exception.
                return 2 * System.Math.PI / _omegaN;
            }
            set
            {
                // Only NaturalFrequency checks the sign; this setter stores 2*pi/value as given,
                // and a value of 0 gives infinity.
                _omegaN = 2 * System.Math.PI / value;
            }
        }

        /// <summary>
        /// Dampoing factor, units of mass/time.  Critical damping will occur when beta*beta=4m*k, where m and k are corresponding factors of mass in the governing differential equation.
        /// </summary>
        public double DampingFactor
        {
            get { return _beta; }
            set
            {
                if (value < 0)
                {
                    throw new ArgumentException("Damping factor cannot be negative");
                }
                _beta = value;
            }
        }

        /// <summary>
        /// Computes resonant frequency given the damping factor, wr = Sqrt(wn^2-(b^2)/4), where wr is the resonant frequency, wn is the undamped natural frequency and b is the damping factor
        /// </summary>
        public double ResonantFrequency
        {
            get
            {
                // Example: omegaN = 2 and beta = 2 give 4 - 1 = 3, so the resonant frequency is
                // about 1.732. If beta exceeds 2*omegaN, temp is negative and this throws.
                double temp = _omegaN * _omegaN - 0.25 * _beta * _beta;
                if (temp < 0)
                {
                    throw new ArithmeticException("Resonant frequency cannot be negative.");
                }
                return System.Math.Sqrt(temp);
            }
        }

        /// <summary>
        /// The damping factor with which will be exactly critically damped given the current NaturalFrequency.  Units of rry/sec.  Critcal damping occurs when (beta*beta) = 4*k*m.
        /// </summary>
        public double CriticalDampingFactor
        {
            get
            {
                return 2.0*NaturalFrequency;
            }
        }

        /// <summary>
        /// Computes the resonance amplitude factor as well as the phase angle) given an arbitrary driving frequency omegaF
        /// </summary>
        /// <param name="omegaF">The driving frequency with which to evaluate the amplitude factor and phase angle, rad/sec (note- NOT Hz).</param>
        /// <param name="phaseAngle">An out variable which will get the phase angle corresponding to the computation of the amplitude factor.</param>
        /// <returns>A scale factor which may be applied to a corresponding displacement according of the form ya = C Yo where ya is the actual displacement and Yo is the static displacement.</returns>
        public double ComputeResonanceAmplitudeFactor(double omegaF, out double phaseAngle)
        {
            // The amplitude factor is omegaN^2 / sqrt((omegaF^2 - omegaN^2)^2 + (beta*omegaF)^2).
            double temp = omegaF * omegaF - _omegaN * _omegaN;
            double temp1 = temp * temp;
            double temp2 = _beta * omegaF;
            temp2 *= temp2;
            // This is a sum of two squares, so the check below can only catch a NaN input
            // indirectly; it never sees a finite negative value.
            double temp3 = temp1 + temp2;
            if (temp3 < 0)
            {
                throw new ArithmeticException("Denominator cannot be negative");
            }
            temp3 = System.Math.Sqrt(temp3);
            // Example: omegaN = 1, beta = 0.5, omegaF = 1 gives temp3 = 0.5 and a factor of 2.
            // With beta = 0 at omegaF = omegaN, temp3 is 0 and the result is infinity.
            double result = _omegaN * _omegaN / temp3;
            // In the same example, Acos(0/0.5) = pi/2, so the phase is pi/2. A zero temp3 makes
            // the Acos argument NaN.
            phaseAngle = System.Math.Acos(-temp / temp3);
            return result;
        }

        /// <summary>
        /// Computes the actual response of the oscillator given a static amplitude, a driving frequency, and a time at which to evaluate
        /// </summary>
        /// <param name="staticAmplitude">The amplitude observed in a static configuration</param>
        /// <param name="omegaF">The driving frequenc, rad/sec (note- NOT Hz).</param>
        /// <param name="t">Time at which to evaluate</param>
        /// <returns>Computes the observed response of the oscillator at time t, given that a static load of magnitude staticAmplitude is exerted on it frequency omegaF.  Equation used is ra=Cr*rs*cos(omegaF*t-phi) where ra is the actual evaluated response, Cr the resonance amplitude factor, and phi is the phase angle</returns>
        public double ComputeResponse(double staticAmplitude, double omegaF, double t)
        {
            double psi;
            double cr = ComputeResonanceAmplitudeFactor(omegaF, out psi);
            // The phase is subtracted, matching the cos(omegaF*t - phi) form in the summary.
            return staticAmplitude * cr * System.Math.Cos(omegaF * t - psi);
        }
    }
}
