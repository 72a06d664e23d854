/*
 * A NURBS curve that exposes its degree, knot vector and control points, which can be read or
 * replaced one index at a time.
 */
using System.Collections.Generic;

using FenleLio.Math;

namespace FenleLio.Geometry
{
    public interface INurbsCurve : ICurve
    {
        int Degree { get; }
        int ControlPointCount { get; }
        Point3d this[int index] { get; set; }
        KnotVector KnotVector { get; }
        IEnumerable<Point3d> ControlPoints { get; }
    }
}
