using System.ComponentModel;

namespace Norsavan.ProductModel
{
    /// <summary>
    /// An enumeration of wave types that this product knows how to deal with.<br/>
    /// Linear<br/>
    /// SecondOrder<br/>
    /// ThirdOrder<br/>
    /// FifthOrder<br/>
    /// External<br/>
    /// StatelessExternal<br/>
    /// Unknown<br/>
    /// <seealso cref="IWaveComponent"/>
    /// </summary>
    public enum GravityWaveType : int
    {
        /// <summary>
        /// The Description text is what users see; the member name is kept in code.
        /// </summary>
        [Description("Calm Water")]
        CalmWater,

        [Description("Airy Wave (Linear)")]
        Linear,

        [Description("Stokes Wave (Second-Order)")]
        SecondOrder,

        [Description("Stokes Wave (Third-Order)")]
        ThirdOrder,

        [Description("Stokes Wave (Fifth-Order)")]
        FifthOrder,

        /// <summary>
        /// The last three members carry no Description, so the member name is shown for them.
        /// </summary>
        External,
        StatelessExternal,
        Unknown
    }
}
