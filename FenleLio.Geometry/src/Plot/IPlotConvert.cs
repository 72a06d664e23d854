/*
 * Turns a named plot into an OxyPlot model or a text table, using its settings and a save path.
 */
using OxyPlot;

namespace FenleLio.Geometry.Plot
{
    public interface IPlotConvert
    {
        string Name { get; }
        PlotSettings Settings { get; set; }
        string SavePath { get; set; }
        string ToTable();
        PlotModel ToOxyPlot();
    }
}
