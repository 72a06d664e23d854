using System;
using System.Collections.Generic;

namespace FenleLio.Math.Blossoming
{
  /// <summary>
  /// This interface describes a point in the domain of a blossomed surface.
  /// </summary>
  public interface IDomain<T> where T : IControlPoint<T>, new()
  {
    /// <summary>
    /// The dimension of the domain.
    /// </summary>
    int Dimension { get; }

    /// <summary>
    /// Create a point in the blossomed surface's domain.
    /// </summary>
    /// <param name="pointValues">The point values.</param>
    /// <returns>An IDomain of type T that represents the domain pointValues.</returns>
    T CreateDomainPoint(IList<double> pointValues);

    /// <summary>
    /// Get the barycentric coordinates of the point in the blossomed surface's domain.
    /// </summary>
    /// <param name="domainPtValues">The values of the point in the domain.</param>
    double[] GetBarycentricCoordinates(double[] domainPtValues);

    /// <summary>
    /// The basis matrix associated with the domain.
    /// </summary>
    IMatrix BasisMatrix { get; }
  }
}
