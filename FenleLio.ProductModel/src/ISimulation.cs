using System.ComponentModel;

using FenleLio.Framework;
using FenleLio.Math;

namespace FenleLio.ProductModel;

/// <summary>
/// Represents a <see cref="IRootTaxon"/> that can propagate states using its child dependencies including <see cref="IEnvironment"/> and rigid bodies.
/// </summary>
/// <remarks>
/// State updates can be done serially or in parallel using a thread synchronized recursion control system, where most components do not rely on the
/// data of others that update in the same iteration.  The continuous iterations are available for graphical analysis of attitude motion rates and
/// are highly desirable in 3D attitude analyses.
/// </remarks>
public interface ISimulation : IRootTaxon, INotifyPropertyChanged
{
    /// <summary>
    /// Gets the bodies collection.
    /// </summary>
    /// <value>
    /// The bodies.
    /// </value>
    IList<IRigidBody> Bodies { get; }

    /// <summary>
    /// Gets the body taxonomy.
    /// </summary>
    /// <value>
    /// The body taxonomy.
    /// </value>
    ITaxonomy BodyTaxonomy { get; }

    /// <summary>
    /// Gets the environments collection.
    /// </summary>
    /// <value>
    /// The environments.
    /// </value>
    IList<IEnvironment> Environments { get; }

    /// <summary>
    /// Gets the environment taxonomy.
    /// </summary>
    /// <value>
    /// The environment taxonomy.
    /// </value>
    ITaxonomy EnvironmentTaxonomy { get; }

    /// <summary>
    /// Gets or sets the simulation view.
    /// </summary>
    /// <value>
    /// The simulation view.
    /// </value>
    ISimulationView SimulationView { get; set; }

    /// <summary>Causes this instance to stop.</summary>
    /// <remarks>This sequence shuts down the current running thread.</remarks>
    void Stop();

    /// <summary>Pauses a simulation after completion of current timestep.</summary>
    void Pause();

    /// <summary>Runs the simulation with history collection enabled.</summary>
    void Record(bool synchronous);

    /// <summary>
    /// Step the simulation forward by one timestep.
    /// </summary>
    void Step();

    /// <summary>
    /// Gets the number of steps taken by this instance.
    /// </summary>
    int StepCount { get; }

    /// <summary>
    /// Gets the current status of the simulation.
    /// </summary>
    /// <value>The current status.</value>
    SimulationStatus CurrentStatus { get; }

    /// <summary>
    /// Gets a flag indicating whether any of the bodies has history capability.
    /// </summary>
    /// <value>
    /// <c>true</c> if any of the bodies has history capability; otherwise, <c>false</c>.
    /// </value>
    bool HasHistory { get; }

    /// <summary>
    /// Occurs when the class reports progress.
    /// </summary>
    event ProgressChangedEventHandler ProgressChanged;

    /// <summary>
    /// Occurs when the simulation completes.
    /// </summary>
    event SimulationCompletedEventHandler SimulationCompleted;

    /// <summary>
    /// Gets the current running simulation identifier.
    /// </summary>
    /// <value>
    /// The current running identifier.
    /// </value>
    ISimulationRunID? CurrentSimulationRun { get; }

    /// <summary>
    /// Gets the simulation run identifiers.
    /// </summary>
    /// <value>
    /// The simulation run identifiers.
    /// </value>
    IList<ISimulationRunID> SimulationRuns { get; }
}
