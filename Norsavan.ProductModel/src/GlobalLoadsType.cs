namespace Norsavan.ProductModel
{
    /// <summary>
    /// Methods for computing global loads.
    /// </summary>
    public enum GlobalLoadsType : int
    {
        /// <summary>
        /// StripTheory is the default value 0.
        /// </summary>
        StripTheory,
        DirectPressureIntegration
    }
}
