/*
 * Builds a wave environment from a spectral wave system and reads its sea spectrum and spreading
 * function for the environment's characteristics. The constructor passes the system to the base
 * class and chooses short- or long-crested from the spreading function. Each property here reads
 * through TypedWaveSystem on every call and stores no copy. So a change to the spectrum or
 * spreading function inside the system shows up at once. ModalEncounterFrequency combines the
 * spectrum's modal frequency with the spreading function's Beta0 heading and the vertical part of
 * gravity.
 */
using System;
using System.ComponentModel;

using FenleLio.Framework;
using FenleLio.Framework.Business;
using FenleLio.ProductModel;

using DisplayNameAttribute = FenleLio.Framework.DisplayNameAttribute;

namespace Norsavan.ProductModel
{
    /// <summary>
    /// A Spectral wave environment that is created through a sea spectrum.
    /// </summary>
    [TypeConverter(typeof(WaveEnvironmentConverter))]
    public class SpectralWaveEnvironment : WaveEnvironmentBase<ISpectralWaveSystem>, IWaveEnvironment
    {
        /// <summary>
        /// Leaves the wave system unset and the direction type at its enum default; deserialization
        /// can fill both.
        /// </summary>
        public SpectralWaveEnvironment()
            : base()
        {
        }

        /// <summary>
        /// Passing useAccelerated as true makes the base constructor throw NotImplementedException
        /// before any field is set.
        /// </summary>
        public SpectralWaveEnvironment(ISpectralWaveSystem waveSystem, bool useAccelerated = false, bool isTargetSpectrum = true)
            : base(waveSystem, useAccelerated)
        {
            // A heading-dependent spreading function marks the sea as short-crested; any other
            // function marks it long-crested.
            if (waveSystem.SpreadingFunction.IsHeadingDependent)
            {
                _waveDirectionType = WaveDirectionType.ShortCrested;
            }
            else
            {
                _waveDirectionType = WaveDirectionType.LongCrested;
            }
        }

        #region Wave Environment Characteristics

        /// <summary>
        /// The modal frequency of the wave environment
        /// </summary>
        public override double ModalFrequency
        {
            get { return TypedWaveSystem.SeaSpectrum.ModalFreq; }
        }

        /// <summary>
        /// The wave height from the environment.
        /// </summary>
        public override double SigWaveHeight
        {
            get { return TypedWaveSystem.SeaSpectrum.SigHeight; }
        }

        public override double ModalEncounterFrequency(double speed, double psi)
        {
            // Computes omega0 - omega0^2 * speed * cos(Beta - psi) / |g_z|. Abs is used because
            // the sign of gravity's Z part does not matter here. Example: omega0 = 1 rad/s, speed
            // = 5, Beta = psi, g_z = -9.81 gives 1 - 5/9.81, about 0.49.
            return TypedWaveSystem.SeaSpectrum.ModalFreq - (System.Math.Pow(TypedWaveSystem.SeaSpectrum.ModalFreq, 2) * speed * System.Math.Cos(Beta - psi)) / System.Math.Abs(_gravity.GravitationalConstant.Z);
        }

        #endregion

        #region Public properties

        [DisplayName("Sea Spectrum"),
        Category("Environment Parameters"),
        Description("The SeaSpectrum used to generate the wave environement, if one is used."),
        PropertyOrder(11),
        TypeConverter(typeof(SeaSpectrumConverter))]
        public ISeaSpectrum SeaSpectrum
        {
            get { return TypedWaveSystem.SeaSpectrum; }
        }

        /// <summary>
        /// The primary wave heading, taken from the spreading function.
        /// </summary>
        [Unit(DerivedDimension.Angle),
        TypeConverter(typeof(UnitConverter)),
        DisplayName("Beta"),
        Category("Environment Parameters"),
        Description("The primary wave heading.  Angle in radian measured from the x-axis in a counter-clockwise direction."),
        PropertyOrder(3)]
        public override double Beta
        {
            get { return TypedWaveSystem.SpreadingFunction.Beta0; }
        }

        /// <summary>
        /// Spreading Angle for the environment.
        /// </summary>
        [Unit(DerivedDimension.Angle),
        TypeConverter(typeof(UnitConverter)),
        DisplayName("Spreading Angle"),
        Category("Environment Parameters"),
        Description("The wave spreading angle.  Null if not defined."),
        PropertyOrder(3)]
        public override double SpreadingAngle
        {
            get { return TypedWaveSystem.SpreadingFunction.BetaA; }
        }

        [DisplayName("Spreading Function"),
        Category("Environment Parameters"),
        Description("Spreading function.  Null if not defined."),
        PropertyOrder(3),
        TypeConverter(typeof(SpreadingFunctionConverter))]
        public ISpreadingFunction SpreadingFunction
        {
            get { return TypedWaveSystem.SpreadingFunction; }
        }

        #endregion Public properties
    }
}
