/*
 * Second-order wave system whose components are built from a sea spectrum and a spreading
 * function, split into equal-energy frequency and heading bins over frequencies from zero to
 * infinity. It keeps both inputs so callers can read them back and so they are persisted with the
 * system.
 */
using FenleLio.Framework;
using FenleLio.Math;

namespace Norsavan.ProductModel
{
    public class SecondOrderSpectralWaveSystem : SecondOrderWaveSystem, ISpectralWaveSystem
    {
        private ISeaSpectrum _spectrum;
        private ISpreadingFunction _spread;

        protected SecondOrderSpectralWaveSystem() { }
        public SecondOrderSpectralWaveSystem(ISeaSpectrum spectrum,
            ISpreadingFunction spreadingFunction, double gravity, FluidProperties fluidProperties, 
            double rampTime, int freqCount, int headingCount, int randomSeed = -1)
            : base(GravityWaveFactory.CreateEqualEnergyWaveComponents(spectrum, spreadingFunction,
            gravity, freqCount, headingCount, 0.0, double.PositiveInfinity, randomSeed), 
            gravity, fluidProperties, randomSeed, rampTime)
        {
            _spectrum = spectrum;
            _spread = spreadingFunction;

            // The base constructor has already built the components when this check runs; a
            // spreading function without heading dependence needs exactly one heading.
            if (!_spread.IsHeadingDependent && headingCount != 1)
            {
                throw new System.ArgumentException("heading count must be 1 if long crested");
            }
        }

        public override void DeserializeCompoundTypeMembers(IFenleLioCompoundTypeReader reader)
        {
            base.DeserializeCompoundTypeMembers(reader);
            IFenleLioSerializable instance;

            if (reader.ReadAndCreateInstance(@"spectrum", out instance))
            {
                // If the stored instance is not an ISeaSpectrum this leaves null; if nothing was
                // read, the field keeps its value.
                _spectrum = instance as ISeaSpectrum;
            }

            if (reader.ReadAndCreateInstance(@"spread", out instance))
            {
                _spread = instance as ISpreadingFunction;
            }
        }

        public override void SerializeCompoundTypeMembers(IFenleLioCompoundTypeWriter writer)
        {
            base.SerializeCompoundTypeMembers(writer);
            writer.WriteSerializableInstance("spectrum", _spectrum);
            writer.WriteSerializableInstance("spread", _spread);
        }

        public ISeaSpectrum SeaSpectrum { get { return _spectrum; } }
        public ISpreadingFunction SpreadingFunction { get { return _spread; } }
    }
}
