namespace FenleLio.Geometry
{
    /// <summary>
    /// BreakPoint marks a vertex where the contour is not smooth.
    /// </summary>
    public enum ContourPointClassification
    {
        None = 0,
        BreakPoint = 1,

        /// <summary>
        /// The point lies on the free surface (a waterline crossing).
        /// </summary>
        FreeSurface = 2,

        /// <summary>
        /// The point is a vertex of the original contour, before any cut.
        /// </summary>
        OriginVertex = 3,
    }
}
