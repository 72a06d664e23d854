namespace Norsavan.ProductModel
{
    /// <summary>
    /// Indicates the beam type for a hull form. <br/>
    /// One of:<br/>
    /// WaterlineBeam<br/>
    /// MaximumSubmergedBeam<br/>
    /// MaximumUprightBeam
    /// <seealso cref="IHull"/>
    /// </summary>
    public enum DimensionWithType : int
    {
        /// <summary>
        /// WaterlineBeam is the default value 0.
        /// </summary>
        WaterlineBeam,
        MaxSubmergedBeam,
        MaxUprightBeam
    }
}
