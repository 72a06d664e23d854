using FenleLio.Framework;

namespace FenleLio.ProductModel;

/// <summary>
/// Represents a <see cref="IGeometryAccess"/> <see cref="ISimulation"/> object.
/// </summary>
public interface ISimulationTaxon : ITaxon, IVisitable
{
    /// <summary>
    /// Occurs when [simulation completed].
    /// </summary>
    event SimulationCompletedEventHandler SimulationCompleted;

    /// <summary>
    /// Called when the simulation is completed and before simulation completion results have been released to the <see cref="SimulationCompleted" /> event.
    /// </summary>
    /// <param name="sender">The sender.</param>
    /// <param name="e">The <see cref="FenleLio.ProductModel.SimulationEventArgs" /> instance containing the event data.</param>
    void OnSimulationCompleted(object sender, SimulationEventArgs e);
}
