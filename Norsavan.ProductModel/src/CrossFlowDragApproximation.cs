namespace Norsavan.ProductModel
{
    /// <summary>
    /// Section shapes used to approximate the cross-flow drag.
    /// </summary>
    public enum CrossFlowDragApproximation : int
    {
        /// <summary>
        /// Rectangular is the default value 0.
        /// </summary>
        Rectangular,
        Elliptical
    }
}
