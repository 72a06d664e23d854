/*
 * Sums homogeneous points coordinate by coordinate, each scaled by its weight, and gives the
 * result a final weight of 1.0 or 0.0 to match the weights' total. Any other total throws before
 * any point is read. Every point must have the first point's dimension.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using FenleLio.Framework;

namespace FenleLio.Math.Blossoming
{
    /// <summary>
    /// Combines homogeneous points by weights that sum to either 1 or 0.
    /// </summary>
    public static class Range
    {
        public static HPoint CombinePoints(IList<double> weights, IList<HPoint> points)
        {
          double sumWeights = weights.Sum();
          double result;

          // Both tests go through MathUtil.IsZero, so a total only near 0 or 1 still passes.
          if (MathUtil.IsZero(sumWeights))
              result = 0.0;
          else if (MathUtil.IsZero(1.0 - sumWeights))
              result = 1.0;
          else
              throw new ArgumentException("The sum of the weights must equal either 1 or 0.");

          int dimension = points[0].Dimension;
          double[] combinedPoint = new double[dimension];

          for (int pt = 0; pt < points.Count; pt++)
          {
              if (points[pt].Dimension != dimension)
                  throw new ArgumentException("Elements of points list have inconsistent dimensions.");

              double wt = weights[pt];
              // Example: weights 0.5 and 0.5 on (0, 2) and (4, 6) give (2, 4) with weight 1.0.
              for (int dim = 0; dim < dimension; dim++)
                  combinedPoint[dim] += wt * points[pt][dim];
          }

          return new HPoint(combinedPoint, result);
        }
    }
}
