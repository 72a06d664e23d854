/*
 * Compares points of interest by runtime type, name and exact X, Y and Z coordinates, and hashes
 * the same parts combined with XOR so that equal points hash equally. The interface methods only
 * forward to the private helpers.
 */
using System;
using System.Collections.Generic;
using FenleLio.ProductModel;
using FenleLio.Framework;
using FenleLio.Geometry;
namespace Norsavan.ProductModel
{
    public class PointOfInterestComparer : IEqualityComparer<IPointOfInterest>
    {
        private bool Equals(IPointOfInterest x, IPointOfInterest y)
        {
            // Coordinates are compared with exact equality, so points that differ only by rounding
            // count as different.
            return x.GetType() == y.GetType() &&
                x.Name == y.Name &&
                x.Location.X == y.Location.X &&
                x.Location.Y == y.Location.Y &&
                x.Location.Z == y.Location.Z;
        }
        private int CreateHash(IPointOfInterest v)
        {
            return v.GetType().GetHashCode() ^
                v.Name.GetHashCode() ^
                v.Location.X.GetHashCode() ^
                v.Location.Y.GetHashCode() ^
                v.Location.Z.GetHashCode();
        }

        bool IEqualityComparer<IPointOfInterest>.Equals(IPointOfInterest x, IPointOfInterest y)
        {
            return Equals(x, y);
        }

        int IEqualityComparer<IPointOfInterest>.GetHashCode(IPointOfInterest obj)
        {
            return CreateHash(obj);
        }
    }
}
