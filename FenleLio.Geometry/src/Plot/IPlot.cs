/*
 * A titled plot with X and Y variable ranges, axis selection from settings, and a table export.
 */
namespace FenleLio.Geometry.Plot
{
    public interface IPlot
    {
        string Title { get; set; }
        PlotVariableRange X { get; }
        PlotVariableRange Y { get; }
        void SelectAxes(PlotSettings ps);
        string ToTable();
    }
}
