/*
 * A source point with a settable position, strength and global index, which returns influence
 * values at a given point.
 */
using FenleLio.Framework;
using FenleLio.Geometry;
using FenleLio.Math;

namespace Norsavan.ProductModel
{
    public interface IBVPSourcePoint
    {
        Point3DVal Point { get; set;}

        double SourceStrength { get; set; }

        double[] GetInfluence(Point3DVal iPoint);

        int GlobalJ { get; set;}
    }
}
