using System;
using FenleLio.Geometry;
using FenleLio.Math;

using FenleLio.Framework;


namespace Norsavan.ProductModel
{
    /// <summary>
    /// Implements wind profile based on the Volkov relationship between Tm and z0.
    /// </summary>
    public class VolkovWindEnvironment : LogLawWindEnvironment
    {
        /// <summary>
        /// The average wave period.
        /// </summary>
        private double _tm;

        /// <summary>
        /// A constructor for, usually for deserialization..
        /// </summary>
        public VolkovWindEnvironment()
            : base()
        {
        }

        /// <summary>
        /// Constructor that takes mean amplitude period, air properties and gravitational constant.
        /// </summary>
        /// <param name="tm"></param>
        /// <param name="airProperties"></param>
        /// <param name="gravity"></param>
        public VolkovWindEnvironment(double tm, FluidProperties airProperties = null, Gravity gravity = null)
            : base(airProperties, gravity)
        {
            _tm = tm;
            UpdateInternalData();
        }

        /// <summary>
        /// Compute z0 based on the mean wave period.
        /// </summary>
        /// <param name="uStar"></param>
        /// <returns></returns>
        protected override double CalcZ0(double uStar)
        {
            // Example: Tm 8, g 9.81, u* 0.5 gives 8 * 9.81 / 2π / 0.5 ≈ 25. Gravity is taken as
            // the magnitude of the Z component of the vector; u* of zero makes this infinite.
            double nonDimensionalWavePeriod = _tm * Math.Abs(_gravity.GravitationalConstant.Z) / (2.0 * Math.PI) / uStar;
            // At 35 and above the roughness is held at 0.008; below that, 0.03·x·exp(-0.14x), so x
            // ≈ 25 gives about 0.022.
            double nonDimensionalZ0 = nonDimensionalWavePeriod >= 35.0 ? 0.008 : 0.03 * nonDimensionalWavePeriod * Math.Exp(-0.14 * nonDimensionalWavePeriod);
            // The Charnock-style scaling z0 = value · u*² / g; for u* 0.5 and value 0.022 this is
            // about 0.00056.
            return nonDimensionalZ0 * uStar * uStar / Math.Abs(_gravity.GravitationalConstant.Z);
        }

        /// <summary>
        /// Gets or sets the average wave period to be used for calculating sea roughness parameters.
        /// </summary>
        public double Tm
        {
            get { return _tm; }
            set
            {
                if (value != _tm)
                {
                    _tm = value;
                    // The derived wind data depend on Tm, so they are rebuilt before the change is
                    // announced.
                    UpdateInternalData();
                    RaiseNotifyPersistablePropertyChanged("Tm");
                }
            }
        }

        /// <summary>
        /// Serialize simple types
        /// </summary>
        /// <param name="writer"></param>
        public override void SerializeSimpleTypeMembers(IFenleLioSimpleTypeWriter writer)
        {
            base.SerializeSimpleTypeMembers(writer);
            writer.WriteValue("Tm", _tm);
        }

        /// <summary>
        /// Deserialize simple types.
        /// </summary>
        /// <param name="reader"></param>
        public override void DeserializeSimpleTypeMembers(IFenleLioSimpleTypeReader reader)
        {
            base.DeserializeSimpleTypeMembers(reader);
            double val;
            if (reader.ReadValue("Tm", out val))
            {
                // Only the field is set here; the derived wind data are not rebuilt at this point.
                _tm = val;
            }
        }
    }
}
