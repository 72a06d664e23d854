/*
 * A titled grid of plots indexed by row and column.
 */
namespace FenleLio.Geometry.Plot
{
    public interface IMultiplot
    {
        string Title { get; set; }
        int Rows { get; }
        int Columns { get; }
        IPlot this[int i, int j] { get; set; }
    }
}
