using System;
using System.Collections.Generic;
using FenleLio.Framework;

namespace FenleLio.Geometry
{
	using Math = System.Math;
	/// <summary>
	/// Represents a mathematical 3x3 matrix used for complex transformations
	/// </summary>
    public struct Matrix3DVal : IEquatable<Matrix3DVal>
	{
        #region Constructor

        public Matrix3DVal(double m11, double m12, double m13,
            double m21, double m22, double m23,
            double m31, double m32, double m33)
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
		}

		/// <summary>
		/// Creates a Matrix3D by promoting an AffineMatrix3D to a full 3x3
		/// </summary>
        public Matrix3DVal(AffineMatrix3DVal affineMatrix)
		{
			_m11 = affineMatrix.M11;
			_m12 = affineMatrix.M12;
			_m13 = affineMatrix.M13;
			_m21 = affineMatrix.M21;
			_m22 = affineMatrix.M22;
			_m23 = affineMatrix.M23;
			_m31 = affineMatrix.M31;
			_m32 = affineMatrix.M32;
			_m33 = affineMatrix.M33;
		}

        #endregion

        #region Public Properties

        public double M11
        {
            get { return _m11; }
        }

        public double M12
        {
            get { return _m12; }
        }

        public double M13
        {
            get { return _m13; }
        }

        public double M21
        {
            get { return _m21; }
        }

        public double M22
        {
            get { return _m22; }
        }

        public double M23
        {
            get { return _m23; }
        }

        public double M31
        {
            get { return _m31; }
        }

        public double M32
        {
            get { return _m32; }
        }

        public double M33
        {
            get { return _m33; }
        }

        #endregion

        #region Public Operators

        public static Matrix3DVal operator *(Matrix3DVal lh, Matrix3DVal rh)
        {
            return Multiply(lh, rh);
        }

        public static Matrix3DVal Multiply(Matrix3DVal lh, Matrix3DVal rh)
        {
            // Row-times-column product, so lh is applied first and rh second when points are
            // multiplied on the left. Order matters: lh * rh differs from rh * lh in general.
            return new Matrix3DVal(
                lh.M11 * rh.M11 + lh.M12 * rh.M21 + lh.M13 * rh.M31,
                lh.M11 * rh.M12 + lh.M12 * rh.M22 + lh.M13 * rh.M32,
                lh.M11 * rh.M13 + lh.M12 * rh.M23 + lh.M13 * rh.M33,
                lh.M21 * rh.M11 + lh.M22 * rh.M21 + lh.M23 * rh.M31,
                lh.M21 * rh.M12 + lh.M22 * rh.M22 + lh.M23 * rh.M32,
                lh.M21 * rh.M13 + lh.M22 * rh.M23 + lh.M23 * rh.M33,
                lh.M31 * rh.M11 + lh.M32 * rh.M21 + lh.M33 * rh.M31,
                lh.M31 * rh.M12 + lh.M32 * rh.M22 + lh.M33 * rh.M32,
                lh.M31 * rh.M13 + lh.M32 * rh.M23 + lh.M33 * rh.M33);
        }

        /// <summary>
        /// Transforms a <see cref="Point3DVal"/> about the origin
        /// </summary>
        public static Point3DVal operator *(Point3DVal point, Matrix3DVal matrix)
        {
			// Row-vector convention: the point is treated as a row and multiplied on the left, so
			// each result component pairs with a matrix column, not a row.
			return new Point3DVal(
				matrix.M11 * point.X + matrix.M21 * point.Y + matrix.M31 * point.Z,
				matrix.M12 * point.X + matrix.M22 * point.Y + matrix.M32 * point.Z,
				matrix.M13 * point.X + matrix.M23 * point.Y + matrix.M33 * point.Z);
        }

        /// <summary>
        /// Transforms a <see cref="Point3DVal"/> about the origin
        /// </summary>
        public static Point3DVal Transform(Point3DVal point, Matrix3DVal matrix)
        {
            return new Point3DVal(
                matrix.M11 * point.X + matrix.M21 * point.Y + matrix.M31 * point.Z,
                matrix.M12 * point.X + matrix.M22 * point.Y + matrix.M32 * point.Z,
                matrix.M13 * point.X + matrix.M23 * point.Y + matrix.M33 * point.Z);
        }

