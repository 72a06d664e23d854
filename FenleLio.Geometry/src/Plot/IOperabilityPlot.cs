namespace FenleLio.Geometry.Plot
{
    /// <summary>
    /// An operability result that is drawn as a plot over its x and y ranges.
    /// </summary>
    public interface IOperabilityPlot : IOperability, IPlot
    {
    }
}
