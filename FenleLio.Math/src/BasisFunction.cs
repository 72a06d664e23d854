using System;
using System.Collections.Generic;
using Troschuetz.Random;
using FenleLio.Framework;

namespace FenleLio.Math
{
    /// <summary>
    /// Evaluates the standard basis function without the weights.
    /// </summary>
    public class BasisFunction
    {
        /// <summary>
        /// _n is the last control point index, one less than the count.
        /// </summary>
        int _n;
        int _degree;
        double _lastU;
        double[,] _basis;
        KnotVector _knotVector;
        IList<double> _knotList;

        #region Construction

        protected BasisFunction()
        {
        }

        public BasisFunction(BasisFunction other)
        {
            _n = other._n;
            _degree = other._degree;
            _lastU = other._lastU;
            _basis = new double[other._basis.GetLength(0), other._basis.GetLength(1)];
            for (int i = 0; i < _basis.GetLength(0); i++)
            {
                for (int j = 0; j < _basis.GetLength(1); j++)
                {
                    _basis[i, j] = other._basis[i, j];
                }
            }
            _knotVector = new KnotVector(other._knotVector);
            _knotList = new List<double>(other._knotList);
        }

        public BasisFunction(int degree, int controlPointCount)
        {
            if (controlPointCount < degree + 1)
            {
                throw new ArgumentException("Vertex count must be at least as great as the degree + 1");
            }

            _n = controlPointCount - 1;
            _degree = degree;
            _knotVector = new KnotVector(degree, controlPointCount);
            _knotList = _knotVector.CreateKnotList();
            // Row p holds the degree-p basis values; the columns cover all n+p+1 functions on the
            // knot list.
            _basis = new double[degree + 1, _n + _degree + 1];
            _lastU = double.NaN;
        }

        public BasisFunction(KnotVector knotVector)
        {
            if (knotVector == null)
            {
                throw new ArgumentNullException("Knot vector cannot be null");
            }

            _knotVector = knotVector;
            _n = _knotVector.ControlPointCount - 1;
            _degree = _knotVector.Degree;
            _knotList = _knotVector.CreateKnotList();
            int order = _degree + 1;
            _basis = new double[order, _n + order];
            _lastU = double.NaN;
        }
        #endregion

        public KnotVector KnotVector => _knotVector;

        /// <summary>
        /// The number of control points in the basis
        /// </summary>
        public int ControlPointCount => _knotVector.ControlPointCount;

        public int Compute(double u, bool fromRight, bool allowExtrapolation = true)
        {
            double saved,
                temp;

            if (!allowExtrapolation)
            {
                // The bounds test allows a margin of EffZero past either end knot before throwing.
                if (u < _knotList[0] - MathUtil.EffZero || u > _knotList[_knotList.Count - 1] + MathUtil.EffZero)
                {
                    throw new InvalidOperationException(
                        "Cannot evaluate basis function outside of bounds of parametric range.");
                }
            }

            int knotSpanIndex = _knotVector.FindSpan(u, fromRight);

            // Resets the table so only the degree-0 function of the found span is 1, clearing
            // values left from an earlier u.
            for (int i = 0; i <= _n; i++)
            {
                for (int j = 0; j <= _degree; j++)
                {
                    if (j == 0 && knotSpanIndex == i)
                    {
                        _basis[j, i] = 1;
                    }
                    else
                    {
                        _basis[j, i] = 0;
                    }
                }
            }

            // Sets the two end entries of each degree row, which have only one nonzero
            // lower-degree neighbour.
            for (int p = 1; p <= _degree; p++)
            {
                saved = (u - _knotList[knotSpanIndex]) / (_knotList[knotSpanIndex + p] - _knotList[knotSpanIndex]);
                temp = (_knotList[knotSpanIndex + 1] - u) /
                       (_knotList[knotSpanIndex + 1] - _knotList[knotSpanIndex - p + 1]);
                _basis[p, knotSpanIndex] = saved * _basis[p - 1, knotSpanIndex];
                _basis[p, knotSpanIndex - p] = temp * _basis[p - 1, knotSpanIndex - p + 1];
            }

            // Interior entries combine two lower-degree values by the Cox-de Boor recurrence.
            for (int p = 2; p <= _degree; p++)
            {
                for (int i = knotSpanIndex - p + 1; i < knotSpanIndex; i++)
                {
                    saved = (u - _knotList[i]) / (_knotList[i + p] - _knotList[i]);
                    temp = (_knotList[i + p + 1] - u) / (_knotList[i + p + 1] - _knotList[i + 1]);
                    _basis[p, i] = saved * _basis[p - 1, i] + temp * _basis[p - 1, i + 1];
                }
            }

            // Records u so that Basis calls can detect that Compute has not yet been run.
            _lastU = u;
            return knotSpanIndex;
        }

        /// <summary>
        /// Computes the basis functions at location u on the curve
        /// </summary>
        /// <remarks>
        /// The basis will be from the right or on the knot at u and
        /// parametric extrapolation is allowed.
        /// </remarks>
        /// <param name="u">Parameter value at which to compute basis</param>
        /// <returns>Index of the knot span corresponding to U</returns>
        public int Compute(double u)
        {
            return Compute(u, true, true);
        }

