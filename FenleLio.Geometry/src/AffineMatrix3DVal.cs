using System;
using System.Collections.Generic;
using System.ComponentModel;
using FenleLio.Framework;

namespace FenleLio.Geometry
{
    using Math = System.Math;
    /// <summary>
    /// An affine matrix with immutable values for use with 3D transformations.
    /// </summary>
    /// <see href="http://msdn.microsoft.com/en-us/library/ms750209.aspx"/>
    [NoAutoInitialize]
    [TypeConverter(typeof(AffineMatrix3DValConverter))]
    public struct AffineMatrix3DVal : IEquatable<AffineMatrix3DVal>, IImmutableRoundTrip
    {
        /// <summary>
        /// Row 1, column 1.
        /// </summary>
        private readonly double _m11;
        /// <summary>
        /// Row 1, column 2.
        /// </summary>
        private readonly double _m12;
        /// <summary>
        /// Row 1, column 3.
        /// </summary>
        private readonly double _m13;

        /// <summary>
        /// Row 2, column 1.
        /// </summary>
        private readonly double _m21;
        /// <summary>
        /// Row 2, column 2.
        /// </summary>
        private readonly double _m22;
        /// <summary>
        /// Row 2, column 3.
        /// </summary>
        private readonly double _m23;

        /// <summary>
        /// Row 3, column 1.
        /// </summary>
        private readonly double _m31;
        /// <summary>
        /// Row 3, column 2.
        /// </summary>
        private readonly double _m32;
        /// <summary>
        /// Row 3, column 3.
        /// </summary>
        private readonly double _m33;

        /// <summary>
        /// Row 4, column 1.
        /// </summary>
        private readonly double _offsetX;
        /// <summary>
        /// Row 4, column 2.
        /// </summary>
        private readonly double _offsetY;
        /// <summary>
        /// Row 4, column 3.
        /// </summary>
        private readonly double _offsetZ;

        /// <summary>
        /// Construct from a string.
        /// </summary>
        /// <param name="pointInfo">Point string.</param>
        /// <exception cref="System.ArgumentException">String could not be interpreted as a <see cref="Point3DVal"/>.</exception>
        private AffineMatrix3DVal(string pointInfo)
        {
            // This expects the 12 pipe-separated values written by ToSimpleRoundTripString, in the
            // same field order. The first nine are the 3x3 part, row by row, and the last three
            // are the offset.
            string[] tokens = pointInfo.Split(new char[] { '|' });
            // A string with more or fewer than 12 tokens is rejected before any field is parsed.
            if (tokens.Length != 12)
            {
                throw new ArgumentException("String could not be interpretted as Point3DVal.");
            }

            RoundTrip.TryParseRoundTrip(tokens[0], ref _m11);
            RoundTrip.TryParseRoundTrip(tokens[1], ref _m12);
            RoundTrip.TryParseRoundTrip(tokens[2], ref _m13);

            RoundTrip.TryParseRoundTrip(tokens[3], ref _m21);
            RoundTrip.TryParseRoundTrip(tokens[4], ref _m22);
            RoundTrip.TryParseRoundTrip(tokens[5], ref _m23);

            RoundTrip.TryParseRoundTrip(tokens[6], ref _m31);
            RoundTrip.TryParseRoundTrip(tokens[7], ref _m32);
            RoundTrip.TryParseRoundTrip(tokens[8], ref _m33);

            RoundTrip.TryParseRoundTrip(tokens[9], ref _offsetX);
            RoundTrip.TryParseRoundTrip(tokens[10], ref _offsetY);
            RoundTrip.TryParseRoundTrip(tokens[11], ref _offsetZ);
        }

