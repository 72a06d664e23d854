using System;
using System.Collections.Generic;
using FenleLio.Framework;

namespace FenleLio.Math
{
    public partial class BSpline3p<T>
    {
        /// <summary>
        /// Evaluates the position and the partial derivatives of this volume:
        /// derivatives[k, l, m] is d^(k+l+m) V / du^k dv^l dw^m up to the degree in each
        /// direction, so derivatives[0, 0, 0] is the position.
        /// </summary>
        /// <param name="u">u parameter.</param>
        /// <param name="v">v parameter.</param>
        /// <param name="w">w parameter.</param>
        /// <param name="derivatives">The position and the partial derivatives.</param>
        /// <param name="fromRight">True to take a parameter on a knot from the span to its right,
        /// false for the span to its left.</param>
        /// <returns>The computed position.</returns>
        public virtual T Evaluate(double u, double v, double w, out T[,,] derivatives, bool fromRight)
        {
            int uDegree = _uBasisFunction.Degree;
            int vDegree = _vBasisFunction.Degree;
            int wDegree = _wBasisFunction.Degree;
            int spanU = _uBasisFunction.Compute(u, fromRight);
            int spanV = _vBasisFunction.Compute(v, fromRight);
            int spanW = _wBasisFunction.Compute(w, fromRight);

            double[][] uDerivatives = new double[uDegree + 1][];
            for (int i = 0; i <= uDegree; i++)
            {
                _uBasisFunction.Basis(spanU - uDegree + i, out uDerivatives[i]);
            }
            double[][] vDerivatives = new double[vDegree + 1][];
            for (int j = 0; j <= vDegree; j++)
            {
                _vBasisFunction.Basis(spanV - vDegree + j, out vDerivatives[j]);
            }
            double[][] wDerivatives = new double[wDegree + 1][];
            for (int k = 0; k <= wDegree; k++)
            {
                _wBasisFunction.Basis(spanW - wDegree + k, out wDerivatives[k]);
            }

            derivatives = new T[uDegree + 1, vDegree + 1, wDegree + 1];
            for (int i = 0; i <= uDegree; i++)
            {
                for (int j = 0; j <= vDegree; j++)
                {
                    for (int k = 0; k <= wDegree; k++)
                    {
                        T point = _controlPoints[spanU - uDegree + i, spanV - vDegree + j, spanW - wDegree + k];
                        bool first = (i == 0 && j == 0 && k == 0);
                        for (int du = 0; du <= uDegree; du++)
                        {
                            for (int dv = 0; dv <= vDegree; dv++)
                            {
                                for (int dw = 0; dw <= wDegree; dw++)
                                {
                                    T term = point.ScalarMultiply(uDerivatives[i][du] * vDerivatives[j][dv] * wDerivatives[k][dw]);
                                    derivatives[du, dv, dw] = first ? term : derivatives[du, dv, dw].Add(term);
                                }
                            }
                        }
                    }
                }
            }
            return derivatives[0, 0, 0];
        }
    }
}
