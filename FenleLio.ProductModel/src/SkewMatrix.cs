/*
 * Builds a 3x3 skew-symmetric matrix from a vector given as an IVector3d or a three-element array,
 * setting only the off-diagonal entries.
 */
using System;
using FenleLio.Math;
using FenleLio.Geometry;

namespace FenleLio.ProductModel
{
    /// <summary>
    /// A skew symmetric matrix
    /// </summary>
    public class SkewMatrix : Matrix
    {
        #region Constructors
        public SkewMatrix():base(3,3)
        { }

        public SkewMatrix(IVector3d v):base(3,3)
        {
            if(v == null)
                throw new ArgumentNullException("IVector3d v must not be null.");
            // Upper entries come from the vector and each lower entry negates its mirror, giving
            // the cross-product form in which multiplying by w yields v × w; for v = (1, 2, 3),
            // row 0 holds -3 and 2, and row 1 holds 3 and -1.
            this[0,1] = -v.Z;
            this[0,2] = v.Y;
            this[1,2] = -v.X;
            this[1,0] = -this[0,1];
            this[2,0] = -this[0,2];
            this[2,1] = -this[1,2];
        }

        public SkewMatrix(Double[] v):base(3,3)
        {
            if (v == null)
                throw new ArgumentNullException("Array v must not be null.");
            if (v.Length != 3)
                throw new ArgumentException("Length of input array must be 3");
            // Elements 0, 1 and 2 take the roles of X, Y and Z in the vector constructor.
            this[0, 1] = -v[2];
            this[0, 2] = v[1];
            this[1, 2] = -v[0];
            this[1, 0] = -this[0, 1];
            this[2, 0] = -this[0, 2];
            this[2, 1] = -this[1, 2];
        }
        #endregion
    }
}
