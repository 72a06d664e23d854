/*
 * Generates a NACA four-digit airfoil outline as a loop of points at a fixed z height. Generate
 * turns the four-character code into camber, camber position and thickness values. It spaces the
 * chord stations, adds the thickness and mean-line offsets at each station, and writes the upper
 * surface and then the lower surface. Scale is applied as the points are written. Shift only moves
 * points already stored, so it must run after Generate, which clears the list.
 */
using System;
using System.Collections.Generic;
using System.Globalization;

namespace FenleLio.Geometry.Generators
{
    public class Naca4Digit
    {
        private int _numberOfPointsPerSide;
        private double _trailingEdgeSpacingParameter;

        /// <summary>
        /// Filled only by Generate, which clears it first; for N points per side it holds 2N-1
        /// points, and it is empty when N is 0.
        /// </summary>
        private List<Point3DVal> _points;

        private double _scale;

        private string _naca4DigitSection;

        public Naca4Digit()
        {
            _trailingEdgeSpacingParameter = 1.5;
            _points = new List<Point3DVal>();
            _scale = 1;

            _naca4DigitSection = "0000";
        }

        public string Naca4DigitSection
        {
            get { return _naca4DigitSection; }
            set { _naca4DigitSection = value; }
        }

        public int NumberOfPointsPerSide
        {
            get { return _numberOfPointsPerSide; }
            set { _numberOfPointsPerSide = value; }
        }

        public double TrailingEdgeSpacingParameter
        {
            get { return _trailingEdgeSpacingParameter; }
            set { _trailingEdgeSpacingParameter = value; }
        }

        public IList<Point3DVal> Points
        {
            get { return _points; }
        }

        public double Scale
        {
            get { return _scale; }
            set { _scale = value; }
        }

        /// <summary>
        /// Adds shift to the x of each stored point by replacing it with a new Point3DVal; y and z
        /// are unchanged, and a later Generate discards the shift.
        /// </summary>
        public void Shift(double shift)
        {
            for (int i = 0; i < _points.Count; i++)
            {
                _points[i] = new Point3DVal(_points[i].X + shift, _points[i].Y, _points[i].Z);
            }
        }

        public bool Generate(int numberOfPointsPerSide, double zHeight)
        {
            // Only the length is checked; a four-character string that int.Parse cannot read makes
            // it throw instead of returning false.
            if (_naca4DigitSection.Length != 4)
            {
                return false;
            }

            int code = int.Parse(_naca4DigitSection, CultureInfo.InvariantCulture);

            // Digits are split off by place value, e.g. "2412" gives n1=2, n2=4, n3=1, n4=2, so
            // t=0.02 feeds the mean line, p=0.4 and m=0.12 scales the thickness.
            int n1 = code / 1000;

            int n2 = (code - n1 * 1000) / 100;

            int n3 = (code - n1 * 1000 - n2 * 100) / 10;

            int n4 = (code - n1 * 1000 - n2 * 100 - n3 * 10);

            // Camber in percentage (NN%)
            double t = (double)n1 / (100.0);

            // Location of Max camber in chord units
            double p = (double)n2 / (10.0);

            // Maximum thickness as percent of chord of section, bounded and scaled for 0 -> 1 domain
            double m = (((double)n3 * 10.0) + (double)n4) / (100.0);

            _points.Clear();
            // The argument overwrites NumberOfPointsPerSide, so any value set earlier through the
            // property has no effect on the result.
            _numberOfPointsPerSide = numberOfPointsPerSide;

            double k2 = _trailingEdgeSpacingParameter + 1;
            double[] xc = new double[_numberOfPointsPerSide];
            double[] yt = new double[_numberOfPointsPerSide];
            double[] yc = new double[_numberOfPointsPerSide];

            for (int i = 0; i < _numberOfPointsPerSide; i++)
            {
                // x / c location of chord pnt as a ratio from 0 at the leading edge to 1 at the trailing edge
                double bounded = ((float)i / (float)(_numberOfPointsPerSide - 1));

                // The last station is pinned to exactly 1.0 rather than taken from the formula.
                if (i == (_numberOfPointsPerSide - 1))
                {
                    xc[i] = 1.0;
                }
                else
                {
                    // With s the spacing parameter, xc = 1 - (s+1)b(1-b)^s - (1-b)^(s+1) starts at
                    // 0, and its slope (s+1)s·b(1-b)^(s-1) is zero at both ends when s > 1, which
                    // bunches stations near the leading and trailing edges; for s = 1.5 and b =
                    // 0.5, xc is about 0.381.
                    xc[i] = 1.0 - k2 * bounded * System.Math.Pow(1.0 - bounded, _trailingEdgeSpacingParameter) - System.Math.Pow((1.0 - bounded), k2);
                }

                // y/c thickness distribution
                yt[i] = (0.2969 * System.Math.Sqrt(xc[i]) -
                     0.1260 * xc[i] -
                     0.3516 * System.Math.Pow(xc[i], 2) +
                     0.2843 * System.Math.Pow(xc[i], 3) -
                     0.1015 * System.Math.Pow(xc[i], 4)) * (m / 0.2);

                // y/c mean line distribution
                if (xc[i] < p)
                {
                    // p is at most 0.9, so 1-p is never zero; when p is 0, no xc is below it,
                    // every station takes the second branch, and p squared is never a divisor.
                    yc[i] = (t / System.Math.Pow(p, 2)) * ((2.0 * p * xc[i]) - System.Math.Pow(xc[i], 2));
                }
                else
                {
                    yc[i] = (t / System.Math.Pow(1.0 - p, 2)) * (1.0 - (2.0 * p) + (2.0 * p * xc[i]) - System.Math.Pow(xc[i], 2));
                }
            }

            int nPoints = 0;

            // The upper surface runs from the trailing edge at i = N-1 to the leading edge; the
            // lower loop starts at i = 1, so the leading-edge point is written once, while the
            // trailing edge appears on both surfaces.
            for (int i = (_numberOfPointsPerSide - 1); i >= 0; i--)
            {
                _points.Add(new Point3DVal(xc[i] * _scale, (yc[i] + yt[i]) * _scale, zHeight));
                nPoints++;
            }

            for (int i = 1; i < _numberOfPointsPerSide; i++)
            {
                _points.Add(new Point3DVal(xc[i] * _scale, (yc[i] - yt[i]) * _scale, zHeight));
                nPoints++;
            }

            return true;
        }
    }
}
