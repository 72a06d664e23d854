using FenleLio.Framework;
using FenleLio.Math;

namespace FenleLio.ProductModel
{
  /// <summary>
  /// An interface describing a simulation that iterates through a window of time in the process of
  /// solving a given sizing problem.
  /// </summary>
  public interface IDynamicSimulation : ISimulation
  {
    /// <summary>
    /// Gets or sets the begin time.
    /// </summary>
    /// <value>The begin time.</value>
    double BeginTime
    {
      // Together with EndTime this sets the time window the simulation runs over.
      get; set;
    }

    /// <summary>
    /// Gets or sets the end time.
    /// </summary>
    /// <value>The end time.</value>
    double EndTime
    {
      // Should not be earlier than BeginTime.
      get; set;
    }

    /// <summary>
    /// Gets or sets the time step.
    /// </summary>
    /// <value>The time step.</value>
    double TimeStep
    {
      // The interval between successive steps from BeginTime to EndTime.
      get; set;
    }
  }
}
