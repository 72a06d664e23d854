/*
 * Integrates a curve y(x) with a weight w(x), both linear between samples, accumulating the area
 * and the first and second moments of the region between the curve and the x axis. A constructor
 * or Reset sets the start sample. Each Step integrates exactly over the segment from the previous
 * sample to the new one, then makes the new sample the previous one. _maxMoment chooses what is
 * summed: 0 gives area only, 1 adds MomentY and MomentX, and 2 or more adds the three inertia
 * terms.
 */
using System;

namespace FenleLio.Math
{
    public class WeightedTrapezoidalIntegrator
    {
        /// <summary>
        /// Starts at sample (0, 0, 1) with all sums zero and second moments enabled.
        /// </summary>
        public WeightedTrapezoidalIntegrator()
        {
            _maxMoment = 2;
            _x0 = 0.0;
            _y0 = 0.0;
            _w0 = 1.0;
            _area = 0.0;
            _momentY = 0.0;
            _momentX = 0.0;
            _inertiaYY = 0.0;
            _inertiaXY = 0.0;
            _inertiaXX = 0.0;
            _rangeX = new Extent1d(_x0);
        }

        public WeightedTrapezoidalIntegrator(uint maxMoment)
        {
            _maxMoment = maxMoment;
            _x0 = 0.0;
            _y0 = 0.0;
            _w0 = 1.0;
            _area = 0.0;
            _momentY = 0.0;
            _momentX = 0.0;
            _inertiaYY = 0.0;
            _inertiaXY = 0.0;
            _inertiaXX = 0.0;
            _rangeX = new Extent1d(_x0);
        }

        /// <summary>
        /// Starts a new integration at the given sample and keeps the current maxMoment; the next
        /// Step integrates from x0.
        /// </summary>
        public void Reset(double x0, double y0, double w0)
        {
            _x0 = x0;
            _y0 = y0;
            _w0 = w0;
            _area = 0.0;
            _momentY = 0.0;
            _momentX = 0.0;
            _inertiaYY = 0.0;
            _inertiaXY = 0.0;
            _inertiaXX = 0.0;
            _rangeX = new Extent1d(_x0);
        }

        public void Reset(uint maxMoment, double x0, double y0, double w0)
        {
            _maxMoment = maxMoment;
            _x0 = x0;
            _y0 = y0;
            _w0 = w0;
            _area = 0.0;
            _momentY = 0.0;
            _momentX = 0.0;
            _inertiaYY = 0.0;
            _inertiaXY = 0.0;
            _inertiaXX = 0.0;
            _rangeX = new Extent1d(_x0);
        }

        public Extent1d Range { get { return _rangeX; } }
        public double Area { get { return _area; } }
        public double MomentY { get { return _momentY; } }
        public double MomentX { get { return _momentX; } }
        public double InertiaYY { get { return _inertiaYY; } }
        public double InertiaXX { get { return _inertiaXX; } }
        public double InertiaXY { get { return _inertiaXY; } }

