/*
 * Derives summary sea-state properties (primary heading, significant wave height and modal
 * frequency) from the components of a wave system once, at construction, then serves and persists
 * them as fixed values. The wave-system constructor lets the base class store the system and
 * gravity. ComputeSpectralProperties then validates the components and hands the statistics to
 * GravityWaveFactory, choosing a long- or short-crested computation by whether all component
 * headings agree. The parameterless constructor computes nothing and leaves zeros that
 * DeserializeSimpleTypeMembers can overwrite. ModalEncounterFrequency applies a speed and heading
 * correction to the stored modal frequency.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Xml.Serialization;
using FenleLio.Framework;
using FenleLio.Geometry;
using FenleLio.Math;
using DisplayNameAttribute = FenleLio.Framework.DisplayNameAttribute;

namespace Norsavan.ProductModel
{
	/// <summary>
	/// A stateless wave environment object.  Stateless means that its properties reflect a
	/// discrete time sample of the wave state.  
	/// </summary>
	[TypeConverter(typeof(WaveEnvironmentConverter))]
	public class IrregularWaveEnvironment : WaveEnvironmentBase<IWaveSystemExtended>, IWaveEnvironment
	{
		#region Private Members

		protected double _beta;

		protected double _sigWaveHeight;

		protected double _modalFreq;

		#endregion // Private Members

		#region Constructors

		public IrregularWaveEnvironment()
		{
			_beta = 0.0;
			_sigWaveHeight = 0.0;
			_modalFreq = 0.0;
			_waveDirectionType = WaveDirectionType.LongCrested;
		}

		public IrregularWaveEnvironment(IWaveSystemExtended waveSystem, bool useAccelerated = false)
			: base(waveSystem, useAccelerated)
		{
			// Runs after the base constructor, which is where the WaveComponents, WaveType and
			// _gravity used below come from.
			ComputeSpectralProperties();
		}
        #endregion // Constructors

        #region Methods
        protected void ComputeSpectralProperties()
        {
            IList<IWaveComponent> comps = WaveComponents;
            if (comps == null || comps.Count == 0)
            {
                throw new ArgumentException(
                    "Cannot compute wave environment spectral properties from an empty list.");
            }

            // Only linear, external, stateless external and second-order wave types pass; any
            // other type throws.
            if (GravityWaveType.Linear !=  WaveType
                && GravityWaveType.External != WaveType
                && GravityWaveType.StatelessExternal != WaveType
                && GravityWaveType.SecondOrder != WaveType)
            {
                throw new ArgumentException(
                    "Please create a linear or second-order wave environment.");
            }

            // The environment gravity is compared by its Z magnitude and the comparison is exact,
            // so a component built with 9.81 in an environment using 9.80665 throws.
            double g = Math.Abs(_gravity.GravitationalConstant.Z);
            foreach (IWaveComponent comp in comps)
            {
                if (comp.G != g)
                {
                    throw new ArgumentException(
                        "Wave gravitational constant inconsistant with environment gravitational constant.");
                }
            }

            // The sea is long-crested only if every component's Beta equals the first one exactly,
            // so a single component is always long-crested.
            bool longCrested = true;
            IWaveComponent comp0 = comps[0];
            double beta0 = comp0.Beta;
            foreach (IWaveComponent comp in comps)
            {
                if (comp.Beta != beta0)
                {
                    longCrested = false;
                }
            }

            double mA1;
            double mA2;
            double ssh;
            if (longCrested)
            {
                _waveDirectionType = WaveDirectionType.LongCrested;
                _beta = beta0;
                // The two moments returned in mA1 and mA2 are not kept; only significant height
                // and modal frequency are stored, and the shared component heading becomes _beta.
                GravityWaveFactory.ComputeWaveComponentProperties(
                    comps, WaveType, out mA1, out mA2, out _sigWaveHeight, out _modalFreq);
            }
            else
            {
                _waveDirectionType = WaveDirectionType.ShortCrested;
                // This overload also yields the heading written to _beta, since no single
                // component heading applies.
                GravityWaveFactory.ComputeWaveComponentProperties(
                      comps, WaveType, out mA1, out mA2, out ssh, out _modalFreq, out _beta);
                _sigWaveHeight = ssh;
            }
        }

        #endregion Methods

        #region Properties

        public override double ModalFrequency
        {
            get { return _modalFreq; }
        }

        public override double SigWaveHeight
        {
            get { return _sigWaveHeight; }
        }

        /// <summary>
        /// Shifts the modal frequency by -ω²·U·cos(β-ψ)/|g|: ω 0.5 rad/s, speed 10 m/s, β equal to
        /// ψ and g 9.81 give 0.5 - 0.25·10/9.81 ≈ 0.245 rad/s, while a 180° difference gives ≈
        /// 0.755.
        /// </summary>
        public override double ModalEncounterFrequency(double speed, double psi)
        {
            return _modalFreq -
                Math.Pow(_modalFreq, 2.0) * speed * Math.Cos(Beta - psi) /
                Math.Abs(_gravity.GravitationalConstant.Z);
        }

        #region IWaveEnvironment Members

        /// <summary>
        /// Wave heading angle.  In radians measured from the x-axis.
        /// </summary>
        [Unit(DerivedDimension.AngleReal)]
        [TypeConverter(typeof(UnitConverter))]
        [DisplayName("Beta")]
        [Category("Environment Parameters")]
        [Description("The primary wave heading.  Angle in radian measured from the x-axis in a counter-clockwise direction.")]
        [PropertyOrder(3)]
        public override double Beta
        {
            get { return _beta; }
        }

        /// <summary>
        /// No spreading angle is held here, so the value is always NaN.
        /// </summary>
        [Unit(DerivedDimension.AngleReal)]
        [TypeConverter(typeof(UnitConverter))]
        [DisplayName("Spreading Angle")]
        [Category("Environment Parameters")]
        [Description("The wave spreading angle.  Null if not defined.")]
        [PropertyOrder(3)]
        public override double SpreadingAngle { get { return double.NaN; } }

        #endregion // IWaveEnvironment Members

        #endregion // Properties

        #region IPersistable

        /// <summary>
        /// Each field changes only when its key is present, otherwise the value from construction
        /// stays; the keys match those SerializeSimpleTypeMembers writes, and the base class reads
        /// first.
        /// </summary>
        public override void DeserializeSimpleTypeMembers(IFenleLioSimpleTypeReader reader)
        {
            base.DeserializeSimpleTypeMembers(reader);
            
            double tmp;
            if (reader.ReadValue("beta", out tmp))
                _beta = tmp;
            if (reader.ReadValue("SigWaveHeight", out tmp))
                _sigWaveHeight = tmp;
            if (reader.ReadValue("ModalFreq", out tmp))
                _modalFreq = tmp;
        }

        public override void SerializeSimpleTypeMembers(IFenleLioSimpleTypeWriter writer)
        {
            base.SerializeSimpleTypeMembers(writer);
            
            writer.WriteValue("beta", _beta);
            writer.WriteValue("SigWaveHeight", _sigWaveHeight);
            writer.WriteValue("ModalFreq", _modalFreq);
        }

        #endregion // IPersistable
    }
}
