/*
 * Represents a wave energy spectrum S(ω) = _A/ω⁵·exp(−_B/ω⁴) and derives its areas, moments, wave
 * statistics and frequency bands in closed form from _A and _B. The cumulative area
 * _A/(4_B)·exp(−_B/ω⁴) gives M0, and every frequency-range method inverts it by solving
 * exp(−_B/ω⁴) for ω. ComputeEqualAreaFrequencyList adds an erf-based second moment for each band.
 * Only _sigHeight and _modalFreq are persisted, and the constructor sets _g to standard gravity.
 */
using System;
using System.ComponentModel;
using System.Collections.Generic;
using FenleLio.Framework;
using FenleLio.Math;
using DisplayNameAttribute = FenleLio.Framework.DisplayNameAttribute;

namespace Norsavan.ProductModel
{
    [TypeConverter(typeof(SeaSpectrumConverter))]
    public abstract class SeaSpectrumBase : PersistableBase
    {
        #region Serialization Functions

        public SeaSpectrumBase() : base()
        {
            _g = Gravity.StandardG;
        }

        #region Parameter Properties

        [NoAutoInitializeAttribute]
        protected double _A;

        [NoAutoInitializeAttribute]
        protected double _B;

        protected double _sigHeight;

        [NoAutoInitializeAttribute]
        protected double _modalFreq;

        [NoAutoInitializeAttribute]
        protected double _g;

        /// <summary>
        /// Read-only; in this class, deserialization is the only place that assigns _sigHeight.
        /// </summary>
        [Unit(BaseDimension.Length)]
        [TypeConverter(typeof(UnitConverter))]
        [DisplayName("Significant Wave Height")]
        [Category("Spectrum Parameters")]
        [Description("The spectrum's significant wave height.")]
        [PropertyOrder(1)]
        public double SigHeight
        {
            get => _sigHeight;
        }


        [Unit(DerivedDimension.AngularFrequency)]
        [TypeConverter(typeof(UnitConverter))]
        [DisplayName("Modal Frequency")]
        [Category("Spectrum Parameters")]
        [Description("The spectrum's modal frequency.")]
        [PropertyOrder(2)]
        public double ModalFreq
        {
            get => _modalFreq;
        }

        [Unit(BaseDimension.Time)]
        [TypeConverter(typeof(UnitConverter))]
        [DisplayName("Modal Period")]
        [Category("Spectrum Parameters")]
        [Description("The spectrum's modal period.")]
        [PropertyOrder(3)]
        public double ModalPeriod
        {
            // Period 2π/ω of the stored modal frequency; it is infinite when _modalFreq is 0.
            get => FenleLio.Math.Constants.TwoPi / _modalFreq;
        }

        [Unit(DerivedDimension.LinearDensity)]
        [TypeConverter(typeof(UnitConverter))]
        [DisplayName("Maximum Value")]
        [Category("Spectrum Parameters")]
        [Description("The spectrums maximum energy value for the spectrum. By definition, this occurs at the modal frequency.")]
        [PropertyOrder(10)]
        public double MaxValue
        {
            get => Evaluate(_modalFreq);
        }

        /// <summary>
        /// Splits the excluded part q = 1 − areaFraction evenly between the tails: the normalized
        /// area below minFreq, exp(−B/minFreq⁴), equals q/2, and the area above maxFreq also equals
        /// q/2. Example: areaFraction 0.9 gives q = 0.1, minFreq = (B/ln 20)^¼ and maxFreq = (−B/ln
        /// 0.95)^¼.
        /// </summary>
        public virtual void GetFreqRangeForAreaFraction(double areaFraction, out double minFreq, out double maxFreq)
        {
            if ((areaFraction < 0.0) || (areaFraction > 1.0))
                throw new ArgumentOutOfRangeException("Spectral area fraction must be greater than/equal to zero and less than/equal to 1.0");

            areaFraction = 1.0 - areaFraction;
            minFreq = Math.Pow(_B / Math.Log(1.0 / (areaFraction / 2.0)), 0.25);
            maxFreq = Math.Pow(-_B / Math.Log(1.0 - areaFraction / 2.0), 0.25);

            return;
        }

