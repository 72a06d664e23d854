/*
 * Static interpolation helpers that estimate values between known samples: two-point linear
 * blending for double, Complex and ComplexVal, piecewise-linear lookup over sorted sample arrays
 * with a choice of out-of-range handling, and four-sample cubic and tension/bias Hermite curves.
 * Each two-point form accepts x1 and x2 in either order and throws ArgumentOutOfRangeException
 * when x lies outside them.
 */
using System;
using System.Linq;
using FenleLio.Framework;
using System.Collections.Generic;

namespace FenleLio.Math
{
  public class Interpolators
  {
    public static Complex Linear(double x1, double x2, double x, Complex y1, Complex y2)
    {
      if ((x < System.Math.Min(x1, x2) || x > System.Math.Max(x1, x2)))
      {
        throw new ArgumentOutOfRangeException("X", "X value is outside the range of x1 >= x <= x2.");
      }

      return (y1 + (x - x1) * (y2 - y1) / (x2 - x1));
    }

    public static ComplexVal Linear(double x1, double x2, double x, ComplexVal y1, ComplexVal y2)
    {
      if ((x < System.Math.Min(x1, x2) || x > System.Math.Max(x1, x2)))
      {
        throw new ArgumentOutOfRangeException("X", "X value is outside the range of x1 >= x <= x2.");
      }

      return (y1 + (x - x1) * (y2 - y1) / (x2 - x1));
    }

    public static double Linear(double x1, double x2, double x, double y1, double y2)
    {
      if ((x < System.Math.Min(x1, x2) || x > System.Math.Max(x1, x2)))
      {
        throw new ArgumentOutOfRangeException("X", "X value is outside the range of x1 >= x <= x2.");
      }

      double y = double.NaN;
      // Matching x2 skips the division, so with x1 == x2 == x the result is y2 rather than 0/0
      // giving NaN.
      if (x == x2)
      {
        y = y1 + (y2 - y1);
      }
      else
      {
        y = y1 + (x - x1) * (y2 - y1) / (x2 - x1);
      }
      return y;
    }

    public static double[] Linear(double[] x, double[] y, double[] xnew)
    {
      // ToArray forces the lazy sequence, so argument errors surface here at once; out-of-range
      // points come back as NaN.
      return Linear(x, y, xnew, false).ToArray();
    }

    public static IEnumerable<double> Linear(double[] x, double[] y, IEnumerable<double> xnew, bool extrap)
    {
      return Linear(x, y, xnew, extrap ? Extrap.Linear : Extrap.None);
    }

    public enum Extrap
    {
      None,
      Linear,
      Constant
    }

    /// <summary>
    /// Written as an iterator, so the argument checks run only when enumeration starts, not at the
    /// call.
    /// </summary>
    public static IEnumerable<double> Linear(double[] x, double[] y, IEnumerable<double> xnew, Extrap extrap)
    {
      if (x == null || y == null || xnew == null)
      {
        throw new NullReferenceException("arguments must not be null");
      }
      if (x.Length != y.Length)
      {
        throw new ArgumentException("x and y vectors must have same length");
      }
      // x must be strictly increasing; an empty x fails later when x[0] is read.
      for (int i = 0; i < x.Length - 1; i++)
      {
        if (x[i + 1] <= x[i])
        {
          throw new ArgumentException("x vector must increasing in positive direction and not overlap");
        }
      }

      int ix = -1;
      int jx = -1;
      foreach (var xn in xnew)
      {
        ix = -1;
        jx = -1;
        // Queries within MathUtil tolerance of an end sample return that y exactly, before any
        // extrapolation is considered.
        if (MathUtil.IsZero(xn - x[0]))
        {
          yield return y[0];
          continue;
        }
        else if (MathUtil.IsZero(xn - x[x.Length - 1]))
        {
          yield return y[x.Length - 1];
          continue;
        }
        else if (xn < x[0])
        {
          if (extrap == Extrap.Linear)
          {
            ix = 0;
            // With a single sample there is no second point, jx stays -1 and nothing is yielded
            // for this query, so the output can be shorter than xnew.
            jx = x.Length > 1 ? 1 : -1;
          }
          else if (extrap == Extrap.Constant)
          {
            yield return y[0];
            continue;
          }
          else
          {
            yield return double.NaN;
            continue;
          }
        }
        else if (xn > x[x.Length - 1])
        {
          if (extrap == Extrap.Linear)
          {
            ix = x.Length - 1;
            jx = ix - 1;
          }
          else if (extrap == Extrap.Constant)
          {
            yield return y[x.Length - 1];
            continue;
          }
          else
          {
            yield return double.NaN;
            continue;
          }
        }
        else
        {
          for (int i = 0; i < x.Length - 1; i++)
          {
            if (x[i] <= xn && xn <= x[i + 1])
            {
              ix = i;
              jx = i + 1;
              break;
            }
          }
        }

        if (ix != -1 && jx != -1)
        {
          // Slope of segment ix–jx applied from the ix end; e.g. x={0,2}, y={0,4}, xn=3 with
          // linear extrapolation gives ix=1, jx=0 and 4+(0-4)/(0-2)*(3-2)=6.
          yield return y[ix] + (y[jx] - y[ix]) / (x[jx] - x[ix]) * (xn - x[ix]);
        }
        continue;
      }
    }

    public static double Cubic(double x1, double x2, double x, double y0, double y1, double y2, double y3)
    {
      if ((x < System.Math.Min(x1, x2) || x > System.Math.Max(x1, x2)))
      {
        throw new ArgumentOutOfRangeException("x", "x value is outside the range of x1 >= x <= x2.");
      }

      // t runs from 0 at x1 to 1 at x2; y0 and y3 are the neighbouring samples outside that
      // interval.
      double t = (x - x1) / (x2 - x1); // normalize
      double t2 = t * t; // normalize squared
      double a = y3 - y2 - y0 + y1;
      double b = y0 - y1 - a;
      double c = y2 - y0;
      double d = y1;

      // At t=0 this is d=y1 and at t=1 a+b+c+d collapses to y2, so the curve passes through both
      // inner samples.
      return a * t * t2 + b * t2 + c * t + d;
    }

    public static double Spline(double x1, double x2, double x, double y0, double y1, double y2, double y3, double tension, double bias)
    {
      if ((x < System.Math.Min(x1, x2) || x > System.Math.Max(x1, x2)))
      {
        throw new ArgumentOutOfRangeException("x", "x value is outside the range of x1 >= x <= x2.");
      }

      double t = (x - x1) / (x2 - x1);
      double t2 = t * t;
      double t3 = t2 * t;
      // Tangents mix the differences on either side: bias weights the left or right one, tension
      // scales both; with both zero m0=(y2-y0)/2 as in Catmull–Rom.
      double m0 = (y1 - y0) * (1 + bias) * (1 - tension) / 2;
      m0 += (y2 - y1) * (1 - bias) * (1 - tension) / 2;
      double m1 = (y2 - y1) * (1 + bias) * (1 - tension) / 2;
      m1 += (y3 - y2) * (1 - bias) * (1 - tension) / 2;

      double a0 = 2 * t3 - 3 * t2 + 1;
      double a1 = t3 - 2 * t2 + t;
      double a2 = t3 - t2;
      double a3 = -2 * t3 + 3 * t2;
      //h1(t) = 2t3 - 3t2 + 1
      //h2(t) = - 2t3 + 3t2
      //h3(t) = t3 - 2t2 + t
      //h4(t) = t3 - t2

      return a0 * y1 + a1 * m0 + a2 * m1 + a3 * y2;
    }
  }
}
