using System;
using System.Linq;
using FenleLio.Geometry;
using FenleLio.Math;

namespace Norsavan.ProductModel
{
    /// <summary>
    /// Area and volume properties with the principal axes of the second moments: the directions
    /// of largest, then smaller, spread of the area or volume about its centroid.
    /// </summary>
    public static class PrincipalAxesExtensions
    {
        /// <summary>
        /// The area, the placement at its centroid (as the three argument form), and the principal
        /// directions in the XY plane; the first is the axis of largest spread. When the second
        /// moments cannot be had the directions are the X and Y axes.
        /// </summary>
        public static bool AreaProperties(this IAreaProperties shape, out double area, out IAxis2Placement placement,
            out Vector2DVal principalXDirection, out Vector2DVal principalYDirection)
        {
            principalXDirection = new Vector2DVal(1.0, 0.0);
            principalYDirection = new Vector2DVal(0.0, 1.0);

            Vector2DVal secondAboutCentroid;
            if (!shape.AreaProperties(out area, out placement, out secondAboutCentroid))
            {
                return false;
            }

            double a;
            Vector2DVal first;
            Vector3DVal second;
            if (shape.AreaProperties(null, out a, out first, out second) && a != 0.0)
            {
                // second holds the integrals of y², x² and xy; take them about the centroid.
                double cx = first.X / a, cy = first.Y / a;
                double cxx = second.Y - a * cx * cx;
                double cyy = second.X - a * cy * cy;
                double cxy = second.Z - a * cx * cy;
                double theta = 0.5 * Math.Atan2(2.0 * cxy, cxx - cyy);
                principalXDirection = new Vector2DVal(Math.Cos(theta), Math.Sin(theta));
                principalYDirection = new Vector2DVal(-Math.Sin(theta), Math.Cos(theta));
            }

            return true;
        }

        /// <summary>
        /// The volume, the placement at its centroid (as the three argument form), and the
        /// principal directions of the second moments about the centroid, from the largest spread
        /// to the smallest. When the second moments cannot be had the directions are the axes.
        /// </summary>
        public static bool VolumeProperties(this IVolumeProperties body, out double volume, out IAxis2Placement placement,
            out Vector3DVal principalXDirection, out Vector3DVal principalYDirection, out Vector3DVal principalZDirection)
        {
            principalXDirection = Vector3DVal.UnitX;
            principalYDirection = Vector3DVal.UnitY;
            principalZDirection = Vector3DVal.UnitZ;

            Vector3DVal secondAboutCentroid;
            if (!body.VolumeProperties(out volume, out placement, out secondAboutCentroid))
            {
                return false;
            }

            double v;
            Vector3DVal first, second, product;
            if (body.VolumeProperties(null, out v, out first, out second, out product) && v != 0.0)
            {
                // second holds the integrals of x², y² and z², product those of xy, yz and zx.
                double cx = first.X / v, cy = first.Y / v, cz = first.Z / v;
                var spread = new Matrix(3, 3);
                spread[0, 0] = second.X - v * cx * cx;
                spread[1, 1] = second.Y - v * cy * cy;
                spread[2, 2] = second.Z - v * cz * cz;
                spread[0, 1] = spread[1, 0] = product.X - v * cx * cy;
                spread[1, 2] = spread[2, 1] = product.Y - v * cy * cz;
                spread[0, 2] = spread[2, 0] = product.Z - v * cz * cx;

                var eigen = new EigenvalueDecomposition(spread);
                double[] values = eigen.RealEigenvalues;
                IMatrix vectors = eigen.EigenvectorMatrix;
                int[] order = Enumerable.Range(0, 3).OrderByDescending(i => values[i]).ToArray();
                principalXDirection = Vector3DVal.Normalize(new Vector3DVal(vectors[0, order[0]], vectors[1, order[0]], vectors[2, order[0]]));
                principalYDirection = Vector3DVal.Normalize(new Vector3DVal(vectors[0, order[1]], vectors[1, order[1]], vectors[2, order[1]]));
                // A right-handed set.
                principalZDirection = principalXDirection * principalYDirection;
            }

            return true;
        }
    }
}