        /// <summary>
        /// Transforms a <see cref="Vector3DVal"/>
        /// </summary>
        public static Vector3DVal operator *(Vector3DVal vector, Matrix3DVal matrix)
        {
			return new Vector3DVal(
				matrix.M11 * vector.X + matrix.M21 * vector.Y + matrix.M31 * vector.Z,
				matrix.M12 * vector.X + matrix.M22 * vector.Y + matrix.M32 * vector.Z,
				matrix.M13 * vector.X + matrix.M23 * vector.Y + matrix.M33 * vector.Z);
        }

        /// <summary>
        /// Transforms a <see cref="Vector3DVal"/>
        /// </summary>
        public static Vector3DVal Transform(Vector3DVal vector, Matrix3DVal matrix)
        {
            return new Vector3DVal(
                matrix.M11 * vector.X + matrix.M21 * vector.Y + matrix.M31 * vector.Z,
                matrix.M12 * vector.X + matrix.M22 * vector.Y + matrix.M32 * vector.Z,
                matrix.M13 * vector.X + matrix.M23 * vector.Y + matrix.M33 * vector.Z);
        }

        public Matrix3DVal Transpose
        {
            get { return new Matrix3DVal(_m11, _m21, _m31, _m12, _m22, _m32, _m13, _m23, _m33); }
        }

        /// <summary>
        /// Inverse by cofactors over the determinant. A singular matrix gives a zero determinant,
        /// and the division then yields infinities or NaN rather than an exception.
        /// </summary>
        public Matrix3DVal Inverse
        {
            get
            {
                // Each term is a signed cofactor of the original matrix. They are placed
                // transposed in the result, giving the adjugate.
                double cff_rt_m1j_m2k = _m22 * _m33 - _m32 * _m23;
                double cff_rt_m1j_m2k_inv = -(_m21 * _m33 - _m31 * _m23);
                double cff_rt_m1j_m2k_inv1 = _m21 * _m32 - _m31 * _m22;
                double cff_rt_m1j_m2k_inv2 = -(_m12 * _m33 - _m32 * _m13);
                double cff_rt_m1j_m2k_inv3 = _m11 * _m33 - _m31 * _m13;
                double cff_rt_m1j_m2k_inv4 = -(_m11 * _m32 - _m31 * _m12);
                double cff_rt_m1j_m2k_inv5 = _m12 * _m23 - _m22 * _m13;
                double cff_rt_m1j_m2k_inv6 = -(_m11 * _m23 - _m21 * _m13);
                double cff_rt_m1j_m2k_inv7 = _m11 * _m22 - _m21 * _m12;

                // Determinant by expansion along the first row. For the identity this is 1 * 1 + 0
                // + 0 = 1.
                double cff_m =
                    _m11 * cff_rt_m1j_m2k + _m12 * cff_rt_m1j_m2k_inv + _m13 * cff_rt_m1j_m2k_inv1;

                return new Matrix3DVal(
                    cff_rt_m1j_m2k / cff_m, cff_rt_m1j_m2k_inv2 / cff_m, cff_rt_m1j_m2k_inv5 / cff_m,
                    cff_rt_m1j_m2k_inv / cff_m, cff_rt_m1j_m2k_inv3 / cff_m, cff_rt_m1j_m2k_inv6 / cff_m,
                    cff_rt_m1j_m2k_inv1 / cff_m, cff_rt_m1j_m2k_inv4 / cff_m, cff_rt_m1j_m2k_inv7 / cff_m);
            }
        }

        #endregion

        #region Public Methods and Functions

		/// <summary>
		/// Returns an identity matrix.
		/// </summary>
        public static Matrix3DVal Identity
		{
			get
			{
				return new Matrix3DVal(
					1, 0, 0,
					0, 1, 0,
					0, 0, 1);
			}
		}


		/// <summary>
		/// Adds to the rotation about an axis
		/// </summary>
        public static Matrix3DVal RotateAboutAxis(Matrix3DVal matrix, double angle, Vector3DVal axis)
		{
			// The new rotation is multiplied on the right, so under the row-vector convention it
			// is applied after the existing transform.
			return matrix * Matrix3DVal.CreateRotationAboutAxis(angle, axis);
		}