        public virtual double GetMaximumFrequency(double minFreq, double areaFraction)
        {
            if ((areaFraction < 0.0) || (areaFraction > 1.0))
                throw new ArgumentOutOfRangeException("Spectral area fraction must be greater than/equal to zero and less than/equal to 1.0");

            if (minFreq < LowerBound)
                minFreq = LowerBound;

            // Get the normalized area remaining above this frequency
            double afo = GetAreaFromFrequencyToInfinity(minFreq) / M0;

            // afo is the normalized area above minFreq; if the requested fraction is not smaller
            // than afo, the band reaches +∞.
            if (areaFraction >= afo)
                return UpperBound;

            // Solves exp(−B/f⁴) = 1 − afo + areaFraction, so the area below fMax is the area below
            // minFreq plus areaFraction. Example: afo = 0.8 and areaFraction = 0.5 put fMax where
            // 70% of the area lies below.
            double fMax = Math.Pow(-_B / Math.Log(1.0 - afo + areaFraction), 0.25);

            return fMax;
        }

        public virtual double GetMinimumFrequency(double maxFreq, double areaFraction)
        {
            if ((areaFraction < 0.0) || (areaFraction > 1.0))
                throw new ArgumentOutOfRangeException("Spectral area fraction must be greater than/equal to zero and less than/equal to 1.0");

            if (maxFreq > UpperBound)
                maxFreq = UpperBound;

            // Get the normalized area remaining above this frequency
            double afo = GetAreaFromZeroToFrequency(maxFreq) / M0;

            // Here afo is the normalized area below maxFreq; asking for more than that returns the
            // lower bound, 0.
            if (areaFraction > afo)
                return LowerBound;

            // Solves exp(−B/f⁴) = afo − areaFraction; for example, afo = 0.9 and areaFraction =
            // 0.6 put fMin where 30% of the area lies below.
            double fMin = Math.Pow(_B / Math.Log(1.0 / (afo - areaFraction)), 0.25);

            return fMin;
        }

        /// <summary>
        /// Splits minFreq..maxFreq into count equal-area bins. For each bin it returns the square
        /// root of the bin's second moment over its area, along with the count − 1 interior
        /// boundaries.
        /// </summary>
        public void ComputeEqualAreaFrequencyList(int count, double minFreq, double maxFreq,
            out double area,
            out System.Collections.Generic.IList<double> frequencies,
            out System.Collections.Generic.IList<double> divisions
        )
        {
            // Normalize the bounds (there's a 100% chance the user *won't* get this right.)
            if (minFreq < LowerBound)
                minFreq = LowerBound;

            if (maxFreq > UpperBound)
                maxFreq = UpperBound;

            // count ≤ 0 throws here, before the arrays are allocated.
            if (count <= 0)
                throw new ArgumentOutOfRangeException("Number of frequencies must be greater than zero");

            int bins = count - 1;

            frequencies = new double[count];
            divisions = new double[count - 1];

            // Get the area in the specified band
            double binArea = GetAreaBetweenFrequencies(minFreq, maxFreq);
            double normalBinArea = binArea / M0;
            // area is the per-bin area; each bin holds normalBinArea/count of the total.
            area = binArea / count;

            // A single bin covering over 95% of the spectrum is represented by the modal
            // frequency, and divisions is then an empty array.
            if ((count == 1) && (normalBinArea > 0.95))
            {
                frequencies[0] = _modalFreq;
                return;
            }

            // Define precomputed constants to simplify our calcs
            double fOld = minFreq;
            double fNew;
            double sqrtB = Math.Sqrt(_B);
            // A·sqrtPiDBy4·erf(√B/ω²) is the second moment above ω; as ω → 0 the erf tends to 1
            // and the value tends to M2.
            double sqrtPiDBy4 = Math.Sqrt(Math.PI) / 4.0 / sqrtB;

            double area0Exp;
            // At the lower bound, the area below minFreq and the erf take their ω → 0 limits, 0
            // and 1, rather than being evaluated at ω = 0.
            if (minFreq == this.LowerBound)
                area0Exp = 0.0;
            else
                area0Exp = Math.Exp(-_B / Math.Pow(minFreq, 4));

            double erf0;
            if (minFreq == LowerBound)
                erf0 = 1.0;
            else
                erf0 = FenleLio.Math.SpecialFunctions.Erf(sqrtB / minFreq / minFreq);

            double dist1;
            double dist;

            double areaNew = 0.0;
            dist1 = sqrtPiDBy4 * erf0;


            // Iterate the number of frequencies minus 1
            for (int j = 0; j < bins; j++)
            {
                // Boundary j+1 is where the normalized area below reaches the area below minFreq
                // plus (j+1)/count of the band. Example: count = 4 over the whole spectrum gives
                // cumulative fractions 0.25, 0.5 and 0.75.
                fNew = Math.Pow(-_B / Math.Log((normalBinArea * (j + 1.0) / count) + area0Exp), 0.25);
                erf0 = FenleLio.Math.SpecialFunctions.Erf(sqrtB / fNew / fNew);
                areaNew = sqrtPiDBy4 * erf0;
                // A·(dist1 − areaNew) is the bin's second moment, so dividing by the bin area and
                // taking the root gives the bin's RMS frequency.
                dist = Math.Sqrt(_A * (dist1 - areaNew) / area);
                frequencies[j] = (dist - fOld) + fOld;
                // The upper edge and its erf term become the lower edge of the next bin.
                fOld = fNew;
                dist1 = areaNew;
                divisions[j] = fNew;
            }

            // Last band
            if (double.IsInfinity(maxFreq))
                dist1 = Math.Sqrt(_A * dist1 / area);
            else
            {
                // For a finite maxFreq, the last bin's second moment runs up to maxFreq; for
                // maxFreq = +∞, the erf at the top is 0, so the whole remaining dist1 is used.
                erf0 = FenleLio.Math.SpecialFunctions.Erf(sqrtB / maxFreq / maxFreq);
                areaNew = sqrtPiDBy4 * erf0;
                dist1 = Math.Sqrt(_A * (dist1 - areaNew) / area);
            }

            // The last RMS frequency fills slot count − 1, which the loop leaves empty.
            frequencies[bins] = (dist1 - fOld) + fOld;

            return;
        }

