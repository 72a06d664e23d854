using System;
using System.Collections.Generic;

namespace FenleLio.Math.Blossoming
{
    public partial class Blossom<TDomainPt, TRangePt>
    {
        /// <summary>
        /// One blossoming step at x: the coefficients of the blossom one degree lower. For each
        /// multi-index b of that degree the new coefficient is sum_i c_i * coefficient[b + e_i],
        /// where c are the barycentric coordinates of x in the knot net's evaluation basis for b
        /// (the de Casteljau / de Boor step; WeightCoordinates runs the same weights upward).
        /// </summary>
        private TriArray<TRangePt> CombineCoefficients(TDomainPt x)
        {
            if (_degree < 1)
            {
                throw new InvalidOperationException("A blossom of degree 0 cannot be evaluated further.");
            }
            TriArray<TRangePt> combined = new TriArray<TRangePt>(_dimension, _degree - 1);
            MultiIndex index = MultiIndex.FirstIndex(_dimension, _degree - 1);
            while (true)
            {
                Domain<TDomainPt> domain = new Domain<TDomainPt>(_knotNet.EvaluationBasis(index));
                double[] barycentric = domain.GetBarycentricCoordinates(x);
                TRangePt sum = _coefficients[index.PlusE(0)].ScalarMultiply(barycentric[0]);
                for (int i = 1; i <= _dimension; ++i)
                {
                    sum = sum.ScaleAndAdd(barycentric[i], _coefficients[index.PlusE(i)]);
                }
                combined[new MultiIndex(index)] = sum;
                if (index.IsLastIndex)
                {
                    break;
                }
                index.NextIndex();
            }
            return combined;
        }
    }
}