		/// <summary>
		/// Returns a 3x3 rotation matrix about an arbitrary axis.
		/// </summary>
		/// <param name="angle">The angle in radians.</param>
		/// <param name="axis">The axis to rotate about.</param>
		/// <returns></returns>
		static public Matrix3DVal CreateRotationAboutAxis(double angle, Vector3DVal axis)
        {
			// Ensure the axis is normalized to avoid distortions
			axis = Vector3DVal.Normalize(axis);
			
			double cosAngle = Math.Cos(angle);
			double sinAngle = Math.Sin(angle);
			double cosDiff = 1.0 - cosAngle;
			
			// Rotation matrixes are always right handed - forced by definition of cross product
			Vector3DVal right = Vector3DVal.Normalize(
				cosDiff * axis.X * axis.X + cosAngle,
				cosDiff * axis.X * axis.Y + sinAngle * axis.Z,
				cosDiff * axis.X * axis.Z - sinAngle * axis.Y);

			// Second row of the axis-angle rotation. It is re-orthogonalised against right just
			// below.
			Vector3DVal up = new Vector3DVal(
				cosDiff * axis.X * axis.Y - sinAngle * axis.Z,
				cosDiff * axis.Y * axis.Y + cosAngle,
				cosDiff * axis.Y * axis.Z + sinAngle * axis.X);
			// Crossing right, up, then right again removes any component of up along right. This
			// keeps the rows orthonormal despite roundoff.
			up = Vector3DVal.Normalize(right * up * right);

			// The third row is the cross product of the first two, so the basis is right handed by
			// construction.
			Vector3DVal back = right * up;
            
            // Construct a rotation matrix from the unit vectors
			return new Matrix3DVal(
				right.X, right.Y, right.Z,
				up.X, up.Y, up.Z,
				back.X, back.Y, back.Z);
		}

		/// <summary>
		/// Returns a 3x3 rotation matrix about the x axis.
		/// </summary>
		/// <param name="angle">The angle in radians.</param>
		/// <returns></returns>
        public static Matrix3DVal CreateRotationAboutX(double angle)
        {
			return CreateRotationAboutAxis(angle, Vector3DVal.UnitX);
		}

		/// <summary>
		/// Returns a 3x3 rotation matrix about the y axis.
		/// </summary>
		/// <param name="angle">The angle in radians.</param>
		/// <returns></returns>
        public static Matrix3DVal CreateRotationAboutY(double angle)
        {
			return CreateRotationAboutAxis(angle, Vector3DVal.UnitY);
		}

		/// <summary>
		/// Returns a 3x3 rotation matrix about the z axis.
		/// </summary>
		/// <param name="angle">The angle in radians.</param>
		/// <returns></returns>
        public static Matrix3DVal CreateRotationAboutZ(double angle)
        {
            return CreateRotationAboutAxis(angle, Vector3DVal.UnitZ);
		}

        public Point3DVal TransformPoint(Point3DVal point)
        {
            return point * this;
        }

        public Vector3DVal TransformVector(Vector3DVal vector)
        {
            return vector * this;
        }

        public Matrix3DVal TransformMatrix(Matrix3DVal matrix)
        {
            return Matrix3DVal.Multiply(matrix, this);
        }

        public IEnumerable<Point3DVal> TransformPoints(IEnumerable<Point3DVal> points)
        {
            // The struct is copied into a local because an iterator cannot capture this from a
            // struct. Points are transformed lazily on enumeration.
            var matrix = this;
            foreach(var p in points)
            {
                yield return p*matrix;
            }
        }

        public IEnumerable<Vector3DVal> TransformVectors(IEnumerable<Vector3DVal> vectors)
        {
            var matrix = this;
            foreach (var p in vectors)
            {
                yield return p * matrix;
            }
        }

        #endregion

        #region Public Properties

        /// <summary>
        /// Element-wise comparison within the MathUtil tolerance. It is not transitive, and no
        /// matching GetHashCode override appears here.
        /// </summary>
        public bool Equals(Matrix3DVal other)
        {
            return MathUtil.IsZero(_m11 - other.M11) &&
                MathUtil.IsZero(_m12 - other.M12) &&
                MathUtil.IsZero(_m13 - other.M13) &&
                MathUtil.IsZero(_m21 - other.M21) &&
                MathUtil.IsZero(_m22 - other.M22) &&
                MathUtil.IsZero(_m23 - other.M23) &&
                MathUtil.IsZero(_m31 - other.M31) &&
                MathUtil.IsZero(_m32 - other.M32) &&
                MathUtil.IsZero(_m33 - other.M33);
        }

        /// <summary>
        /// True when the matrix times its inverse is the identity within tolerance. A singular
        /// matrix produces NaN entries, which fail the comparison.
        /// </summary>
        public bool IsValid
        {
            get
            {
                // As we're dealing with floating point, compare with difference
                // rather than proper equality
                return (this * Inverse).Equals(Identity);
            }
        }

