using System;
using System.ComponentModel;
using FenleLio.Framework;
using FenleLio.Math;
using DisplayNameAttribute = FenleLio.Framework.DisplayNameAttribute;

namespace Norsavan.ProductModel
{
    /// <summary>
    /// Creates a JONSWAP (Joint North Sea Wave Observation) wave spectrum.
    /// This spectrum is single dimensional (i.e. no direction) but has an
    /// additional peaking parameter Gamma (typically equal to 3.3).
    /// </summary>
    [TypeConverter(typeof(SeaSpectrumConverter))]
    public class JONSWAP : CustomSeaSpectrumBase
    {
        [NoAutoInitialize]
        private double _A;
        [NoAutoInitialize]
        private double _B;

        /// <summary>
        /// Creates a new, unitialized instance of JONSWAP.
        /// </summary>
        public JONSWAP() { }
        /// <summary>
        /// Creates a new instance of JONSWAP.
        /// </summary>
        /// <param name="sigHeight">
        /// The significant height of the spectrum.
        /// </param>
        /// <param name="modalFreq">
        /// The modal frequency of the spectrum.
        /// </param>
        /// <param name="gamma">
        /// The JONSWAP gamma dimensionless parameter - typically taken to be
        /// 3.3.
        /// </param>
        public JONSWAP(double sigHeight, double modalFreq, double gamma=3.3)
        {
            initParameters(sigHeight, modalFreq, gamma);
        }


        /// <summary>
        /// Computes the modal frequency, sigma height and gamma for the 
        /// spectrum based on given wind conditions.
        /// </summary>
        /// <param name="u">
        /// The wind speed
        /// </param>
        /// <param name="x">
        /// The fetch.
        /// </param>
        public void SetFromWindSpeed(double u, double x)
        {
            // This is the fetch-limited JONSWAP parameterisation: all quantities are made
            // dimensionless with g and the wind speed u, so u must be non-zero.
            double g = Gravity.StandardG;

            // dimesionless fetch.
            double xTilde = g * x / (u * u);

            // dimensionless energy.
            double epsilon = 3.5 * Math.Pow(xTilde, -0.33);

            // dimensionless frequency.
            double fP = 2.0 * Math.PI * g / u * epsilon;

            // peak enhancement.
            double alphaP = 0.076 * Math.Pow(xTilde, -0.22);

            // peaking factor.
            double gamma = 7.0 * Math.Pow(xTilde, -0.143);
            double alphaPGamma = alphaApprox(gamma);
            // The significant height is recovered from the alpha that the fetch implies, divided
            // by the alpha that the height-based formula produces for this gamma.
            double h1_3 = Math.Sqrt(alphaP/alphaPGamma)* g / (fP * fP);

            initParameters(h1_3, fP, gamma);

            // Verify we're in the right ballpark.
            double checkA = alphaP * g * g;
            // These checks recompute the spectrum constants straight from the fetch relations; a
            // mismatch above 1% against what initParameters derived throws instead of keeping
            // inconsistent coefficients.
            double checkSigma = 1.25 * Math.Pow(fP, 4.0);

            if (Math.Abs(1.0 - checkA / _A) > 0.01 ||
                Math.Abs(1.0 - checkSigma/_B) > 0.01)
            {
                throw new InvalidOperationException("Unexpected coefficients " +
                    "for JONSWAP based on given wind speed and fetch.");
            }
        }


        private void initParameters(double sigHeight, double modalFreq, double gamma)
        {
            if (sigHeight <= 0)
            {
                throw new ArgumentOutOfRangeException(
                    @"Significant Wave Height must be greater than zero.");
            }
            if (modalFreq <= 0)
            {
                throw new ArgumentOutOfRangeException(
                    @"Modal Frequency must be greater than zero.");
            }
            // The accepted range is 0.02 to 10, although the message says 1.
            if (gamma < 0.02 || gamma > 10)
            {
                throw new ArgumentOutOfRangeException(
                    @"The JONSWAP peak scaling parameter " +
                    @"must be between 1 and 10");
            }

            _sigHeight = sigHeight;
            _modalFreq = modalFreq;
            _gamma = gamma;

            double fm4 = Math.Pow(_modalFreq, 4.0);

            // Dividing by the gamma-dependent term scales the energy so that the peaked spectrum
            // keeps the given significant height.
            _A = 0.0625 * Math.Pow(_sigHeight, 2.0) * fm4 /
                (0.06533 * Math.Pow(_gamma,0.8015) + 0.13467);
            _B = 1.25 * fm4;

            _ssData = new ContinuousDistribution();
            // The frequency range of the table comes from a Bretschneider spectrum with the same
            // height and modal frequency, cut at 99.99% of its area.
            Bretschneider brett = new Bretschneider(_sigHeight, _modalFreq);

            double maxOmega = brett.GetMaximumFrequency(0.0, 0.99990);
            int count = 1000;
            double delta = maxOmega / count;

            // The spectrum is tabulated at 1000 points from 0 up to that cutoff, and a linear fit
            // is used for the distribution queries in the base class.
            _ssData.DegreeFit = 1;

            for (int i = 0; i < count; i++)
            {
                double omega = i * delta;
                double val = Evaluate(omega);

                _ssData.AddDataPoint(omega, val);
            }
        }

