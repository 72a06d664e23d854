using FenleLio.Math;

namespace FenleLio.ProductModel;

/// <summary>
/// Represents running average velocities.
/// </summary>
public interface IRunningAverageVelocities
{
    /// <summary>
    /// Gets the running average of U.
    /// </summary>
    /// <value>
    /// The mean u.
    /// </value>
    double MeanU { get; }

    /// <summary>
    /// Gets the running average of V
    /// </summary>
    double MeanV { get; }

    /// <summary>
    /// Gets the running average of W.
    /// </summary>
    /// <value>
    /// The mean w.
    /// </value>
    double MeanW { get; }

    /// <summary>
    /// Gets the running average of P.
    /// </summary>
    /// <value>
    /// The mean p.
    /// </value>
    double MeanP { get; }

    /// <summary>
    /// Gets the running average of Q.
    /// </summary>
    /// <value>
    /// The mean q.
    /// </value>
    double MeanQ { get; }

    /// <summary>
    /// Gets the running average of R.
    /// </summary>
    /// <value>
    /// The mean r.
    /// </value>
    double MeanR { get; }

    /// <summary>
    /// Gets or sets the averaging interval.
    /// </summary>
    /// <value>
    /// The averaging interval.
    /// </value>
    double AveragingInterval { get; set; }

    /// <summary>
    /// Updates this instance with the given state.
    /// </summary>
    /// <param name="state">The state.</param>
    void Update(IDynamicState state);

    /// <summary>
    /// Updates this instance with the record specified.
    /// </summary>
    /// <param name="record">Velocities record.</param>
    void Update(VelocityRecord record);

    /// <summary>
    /// Resets this instance using the record specified.
    /// </summary>
    /// <param name="record">The record.</param>
    void Reset(VelocityRecord record);

    /// <summary>
    /// Resets this instance with the given state.
    /// </summary>
    /// <param name="state">The state.</param>
    void Reset(IDynamicState state);

    /// <summary>
    /// Gets an abstraction of the running USER state.
    /// </summary>
    /// <value>
    /// The abstraction of the running USER state, or velocity record state.
    /// </value>
    VelocityRecord RunningAverageVelocities { get; }
}
