/*
 * Fits a least-squares line y = slope·x + intercept to a list of (x, y) pairs and keeps the slope,
 * intercept and sum of squared residuals. The fit is recomputed whenever a list is supplied
 * through a constructor or the DataSet setter; the list is held by reference, so editing it in
 * place leaves the stored results stale until DataSet is assigned again.
 */
using System;
using System.Collections.Generic;

namespace FenleLio.Math
{

  public class LinearRegression
  {
    //---------------------------------------------------------------------
    // Data members
    //---------------------------------------------------------------------

    private IList<PersistableTuple<double, double>> _data;

    private double _slope;
    private double _intercept;
    private double _sumOfSquaredResiduals;

    public LinearRegression()
    {
      _data = new List<PersistableTuple<double, double>>();
      // An empty list gives N = 0, so both divisions are 0/0 and Slope and Intercept become NaN.
      computeLinearRegression();
    }

    public LinearRegression(IList<PersistableTuple<double, double>> data)
    {
      _data = data;
      this.computeLinearRegression();
    }

    public IList<PersistableTuple<double, double>> DataSet
    {
      get
      {
        return _data;
      }
      set
      {
        _data = value;
        this.computeLinearRegression();
      }
    }

    public double Slope
    {
      get
      {
        return _slope;
      }
    }

    public double Intercept
    {
      get
      {
        return _intercept;
      }
    }

    public double SumOfSquaredResiduals
    {
      get
      {
        return _sumOfSquaredResiduals;
      }
    }

    public double EvaluateFit(double x)
    {
      return _slope * x + _intercept;
    }

    private void computeLinearRegression()
    {
      double temp = 0.0;
      double sum_x = temp, sum_x2 = temp, sum_y = temp, sum_xy = temp;
      foreach (PersistableTuple<double, double> tuple in _data)
      {
        double x = tuple.Item1;
        double y = tuple.Item2;
        if (double.IsInfinity(x) || double.IsInfinity(y) || double.IsNaN(x) || double.IsNaN(y))
        {
          throw new ArgumentOutOfRangeException("The data for linear regression analysis must be real valued and less that infinity");
        }
        sum_x += x;
        sum_y += y;
        sum_x2 += x * x;
        sum_xy += x * y;
      }
      double N = _data.Count;
      // Closed-form normal equations; the shared denominator is zero when every x is equal. E.g.
      // (0,1),(1,3),(2,5): sums 3, 9, 5, 13 give slope (39−27)/(15−9)=2 and intercept (45−39)/6=1.
      _slope = (N * sum_xy - sum_x * sum_y) / (N * sum_x2 - sum_x * sum_x);
      _intercept = (sum_y * sum_x2 - sum_x * sum_xy) / (N * sum_x2 - sum_x * sum_x);

      _sumOfSquaredResiduals = 0.0;
      foreach (PersistableTuple<double, double> tuple in _data)
      {
        double x = tuple.Item1;
        double y = tuple.Item2;
        double cy = _slope * x + _intercept;
        double res = y - cy;
        _sumOfSquaredResiduals += res * res;
      }
    }

  }
}