        /// <summary>
        /// Computes the basis functions at u, as <see cref="Compute(double, bool, bool)"/>.
        /// The table it fills holds every lower degree as well, which is all that
        /// Basis(i, out derivatives) needs, so computeDeriv asks for no further work.
        /// </summary>
        /// <param name="u">Parameter value at which to compute basis</param>
        /// <param name="fromRight">True to take a u on a knot from the span to its right.</param>
        /// <param name="computeDeriv">Whether derivatives will be read after this call.</param>
        /// <param name="allowExtrapolation">True to allow u outside the knot range.</param>
        /// <returns>Index of the knot span corresponding to U</returns>
        public int Compute(double u, bool fromRight, bool computeDeriv, bool allowExtrapolation = true)
        {
            return Compute(u, fromRight, allowExtrapolation);
        }

        /// <summary>
        /// Gets the basis value corresponding to the vertex index
        /// </summary>
        /// <param name="i">Index of the vertex to obtain the basis function value</param>
        /// <returns>Basis function value corresponding to the vertex index</returns>
        public double Basis(int i)
        {
            if (double.IsNaN(_lastU))
            {
                throw new InvalidOperationException("Compute(u) must be called before the basis can be evaluated.");
            }

            return _basis[_degree, i];
        }

        /// <summary>
        /// Gets the basis value and it's derivatives corresponding to the vertex index.
        /// </summary>
        /// <param name="i">The index.</param>
        /// <param name="derivatives">The derivatives.</param>
        /// <returns>Basis function value corresponding to the vertex index</returns>
        public double Basis(int i, out double[] derivatives)
        {
            if (double.IsNaN(_lastU))
            {
                throw new InvalidOperationException("Compute(u) must be called before the basis can be evaluated.");
            }

            // Element k holds the kth derivative; derivatives above the degree are zero and are
            // not stored.
            derivatives = new double[_degree + 1];

            double saved;
            double[,] ndu = new double[_degree + 1, _degree + 1];
            ndu[0, 0] = 1.0;
            derivatives[0] = _basis[_degree, i];
            double factor = 1;
            int knotSpan;
            for (int k = 1; k <= _degree; k++)
            {
                derivatives[k] = 0.0;
                for (int j = 1; j <= k; j++)
                {
                    knotSpan = i + _degree - j + 1;
                    saved = _knotList[knotSpan] - _knotList[i];
                    // A zero knot difference from repeated knots is given the value 0 in place of
                    // a division by zero.
                    ndu[j, 0] = saved == 0 ? 0.0 : ndu[j - 1, 0] / saved;
                    for (int l = 1; l < j; l++)
                    {
                        saved = _knotList[knotSpan + l] - _knotList[i + l];
                        ndu[j, l] = saved == 0 ? 0.0 : (ndu[j - 1, l] - ndu[j - 1, l - 1]) / saved;
                    }
                    saved = _knotList[knotSpan + j] - _knotList[i + j];
                    ndu[j, j] = saved == 0 ? 0.0 : -ndu[j - 1, j - 1] / saved;
                }

                // After k passes the factor is p!/(p-k)!, e.g. with p=3 and k=2 it is 3*2 = 6.
                factor *= _degree - k + 1;

                for (int j = 0; j <= k; j++)
                {
                    derivatives[k] += ndu[k, j] * _basis[_degree - k, i + j];
                }
                derivatives[k] = factor * derivatives[k];
            }

            return derivatives[0];
        }

        /// <summary>
        /// Gets the basis value corresponding to the vertex index and particular derivative
        /// </summary>
        /// <param name="i">Index of the vertex to obtain the basis function value</param>
        /// <param name="k">The kth derivative to obtain the value for.</param>
        /// <returns>Basis function value corresponding to the vertex index</returns>
        public double BasisDerivative(int i, int k)
        {
            if (double.IsNaN(_lastU))
            {
                throw new InvalidOperationException("Compute(u) must be called before the basis can be evaluated.");
            }

            if (k > _degree)
            {
                return 0.0;
            }

            if (k == 0)
            {
                return Basis(i);
            }

            double saved;
            double[,] ndu = new double[k + 1, k + 1];
            ndu[0, 0] = 1.0;
            for (int j = 1; j <= k; j++)
            {
                // get the knot span over the vertices
                int knotSpan = i + _degree - j + 1;
                saved = _knotList[knotSpan] - _knotList[i];
                ndu[j, 0] = saved == 0 ? 0.0 : ndu[j - 1, 0] / saved;
                for (int l = 1; l < j; l++)
                {
                    saved = _knotList[knotSpan + l] - _knotList[i + l];
                    ndu[j, l] = saved == 0 ? 0.0 : (ndu[j - 1, l] - ndu[j - 1, l - 1]) / saved;
                }
                saved = _knotList[knotSpan + j] - _knotList[i + j];
                ndu[j, j] = saved == 0 ? 0.0 : -ndu[j - 1, j - 1] / saved;
            }
            // Integer division is exact here because p!/(p-k)! is a whole number, e.g. 3!/1! = 6.
            double derivative = Factorial(_degree) / Factorial(_degree - k);

            double value = 0.0;
            for (int j = 0; j <= k; j++)
            {
                value += ndu[k, j] * _basis[_degree - k, i + j];
            }
            return derivative * value;
        }

        int Factorial(int i)
        {
            int result = 1;
            if (i == 0)
            {
                return result;
            }

            return i * Factorial(i - 1);
        }

        /// <summary>
        /// Gets the degree.
        /// </summary>
        /// <value>The degree.</value>
        public int Degree => _degree;

        /// <summary>
        /// Gets the order, which is the degree + 1
        /// </summary>
        public int Order => _degree + 1;

        /// <summary>
        /// Gets the last u value calculated by Compute(u).
        /// </summary>
        /// <value>The last u.</value>
        public double LastU => _lastU;
    }
}