        /// <summary>
        /// Initialize matrix from x and y axes and an offset.
        /// </summary>
        /// <param name="xAxis">X axis of coordinate system.</param>
        /// <param name="yAxis">Y axis of coordinate system (need not be orthogonal to <paramref name="xAxis"/>).</param>
        /// <param name="offset">Origin of coordinate system.</param>
        /// <exception cref="ArgumentException"><paramref name="xAxis"/> and <paramref name="yAxis"/> are parallel.</exception>
        public AffineMatrix3DVal(Vector3DVal xAxis, Vector3DVal yAxis, Point3DVal offset)
        {
            // Parallel axes are checked before normalizing, because their cross products below
            // would be zero and could not be normalized.
            if (Vector3DVal.AreParallel(xAxis, yAxis))
            {
                throw new ArgumentException("xAxis and yAxis cannot be parallel.");
            }

            // The vector * operator is a cross product here. (x × y) × x keeps the part of y
            // perpendicular to x, on the same side as y. For x = (1,0,0) and y = (1,1,0) it gives
            // (0,1,0).
            xAxis = Vector3DVal.Normalize(xAxis);
            yAxis = Vector3DVal.Normalize(yAxis);
            yAxis = Vector3DVal.Normalize(xAxis * yAxis * xAxis);
            // z = x × y makes the axes a right-handed orthonormal set. Any z the caller might have
            // had in mind is replaced.
            Vector3DVal zAxis = Vector3DVal.Normalize(xAxis*yAxis);
            // Each axis becomes one row, so a point is transformed as a row vector: p' = x*row1 +
            // y*row2 + z*row3 + offset.
            _m11 = xAxis.X;
            _m12 = xAxis.Y;
            _m13 = xAxis.Z;
            _m21 = yAxis.X;
            _m22 = yAxis.Y;
            _m23 = yAxis.Z;
            _m31 = zAxis.X;
            _m32 = zAxis.Y;
            _m33 = zAxis.Z;
            _offsetX = offset.X;
            _offsetY = offset.Y;
            _offsetZ = offset.Z;
        }

        /// <summary>
        /// Initialize matrix from individual elements
        /// </summary>
        /// <param name="m11">Row 1, column 1 element.</param>
        /// <param name="m12">Row 1, column 2 element.</param>
        /// <param name="m13">Row 1, column 3 element.</param>
        /// <param name="m21">Row 2, column 1 element.</param>
        /// <param name="m22">Row 2, column 2 element.</param>
        /// <param name="m23">Row 2, column 3 element.</param>
        /// <param name="m31">Row 3, column 1 element.</param>
        /// <param name="m32">Row 3, column 2 element.</param>
        /// <param name="m33">Row 3, column 3 element.</param>
        /// <param name="offsetX">Row 4, column 1 element.</param>
        /// <param name="offsetY">Row 4, column 2 element.</param>
        /// <param name="offsetZ">Row 4, column 3 element.</param>
        private AffineMatrix3DVal(double m11, double m12, double m13,
                                  double m21, double m22, double m23,
                                  double m31, double m32, double m33,
                                  double offsetX, double offsetY, double offsetZ)
        {
            _m11 = m11;
            _m12 = m12;
            _m13 = m13;
            _m21 = m21;
            _m22 = m22;
            _m23 = m23;
            _m31 = m31;
            _m32 = m32;
            _m33 = m33;
            _offsetX = offsetX;
            _offsetY = offsetY;
            _offsetZ = offsetZ;
        }

        /// <summary>
        /// Initialize matrix from a coordinate system specification.
        /// </summary>
        /// <param name="axis2Placement">Axis placement specification.</param>
        public AffineMatrix3DVal(IAxis2Placement axis2Placement)
        {
            // The placement's axes are copied as given, with no normalizing or orthogonalizing,
            // unlike the axis constructor.
            _m11 = axis2Placement.XAxis.X;
            _m12 = axis2Placement.XAxis.Y;
            _m13 = axis2Placement.XAxis.Z;
            _m21 = axis2Placement.YAxis.X;
            _m22 = axis2Placement.YAxis.Y;
            _m23 = axis2Placement.YAxis.Z;
            _m31 = axis2Placement.ZAxis.X;
            _m32 = axis2Placement.ZAxis.Y;
            _m33 = axis2Placement.ZAxis.Z;
            _offsetX = axis2Placement.Origin.X;
            _offsetY = axis2Placement.Origin.Y;
            _offsetZ = axis2Placement.Origin.Z;
        }

        /// <summary>
        /// Get X axis of coordinate system.
        /// </summary>
        public Vector3DVal XAxis => new Vector3DVal(_m11, _m12, _m13);

        /// <summary>
        /// Get Y axis of coordinate system.
        /// </summary>
        public Vector3DVal YAxis => new Vector3DVal(_m21, _m22, _m23);

        /// <summary>
        /// Get Z axis of coordinate system.
        /// </summary>
        public Vector3DVal ZAxis => new Vector3DVal(_m31, _m32, _m33);

        /// <summary>
        /// Get offset of matrix.
        /// </summary>
        public Point3DVal Offset => new Point3DVal(_offsetX, _offsetY, _offsetZ);

        /// <summary>
        /// Return Row 1, column 1 element.
        /// </summary>
        public double M11 => _m11;

        /// <summary>
        /// Return Row 1, column 2 element.
        /// </summary>
        public double M12 => _m12;

        /// <summary>
        /// Return Row 1, column 3 element.
        /// </summary>
        public double M13 => _m13;

