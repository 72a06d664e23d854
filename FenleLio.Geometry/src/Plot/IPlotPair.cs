/*
 * A titled pair of series plots, A and B.
 */
namespace FenleLio.Geometry.Plot
{
    public interface IPlotPair
    {
        string Title { get; set; }
        SeriesPlot A { get; }
        SeriesPlot B { get; }
    }
}
