/*
 * Members a view implements to refresh its controls, channels and chart, and to be told when a
 * simulation completes.
 */
namespace FenleLio.ProductModel.Client
{
    public interface IDynamicSimulationView
    {
        void UpdateControls();
        void UpdateChannelControls();
        void UpdateChartData();
        void UpdateChart();
        void SimulationCompleted(SimulationEventArgs e);
    }
}
