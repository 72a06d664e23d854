namespace Norsavan.ProductModel
{
    /// <summary>
    ///     The type of polar plot to create for an analysis.
    /// </summary>
    public enum SpeedPolarType
    {
        /// <summary>
        ///     The plot is made for all points, regardless of limits.
        /// </summary>
        NoLimits,

        /// <summary>
        ///     The polar plot includes the limit point, but no others.
        /// </summary>
        IncludeLimit,

        /// <summary>
        ///     The polar plot includes only the limit points, and maximum speed per direction point.
        /// </summary>
        LimitOnly
    }
}