        /// <summary>
        /// Return Row 2, column 1 element.
        /// </summary>
        public double M21 => _m21;

        /// <summary>
        /// Return Row 2, column 2 element.
        /// </summary>
        public double M22 => _m22;

        /// <summary>
        /// Return Row 2, column 3 element.
        /// </summary>
        public double M23 => _m23;

        /// <summary>
        /// Return Row 3, column 1 element.
        /// </summary>
        public double M31 => _m31;

        /// <summary>
        /// Return Row 3, column 2 element.
        /// </summary>
        public double M32 => _m32;

        /// <summary>
        /// Return Row 3, column 3 element.
        /// </summary>
        public double M33 => _m33;

        /// <summary>
        /// Return Row 4, column 1 element.
        /// </summary>
        public double OffsetX => _offsetX;

        /// <summary>
        /// Return Row 4, column 2 element.
        /// </summary>
        public double OffsetY => _offsetY;

        /// <summary>
        /// Return Row 4, column 3 element.
        /// </summary>
        public double OffsetZ => _offsetZ;

        /// <summary>
        /// Product of 2 AffineMatrix3DVals.
        /// </summary>
        /// <param name="lh">Left hand operand.</param>
        /// <param name="rh">Right hand operand.</param>
        /// <returns>Product of 2 matrices.</returns>
        public static AffineMatrix3DVal operator *(AffineMatrix3DVal lh, AffineMatrix3DVal rh)
        {
            return Multiply(lh, rh);
        }

        /// <summary>
        /// Product of 2 AffineMatrix3DVals.
        /// </summary>
        /// <param name="lh">Left hand operand.</param>
        /// <param name="rh">Right hand operand.</param>
        /// <returns>Product of 2 matrices.</returns>
        public static AffineMatrix3DVal Multiply(AffineMatrix3DVal lh, AffineMatrix3DVal rh)
        {
            // Row-vector convention: p * (lh * rh) = (p * lh) * rh, so lh is applied first. The
            // offset row is lh's offset carried through rh's 3x3 part plus rh's own offset.
            return new AffineMatrix3DVal(lh.M11 * rh.M11 + lh.M12 * rh.M21 + lh.M13 * rh.M31,
                                         lh.M11 * rh.M12 + lh.M12 * rh.M22 + lh.M13 * rh.M32,
                                         lh.M11 * rh.M13 + lh.M12 * rh.M23 + lh.M13 * rh.M33,
                                         lh.M21 * rh.M11 + lh.M22 * rh.M21 + lh.M23 * rh.M31,
                                         lh.M21 * rh.M12 + lh.M22 * rh.M22 + lh.M23 * rh.M32,
                                         lh.M21 * rh.M13 + lh.M22 * rh.M23 + lh.M23 * rh.M33,
                                         lh.M31 * rh.M11 + lh.M32 * rh.M21 + lh.M33 * rh.M31,
                                         lh.M31 * rh.M12 + lh.M32 * rh.M22 + lh.M33 * rh.M32,
                                         lh.M31 * rh.M13 + lh.M32 * rh.M23 + lh.M33 * rh.M33,
                                         lh.OffsetX * rh.M11 + lh.OffsetY * rh.M21 + lh.OffsetZ * rh.M31 + rh.OffsetX,
                                         lh.OffsetX * rh.M12 + lh.OffsetY * rh.M22 + lh.OffsetZ * rh.M32 + rh.OffsetY,
                                         lh.OffsetX * rh.M13 + lh.OffsetY * rh.M23 + lh.OffsetZ * rh.M33 + rh.OffsetZ);
        }

        /// <summary>
        /// Transform a point using a matrix.
        /// </summary>
        /// <param name="point">Point to transform.</param>
        /// <param name="matrix">Matrix to use for transformation.</param>
        /// <returns>Transformed point.</returns>
        public static Point3DVal operator *(Point3DVal point, AffineMatrix3DVal matrix)
        {
            // The point gets the offset as well as the 3x3 part.
            return matrix.TransformPoint(ref point);
        }

        /// <summary>
        /// Transform a point using a matrix.
        /// </summary>
        /// <param name="point">Point to transform.</param>
        /// <param name="matrix">Matrix to use for transformation.</param>
        /// <returns>Transformed point.</returns>
        public static Point3DVal Transform(Point3DVal point, AffineMatrix3DVal matrix)
        {
            return matrix.TransformPoint(ref point);
        }

