/*
 * Models a two-part (swell plus wind sea) wave energy spectrum: Evaluate sums two closed-form
 * parts, and initParameters validates and stores the six parameters, then samples Evaluate into
 * the base-class table. That table also records the sampled peak value, where the peak lies and
 * the combined significant height. Loading a saved spectrum reads the six fields, and
 * PostDeserialize then calls initParameters again so the table matches them. The parameterless
 * constructor leaves every field at zero, so Evaluate returns 0.0 until parameters arrive.
 */
using System;
using System.ComponentModel;
using FenleLio.Framework;
using FenleLio.Math;
using DisplayNameAttribute = FenleLio.Framework.DisplayNameAttribute;

namespace Norsavan.ProductModel
{
    /// <summary>
    /// The Ochi-Hubble six-parameter spectrum: a swell and a wind sea, each with its own
    /// significant height Hsj, modal frequency ωmj and peaking factor λj,
    /// S(ω) = ¼ Σj [((4λj + 1)/4) ωmj⁴]^λj / Γ(λj) · Hsj² / ω^(4λj + 1) · exp(−((4λj + 1)/4)(ωmj/ω)⁴).
    /// Each part holds Hsj²/16 of the area, so the significant height is √(Hs1² + Hs2²); with
    /// λ = 1 a part is the Bretschneider spectrum.
    /// </summary>
    [TypeConverter(typeof(SeaSpectrumConverter))]
    public class OchiHubble : CustomSeaSpectrumBase, ISeaSpectrum
    {
        /// <summary>
        /// Suffix 1 is the primary part and suffix 2 the secondary part. Only initParameters and
        /// DeserializeSimpleTypeMembers assign these fields.
        /// </summary>
        private double _sigHeight1;
        private double _modalFreq1;
        private double _lambda1;
        private double _sigHeight2;
        private double _modalFreq2;
        private double _lambda2;

        /// <summary>
        /// Creates a new, uninitialized instance of OchiHubble.
        /// </summary>
        public OchiHubble() { }

        /// <summary>
        /// Creates the spectrum of a primary (lower frequency, swell) and a secondary (wind sea)
        /// part.
        /// </summary>
        public OchiHubble(double sigHeightPrimary, double modalFreqPrimary, double peakingFactorPrimary,
            double sigHeightSecondary, double modalFreqSecondary, double peakingFactorSecondary)
        {
            initParameters(sigHeightPrimary, modalFreqPrimary, peakingFactorPrimary,
                sigHeightSecondary, modalFreqSecondary, peakingFactorSecondary);
        }

        /// <summary>
        /// Validates first, so a throw leaves the earlier fields and tables untouched. It then
        /// stores the fields and only after that builds the sampled table.
        /// </summary>
        private void initParameters(double hs1, double wm1, double lambda1, double hs2, double wm2, double lambda2)
        {
            // One height may be zero but not both: hs1 = 0 with hs2 = 2 passes, while hs1 = hs2 =
            // 0 throws.
            if (hs1 < 0 || hs2 < 0 || hs1 + hs2 <= 0)
            {
                throw new ArgumentOutOfRangeException(@"Significant wave heights cannot be negative and not both zero.");
            }
            if (wm1 <= 0 || wm2 <= 0)
            {
                throw new ArgumentOutOfRangeException(@"Modal frequencies must be greater than zero.");
            }
            if (lambda1 <= 0 || lambda2 <= 0)
            {
                throw new ArgumentOutOfRangeException(@"Peaking factors must be greater than zero.");
            }

            // These must be assigned before the sampling loop, because Evaluate reads the fields
            // rather than the arguments.
            _sigHeight1 = hs1;
            _modalFreq1 = wm1;
            _lambda1 = lambda1;
            _sigHeight2 = hs2;
            _modalFreq2 = wm2;
            _lambda2 = lambda2;

            // The tables of the base class (areas, moments) come from the spectrum sampled up to
            // the frequency holding 99.99% of the area of the higher-frequency part as a
            // Bretschneider spectrum.
            double maxOmega = Math.Max(
                new Bretschneider(Math.Max(hs1, 1e-6), wm1).GetMaximumFrequency(0.0, 0.9999),
                new Bretschneider(Math.Max(hs2, 1e-6), wm2).GetMaximumFrequency(0.0, 0.9999));
            // The 2000 intervals give 2001 samples from 0 through maxOmega inclusive; for example,
            // maxOmega = 4.0 gives delta = 0.002.
            int count = 2000;
            double delta = maxOmega / count;

            _ssData = new ContinuousDistribution();
            _ssData.DegreeFit = 1;
            // The loop replaces the starting guess of wm1 with the frequency of the largest
            // sample. The strict comparison keeps the first of equal peaks, and the sample at
            // omega = 0 is 0.0.
            _maxValue = 0.0;
            _modalFreq = wm1;
            for (int i = 0; i <= count; i++)
            {
                double omega = i * delta;
                double val = Evaluate(omega);
                _ssData.AddDataPoint(omega, val);
                if (val > _maxValue)
                {
                    _maxValue = val;
                    _modalFreq = omega;
                }
            }

            // The two parts add in quadrature, so hs1 = 3 and hs2 = 4 give 5.
            _sigHeight = Math.Sqrt(hs1 * hs1 + hs2 * hs2);
        }

