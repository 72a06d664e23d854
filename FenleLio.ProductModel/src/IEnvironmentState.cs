using FenleLio.Framework;
using FenleLio.Geometry;
using FenleLio.Math;

namespace FenleLio.ProductModel;

/// <summary>
/// Represents the state of a component or object evaluating an environment.
/// </summary>
public interface IEnvironmentState : IState
{
    /// <summary>
    /// Gets or sets the current time.
    /// </summary>
    /// <value>
    /// The when.
    /// </value>
    double When { get; set; }

    /// <summary>
    /// Gets or sets the current position (in spatial metrics-preserving CS).
    /// </summary>
    /// <value>
    /// The where.
    /// </value>
    IList<IPoint3d> Where { get; set; }

    /// <summary>
    /// Gets the where list (state) descriptor.
    /// </summary>
    /// <value>
    /// The where list descriptor.
    /// </value>
    IVariableListDescriptor WhereListDescriptor { get; }
}
