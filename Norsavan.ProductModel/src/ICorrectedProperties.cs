namespace Norsavan.ProductModel
{
    /// <summary>
    /// The properties of a fluid corrected for its temperature.
    /// </summary>
    public interface ICorrectedProperties
    {
        /// <summary>
        /// Base fluid whose properties are being corrected.
        /// </summary>
        FluidType FluidType { get; }

        double Temperature { get; set; }

        /// <summary>
        /// Density at the current Temperature.
        /// </summary>
        double MassDensity { get; set; }

        double KinematicViscosity { get; set; }
    }
}
