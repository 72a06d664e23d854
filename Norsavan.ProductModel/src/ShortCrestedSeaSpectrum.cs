using System.Collections.Generic;
using System.ComponentModel;
using FenleLio.Framework;
using FenleLio.Math;

namespace Norsavan.ProductModel
{
    /// <summary>
    /// Class represents a short-crested sea spectrum. This is defined as a 
    /// combination of a sea spectrum and a spreading function.
    /// </summary>
    [TypeConverter(typeof(ExpandableObjectConverter))]
    public class ShortCrestedSeaSpectrum : IDirectionalSeaSpectrum
    {
        private ISeaSpectrum _spectrum;
        private ISpreadingFunction _spreadingFunction;

        #region constructors
        public ShortCrestedSeaSpectrum(ISeaSpectrum pointSpectrum, ISpreadingFunction spreadingFunction)
        {
            _spectrum = pointSpectrum;
            _spreadingFunction = spreadingFunction;
        }
        #endregion

        #region IDirectionalSeaSpectrum Implementation
        [Unit(DerivedDimension.Angle)]
        [TypeConverter(typeof(UnitConverter))]
        public double Beta { get { return _spreadingFunction.Beta0; } }
        /// <summary>
        /// Gets the range of Beta values for which the function is defined.
        /// </summary>
        public IExtent1d BetaRange
        {
            get
            {
                // Each end is wrapped into [-pi, pi], so when the spread crosses pi the lower
                // value can exceed the upper value.
                return new Extent1d(
                    MathUtil.FitToCircularRange(
                        _spreadingFunction.Beta0 - 0.5 * _spreadingFunction.BetaA, -MathUtil.PI, MathUtil.PI),
                    MathUtil.FitToCircularRange(
                        _spreadingFunction.Beta0 + 0.5 * _spreadingFunction.BetaA, -MathUtil.PI, MathUtil.PI));
            }
        }
        /// <summary>
        /// Gets the range of frequency values for which the function is defined.
        /// </summary>
        public IExtent1d FrequencyRange
        {
            get
            {
                return new Extent1d(
                    _spectrum.LowerBound,
                    _spectrum.UpperBound);
            }
        }
        /// <summary>
        /// Evaluates the spectrum at frequency omega and heading beta.
        /// </summary>
        /// <param name="frequency">
        /// The frequency value.
        /// </param>
        /// <param name="heading">
        /// The heading value.
        /// </param>
        /// <returns>
        /// The value of the spectrum at the given space vector.
        /// </returns>
        public double Evaluate(double frequency, double heading)
        {
            // Outside the point spectrum's frequency bounds the result is zero, without evaluating
            // either function.
            if (frequency >= _spectrum.LowerBound && frequency <= _spectrum.UpperBound)
            {
                return _spreadingFunction.Evaluate(heading, frequency) * _spectrum.Evaluate(frequency);
            }

            return 0.0;
        }
        /// <summary>
        /// Evaluates the spectrum for a set of frequency and direction - "space" -
        /// pairs.
        /// </summary>
        /// <param name="freqHeadingPairs">
        /// The set of space vectors. Each space vector is given by a FrequencyAndHeading
        /// pair.
        /// </param>
        /// <returns>
        /// A list of evaluations corresponding to each space vector.
        /// </returns>
        public IList<double> Evaluate(IList<PersistableTuple<double, double>> freqHeadingPairs)
        {
            IList<double> values = new List<double>();
            // Each pair goes through the single-pair overload, so
            // out-of-range frequencies give zero.
            foreach (PersistableTuple<double, double> pair in freqHeadingPairs)
            {
                double val = Evaluate(pair.Item1, pair.Item2);
                values.Add(val);
            }

            return values;
        }
        /// <summary>
        /// Gets the directional spreading function used by the spectrum.
        /// </summary>
        public ISpreadingFunction SpreadingFunction { get { return _spreadingFunction; } }
        /// <summary>
        /// Gets the single-dimension sea spectrum.
        /// </summary>
        public ISeaSpectrum PointSpectrum { get { return _spectrum; } }
        #endregion
    }
}
