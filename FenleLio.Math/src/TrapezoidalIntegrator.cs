using System;
using FenleLio.Framework;

namespace FenleLio.Math
{
   /// <summary>
   /// This class provides a one-step quadrature integration using the trapezoidal method
   /// building up a total and, based on requested level of calculation, running moments
   /// with respect to (0,0).
   /// </summary>
   public class TrapezoidalIntegrator
   {
      #region Private fields
      private double _x0 = 0.0;   // Starting spot
      private double _y0 = 0.0;
      private double _xClose = 0.0;   // Closure
      private double _yClose = 0.0;
      private double _area = 0.0;   // For one step
      double _momentY = 0.0;      // First moment of Y with respect to (0,0)
      double _momentX = 0.0;      // First moment of X with respect to (0,0)
      double _inertiaYY = 0.0;   // Rotational inertia with respect to (0,0) in the Y access
      double _inertiaXY = 0.0;   // Rotational inertia with respect to (0,0) for the XY crosscoupling
      double _inertiaXX = 0.0;   // Rotational inertia with respect to (0,0) of X access
      private const double HALF = 0.5;
      private const double SIXTH = 1.0 / 6.0;
      private const double TWELFTH = 1.0 / 12.0;
      private const double TWENTYFOURTH = 1.0 / 24.0;

      /// <summary>
      /// 0 gives area only, 1 adds the first moments, 2 or more also adds the second moments.
      /// </summary>
      private uint _maxMoment = 2;
      private Extent1d _rangeX;
      #endregion
      #region Ctor
      public TrapezoidalIntegrator()
      {
         _maxMoment = 2;

         _x0 = _y0 = 0.0;// starting point
         // The closure point is remembered so Close can step back to the start and shut the
         // outline.
         _xClose = _x0;
         _yClose = _y0;
         // The x range starts as the single start point and widens only in Step, not in
         // IntegrateInterval.
         _rangeX = new Extent1d(_x0);

         _area = 0.0;// For one step
         _momentY = 0.0; // First moment of Y with respect to (0,0)
         _momentX = 0.0; // First moment of X with respect to (0,0)
         _inertiaYY = 0.0;   // Rotational inertia in the Y direction with respect to (0,0) in the Y access
         _inertiaXY = 0.0;    // Rotational inertia with respect to (0,0) for the XY crosscoupling
         _inertiaXX = 0.0;   // Rotational inertia with respect to (0,0) of X access
      }

      public TrapezoidalIntegrator(uint maxMoment)
      {
         _maxMoment = maxMoment;

         _x0 = _y0 = 0.0;// starting point
         _xClose = _x0;
         _yClose = _y0;
         _rangeX = new Extent1d(_x0);

         _area = 0.0;// For one step
         _momentY = 0.0; // First moment of Y with respect to (0,0)
         _momentX = 0.0; // First moment of X with respect to (0,0)
         _inertiaYY = 0.0;   // Rotational inertia with respect to (0,0) in the Y access
         _inertiaXY = 0.0;    // Rotational inertia with respect to (0,0) for the XY crosscoupling
         _inertiaXX = 0.0;   // Rotational inertia with respect to (0,0) of X access
      }
      #endregion

      #region Public methods
      /// <summary>
      /// Reset sets the initial points of integration to (x0,y0)
      /// </summary>
      public void Reset(double x0, double y0)
      {
         _x0 = x0;
         _y0 = y0;
         _xClose = _x0;
         _yClose = _y0;
         _rangeX = new Extent1d(_x0);
         _area = 0.0;// For one step
         _momentY = 0.0; // First moment of Y with respect to (0,0)
         _momentX = 0.0; // First moment of X with respect to (0,0)
         _inertiaYY = 0.0;   // Rotational inertia with respect to (0,0) in the Y access
         _inertiaXY = 0.0;    // Rotational inertia with respect to (0,0) for the XY crosscoupling
         _inertiaXX = 0.0;   // Rotational inertia with respect to (0,0) of X access
      }
      public void Reset(uint maxMoment, double x0, double y0)
      {
         _maxMoment = maxMoment;
         _x0 = x0;
         _y0 = y0;
         _xClose = _x0;
         _yClose = _y0;
         _rangeX = new Extent1d(_x0);
         _area = 0.0;// For one step
         _momentY = 0.0; // First moment of Y with respect to (0,0)
         _momentX = 0.0; // First moment of X with respect to (0,0)
         _inertiaYY = 0.0;   // Rotational inertia with respect to (0,0) in the Y access
         _inertiaXY = 0.0;    // Rotational inertia with respect to (0,0) for the XY crosscoupling
         _inertiaXX = 0.0;   // Rotational inertia with respect to (0,0) of X access
      }
      /// <summary>
      /// Add a single trapezoidal interval to the trapezoidal integration.
      /// Note that the step must be in an ascending direction in x.
      /// </summary>
      /// <param name="x0"></param>
      /// <param name="x1"></param>
      /// <param name="y0"></param>
      /// <param name="y1"></param>
      public void IntegrateInterval(double x0, double x1, double y0, double y1)
      {
         double h = x1 - x0;  // Step value in x

         // Trapezoid area, for example h = 2, y0 = 1, y1 = 3 gives 0.5 * 2 * 4 = 4.
         _area += HALF * h * (y1 + y0);

         if (_maxMoment > 0)   // Only calculate these if moments requested
         {
            double xy0 = y0 * x0;   // (X*Y)0
            double xy1 = y1 * x0;   // (X*Y)1
            double yx0 = y0 * x1;   // (Y*X)0
            double xy2 = y1 * x1;   // (X*Y)2
            double xx0 = y0 * y0;   // (X*X)0
            double xx2 = y1 * y1;   // (X*X)2

            _momentY += h * SIXTH * (yx0 + xy1 + 2.0 * (xy0 + xy2));
            _momentX += h * SIXTH * (xx2 + xx0 + y0 * y1);

            if (_maxMoment > 1)
            {
               _inertiaYY += TWELFTH * h * (yx0 * x1 + xy1 * x0 + 2.0 * (xy1 * x1 + xy0 * x1)
                  + 3.0 * (xy0 * x0 + xy2 * x1));
               _inertiaXY += TWENTYFOURTH * h * (xy1 * y1 + yx0 * y0 + 2.0 * (yx0 * y1 + xy0 * y1)
                  + 3.0 * (xy0 * y0 + xy2 * y1));
               _inertiaXX += TWELFTH * h * (xx2 + xx0) * (y1 + y0);
            }
         }
         // The end point is stored as the new start, so a later Step continues from this
         // interval's end.
         _x0 = x1;
         _y0 = y1;
      }
      #endregion