        /// <summary>
        /// Transform a vector using a matrix.
        /// </summary>
        /// <param name="vector">Vector to transform.</param>
        /// <param name="matrix">Matrix to use for transformation.</param>
        /// <returns>Transformed vector.</returns>
        public static Vector3DVal operator *(Vector3DVal vector, AffineMatrix3DVal matrix)
        {
            // Vectors use only the 3x3 part. Directions and forces are not moved by the offset.
            return matrix.TransformVector(ref vector);
        }

        /// <summary>
        /// Transform a vector using a matrix.
        /// </summary>
        /// <param name="vector">Vector to transform.</param>
        /// <param name="matrix">Matrix to use for transformation.</param>
        /// <returns>Transformed vector.</returns>
        public static Vector3DVal Transform(Vector3DVal vector, AffineMatrix3DVal matrix)
        {
            return matrix.TransformVector(ref vector);
        }

        /// <summary>
        /// Get the inverse matrix.
        /// </summary>
        public AffineMatrix3DVal Inverse
        {
            get
            {
                // The 3x3 part is transposed and the offset becomes -(offset · row k) for each k.
                // This is an exact inverse only when the rows are orthonormal. Example: a pure
                // translation by (1,2,3) inverts to a translation by (-1,-2,-3).
                return new AffineMatrix3DVal(_m11, _m21, _m31, _m12, _m22, _m32, _m13, _m23, _m33,
                                         -(_m11 * _offsetX + _m12 * _offsetY + _m13 * _offsetZ),
                                         -(_m21 * _offsetX + _m22 * _offsetY + _m23 * _offsetZ),
                                         -(_m31 * _offsetX + _m32 * _offsetY + _m33 * _offsetZ));
            }
        }

        /// <summary>
        /// Identity matrix.
        /// </summary>
        public static AffineMatrix3DVal Identity => new AffineMatrix3DVal(1.0, 0, 0, 0, 1.0, 0, 0, 0, 1.0, 0, 0, 0);

        /// <summary>
        /// Apply a translation to an existing matrix.
        /// </summary>
        /// <param name="matrix">Starting matrix.</param>
        /// <param name="dx">Translation in X direction.</param>
        /// <param name="dy">Translation in Y direction.</param>
        /// <param name="dz">Translation in Z direction.</param>
        /// <returns>Translated existing matrix.</returns>
        public static AffineMatrix3DVal Translate(AffineMatrix3DVal matrix, double dx, double dy, double dz)
        {
            // The matrix is rebuilt through the axis constructor, so its axes are normalized and Z
            // is recomputed from X and Y. Matrices whose X and Y rows are parallel throw here.
            return new AffineMatrix3DVal(matrix.XAxis, matrix.YAxis, new Point3DVal(matrix.OffsetX + dx, matrix.OffsetY + dy, matrix.OffsetZ + dz));
        }

        /// <summary>
        /// Apply a translation vector to an existing matrix.
        /// </summary>
        /// <param name="matrix">Starting matrix.</param>
        /// <param name="translation">Translation vector to apply.</param>
        /// <returns>Translated matrix.</returns>
        public static AffineMatrix3DVal operator +(AffineMatrix3DVal matrix, Vector3DVal translation)
        {
            return Translate(matrix, translation.X, translation.Y, translation.Z);
        }

        /// <summary>
        /// Remove a translation vector from an existing matrix.
        /// </summary>
        /// <param name="matrix">Starting matrix.</param>
        /// <param name="translation">Translation vector to subtract.</param>
        /// <returns>Translated matrix.</returns>
        public static AffineMatrix3DVal operator -(AffineMatrix3DVal matrix, Vector3DVal translation)
        {
            return Translate(matrix, -translation.X, -translation.Y, -translation.Z);
        }

        /// <summary>
        /// Apply a rotation about an axis to an existing matrix.
        /// </summary>
        /// <param name="matrix">Starting matrix.</param>
        /// <param name="angle">Angle in radians to rotate.</param>
        /// <param name="axis">Rotation axis vector.</param>
        /// <returns>Matrix, rotated about origin.</returns>
        /// <remarks>
        /// Positive angles indicate clockwise rotation with respect to the positive axis (upward direction),
        /// which is consistent with the right-hand rule.
        /// </remarks>
        public static AffineMatrix3DVal RotateAboutAxis(AffineMatrix3DVal matrix, double angle, Vector3DVal axis)
        {
            // The rotation is on the right, so it is applied after the existing transform. The
            // rotation is about the global origin, not about the matrix's own offset.
            return matrix * CreateRotationAboutAxis(angle, axis);
        }

