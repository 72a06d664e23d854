using System;
namespace FenleLio.Math
{
  /// <summary>
  /// Mean and Variance are exposed only as read-only values.
  /// </summary>
  public interface IStatistics
  {
    /// <summary>
    /// The arithmetic mean of the series of items.
    /// </summary>
    double Mean { get; }

    /// <summary>
    /// The population variance of the values in the series.
    /// </summary>
    double Variance { get; }
  }
}
