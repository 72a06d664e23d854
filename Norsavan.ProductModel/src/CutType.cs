namespace Norsavan.ProductModel
{
    /// <summary>
    /// Defines the orientation of a <see cref="Plane"/> with respect to the main
    /// X,Y axis.
    /// </summary>
    public enum CutType : int
    {
        /// <summary>
        /// The cut is in the Y,Z plane perpendicular to the X-axis, e.g. a station line.
        /// </summary>
        Transverse,
        /// <summary>
        /// The cut is in the X,Z plane perpendicular to the Y axis, e.g. a waterline.
        /// </summary>
        Longitudinal
    }
}
