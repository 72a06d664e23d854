using System;
using System.Collections.Generic;
using FenleLio.Framework;

namespace FenleLio.Math
{
    public partial class BSpline2p<T>
    {
        /// <summary>
        /// Evaluates the position and the partial derivatives of this surface:
        /// derivatives[k, l] is d^(k+l) S / du^k dv^l for k = 0 .. DegreeU and l = 0 .. DegreeV,
        /// so derivatives[0, 0] is the position.
        /// </summary>
        /// <param name="u">u parameter.</param>
        /// <param name="v">v parameter.</param>
        /// <param name="derivatives">The position and the partial derivatives.</param>
        /// <param name="fromRight">True to take a parameter on a knot from the span to its right,
        /// false for the span to its left.</param>
        /// <returns>The computed position.</returns>
        public virtual T Evaluate(double u, double v, out T[,] derivatives, bool fromRight)
        {
            int uDegree = this._uBasisFunction.Degree;
            int vDegree = this._vBasisFunction.Degree;
            int spanU = this._uBasisFunction.Compute(u, fromRight);
            int spanV = this._vBasisFunction.Compute(v, fromRight);

            // Basis derivatives of the nonzero functions in each direction.
            double[][] uDerivatives = new double[uDegree + 1][];
            for (int i = 0; i <= uDegree; i++)
            {
                this._uBasisFunction.Basis(spanU - uDegree + i, out uDerivatives[i]);
            }
            double[][] vDerivatives = new double[vDegree + 1][];
            for (int j = 0; j <= vDegree; j++)
            {
                this._vBasisFunction.Basis(spanV - vDegree + j, out vDerivatives[j]);
            }

            derivatives = new T[uDegree + 1, vDegree + 1];
            for (int i = 0; i <= uDegree; i++)
            {
                for (int j = 0; j <= vDegree; j++)
                {
                    T point = this._controlPoints[spanU - uDegree + i, spanV - vDegree + j];
                    for (int k = 0; k <= uDegree; k++)
                    {
                        for (int l = 0; l <= vDegree; l++)
                        {
                            T term = point.ScalarMultiply(uDerivatives[i][k] * vDerivatives[j][l]);
                            derivatives[k, l] = (i == 0 && j == 0) ? term : derivatives[k, l].Add(term);
                        }
                    }
                }
            }
            return derivatives[0, 0];
        }
    }
}
