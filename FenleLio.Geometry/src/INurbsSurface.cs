/*
 * A NURBS surface with U and V knot vectors and a two-index control net. RaiseDegree and InsertNet
 * each act along one chosen direction.
 */
using System.Diagnostics.CodeAnalysis;
using FenleLio.Math;

namespace FenleLio.Geometry
{
    public interface INurbsSurface : ISurface
    {
        KnotVector UKnotVector { get; }
        KnotVector VKnotVector { get; }

        Point3DVal this[int index0, int index1] { get; set; }

        void RaiseDegree(int direction, int degree);
        void InsertNet(int dimension, Knot insertionLocation);
    }
}
