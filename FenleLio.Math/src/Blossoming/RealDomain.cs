using System;
using FenleLio.Framework;

namespace FenleLio.Math.Blossoming
{
    /// <summary>
    /// A real domain defined by [a, b]
    /// </summary>
    public class RealDomain
    {
        /// <summary>
        /// A function to determine the barycentric coordinates of domain points.
        /// </summary>
        /// <param name="x"></param>
        /// <returns></returns>
        public double[] GetBarycentricCoordinates(double x)
        {
            // The two coordinates sum to 1. On [2, 6], x = 3 gives (0.75, 0.25), and outside [a,
            // b] one of them is negative.
            return new double[] {(_b - x) / _denom, 
            (x - _a) / _denom};
        }

        Matrix _basisMatrix;
        double _denom;

        double _a;
        double _b;

        /// <summary>
        /// The default [a,b] = [0, 1] domain
        /// </summary>
        public RealDomain()
        {
            _a = 0.0;
            _b = 1.0;
            _denom = 1.0;
            // Same matrix that RealDomain(0, 1) builds.
            _basisMatrix = new Matrix(new double[,] { { 1.0, 1.0 }, { 0, 1.0 } });
        }
        /// <summary>
        /// A real domain = [a, b]; a != b.
        /// </summary>
        /// <param name="a">first parameter</param>
        /// <param name="b">second parameter</param>
        public RealDomain(double a, double b)
        {
            _a = a;
            _b = b;
            _denom = b - a;
            if (MathUtil.IsZero(_denom))
                throw new ArgumentException("Arguments a and b must be distinct.");
            // Rows [1, 1] and [a, b]. Multiplying this matrix by the barycentric vector of x gives
            // (1, x).
            _basisMatrix = new Matrix(new double[,] { { 1.0, 1.0 }, { a, b } });
        }
        /// <summary>
        /// The dimension
        /// </summary>
        public int Dimension
        {
            get { return 1; }
        }

        public double[] GetBarycentricCoordinates(double[] domainPtValues)
        {
            // Domain points are one-element arrays because Dimension is 1.
            if (domainPtValues.Length != 1)
                throw new ArgumentException("RealDomain points have a single value");
            return GetBarycentricCoordinates(domainPtValues[0]);
        }

        public IMatrix BasisMatrix
        {
            get { return new Matrix(_basisMatrix); }
        }

    }
}
