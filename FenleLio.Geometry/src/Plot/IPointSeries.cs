/*
 * A plot whose series carries line-drawing properties.
 */
namespace FenleLio.Geometry.Plot
{
    public interface IPointSeries : IPlot
    {
        LineProperties Properties { get; }
    }
}
