using System;
using System.Collections.Generic;
using FenleLio.Framework;

namespace FenleLio.Math
{
    public partial class BSpline2p<T>
    {
        /// <summary>
        /// Makes this surface, with its knots and degrees kept, pass through the grid of points:
        /// point [i, j] is met at the Greville abscissae (averages of the degree knots after the
        /// first) u_i and v_j, one per control point in each direction. Each column is fitted in
        /// u, then each row of the result in v.
        /// </summary>
        /// <param name="points">Grid of points, one per control point.</param>
        public void Fit(T[,] points)
        {
            int uCount = points.GetLength(0);
            int vCount = points.GetLength(1);
            if (uCount != this._uBasisFunction.ControlPointCount || vCount != this._vBasisFunction.ControlPointCount)
            {
                throw new ArgumentException("The grid of points must have one point per control point in each direction.");
            }

            IMatrix uInverse = CollocationInverse(this._uBasisFunction);
            IMatrix vInverse = CollocationInverse(this._vBasisFunction);

            T[,] columnsFitted = new T[uCount, vCount];
            for (int col = 0; col < vCount; col++)
            {
                for (int i = 0; i < uCount; i++)
                {
                    T point = points[0, col].ScalarMultiply(uInverse[i, 0]);
                    for (int k = 1; k < uCount; k++)
                    {
                        point = point.Add(points[k, col].ScalarMultiply(uInverse[i, k]));
                    }
                    columnsFitted[i, col] = point;
                }
            }

            T[,] controlPoints = new T[uCount, vCount];
            for (int row = 0; row < uCount; row++)
            {
                for (int j = 0; j < vCount; j++)
                {
                    T point = columnsFitted[row, 0].ScalarMultiply(vInverse[j, 0]);
                    for (int k = 1; k < vCount; k++)
                    {
                        point = point.Add(columnsFitted[row, k].ScalarMultiply(vInverse[j, k]));
                    }
                    controlPoints[row, j] = point;
                }
            }

            this._controlPoints = controlPoints;
            RaiseNotifyPersistableStateChanged();
        }

        /// <summary>
        /// The inverse of the matrix of the basis functions at the Greville abscissae.
        /// </summary>
        private static IMatrix CollocationInverse(BasisFunction basis)
        {
            int degree = basis.Degree;
            int count = basis.ControlPointCount;
            IList<double> knots = basis.KnotVector.CreateKnotList();

            Matrix collocation = new Matrix(count, count);
            for (int k = 0; k < count; k++)
            {
                double g;
                if (degree == 0)
                {
                    g = 0.5 * (knots[k] + knots[k + 1]);
                }
                else
                {
                    g = 0.0;
                    for (int j = k + 1; j <= k + degree; j++)
                    {
                        g += knots[j];
                    }
                    g /= degree;
                }

                int span = basis.Compute(g);
                for (int i = span - degree; i <= span; i++)
                {
                    collocation[k, i] = basis.Basis(i);
                }
            }

            return collocation.Inverse;
        }
    }
}
