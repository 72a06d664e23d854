namespace FenleLio.ProductModel;

/// <summary>
/// Represents an identifier for an instance of a simulation run so that it can be compared within a collection.
/// </summary>
public interface ISimulationRunID
{
    /// <summary>
    /// Gets the identifier.
    /// </summary>
    /// <value>
    /// The identifier.
    /// </value>
    Guid ID { get; }

    /// <summary>
    /// Gets the description of the simulation run.
    /// </summary>
    /// <value>
    /// The description.
    /// </value>
    string? Description { get; }

    /// <summary>
    /// Gets the date that the running simulation ID was started.
    /// </summary>
    /// <value>
    /// The date.
    /// </value>
    DateTime Date { get; }
}
