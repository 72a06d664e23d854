namespace Norsavan.ProductModel
{
    /// <summary>
    /// Sources for the attenuation applied to the cross-flow drag.
    /// </summary>
    public enum CrossFlowAttenuation : int
    {
        /// <summary>
        /// The Hooft estimate is the default value 0.
        /// </summary>
        HooftEstimate,
        ExternalCurve
    }
}