        /// <summary>
        /// Gets the area of the spectrum between the high and low frequency bounds.
        /// </summary>
        public double GetAreaBetweenFrequencies(double lowOmega, double highOmega)
        {
            // Taking the absolute difference lets the bounds be given in either order.
            return Math.Abs(GetAreaFromZeroToFrequency(highOmega) - GetAreaFromZeroToFrequency(lowOmega));

        }

        public virtual double GetAreaFromZeroToFrequency(double omega)
        {
            if (omega < 0.0)
                throw new ArgumentOutOfRangeException("Frequency cannot be negative");
            // Infinity returns the total M0 directly; at ω = 0 the expression becomes exp(−∞) = 0
            // when _B is positive.
            if (double.IsInfinity(omega))
                return M0;
            else
                return (_A / (4.0 * _B) * Math.Exp(-_B / Math.Pow(omega, 4.0)));
        }

        public double GetAreaFromFrequencyToInfinity(double omega)
        {
            return M0 - GetAreaFromZeroToFrequency(omega);
        }

        #region Moments and Wave Height/Periods

        [Unit(BaseDimension.Time)]
        [TypeConverter(typeof(UnitConverter))]
        [DisplayName("Average Period From Moments")]
        [Category("Spectrum Parameters")]
        [Description("The average wave period based on the moments of the spectrum.")]
        [PropertyOrder(26)]
        public double AveragePeriodFromMoments
        {
            get => FenleLio.Math.Constants.TwoPi * M0 / M1;
        }


        [Unit(BaseDimension.Length)]
        [TypeConverter(typeof(UnitConverter))]
        [DisplayName("Significan Wave Height From Moments")]
        [Category("Spectrum Parameters")]
        [Description("The significant wave height based on the moments of the spectrum.")]
        [PropertyOrder(25)]
        public double SigHeightFromMoments
        {
            // Significant height is 4√M0, and the zero-crossing period below is 2π·√(M0/M2), both
            // from the closed-form moments.
            get => 4.0 * Math.Sqrt(M0);
        }

