/*
 * Base surface contract: extents, closure, evaluation at a (u, v) parameter pair, and reversing
 * order along one direction.
 */
using FenleLio.Math;

namespace FenleLio.Geometry
{
    public interface ISurface : IGeometry
    {
        IExtent3d Extents { get; }
        bool IsClosed { get; }
        bool Evaluate(double u, double v, out Point3DVal pointOnSurface);
        void ReverseOrder(int direction);
    }
}
