/*
 * Exposes the source-point array that IBVPBoundary combines with its control points.
 */
using FenleLio.Framework;
using FenleLio.Geometry;
using FenleLio.Math;

namespace Norsavan.ProductModel
{
    public interface IBVPSourcePoints
    {
        IBVPSourcePoint[] Sources { get; }
    }
}
