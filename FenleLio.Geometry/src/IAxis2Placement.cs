/*
 * A coordinate frame made of an origin and X, Y and Z axes, backed by an affine matrix and
 * comparable for equality. SetCanonical builds the frame. Translate and the rotate methods move it
 * in place. The Transform methods map points, vectors and other placements through the frame.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;

using FenleLio.Framework;

namespace FenleLio.Geometry
{
    /// <summary>
    /// The frame is tagged as carrying length units, and the component model converts it through
    /// Axis2PlacementConverter.
    /// </summary>
    [Unit(BaseDimension.Length)]
    [TypeConverter(typeof(Axis2PlacementConverter))]
    public interface IAxis2Placement : IGeometry, IEquatable<IAxis2Placement>
    {
        AffineMatrix3DVal Value { get; set; }
        Point3DVal Origin { get; }
        Vector3DVal XAxis { get; }
        Vector3DVal YAxis { get; }
        Vector3DVal ZAxis { get; }
        Axis2Placement Inverse { get; }
        double[,] Matrix { get; }

        /// <summary>
        /// No Z axis is passed in, so an implementation has to derive it from the origin and the
        /// two given axes.
        /// </summary>
        void SetCanonical(Point3DVal origin, Vector3DVal xAxis, Vector3DVal yAxis);
        void Translate(Vector3DVal vector);
        void RotateAboutAxis(double angle, Vector3DVal axis);
        void RotateAboutAxisAtPoint(double angle, Point3DVal point, Vector3DVal axis);
        IAxis2Placement TransformAxis2Placement(IAxis2Placement other);
        Vector3DVal TransformVector(Vector3DVal vector);
        Point3DVal TransformPoint(Point3DVal point);
        IEnumerable<Point3DVal> TransformPoints(IEnumerable<Point3DVal> points);
    }
}
