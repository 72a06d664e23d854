using System;
using System.Collections.Generic;
using System.Linq;
using System.Globalization;

namespace FenleLio.Geometry.Generators
{
    using Math = System.Math;
    /// <summary>
    /// See NASA TN-R-824.
    /// </summary>
    public class Naca5Digit
    {
        /// <summary>
        /// Overwritten by every successful Generate call with the count passed in, so setting it
        /// beforehand has no effect on generation.
        /// </summary>
        int _numberOfPointsPerSide;
        double _trailingEdgeSpacingParameter;
        List<Point3DVal> _points;
        double _scale;
        string _naca5DigitSection;

        public Naca5Digit()
        {
            // Exponent used in the x-distribution; the default 1.5 gives C = 2.5 in Generate.
            _trailingEdgeSpacingParameter = 1.5;
            _points = new List<Point3DVal>();
            _scale = 1d;
            // Five zero digits give a designed lift of 0, which matches no camber case, so
            // Generate returns false until a supported section is set.
            _naca5DigitSection = "00000";
        }

        #region Properties

        public string Naca5DigitSection
        {
            get { return _naca5DigitSection; }
            set { _naca5DigitSection = value; }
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

        /// <summary>
        /// Refilled by Generate and shifted in place by Shift; callers see the same list instance
        /// across calls.
        /// </summary>
        public IList<Point3DVal> Points
        {
            get { return _points; }
        }

        /// <summary>
        /// Applied to both x and y of every generated point but not to zHeight.
        /// </summary>
        public double Scale
        {
            get { return _scale; }
            set { _scale = value; }
        }

        #endregion Properties

        /// <summary>
        /// Adds shift to X only, after any scaling, so the shift is in final units; Y and Z stay
        /// unchanged.
        /// </summary>
        public void Shift(double shift)
        {
            for (int i = 0; i < _points.Count; i++)
            {
                _points[i] = new Point3DVal(_points[i].X + shift, _points[i].Y, _points[i].Z);
            }
        }

        /// <summary>
        /// Generates points along the suction surface (top) of the blade specified by the NACA five-digit
        /// series code. Points go from trailing edge to leading edge, then from leading edge to
        /// trailing edge along the pressure surface (bottom). If the specified five-digit section is unrecognized,
        /// no points are generated and the method returns false.
        /// </summary>
        public bool Generate(int numberOfPointsPerSide, double zHeight)
        {
            // Any length other than five is rejected before parsing; a five-character string that
            // is not all digits makes int.Parse throw instead of returning false.
            if (_naca5DigitSection.Length != 5)
                return false;
            // Parsing to an int drops leading zeros, which is harmless here because the digits are
            // rebuilt arithmetically below.
            int naca = int.Parse(_naca5DigitSection, CultureInfo.InvariantCulture);

            // Interpret the five-digit series code:
            // the first three digits give the camber line designation.
            int firstDigit = naca / 10000;
            // Peels digits off by subtraction; for example 23012 gives 2, 3, 0, 1, 2.
            int secondDigit = (naca - firstDigit * 10000) / 1000;
            int thirdDigit = (naca - firstDigit * 10000 - secondDigit * 1000) / 100;
            int fourthDigit = (naca - firstDigit * 10000 - secondDigit * 1000 - thirdDigit * 100) / 10;
            int fifthDigit = naca - firstDigit * 10000 - secondDigit * 1000 - thirdDigit * 100 - fourthDigit * 10;

            // Define designed lift at zero angle incidence
            double designedLift = 100 * firstDigit + 10 * secondDigit + thirdDigit;

            // Define the x-coordinate of the point of maximum camber
            double maxCamberPoint = 0d;

            // Define the magnitude of the maximum camber
            double maxCamber = 0d;

            double thickness = 0;

            // Define the camber line scaling constant
            double camberFactor = 0d;

            // Only the 210 to 250 designations are supported; every other three-digit prefix
            // returns false before the point list is touched.
            if (designedLift == 210)
            {
                maxCamberPoint = 0.05d;
                maxCamber = 0.058d;
                camberFactor = 361.4;
            }
            else if (designedLift == 220)
            {
                maxCamberPoint = 0.10d;
                maxCamber = 0.126;
                camberFactor = 51.64;
            }
            else if (designedLift == 230)
            {
                maxCamberPoint = 0.15d;
                maxCamber = 0.2025;
                camberFactor = 15.957;
            }
            else if (designedLift == 240)
            {
                maxCamberPoint = 0.20d;
                maxCamber = 0.29;
                camberFactor = 6.643;
            }
            else if (designedLift == 250)
            {
                maxCamberPoint = 0.25d;
                maxCamber = 0.391;
                camberFactor = 3.23;
            }
            else
                return false;

            // Last two digits are thickness in percent of chord; 12 gives 0.12.
            thickness = (double)(fourthDigit * 10 + fifthDigit) / 100d;

            // Cleared only after validation, so a rejected section leaves the previous points
            // intact.
            _points.Clear();

            // number of points per side of blade, from leading to trailing edge
            _numberOfPointsPerSide = numberOfPointsPerSide;

            // For example the default spacing parameter 1.5 gives C = 2.5.
            double C = _trailingEdgeSpacingParameter + 1;
            // A count below 2 makes the divisor in m zero or negative; with a count of 1, m is NaN
            // at index 0, which is then forced to x = 1.
            double[] x = new double[_numberOfPointsPerSide];
            double[] y = new double[_numberOfPointsPerSide];
            double[] yc = new double[_numberOfPointsPerSide];

            for (int i = 0; i < _numberOfPointsPerSide; i++)
            {
                // m runs uniformly from 0 to 1; the float casts reduce its precision before the
                // double math.
                double m = (float)i / (float)(_numberOfPointsPerSide - 1);

                // We take the value at m=1 to be exactly one so that when we
                // plug it into the equation for the half-thickness (y), we get
                // zero. This is literally the correct solution to the half-
                // thickness equation only with the value 1.0134 in it would
                // be zero at the trailing edge. With large meshes, we don't
                // want to lose the trailing edge by just a tiny bit.
                if (i == _numberOfPointsPerSide - 1)
                    x[i] = 1d;
                else
                    x[i] = 1.0 - C * m * Math.Pow(1.0 - m, _trailingEdgeSpacingParameter) - Math.Pow(1.0 - m, C);

                // Ordinate of blade surface where y is half-thickness and the x-
                // ordinate is given by the above equation.
                y[i] = (0.2969 * Math.Sqrt(x[i]) - 0.1260 * x[i] - 0.3516 * Math.Pow(x[i], 2) + 0.2843 * Math.Pow(x[i], 3) - 0.1015 * Math.Pow(x[i], 4)) * thickness / 0.2;

                // The camber line is a cubic ahead of maxCamber and linear in (1 - x) behind
                // it, reaching zero at x = 1.
                if (x[i] < maxCamber)
                    yc[i] = camberFactor / 6 * (Math.Pow(x[i], 3) - 3 * maxCamber * Math.Pow(x[i], 2) + Math.Pow(maxCamber, 2) * (3 - maxCamber) * x[i]);
                else
                    yc[i] = camberFactor / 6 * Math.Pow(maxCamber, 3) * (1 - x[i]);
            }

            // Counts added points but is never read.
            int xPos = 0;

            // Trailing edge to leading edge along suction surface (top)
            for (int i = _numberOfPointsPerSide - 1; i >= 0; i--)
            {
                _points.Add(new Point3DVal(x[i] * _scale, (yc[i] + y[i]) * _scale, zHeight));
                xPos++;
            }

            // Leading edge to trailing edge along pressure surface (bottom)
            for (int i = 1; i < _numberOfPointsPerSide; i++)
            {
                _points.Add(new Point3DVal(x[i] * _scale, (yc[i] - y[i]) * _scale, zHeight));
                xPos++;
            }

            return true;
        }
    }
}