        /// <summary>
        /// One part of the spectrum.
        /// </summary>
        private static double Part(double omega, double hs, double wm, double lambda)
        {
            // A zero height skips the power and Gamma evaluation, so a zero-height part adds
            // exactly nothing.
            if (hs == 0.0)
            {
                return 0.0;
            }

            // With λ = 1, c = 1.25 and Γ(1) = 1, so the part reduces to
            // 0.25·1.25·wm⁴·hs²/ω⁵·exp(−1.25(wm/ω)⁴).
            double c = (4.0 * lambda + 1.0) / 4.0;
            double ratio = wm / omega;
            return 0.25 * Math.Pow(c * Math.Pow(wm, 4.0), lambda) / SpecialFunctions.Gamma(lambda)
                * hs * hs / Math.Pow(omega, 4.0 * lambda + 1.0)
                * Math.Exp(-c * Math.Pow(ratio, 4.0));
        }

        #region Properties

        /// <summary>
        /// The parameter properties are read-only, so parameters can only be changed by
        /// constructing a new spectrum or by deserializing.
        /// </summary>
        [Unit(BaseDimension.Length)]
        [TypeConverter(typeof(UnitConverter))]
        [DisplayName("Primary Significant Wave Height")]
        [Category("Spectrum Parameters")]
        [Description("The significant wave height of the primary (swell) part.")]
        [PropertyOrder(1)]
        public double SigHeightPrimary { get { return _sigHeight1; } }

        [Unit(DerivedDimension.AngularFrequency)]
        [TypeConverter(typeof(UnitConverter))]
        [DisplayName("Primary Modal Frequency")]
        [Category("Spectrum Parameters")]
        [Description("The modal frequency of the primary (swell) part.")]
        [PropertyOrder(2)]
        public double ModalFreqPrimary { get { return _modalFreq1; } }

        /// <summary>
        /// The peaking factors carry no Unit attribute, unlike the heights and frequencies, because
        /// λ is dimensionless.
        /// </summary>
        [DisplayName("Primary Peaking Factor")]
        [Category("Spectrum Parameters")]
        [Description("The peaking factor (lambda) of the primary (swell) part.")]
        [PropertyOrder(3)]
        public double PeakingFactorPrimary { get { return _lambda1; } }

        [Unit(BaseDimension.Length)]
        [TypeConverter(typeof(UnitConverter))]
        [DisplayName("Secondary Significant Wave Height")]
        [Category("Spectrum Parameters")]
        [Description("The significant wave height of the secondary (wind sea) part.")]
        [PropertyOrder(4)]
        public double SigHeightSecondary { get { return _sigHeight2; } }

