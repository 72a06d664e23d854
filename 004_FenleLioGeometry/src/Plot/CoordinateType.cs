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
    }
}
