/*
 * Orders RAO data sets by the magnitude of their MaxRAO, optionally comparing their derivatives of
 * a chosen order instead. The constructor fixes a preconditioning delegate once; Compare passes
 * both operands through it and then into MaxCompare.
 */
using System;
using System.Collections.Generic;

using FenleLio.Math;
using FenleLio.Geometry;

namespace Norsavan.ProductModel
{
    public class RAODataSetComparerByMaxRAO<RAOResultType> : IComparer<RAOResultType>
                                              where RAOResultType : RAODataSet, IEquatable<RAOResultType>,
                                                                    IDifferentiableRAO<RAOResultType>, new()
    {
        private int _order;
        
        Preconditioner _precondition;

        private delegate RAOResultType Preconditioner(RAOResultType rao);

        public RAODataSetComparerByMaxRAO()
        {
            _order = 0;
            _precondition = new Preconditioner(NoPreconditioning);
        }

        public RAODataSetComparerByMaxRAO(int orderOfDerivatives)
        {
            _order = orderOfDerivatives;

            // Order 0 compares the sets as given; any other value, including a negative one,
            // routes each operand through Derivative.
            if (_order == 0) { _precondition = new Preconditioner(NoPreconditioning); }

            else { _precondition = new Preconditioner(GetDerivative); }
        }

        private RAOResultType NoPreconditioning(RAOResultType rao)
        {
            return rao;
        }

        private RAOResultType GetDerivative(RAOResultType rao)
        {
            // A null set passes through unchanged so that MaxCompare can rank it.
            return rao is null ? rao : rao.Derivative(_order);
        }

        private int MaxCompare(RAOResultType x, RAOResultType y)
        {
            // Null ranks below any non-null set, and two nulls are equal.
            if (x is null)
            {
                if (y is null)
                {
                    return 0;
                }
                else
                {
                    return -1;
                }
            }
            else
            {
                if (y is null)
                {
                    return 1;
                }
            }

            // Only magnitudes count, so a MaxRAO of 3+4i (abs 5) ranks above -4+0i (abs 4).
            Double vertX = Complex.Abs(x.MaxRAO);
            Double vertY = Complex.Abs(y.MaxRAO);

            return ((Double)vertX).CompareTo(vertY);
        }

        int IComparer<RAOResultType>.Compare(RAOResultType x, RAOResultType y)
        {
            // Derivatives are recomputed on every comparison; nothing is cached.
            return MaxCompare(_precondition(x), _precondition(y));
        }
    }
}
