namespace FenleLio.Geometry.Plot
{
    /// <summary>
    /// Square keeps equal scales on both axes.
    /// </summary>
    public enum CoordinateType
    {
        Rectangular = 0,
        Square = 1,
        Polar = 2,
        /// <summary>
        /// Another name for Rectangular, a free-aspect XY plot.
        /// </summary>
        Cartesian = Rectangular,
    }
}