      #region Public properties
      /// <summary>
      /// Range of X (e.g. min and max values of X visited by the stepping integrator).
      /// </summary>
      public Extent1d Range { get => _rangeX; }

      /// <summary>
      /// Integrated area under the trapezoidal characteristic about y = 0.0
      /// </summary>
      public double Area { get => _area; }

      /// <summary>
      /// Integrated first moment of an area about the x-axis -- Y with respect to (0,0)
      /// </summary>
      public double MomentY { get => _momentY; }

      /// <summary>
      /// Integrated first moment of an area about the y-axis -- X with respect to (0,0)
      /// </summary>
      public double MomentX { get => _momentX; }

      /// <summary>
      /// Integrated second moment of an area with axis of rotation about the x-axis -- Y Access
      /// </summary>
      public double InertiaYY { get => _inertiaYY; }

      /// <summary>
      /// Integrated second moment of an area with axis of rotation about the y-axis -- Y access
      /// </summary>
      public double InertiaXX { get => _inertiaXX; }

      /// <summary>
      /// Integrated XY cross-coupling (product) moment of an area with respect to (0,0)
      /// </summary>
      public double InertiaXY { get => _inertiaXY; }
      #endregion

      public void Step(double x1, double y1)
      {
         // The range is widened before the step, so it covers every x visited, including the
         // closing point.
         _rangeX.IncludeValue(x1);

         // A negative step subtracts area; going back along the lower edge of a closed outline is
         // what makes the total enclose a region.
         double h = x1 - _x0;  // Step value in x

         // For the start point (0,0) and a step to (2,4), h = 2 and the area grows by 0.5 * 2 * 4
         // = 4.
         _area += HALF * h * (y1 + _y0);

         if (_maxMoment > 0)   // Only calculate these if moments requested
         {
            double xy0 = _y0 * _x0;   // (X*Y)0
            double xy1 = y1 * _x0;   // (X*Y)1
            double yx0 = _y0 * x1;   // (Y*X)0
            double xy2 = y1 * x1;   // (X*Y)2
            double xx0 = _y0 * _y0;   // (X*X)0
            double xx2 = y1 * y1;   // (X*X)2

            _momentY += h * SIXTH * (yx0 + xy1 + 2.0 * (xy0 + xy2));
            _momentX += h * SIXTH * (xx2 + xx0 + _y0 * y1);

            if (_maxMoment > 1)
            {
               _inertiaYY += TWELFTH * h * (yx0 * x1 + xy1 * _x0 + 2.0 * (xy1 * x1 + xy0 * x1)
                  + 3.0 * (xy0 * _x0 + xy2 * x1));
               _inertiaXY += TWENTYFOURTH * h * (xy1 * y1 + yx0 * _y0 + 2.0 * (yx0 * y1 + xy0 * y1)
                  + 3.0 * (xy0 * _y0 + xy2 * y1));
               _inertiaXX += TWELFTH * h * (xx2 + xx0) * (y1 + _y0);
            }
         }
         // Moving the start point must come after the sums, because every term above reads the
         // previous _x0 and _y0.
         _x0 = x1;
         _y0 = y1;
      }

      /// <summary>
      /// Steps from the last point back to the point given at construction or Reset; calling it
      /// twice adds a zero-width step the second time only if the last point already equals the
      /// start.
      /// </summary>
      public void Close() { Step(_xClose, _yClose); }
   }
}
