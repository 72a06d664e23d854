using System;
using FenleLio.Framework;

namespace Norsavan.ProductModel
{
	/// <summary>
	/// This class implements a standard norsavan spectral wave for variable forward speed.
	/// Each wave system has a given forward speed, current heading.  Each time the
	/// system is warped in time, the spatial phase of the waves is map appropriately.
	/// </summary>
	/// <remarks>Note that the waves have random temporal phase, which should not be updated on
	/// time changes.  The spatial phase should be computed once per redetermination of the
	/// forward speed.</remarks>
	public class LinearSpectralWaveSystem : LinearWaveSystem, ISpectralWaveSystem
	{
		#region Private Members

		private ISeaSpectrum _spectrum;

        private ISpreadingFunction _spread;

		#endregion // Private Members

		#region Constructors

		protected LinearSpectralWaveSystem()
		{
		}

		/// <summary>
		/// The base constructor builds the components first, so the heading-count check below runs
		/// only after that work is done.
		/// </summary>
		public LinearSpectralWaveSystem(ISeaSpectrum spectrum, 
            ISpreadingFunction spreadingFunction, 
            double gravity, 
            FluidProperties fluidProperties, 
			double rampTime, 
            int freqCount, 
            int headingCount,
			int randomSeed = -1,
			double minFreq = 0.0, 
			double maxFreq = double.PositiveInfinity)
			: base(
                GravityWaveFactory.CreateEqualEnergyWaveComponents(spectrum, spreadingFunction, 
			    gravity, freqCount, headingCount, minFreq, maxFreq, randomSeed),
            gravity, fluidProperties, randomSeed, rampTime)
		{
			_spectrum = spectrum;
            _spread = spreadingFunction;
            // A spreading function without heading dependence implies one heading, so any
            // headingCount other than 1 is rejected.
            if (!_spread.IsHeadingDependent && headingCount != 1)
            {
                throw new ArgumentException("heading count must be 1 if long crested");
            }
		}

		#endregion // Constructors

		#region Serialization

		public override void DeserializeCompoundTypeMembers(IFenleLioCompoundTypeReader reader)
		{
			base.DeserializeCompoundTypeMembers(reader);

			IFenleLioSerializable item;
            if (reader.ReadAndCreateInstance("spectrum", out item))
            {
                // "as" casts leave the field null if the stored instance has a different type.
                _spectrum = item as ISeaSpectrum;
            }
            if (reader.ReadAndCreateInstance("spread", out item))
            {
                _spread = item as ISpreadingFunction;
            }
		}

		public override void SerializeCompoundTypeMembers(IFenleLioCompoundTypeWriter writer)
		{
			base.SerializeCompoundTypeMembers(writer);
            
            // Direct casts throw if the spectrum or spreading function does not implement
            // IFenleLioSerializable.
            writer.WriteSerializableInstance("spectrum", (IFenleLioSerializable)_spectrum);
            writer.WriteSerializableInstance("spread", (IFenleLioSerializable)_spread);
		}

		#endregion // Serialization
        
        #region // ISpectralWaveSystem Members

        public ISeaSpectrum SeaSpectrum { get { return _spectrum; } }

        public ISpreadingFunction SpreadingFunction { get { return _spread; } }

		#endregion // ISpectralWaveSystem Members
	}
}
