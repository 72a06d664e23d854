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

        /// <summary>
        /// Names part 003's callers use for plots of ship lines (sections in the YZ plane, cuts in
        /// the ship's coincident global frame): equal-aspect plots.
        /// </summary>
        YZ = Square,
        ShipCoincidentGlobal = Square,
    }
}