        [Unit(BaseDimension.Time)]
        [TypeConverter(typeof(UnitConverter))]
        [DisplayName("Zero Crossing Period From Moments")]
        [Category("Spectrum Parameters")]
        [Description("The zero crossing period  based on the moments of the spectrum.")]
        [PropertyOrder(27)]
        public double ZeroCrossingPeriodFromMoments
        {
            get => FenleLio.Math.Constants.TwoPi * Math.Sqrt(M0 / M2);
        }

        [DisplayName("M0 (zero moment)")]
        [Category("Spectrum Parameters")]
        [Description("The zero moment (area) of the spectrum.")]
        [PropertyOrder(20)]
        public double M0
        {
            // Total area, the limit of GetAreaFromZeroToFrequency as ω → ∞.
            get => _A / (4.0 * _B);
        }

        [DisplayName("M1 (first moment)")]
        [Category("Spectrum Parameters")]
        [Description("The first moment of the spectrum.  Reference: Ochi, Michel K., Ocean Waves, The Stochastic Approach. Cambridge: Cambridge UP, 1998.")]
        [PropertyOrder(21)]
        public double M1
        {
            // Closed form in _A and _B with a fixed coefficient; no numeric integration is done.
            get => 0.306 * _A / Math.Pow(_B, 0.75);
        }

        [DisplayName("M2 (second moment)")]
        [Category("Spectrum Parameters")]
        [Description("The second moment of the spectrum.  Reference: Ochi, Michel K., Ocean Waves, The Stochastic Approach. Cambridge: Cambridge UP, 1998.")]
        [PropertyOrder(22)]
        public double M2
        {
            // Equals _A·sqrtPiDBy4 from ComputeEqualAreaFrequencyList, which is the second moment
            // taken with the erf equal to 1.
            get => (Math.Sqrt(Math.PI) / 4.0) * (_A / Math.Sqrt(_B));
        }
        #endregion

        #endregion

        #region Statistics

        /// <summary>
        /// ω = 0 returns 0 instead of dividing by zero; the exponential factor also tends to 0
        /// there.
        /// </summary>
        public virtual double Evaluate(double omega)
        {
            if (omega < 0.0)
                throw new ArgumentOutOfRangeException("Frequency cannot be negative");
            else if (omega.IsZero())
                return 0.0;
            else
                return (_A / Math.Pow(omega, 5.0)) * Math.Exp(-_B / Math.Pow(omega, 4.0));
        }

        [DisplayName("Lower Bound")]
        [Category("Spectrum Parameters")]
        [Description("The lower bound of the function, below which the function cannot evaluate.")]
        [PropertyOrder(30)]
        public double LowerBound
        {
            // ComputeEqualAreaFrequencyList compares minFreq with this value to decide when to use
            // the ω → 0 limits.
            get => 0.0;
        }

        [DisplayName("Lower Bound")]
        [Category("Spectrum Parameters")]
        [Description("The upper bound of the function, above which the function cannot evaluate.")]
        [PropertyOrder(31)]
        public double UpperBound
        {
            // GetAreaFromZeroToFrequency returns M0 for +∞, and the last equal-area band handles
            // it separately.
            get => double.PositiveInfinity;
        }
        #endregion

        #region Serialization

        public override void DeserializeSimpleTypeMembers(IFenleLioSimpleTypeReader reader)
        {
            System.Diagnostics.Debug.Assert(reader != null);

            // Deserialize base class first
            base.DeserializeSimpleTypeMembers(reader);

            // Missing keys leave the fields unchanged, and _A, _B and _g are neither read nor
            // written here.
            double dbl;
            // First deserialize the stored members
            if (reader.ReadValue("sigHeight", out dbl))
                _sigHeight = dbl;

            if (reader.ReadValue("modalFreq", out dbl))
                _modalFreq = dbl;
        }

        public override void SerializeSimpleTypeMembers(IFenleLioSimpleTypeWriter writer)
        {
            System.Diagnostics.Debug.Assert(writer != null);

            // Serialize base class first
            base.SerializeSimpleTypeMembers(writer);

            // First serialize the stored members
            writer.WriteValue("sigHeight", _sigHeight);

            writer.WriteValue("modalFreq", _modalFreq);

        }

        #endregion


        #endregion
    }
}