        /// <summary>
        /// When x1 is below the previous x, dx is negative and the segment's contributions are
        /// subtracted.
        /// </summary>
        public void Step(double x1, double y1, double w1)
        {
            _rangeX.IncludeValue(x1);
            double dx = x1 - _x0;

            double wy0 = _y0 * _w0;
            double wy1 = _y0 * w1;
            double w0y = y1 * _w0;
            double w1y = y1 * w1;

            // Exact integral of w·y for linear w and y: dx/6·(2w0y0 + w0y1 + w1y0 + 2w1y1). For w
            // = 1 and y rising from 0 to 2 over dx = 1, this is 1/6·(0 + 2 + 2·2) = 1.
            _area += SIXTH * dx * (wy1+w0y + 2.0*(wy0+w1y));

            if (_maxMoment > 0)
            {
                double xwy0 = _x0 * wy0;
                double xwy1 = _x0 * wy1;
                double xw0y = _x0 * w0y;
                double xw1y = _x0 * w1y;

                double wx1y0 = x1 * wy0;
                double wx1y1 = x1 * wy1;
                double w0xy1 = x1 * w0y;
                double w1xy1 = x1 * w1y;

                // MomentY is the integral of x·w·y; for that segment taken from x = 0 to 1 (y =
                // 2x) it gives 8/12 = 2/3.
                _momentY += dx*TWELFTH*(xw0y+xwy1+xw1y+wx1y0+w0xy1+wx1y1 + 3.0*(xwy0+w1xy1));

                double ywx1 = _y0 * wy0;
                double yx1w1 = _y0 * wy1;
                double wyy1 = _y0 * w0y;
                double w1yy1 = _y0 * w1y;
                double w0yy1 = y1 * w0y;
                double w1yx1 = y1 * w1y;

                // MomentX is the integral of w·y²/2, the moment about the x axis; the same segment
                // gives 16/24 = 2/3.
                _momentX += dx*TWENTYFOURTH*(yx1w1+w0yy1+2.0*(wyy1+w1yy1) + 3.0*(ywx1+w1yx1));

                if (_maxMoment > 1)
                {
                    double xxwy0 = _x0 * xwy0;
                    double xxwy1 = _x0 * xwy1;
                    double xxw0y = _x0 * xw0y;
                    double xxw1y = _x0 * xw1y;

                    double wxx1y1 = _x0 * w1xy1;
                    double xwx1y0 = _x0 * wx1y0;
                    double xwx1y1 = _x0 * wx1y1;
                    double xw0xy1 = _x0 * w0xy1;

                    double wx1x1y0 = x1 * wx1y0;
                    double wx1x1y1 = x1 * wx1y1;
                    double w0xx1y1 = x1 * w0xy1;
                    double w1xx1y1 = x1 * w1xy1;

                    // InertiaYY is the integral of x²·w·y; for y = 2x on 0 to 1 the bracket sums
                    // to 30, giving 30/60 = 1/2.
                    _inertiaYY += SIXTYITH*dx*(2.0*(xxw1y+wx1x1y0) + 3.0*(xxwy1+xxw0y+wx1x1y1+w0xx1y1) + 4.0*(xw0xy1+xwx1y1) + 6.0*(wxx1y1+xwx1y0) + 12.0*(xxwy0+w1xx1y1));
                    
                    double yxwy0 = _y0 * ywx1;
                    double yxwy1 = _y0 * yx1w1;
                    double yywx1 = _y0 * wyy1;
                    double yywy1 = _y0 * w1yy1;
                    double y1w1y = _y0 * w1yx1;
                    double y1wy1 = _y0 * w0yy1;
                    
                    double y1y1wy1 = y1 * w0yy1;
                    double y1y1w1y = y1 * w1yx1;

                    // InertiaXX is the integral of w·y³/3; the same segment gives 40/60 = 2/3.
                    _inertiaXX += SIXTYITH*dx*(yxwy1+y1y1wy1 + 2.0*(yywy1+y1wy1) + 3.0*(yywx1+y1w1y) + 4.0*(yxwy0+y1y1w1y));

                    double xyw0y0 = _x0 * ywx1;
                    double xyw0y1 = _x0 * wyy1;
                    double xyw1y1 = _x0 * w1yy1;
                    double xy1w0y1 = _x0 * w0yy1;
                    double xy1w1y1 = _x0 * w1yx1;
                    double xyw1y0 = _x0 * yx1w1;

                    double x1yw0y0 = x1 * ywx1;
                    double x1yw1y0 = x1 * yx1w1;
                    double x1yw0y1 = x1 * wyy1;
                    double x1yw1y1 = x1 * w1yy1;
                    double x1y1w0y1 = x1 * w0yy1;
                    double x1y1w1y1 = x1 * w1yx1;

                    // InertiaXY is the integral of x·w·y²/2; the same segment gives 60/120 = 1/2.
                    _inertiaXY += ONEHUNDREDTWENTYITH*dx*(2.0*(xy1w0y1+x1yw1y0) + 3.0*(x1yw0y0+x1y1w0y1+xy1w1y1+xyw1y0) + 4.0*(xyw1y1+x1yw0y1) + 6.0*(xyw0y1+x1yw1y1) + 12.0*(xyw0y0+x1y1w1y1));
                }
            }

            // The new sample becomes the start of the next segment.
            _x0 = x1;
            _y0 = y1;
            _w0 = w1;
        }

        private Extent1d _rangeX;
        private double _x0;
        private double _y0;
        private double _w0;
        private double _area;
        private double _momentY;
        private double _momentX;
        private double _inertiaYY;
        private double _inertiaXY;
        private double _inertiaXX;

        private const double SIXTH = 1.0/6.0;
        private const double TWELFTH = 1.0/12.0;
        private const double TWENTYFOURTH = 1.0/24.0;
        private const double SIXTYITH = 1.0/60.0;
        private const double ONEHUNDREDTWENTYITH = 1.0/120.0;

        private uint _maxMoment;
    }
}
