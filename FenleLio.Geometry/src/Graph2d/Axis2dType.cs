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

        /// <summary>
        /// Names part 003's callers use for the X axis and the first and second Y axes.
        /// </summary>
        X = XAxis,
        Y = YAxis1,
        Y2 = YAxis2,
    }
}
