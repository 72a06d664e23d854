namespace FenleLio.Geometry
{
    /// <summary>
    /// BreakPoint marks a vertex where the contour is not smooth.
    /// </summary>
    public enum ContourPointClassification
    {
        None = 0,
        BreakPoint = 1,
    }
}
