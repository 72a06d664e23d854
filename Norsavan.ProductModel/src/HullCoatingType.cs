namespace Norsavan.ProductModel
{
    /// <summary>
    /// Defines the look and feel of the hull coating material.<br/>
    /// None<br/>
    /// RegulayMarinePaint<br/>
    /// LowEmissive<br/>
    /// LowAbsorptive<br/>
    /// </summary>
    public enum HullCoatingType : int
    {
        /// <summary>
        /// None is the default value 0.
        /// </summary>
        None,
        RegularMarinePaint,
        LowEmissive,
        LowAbsorptive
    }
}