        /// <summary>
        /// Apply a rotation about an axis at a point to an existing matrix.
        /// </summary>
        /// <param name="matrix">Starting matrix.</param>
        /// <param name="angle">Angle in radians to rotate.</param>
        /// <param name="point">Axis anchor point.</param>
        /// <param name="axis">Rotation axis vector.</param>
        /// <returns>Matrix, rotated about <paramref name="point"/>.</returns>
        /// <remarks>
        /// Positive angles indicate clockwise rotation with respect to the positive axis (upward direction),
        /// which is consistent with the right-hand rule.
        /// </remarks>
        public static AffineMatrix3DVal RotateAboutAxisAtPoint(AffineMatrix3DVal matrix, double angle, Point3DVal point, Vector3DVal axis)
        {
            // This check must run first because a zero-length axis cannot be normalized. It also
            // rules out a zero axis in the nested rotation call.
            if (MathUtil.IsZero(axis.Length))
            {
                throw new ArithmeticException("Rotation axis vector cannot be zero length.");
            }

            Vector3DVal origin = new Vector3DVal(point);
            // The steps are: shift so the anchor point is at the origin, rotate, then shift back.
            // A point on the axis through the anchor is left where it was.
            return RotateAboutAxis(matrix - origin, angle, axis) + origin;
        }

        /// <summary>
        /// Simple translation.
        /// </summary>
        /// <param name="translationVector">Vector of translation.</param>
        /// <returns>AffineMatrix.</returns>
        public static AffineMatrix3DVal CreateTranslation(Vector3DVal translationVector)
        {
            // The identity has unit axes, so only the offset ends up changed.
            return Identity + translationVector;
        }

        /// <summary>
        /// Simple translation.
        /// </summary>
        /// <param name="x">Translation in x.</param>
        /// <param name="y">Translation in y.</param>
        /// <param name="z">Translation in z.</param>
        /// <returns>AffineMatrix.</returns>
        public static AffineMatrix3DVal CreateTranslation(double x, double y, double z)
        {
            return CreateTranslation(new Vector3DVal(x, y, z));
        }

        /// <summary>
        /// Create a transformation for a rotation about an arbitrary axis.
        /// </summary>
        /// <param name="angle">Angle to rotate (radians).</param>
        /// <param name="axis">Rotation axis.</param>
        /// <returns>Transformation.</returns>
        /// <remarks>
        /// The axis passes through the origin.
        /// </remarks>
        public static AffineMatrix3DVal CreateRotationAboutAxis(double angle, Vector3DVal axis)
        {
            // Normalizing first matters because the row formulas below assume a unit axis.
            axis = Vector3DVal.Normalize(axis);

            double s = Math.Sin(angle);
            double c = Math.Cos(angle);
            double u = 1.0 - c;

            // These are the first two rows of the axis-angle rotation matrix. With s = sin, c =
            // cos and u = 1 - c, an angle of 0 gives the identity rows.
            Vector3DVal xAxis = Vector3DVal.Normalize(u * axis.X * axis.X + c,
                                          u * axis.X * axis.Y + s * axis.Z,
                                          u * axis.X * axis.Z - s * axis.Y);
            Vector3DVal yAxis = new Vector3DVal(u * axis.X * axis.Y - s * axis.Z,
                                     u * axis.Y * axis.Y + c,
                                     u * axis.Y * axis.Z + s * axis.X);

            // Y is made perpendicular to X again to take out rounding, and the constructor then
            // derives Z as X × Y. The result stays a rigid rotation even if the formulas drift.
            yAxis = Vector3DVal.Normalize(xAxis * yAxis * xAxis);

            return new AffineMatrix3DVal(xAxis, yAxis, new Point3DVal());
        }

        /// <summary>
        /// Create a transformation for a rotation about the X axis.
        /// </summary>
        /// <param name="angle">Angle to rotate (radians).</param>
        /// <returns>Transformation.</returns>
        public static AffineMatrix3DVal CreateRotationAboutX(double angle)
        {
            return CreateRotationAboutAxis(angle, Vector3DVal.UnitX);
        }

        /// <summary>
        /// Create a transformation for a rotation about the Y axis.
        /// </summary>
        /// <param name="angle">Angle to rotate (radians).</param>
        /// <returns>Transformation.</returns>
        public static AffineMatrix3DVal CreateRotationAboutY(double angle)
        {
            return CreateRotationAboutAxis(angle, Vector3DVal.UnitY);
        }

        /// <summary>
        /// Create a transformation for a rotation about the Z axis.
        /// </summary>
        /// <param name="angle">Angle to rotate (radians).</param>
        /// <returns>Transformation.</returns>
        public static AffineMatrix3DVal CreateRotationAboutZ(double angle)
        {
            return CreateRotationAboutAxis(angle, Vector3DVal.UnitZ);
        }