        [Unit(DerivedDimension.AngularFrequency)]
        [TypeConverter(typeof(UnitConverter))]
        [DisplayName("Secondary Modal Frequency")]
        [Category("Spectrum Parameters")]
        [Description("The modal frequency of the secondary (wind sea) part.")]
        [PropertyOrder(5)]
        public double ModalFreqSecondary { get { return _modalFreq2; } }

        [DisplayName("Secondary Peaking Factor")]
        [Category("Spectrum Parameters")]
        [Description("The peaking factor (lambda) of the secondary (wind sea) part.")]
        [PropertyOrder(6)]
        public double PeakingFactorSecondary { get { return _lambda2; } }

        /// <summary>
        /// Gets the type of sea spectrum.
        /// </summary>
        [Browsable(false)]
        public SeaSpectrumType Type
        {
            // This value is fixed, whatever the parameters are.
            get { return SeaSpectrumType.OchiHubble; }
        }

        /// <summary>
        /// Gets the upper bound of the spectrum - which is the infinity.
        /// </summary>
        public override double UpperBound { get { return double.PositiveInfinity; } }

        #endregion

        /// <summary>
        /// Evaluates the spectrum at frequency omega.
        /// </summary>
        public override double Evaluate(double omega)
        {
            // Negative frequencies are rejected rather than mirrored.
            if (omega < 0.0)
            {
                throw new ArgumentOutOfRangeException(@"Frequency cannot be negative");
            }

            // Both parts vanish (faster than any power) at zero frequency.
            if (MathUtil.IsZero(omega))
            {
                return 0.0;
            }

            // This reads the stored fields, so during initParameters it already uses the new
            // parameters.
            return Part(omega, _sigHeight1, _modalFreq1, _lambda1) + Part(omega, _sigHeight2, _modalFreq2, _lambda2);
        }

        #region persistence

        public override void DeserializeSimpleTypeMembers(IFenleLioSimpleTypeReader reader)
        {
            // The base members are read first, then the six parameters.
            base.DeserializeSimpleTypeMembers(reader);
            double val;
            // A key that is absent leaves its field at the current value.
            if (reader.ReadValue(@"sigHeight1", out val)) _sigHeight1 = val;
            if (reader.ReadValue(@"modalFreq1", out val)) _modalFreq1 = val;
            if (reader.ReadValue(@"lambda1", out val)) _lambda1 = val;
            if (reader.ReadValue(@"sigHeight2", out val)) _sigHeight2 = val;
            if (reader.ReadValue(@"modalFreq2", out val)) _modalFreq2 = val;
            if (reader.ReadValue(@"lambda2", out val)) _lambda2 = val;
        }

        [NoPrePostDeserialize]
        public override void PostDeserialize()
        {
            base.PostDeserialize();
            // The sampled table, peak and combined height are rebuilt from the loaded fields here.
            // Stored values that fail the validation throw at this point.
            initParameters(_sigHeight1, _modalFreq1, _lambda1, _sigHeight2, _modalFreq2, _lambda2);
        }

        /// <summary>
        /// There is nothing compound to read; all state is in the six simple values.
        /// </summary>
        public override void DeserializeCompoundTypeMembers(IFenleLioCompoundTypeReader reader)
        {
        }

        public override void SerializeSimpleTypeMembers(IFenleLioSimpleTypeWriter writer)
        {
            base.SerializeSimpleTypeMembers(writer);
            // These key names must match those read in DeserializeSimpleTypeMembers, or a load
            // would keep the old values.
            writer.WriteValue(@"sigHeight1", _sigHeight1);
            writer.WriteValue(@"modalFreq1", _modalFreq1);
            writer.WriteValue(@"lambda1", _lambda1);
            writer.WriteValue(@"sigHeight2", _sigHeight2);
            writer.WriteValue(@"modalFreq2", _modalFreq2);
            writer.WriteValue(@"lambda2", _lambda2);
        }

        public override void SerializeCompoundTypeMembers(IFenleLioCompoundTypeWriter writer)
        {
        }

        #endregion
    }
}