        public bool IsRigidBody
        {
            get
            {
                // Confirm is a valid matrix and represents a right handed space such that
                // where unit vectors X, Y and Z transform to vectors which, when the
                // triangle is formed by arbitrary points at the end of each
                // vector, there are three edges of equal length

                if (!IsValid)
                {
                    return false;
                }

                // Define unit vectors
                Point3DVal unitX = new Point3DVal(1, 0, 0) * this;
                Point3DVal unitY = new Point3DVal(0, 1, 0) * this;
                Point3DVal unitZ = new Point3DVal(0, 0, 1) * this;
                // The origin always maps to itself under a 3x3 matrix, so center is zero and the
                // vectors equal the transformed unit points.
                Point3DVal center = new Point3DVal(0, 0, 0) * this;

                // Get vectors representing the relative distance from each point
                // representing the end of the vector X, Y and Z to the next one
                Vector3DVal vecX = unitX - center;
                Vector3DVal vecY = unitY - center;
                Vector3DVal vecZ = unitZ - center;

                // Get the cross product
                Vector3DVal crossX = vecX * vecY;
                Vector3DVal crossY = vecY * vecZ;
                Vector3DVal crossZ = vecZ * vecX;

                // Compare each to ensure they are the same, they show that
                // the axes retain unit vector to a unit vector and that the triangle
                // formed is equilateral

                double disXY = (unitY - unitX).LengthSquared;
                double disYZ = (unitZ - unitY).LengthSquared;
                double disZX = (unitX - unitZ).LengthSquared;

                // Equal distances alone do not prove unit length. The handedness checks below only
                // add orientation.
                if (!(MathUtil.IsZero(disXY - 2) && MathUtil.IsZero(disYZ - 2) && MathUtil.IsZero(disZX - 2)))
                {
                    return false;
                }

                // Test whether it is a right handed space
                // Test right hand condition - CrossY should be aligned with vecX, CrossZ with vecY,
                // and CrossX with vecZ
                if (Vector3DVal.DotProduct(crossY, vecX) <= 0)
                    return false;

                if (Vector3DVal.DotProduct(crossZ, vecY) <= 0)
                    return false;

                if (Vector3DVal.DotProduct(crossX, vecZ) <= 0)
                    return false;

                return true;
            }
        }

        #endregion

        /// <summary>
        /// Uniform scale only. Scale 2 doubles every coordinate, and scale 0 produces a singular
        /// matrix.
        /// </summary>
        public static Matrix3DVal CreateScaling(double scale)
        {
            return new Matrix3DVal(
                scale, 0, 0,
                0, scale, 0,
                0, 0, scale);
        }


        public override string ToString()
        {
            return String.Format("{{{0},{1},{2},{3},{4},{5},{6},{7},{8}}}",
                _m11.ToString(), _m12.ToString(), _m13.ToString(),
                _m21.ToString(), _m22.ToString(), _m23.ToString(),
                _m31.ToString(), _m32.ToString(), _m33.ToString());
        }

        public string ToString(IFormatProvider provider)
        {
            return String.Format("{{{0},{1},{2},{3},{4},{5},{6},{7},{8}}}",
                _m11.ToString(provider), _m12.ToString(provider), _m13.ToString(provider),
                _m21.ToString(provider), _m22.ToString(provider), _m23.ToString(provider),
                _m31.ToString(provider), _m32.ToString(provider), _m33.ToString(provider));
        }

        public string ToString(string format)
        {
            return String.Format("{{{0},{1},{2},{3},{4},{5},{6},{7},{8}}}",
                _m11.ToString(format), _m12.ToString(format), _m13.ToString(format),
                _m21.ToString(format), _m22.ToString(format), _m23.ToString(format),
                _m31.ToString(format), _m32.ToString(format), _m33.ToString(format));
        }

        public string ToString(string format, IFormatProvider provider)
        {
            return String.Format("{{{0},{1},{2},{3},{4},{5},{6},{7},{8}}}",
                _m11.ToString(format, provider), _m12.ToString(format, provider), _m13.ToString(format, provider),
                _m21.ToString(format, provider), _m22.ToString(format, provider), _m23.ToString(format, provider),
                _m31.ToString(format, provider), _m32.ToString(format, provider), _m33.ToString(format, provider));
        }

		#region Private Members

		private readonly double _m11;
		private readonly double _m12;
        private readonly double _m13;
		private readonly double _m21;
		private readonly double _m22;
        private readonly double _m23;
		private readonly double _m31;
		private readonly double _m32;
        private readonly double _m33;
        #endregion
    }
}