        private double alphaApprox(double gamma)
        {
            return 0.0624 / (0.230 + 0.0336 * gamma - 0.185 / (1.9 + gamma));
        }

        private double peakShape(double omega)
        {
            double sigma;
            // The peak width is 0.07 below the modal frequency and 0.09 above it.
            if (omega <= _modalFreq)
            {
                sigma = 0.07;
            }
            else
            {
                sigma = 0.09;
            }

            double tmp = 2.0 * Math.Pow(sigma * _modalFreq, 2.0);
            double val = Math.Exp(-Math.Pow(omega - _modalFreq, 2.0) / tmp);

            // At the modal frequency val is 1, so the peak is multiplied by gamma; far from the
            // peak the factor tends to 1.
            return Math.Pow(_gamma, val);
        }

        private double _gamma;
        /// <summary>
        /// Gets the value of the JONSWAP gamma parameter.
        /// </summary>
        [DisplayName("Gamma")]
        [Category("Spectrum Parameters")]
        [Description("The peaking factor of the sea spectrum.")]
        [PropertyOrder(3)]
        public double Gamma { get { return _gamma; } }

        #region ISeaSpectrum Implementation
        /// <summary>
        /// Gets the type of sea spectrum. 
        /// </summary>
        [Browsable(false)]
        [DisplayName("Spectrum Type")]
        [Category("Spectrum Parameters")]
        [Description("The type of sea spectrum.")]
        [PropertyOrder(1)]
        public SeaSpectrumType Type
        {
            get { return (SeaSpectrumType.JONSWAP); }
        }
        /// <summary>
        /// Gets the maximum value of the spectrum.
        /// </summary>
        [Unit(DerivedDimension.EnergyTemporalDensity)]
        [TypeConverter(typeof(UnitConverter))]
        [DisplayName("Maximum Value")]
        [Category("Spectrum Parameters")]
        [Description("The spectrums maximum energy value for the " +
            "spectrum. By definition, this occurs at the modal frequency.")]
        [PropertyOrder(10)]
        public override double MaxValue
        {
            get { return Evaluate(_modalFreq); }
        }

        public override double GetMaximumFrequency(double minFreq, double areaFraction)
        {
            double res = base.GetMaximumFrequency(minFreq, areaFraction);
            // A result equal to the top of the tabulated range means the area fraction was not
            // reached inside the table, and this is reported as infinity.
            if (MathUtil.IsZero(res - _ssData.UpperBound))
            {
                return double.PositiveInfinity;
            }
            else
            {
                return res;
            }
        }
        #endregion

        /// <summary>
        /// Evaluates the spectrum at frequency omega.
        /// </summary>
        /// <param name="omega">
        /// The frequency value.
        /// </param>
        /// <returns>
        /// The value at the given frequency.
        /// </returns>
        public override double Evaluate(double omega)
        {
            if (omega < 0.0)
            {
                throw new ArgumentOutOfRangeException(
                    @"Frequency cannot be negative");
            }

            // The exp(-B/omega^4) factor tends to zero at omega = 0, but evaluating there would
            // divide by zero, so 0 is returned directly.
            if (MathUtil.IsZero(omega))
            {
                return 0.0;
            }

            return (_A / Math.Pow(omega, 5.0)) *
                Math.Exp(-_B / Math.Pow(omega, 4.0)) *
                peakShape(omega);
        }

        /// <summary>
        /// Gets the upper bound of the spectrum - which is the infinity.
        /// </summary>
        public override double UpperBound { get { return double.PositiveInfinity; } }

        #region persistence

        public override void DeserializeSimpleTypeMembers(IFenleLioSimpleTypeReader reader)
        {
            base.DeserializeSimpleTypeMembers(reader);
            double val;

            if (reader.ReadValue(@"sigHeight", out val))
            {
                _sigHeight = val;
            }

            if (reader.ReadValue(@"modalFreq", out val))
            {
                _modalFreq = val;
            }

            if (reader.ReadValue(@"gamma", out val))
            {
                _gamma = val;
            }
        }

        [NoPrePostDeserialize]
        public override void PostDeserialize()
        {
            base.PostDeserialize();
            // Derived coefficients and the table are not saved, so they are rebuilt from the three
            // restored parameters; missing values keep their defaults, which must still pass
            // validation.
            initParameters(_sigHeight, _modalFreq, _gamma);
        }

        public override void DeserializeCompoundTypeMembers(IFenleLioCompoundTypeReader reader)
        {
        }
        public override void SerializeSimpleTypeMembers(IFenleLioSimpleTypeWriter writer)
        {
            base.SerializeSimpleTypeMembers(writer);
            writer.WriteValue(@"sigHeight", _sigHeight);
            writer.WriteValue(@"modalFreq", _modalFreq);
            writer.WriteValue(@"gamma", _gamma);
        }
        public override void SerializeCompoundTypeMembers(IFenleLioCompoundTypeWriter writer)
        {
        }
        #endregion
    }
}
