namespace Norsavan.ProductModel
{
    /// <summary>
    /// The fluid's mass density under the name its serialized value has ("MassDensityFluid").
    /// </summary>
    public static class FluidPropertiesExtensions
    {
        extension(FluidProperties properties)
        {
            /// <summary>Mass density of the fluid (same as <see cref="FluidProperties.MassDensity"/>).</summary>
            public double MassDensityFluid
            {
                get { return properties.MassDensity; }
                set { properties.MassDensity = value; }
            }
        }
    }
}
