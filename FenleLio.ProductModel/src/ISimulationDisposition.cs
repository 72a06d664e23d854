namespace FenleLio.ProductModel;

/// <summary>
/// Represents an instantaneous disposition of a simulation update computation.
/// </summary>
public interface ISimulationDisposition
{
    /// <summary>
    /// Gets or sets the simulation disposition.
    /// </summary>
    /// <value>
    /// The status.
    /// </value>
    SimulationCompletion Status { get; set; }

    /// <summary>
    /// Gets the list of errors encountered during simulation.
    /// </summary>
    /// <value>
    /// The errors.
    /// </value>
    IList<ISimulationError> Errors { get; }

    /// <summary>
    /// Gets the warnings.
    /// </summary>
    /// <value>
    /// The warnings.
    /// </value>
    IList<ISimulationWarning> Warnings { get; }

    /// <summary>
    /// Gets or sets the start time.
    /// </summary>
    /// <value>
    /// The start time.
    /// </value>
    DateTime StartTime { get; set; }

    /// <summary>
    /// Gets or sets the end time.
    /// </summary>
    /// <value>
    /// The end time.
    /// </value>
    DateTime EndTime { get; set; }

    /// <summary>
    /// Gets or sets the time per time step in seconds.
    /// </summary>
    /// <value>
    /// The time per time step in seconds.
    /// </value>
    double TimePerTimeStepSeconds { get; set; }

    /// <summary>
    /// Gets or sets the CPU load during the execution.
    /// </summary>
    /// <value>
    /// The CPU load.
    /// </value>
    double CPULoad { get; set; }
}
