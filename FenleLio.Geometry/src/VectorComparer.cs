/*
 * Compares points and vectors by exact equality of their X, Y and Z components. The hash is the
 * XOR of the three component hashes, so equal items hash alike. The IPoint3d members cast each
 * point to IVector3d, so they work only for point objects that also implement that interface.
 */
using System;
using System.Collections.Generic;

namespace FenleLio.Geometry
{
    public class VectorComparer : IEqualityComparer<IPoint3d>, IEqualityComparer<IVector3d>
    {
        private bool Equals(IVector3d x, IVector3d y)
        {
            // Uses exact == comparison without tolerance, so values that differ only by rounding
            // are treated as different.
            return (x.X == y.X) && (x.Y == y.Y) && (x.Z == y.Z);
        }

        private int CreateHash(IVector3d v)
        {
            return v.X.GetHashCode() ^ v.Y.GetHashCode() ^ v.Z.GetHashCode();
        }
        bool IEqualityComparer<IPoint3d>.Equals(IPoint3d x, IPoint3d y)
        {
            return this.Equals(x as IVector3d, y as IVector3d);
        }

        int IEqualityComparer<IPoint3d>.GetHashCode(IPoint3d obj)
        {
            return CreateHash(obj as IVector3d);
        }

        bool IEqualityComparer<IVector3d>.Equals(IVector3d x, IVector3d y)
        {
            return this.Equals(x, y);
        }

        int IEqualityComparer<IVector3d>.GetHashCode(IVector3d obj)
        {
            return this.CreateHash(obj);
        }

    }
}
