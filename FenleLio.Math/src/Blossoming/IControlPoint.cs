using FenleLio.Math;
using System;
using System.Collections.Generic;

namespace FenleLio.Math.Blossoming
{
  // An example to demonstrate the teminology and concepts in this series of interfaces.

  // A time-convolved domain could have, as an interior parameter
  // the time, x.
  // The exterior or domain parameters, u, v
  // The plane size a,b
  // Notation: f(p) p = {u,v,x;a,b} where ";" delineates the boundary between exterior/domain and interior parameters

  /// <summary>
  /// This interface describes a control point for use with a
  /// mono-dimensional or mono-hierarchical blossom.
  /// </summary>
  /// <typeparam name="T">The control point type</typeparam>
  /// <remarks>
  /// The interface is designed to flexibility handle both
  /// mono-dimnesional and mono-hierarchical blossoms. As such
  /// it makes provisions for control points that have interior and
  /// exterior (a.k.a. domain) parameters. Namely a control point
  /// can have interior parameters, which are also known as the 
  /// locally integrated or induced parameters. Additionally, the 
  /// control point can have external or domain parameters.
  /// </remarks>
  public interface IControlPoint<T> : FenleLio.Math.IControlPoint<T>, ICloneable
  {
    /// <summary>
    /// The dimension of the control point.
    /// </summary>
    int Dimension { get; }

    /// <summary>
    /// The flavor of the control point.
    /// </summary>
    /// <remarks>
    /// For Bezier points, this is the number of partitions in the control
    /// polygon.
    /// For B-Splines, this would be the index of the knot vector, or the
    /// offset in the knot vector.
    /// </remarks>
    double Flavor { get; }

    /// <summary>
    /// Scale this control point by the scale parameter and add the results to otherControlPt,
    /// creating a new control point <c>retVal[i] = this[i]*scale + otherControlPt[i]</c>.
    /// </summary>
    /// <param name="scale">The scale to apply to this control point, before the addition.</param>
    /// <param name="otherControlPt">The control point to which to scaled copy of this control point is added.</param>
    /// <returns>The new control point.</returns>
    T ScaleAndAdd(double scale, T otherControlPt);

    /// <summary>
    /// Get the range control point (e.g. the function (i.e. blossom) value of the control point)
    /// as a list of double.
    /// </summary>
    /// <param name="flavor">The flavor of the range value.</param>
    /// <returns>The function values of the function the control points represent.</returns>
    IList<double> GetRangeValues(out double flavor);
    
    /// <summary>
    /// Set the range value of the control point.
    /// </summary>
    /// <param name="rangeValues">The values of f(...).</param>
    /// <param name="flavor">The flavor of the control point.</param>
    /// <returns>Itself.</returns>
    T SetRangeValues(IList<double> rangeValues, double flavor);

    /// <summary>
    /// Extract this control point as its control point type.
    /// </summary>
    /// <returns>The control point as type T.</returns>
    T ExtractType();
  }
}