        /// <summary>
        /// Transform a point using this matrix.
        /// </summary>
        /// <param name="point">Point to transform.</param>
        /// <returns>Transformed point.</returns>
        public Point3DVal TransformPoint(Point3DVal point)
        {
            return TransformPoint(ref point);
        }

        /// <summary>
        /// Transform a point using this matrix.
        /// </summary>
        /// <param name="point">Reference to point to transform.</param>
        /// <returns>Transformed point.</returns>
        public Point3DVal TransformPoint(ref Point3DVal point)
        {
            double x = point.X;
            double y = point.Y;
            double z = point.Z;
            // Each output component is the column dot the input plus an offset. The identity
            // leaves (x,y,z) unchanged.
            return new Point3DVal(_m11 * x + _m21 * y + _m31 * z + OffsetX,
                                  _m12 * x + _m22 * y + _m32 * z + OffsetY,
                                  _m13 * x + _m23 * y + _m33 * z + OffsetZ);
        }

        /// <summary>
        /// Transform a vector using this matrix.
        /// </summary>
        /// <param name="vector">Vector to transform.</param>
        /// <returns>Transformed vector.</returns>
        public Vector3DVal TransformVector(Vector3DVal vector)
        {
            return TransformVector(ref vector);
        }

        /// <summary>
        /// Transform a vector using this matrix.
        /// </summary>
        /// <param name="vector">Reference to vector to transform.</param>
        /// <returns>Transformed vector.</returns>
        public Vector3DVal TransformVector(ref Vector3DVal vector)
        {
            return new Vector3DVal(_m11 * vector.X + _m21 * vector.Y + _m31 * vector.Z,
                                   _m12 * vector.X + _m22 * vector.Y + _m32 * vector.Z,
                                   _m13 * vector.X + _m23 * vector.Y + _m33 * vector.Z);
        }

        /// <summary>
        /// Transform another matrix using this one.
        /// </summary>
        /// <param name="matrix">Matrix to transform.</param>
        /// <returns>Transformed matrix.</returns>
        public AffineMatrix3DVal TransformAffineMatrix(AffineMatrix3DVal matrix)
        {
            // The argument is applied first and this matrix after it. Swapping the operands
            // changes the result unless the two commute.
            return Multiply(matrix, this);
        }

        /// <summary>
        /// Transform all points using this transformation.
        /// </summary>
        /// <param name="points">Points to transform.</param>
        /// <returns>Transformed points.</returns>
        public IEnumerable<Point3DVal> TransformPoints(IEnumerable<Point3DVal> points)
        {
            // This is lazy: points are transformed only as the result is enumerated, and each
            // enumeration transforms them again.
            foreach (Point3DVal pt in points)
            {
                yield return TransformPoint(pt);
            }
        }

        /// <summary>
        /// Transform all vectors using this transformation.
        /// </summary>
        /// <param name="vectors">Vectors to transform.</param>
        /// <returns>Transformed vectors.</returns>
        public IEnumerable<Vector3DVal> TransformVectors(IEnumerable<Vector3DVal> vectors)
        {
            foreach (Vector3DVal vector in vectors)
            {
                yield return TransformVector(vector);
            }
        }

        /// <summary>
        /// Transform a force vector while retaining moment around origin.
        /// </summary>
        /// <param name="force">Force vector to transform.</param>
        /// <param name="f">Output force.</param>
        /// <param name="m">Output moment.</param>
        /// <remarks>
        /// This method assumes that the force is applied at the origin of the
        /// affine transform.
        /// </remarks>
        public void TransformForce(Vector3DVal force, out Vector3DVal f, out Vector3DVal m)
        {
            // The application point defaults to the origin, so the moment arm becomes this
            // matrix's offset.
            TransformForce(force, new Point3DVal(), out f, out m);
        }

        /// <summary>
        /// Transform a force vector while retaining moment around origin.
        /// </summary>
        /// <param name="force">Force vector to transform.</param>
        /// <param name="pt">Point of application of force before transformation.</param>
        /// <param name="f">Output force.</param>
        /// <param name="m">Output moment.</param>
        /// <remarks>
        /// This method uses the <paramref name="pt"/> as the point of application,
        /// replacing the OffsetX, OffsetY and OffsetZ fields of the transform.
        /// </remarks>
        public void TransformForce(Vector3DVal force, Point3DVal pt, out Vector3DVal f, out Vector3DVal m)
        {
            // The force turns with the 3x3 part only. The arm is the application point after full
            // transformation, including the offset.
            f = TransformVector(force);
            Point3DVal ptFinal = TransformPoint(pt);
            // The moment about the global origin is r × F. For r = (1,0,0) and F = (0,1,0) that
            // gives (0,0,1).
            m = new Vector3DVal(ptFinal) * f;
        }

