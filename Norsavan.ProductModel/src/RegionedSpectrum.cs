using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using FenleLio.Framework;
using FenleLio.Math;
/// Provides the methods for working with regioned spectra. Primarily, performs the multiplication of 
/// tf*inputSpec and gets addresses into the regions.
namespace Norsavan.ProductModel
{
    public class RegionedSpectrum
    {
        protected double _speed;
        protected double _waveHeading;
        protected SpectrumScaleType _scaleType;
        protected ContinuousDistributionComplex[] _spectrum;

        protected RegionedSpectrum()
        {
            // There are always three regions, indexed by DetermineRegion, and each starts empty
            // and non-null.
            _spectrum = new ContinuousDistributionComplex[3];
            for (int i = 0; i < 3; i++)
            {
                _spectrum[i] = new ContinuousDistributionComplex();
            }

            _speed = 0;
            // The default heading is π, not zero, because cos 0.0 would fail AssertRegioned.
            _waveHeading = Math.PI;
            _scaleType = default(SpectrumScaleType);
        }

        public RegionedSpectrum(ContinuousDistributionComplex[] spectrum, double speed, double heading, SpectrumScaleType scale)
        {
            AssertRegioned(heading);

            // Fewer than three regions is allowed here, but the * operator reads regions 0 to 2.
            if (spectrum.Length > 3)
            {
                throw new ArgumentOutOfRangeException("Spectrums with more than three regions are not permitted");
            }

            // The array is stored as given, not copied, so later changes by the caller show
            // through.
            _spectrum = spectrum;
            _speed = speed;
            _waveHeading = heading;
            _scaleType = scale;

            InsertAsymptoteCorrector();
        }


        /// <summary>
        /// Regions a sea spectrum
        /// </summary>
        /// <param name="seaSpec"> The sea spectrum </param>
        /// <param name="speed"> The forward speed </param>
        /// <param name="heading"> The wave heading </param>
        /// <param name="omegas"> The wave frequencies to evaluate </param>
        public RegionedSpectrum(ISeaSpectrum seaSpec, double speed, double heading, double[] omegas)
            : this()
        {
            AssertRegioned(heading);
            _speed = speed;
            _waveHeading = heading;
            _scaleType = SpectrumScaleType.Spectral;
            // Region the sea spectrum
            foreach (double omega in omegas)
            {
                double omegaE = GravityWaveHelper.EncounterFrequencyAbs(omega, speed, heading);
                // The sea spectrum is divided by |1 − 2ωU cosβ/g|, which is dωe/dω, so that energy
                // is kept when moving to encounter frequency.
                double val = Math.Abs(seaSpec.Evaluate(omega) / (1d - 2 * omega * speed / Gravity.StandardG * Math.Cos(heading)));
                _spectrum[GravityWaveHelper.DetermineRegion(heading, speed, omega)].AddDataPoint(omegaE, Complex.Polar(val, 0));
            }

            InsertAsymptoteCorrector();
        }

        /// <summary>
        /// Only region 2 holds points past the point where dωe/dω changes sign.
        /// </summary>
        protected void InsertAsymptoteCorrector()
        {
            if (_spectrum.Length < 3 || this[2] == null || this[2].Count == 0)
            {
                return;
            }

            // Insert the value at omega E being slightly larger than asymptote boudary
            double asymptoteBoundary = Gravity.StandardG / (4d * _speed * Math.Cos(_waveHeading));

            if (this[2].UpperBound > asymptoteBoundary)
            {
                // Adding Double.Epsilon leaves any boundary value above zero unchanged, so the
                // point added equals the boundary itself.
                double omegaE = asymptoteBoundary + Double.Epsilon;

                // Skipped if that abscissa is already present, so repeated calls do not add
                // duplicate points.
                if (!(new List<double>(this[2].Abscissae)).Contains(omegaE))
                {
                    this.AddDataToRegionedSpectrum(this[2].Evaluate(omegaE), omegaE, 2);
                }
            }
        }

        protected void AssertRegioned(double waveHeading)
        {
            double cosPart = Math.Cos(waveHeading);

            // This tolerance is chosen to be slightly smaller than the tolerance used
            // in the search algorithm for a nearly canceling pitch curve. This means
            // that if a curve cannot be regioned in the extremum search, this assertion will
            // also be triggered.
            if (new ToleranceComparer(1e-10).Compare(cosPart, 0) <= 0)
            {
                throw new ArgumentException("This spectrum cannot be split into regions");
            }
        }

        protected void AddDataToRegionedSpectrum(double amp, double phase, double omegaE, int region)
        {
            AddDataToRegionedSpectrum(Complex.Polar(amp, phase), omegaE, region);
        }

        protected void AddDataToRegionedSpectrum(Complex c, double omegaE, int region)
        {
            // Negative regions are not checked here. They fail at the array access instead.
            if (region > _spectrum.Length - 1)
            {
                throw new ArgumentException("Region " + region.ToString(CultureInfo.InvariantCulture) + " is not permitted");
            }

            // Arrays passed in by callers may contain null regions, so a missing region is created
            // when it is first used.
            if (_spectrum[region] == null)
            {
                _spectrum[region] = new ContinuousDistributionComplex();
            }

            _spectrum[region].AddDataPoint(omegaE, new Complex(c));
        }

        public ContinuousDistributionComplex this[int region]
        {
            get
            {
                return _spectrum[region];
            }
        }

        public SpectrumScaleType SpectrumType
        {
            get { return _scaleType; }
        }

        public int Count
        {
            get { return _spectrum.Length; }
        }

        public virtual ContinuousDistributionComplex Sum
        {
            get { return ContinuousDistributionComplex.Sum(_spectrum); }   
        }

        public double Speed
        {
            get { return _speed; }
        }

        public double WaveHeading
        {
            get { return _waveHeading; }
        }
    }
}
