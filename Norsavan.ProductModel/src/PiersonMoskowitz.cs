using System;
using System.ComponentModel;
using FenleLio.Framework;
using FenleLio.Math;
using DisplayNameAttribute = FenleLio.Framework.DisplayNameAttribute;

namespace Norsavan.ProductModel
{
    /// <summary>
    /// The Pierson-Moskowitz sea spectrum.
    /// </summary>
    [TypeConverter(typeof(SeaSpectrumConverter))]
    public class PiersonMoskowitz : SeaSpectrumBase
    {
        #region constructors
        /// <summary>
        /// Creates a new, uninitialized instance of PiersonMoskowitz.
        /// </summary>
        public PiersonMoskowitz() { }
        /// <summary>
        /// Creates a new instance of PiersonMoskowitz.
        /// </summary>
        /// <param name="sigHeight">
        /// The significant height for the spectrum, H(1/3).
        /// </param>
        public PiersonMoskowitz(double sigHeight)
        {
            initParameters(sigHeight);
        }
        #endregion

        #region additional methods
        /// <summary>
        /// Computes the significant height and modal frequency for the spectrum
        /// based on given wind speed.
        /// </summary>
        /// <param name="u">The wind speed value.</param>
        public void SetFromWindSpeed(double u)
        {
            // Only the wind speed sets the height: Hs = 0.2071 u^2/g, so for u = 10 m/s and g =
            // 9.81 Hs is about 2.11 m.
            double sigHeight = (0.2071 * u * u) / _g;
            initParameters(sigHeight);
        }

        private void initParameters(double sigHeight)
        {
            if (sigHeight <= 0)
            {
                throw new ArgumentOutOfRangeException(
                    @"Significant Wave Height must be greater than zero.");
            }

            _sigHeight = sigHeight;
            _A = 0.008125 * Math.Pow(_g, 2.0);
            _B = (0.0325 * Math.Pow(_g, 2.0)) / (sigHeight * sigHeight);
            // The modal frequency is derived from the height, 0.4*sqrt(g/Hs); any modal frequency
            // set earlier is overwritten.
            _modalFreq = 0.400 * Math.Sqrt(_g / sigHeight);
        }
        #endregion

        #region ISeaSpectrum Implementation

        /// <summary>
        /// Gets the type of sea spectrum.
        /// </summary>
        [Browsable(false)]
        [DisplayName(@"Spectrum Type")]
        [Category(@"Spectrum Parameters")]
        [Description(@"The type of sea spectrum.")]
        [PropertyOrder(1)]
        public SeaSpectrumType Type
        {
            get { return SeaSpectrumType.PiersonMoskowitz; }
        }
        #endregion

        #region persistence
        [NoPrePostDeserialize]
        public override void PostDeserialize()
        {
            base.PostDeserialize();
            // Only the significant height is needed to rebuild A, B and the modal frequency after
            // loading.
            initParameters(_sigHeight);
        }
        #endregion
    }
}