        /// <summary>
        /// Transform a force and moment system while retaining moment around origin.
        /// </summary>
        /// <param name="forceA">Force vector to transform.</param>
        /// <param name="momentA">Moment vector to transform.</param>
        /// <param name="forceB">Output force.</param>
        /// <param name="momentB">Output moment.</param>
        public void TransformForceMoment(Vector3DVal forceA, Vector3DVal momentA, out Vector3DVal forceB, out Vector3DVal momentB)
        {
            forceB = TransformVector(forceA);
            // The incoming moment is rotated, then offset × force is added to refer it to the
            // global origin. A pure rotation adds nothing.
            momentB = TransformVector(momentA) + new Vector3DVal(Offset) * forceB;
        }

        /// <summary>
        /// Test for equality.
        /// </summary>
        /// <param name="other">Other AffineMatrix.</param>
        /// <returns>
        /// If <paramref name="other"/> is equal to the base matrix, return is <see langword="true" />.
        /// </returns>
        public bool Equals(AffineMatrix3DVal other)
        {
            // Only the X axis, Y axis and offset are compared, within MathUtil.EffZero. The Z axis
            // is not part of this test.
            return Vector3DVal.AreEqual(XAxis, other.XAxis, MathUtil.EffZero)
                && Vector3DVal.AreEqual(YAxis, other.YAxis, MathUtil.EffZero)
                && Point3DVal.AreEqual(Offset, other.Offset, MathUtil.EffZero);
        }

        /// <summary>
        /// Test to see if matrices are equal.
        /// </summary>
        /// <param name="a">First matrix to test.</param>
        /// <param name="b">Second matrix to test.</param>
        /// <param name="tolPoint">Linear tolerance.</param>
        /// <param name="tolAxis">Unit axis vector tolerance.</param>
        /// <returns>
        /// <see langword="true" /> if matrices are equivalent, <see langword="false" /> otherwise.
        /// </returns>
        public static bool AreEqual(AffineMatrix3DVal a, AffineMatrix3DVal b, double tolPoint = 1e-08, double tolAxis = 1e-08)
        {
            // The offset uses tolPoint and the axes use tolAxis, so positions and unit directions
            // can be compared at different scales.
            return Point3DVal.AreEqual(a.Offset, b.Offset, tolPoint) &&
                Vector3DVal.AreEqual(a.XAxis, b.XAxis, tolAxis) &&
                Vector3DVal.AreEqual(a.YAxis, b.YAxis, tolAxis) &&
                Vector3DVal.AreEqual(a.ZAxis, b.ZAxis, tolAxis);
        }

        /// <summary>
        /// True if this matrix (nominally an AffineMatrix3D) satisfies invertibility constraints.
        /// </summary>
        public bool IsValid => (this * Inverse).Equals(Identity);

        /// <summary>
        /// Test for rigidity (no scaling is possible because scaling destroys orthogonality).
        /// </summary>
        public bool IsRigidBody
        {
            get
            {
                if (!IsValid)
                {
                    return false;
                }

                // The projection uses the X, Y and Z axes as stored and no offset.
                AffineMatrix3DVal projMtx = new AffineMatrix3DVal(_m11, _m12, _m13, _m21, _m22, _m23, _m31, _m32, _m33, 0, 0, 0);

                // The images of the unit points are the rows of projMtx. p4 is the image of the
                // origin and is subtracted to get the images of the basis vectors.
                Point3DVal p1 = new Point3DVal(1, 0, 0) * projMtx;
                Point3DVal p2 = new Point3DVal(0, 1, 0) * projMtx;
                Point3DVal p3 = new Point3DVal(0, 0, 1) * projMtx;
                Point3DVal p4 = new Point3DVal(0, 0, 0) * projMtx;

                Vector3DVal v1 = p1 - p4;
                Vector3DVal v2 = p2 - p4;
                Vector3DVal v3 = p3 - p4;
                Vector3DVal v12 = v1 * v2;
                Vector3DVal v23 = v2 * v3;
                Vector3DVal v31 = v3 * v1;

                // check orthogonality
                if (MathUtil.IsZero((p2 - p1).LengthSquared - 2))
                {
                    if (MathUtil.IsZero((p3 - p2).LengthSquared - 2))
                    {
                        if (MathUtil.IsZero((p1 - p3).LengthSquared - 2))
                        {
                            // check preserved handedness
                            if (Vector3DVal.DotProduct(v23, v1) > 0)
                            {
                                if (Vector3DVal.DotProduct(v31, v2) > 0)
                                {
                                    return Vector3DVal.DotProduct(v12, v3) > 0;
                                }
                            }
                        }
                    }
                }

                return false;
            }
        }

