/*
 * A matrix-backed transformation that maps points and vectors and reports whether it is affine,
 * projective or rigid-body. It is built up by translating, scaling, rotating, and concatenating it
 * with another transformation.
 */
using System.Collections.Generic;

namespace FenleLio.Geometry
{
    public interface ITransformation
    {
        Point3DVal TransformPoint(Point3DVal point);
        IEnumerable<Point3DVal> TransformPoints(IEnumerable<Point3DVal> points);
        Vector3DVal TransformVector(Vector3DVal vector);
        double[,] Matrix { get; }
        bool IsAffine { get; }
        bool IsProjection { get; }
        bool IsRigidBody { get; }

        void Translate(double x, double y, double z);
        void Translate(Vector3DVal translation);
		/// <summary>
		/// Scale takes a separate factor for each axis.
		/// </summary>
		void Scale(double sx, double sy, double sz);
        void RotateAboutAxis(double angle, Vector3DVal axis);
        void RotateAboutAxisAtPoint(double angle, Point3DVal point, Vector3DVal axis);
        void ConcatenateTransformation(ITransformation transform);
    }
}
