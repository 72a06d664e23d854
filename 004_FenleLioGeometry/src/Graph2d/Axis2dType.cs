namespace FenleLio.Geometry.Graph2d
{
    /// <summary>
    /// Two y axes let series be plotted against either one.
    /// </summary>
    public enum Axis2dType
    {
        None = 0,
        XAxis = 1,
        YAxis1 = 2,
        YAxis2 = 3,
    }
}