        /// <summary>
        /// Create a uniform scaling transform about the origin.
        /// </summary>
        /// <param name="scale">Scale value.</param>
        /// <returns>Scaling transformation.</returns>
        public static AffineMatrix3DVal CreateScaling(double scale)
        {
            // Any scale other than 1 fails IsValid and IsRigidBody, because Inverse assumes no
            // scaling.
            return new AffineMatrix3DVal(scale, 0, 0, 0, scale, 0, 0, 0, scale, 0, 0, 0);
        }

        /// <summary>
        /// Compute Euler angles (Z-Y-X sequence) for this matrix.
        /// </summary>
        /// <returns>Equivalent Euler angles in radians (Z-Y-X sequence).</returns>
        public Vector3DVal ComputeEquivalentEulerAngles()
        {
            // Asin gives a value in [-π/2, π/2]. When XAxis.Z is ±1, yawCos is zero and the next
            // division gives a non-finite result.
            double yaw = Math.Asin(-XAxis.Z);
            double yawCos = Math.Cos(yaw);
            double roll = Math.Asin(YAxis.Z / yawCos);
            double pitch = Math.Atan2(XAxis.Y, XAxis.X);

            // The result holds roll in X, yaw in Y and pitch in Z, which is not the order the
            // values are computed in.
            return new Vector3DVal(roll, yaw, pitch);
        }

        /// <summary>
        /// Return string representation of object.
        /// </summary>
        /// <returns>String.</returns>
        public override string ToString()
        {
            // This is for display only. The string constructor parses the 12-value form from
            // ToSimpleRoundTripString, not this format.
            return string.Format("{{{0},{1},{2},{3}}}", XAxis.ToString(), YAxis.ToString(), ZAxis.ToString(), Offset.ToString());
        }

        /// <summary>
        /// String representation.
        /// </summary>
        /// <param name="provider">Format specifier.</param>
        /// <returns>Formatted string.</returns>
        public string ToString(IFormatProvider provider)
        {
            return string.Format("{{{0},{1},{2},{3}}}", XAxis.ToString(provider), YAxis.ToString(provider), ZAxis.ToString(provider), Offset.ToString(provider));
        }

        /// <summary>
        /// String representation.
        /// </summary>
        /// <param name="format">Format specifier.</param>
        /// <returns>Formatted string.</returns>
        public string ToString(string format)
        {
            return string.Format("{{{0},{1},{2},{3}}}", XAxis.ToString(format), YAxis.ToString(format), ZAxis.ToString(format), Offset.ToString(format));
        }

        /// <summary>
        /// String representation.
        /// </summary>
        /// <param name="format">Format specifier.</param>
        /// <param name="provider">Format provider.</param>
        /// <returns>Formatted string.</returns>
        public string ToString(string format, IFormatProvider provider)
        {
            return string.Format("{{{0},{1},{2},{3}}}", XAxis.ToString(format, provider), YAxis.ToString(format, provider), ZAxis.ToString(format, provider), Offset.ToString(format, provider));
        }

        /// <summary>
        /// Convert object to a simple type suitable for round trip conversion.
        /// </summary>
        /// <returns>String simple type.</returns>
        public string ToSimpleRoundTripString()
        {
            // The field order here must stay in step with the private string constructor. That
            // order is the 3x3 part row by row, then the offset.
            return string.Format("{0}|{1}|{2}|{3}|{4}|{5}|{6}|{7}|{8}|{9}|{10}|{11}",
                RoundTrip.ToRoundTripString(_m11), RoundTrip.ToRoundTripString(_m12), RoundTrip.ToRoundTripString(_m13),
                RoundTrip.ToRoundTripString(_m21), RoundTrip.ToRoundTripString(_m22), RoundTrip.ToRoundTripString(_m23),
                RoundTrip.ToRoundTripString(_m31), RoundTrip.ToRoundTripString(_m32), RoundTrip.ToRoundTripString(_m33),
                RoundTrip.ToRoundTripString(_offsetX),
    RoundTrip.ToRoundTripString(_offsetY), RoundTrip.ToRoundTripString(_offsetZ));
        }
    }
}
