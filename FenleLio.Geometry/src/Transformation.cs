/*
 * Holds a 4×4 homogeneous matrix that maps points and vectors in row-vector form, so row 3 carries
 * translation and column 3 carries projective terms. Constructors start from identity, a
 * placement's matrix, or a copy of a 4×4 array. Translate, Scale, the rotations and
 * ConcatenateTransformation then edit that matrix, each applying the new step after those already
 * in it. The Transform methods read the current matrix and divide by the homogeneous w only when
 * IsProjection reports a non-standard column 3.
 */
namespace FenleLio.Geometry
{
    using System;
    using System.Collections.Generic;
    using System.Diagnostics.CodeAnalysis;

    using FenleLio.Framework;
    using FenleLio.Math;

    public class Transformation : ITransformation
    {
        /// <summary>
        /// Indexed [row, column]: rows 0–2 are the images of the x, y and z axes and row 3 is the
        /// translation. Translate, Scale and Identity edit this array in place, while the rotations
        /// and ConcatenateTransformation replace it with a new one.
        /// </summary>
        private double[,] _matrix;

        /// <summary>
        /// Initializes a new instance of the <see cref="Transformation"/> class.
        /// </summary>
        /// <remarks>
        /// Instantiate an identity transformation matrix.
        /// </remarks>
        public Transformation()
        {
            _matrix = new[,]
            {
                { 1.0, 0.0, 0.0, 0.0 },
                { 0.0, 1.0, 0.0, 0.0 },
                { 0.0, 0.0, 1.0, 0.0 },
                { 0.0, 0.0, 0.0, 1.0 },
            };
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="Transformation"/> class.
        /// </summary>
        /// <param name="axis2Placement">The axis2 placement.</param>
        public Transformation(IAxis2Placement axis2Placement)
        {
            if (axis2Placement == null)
            {
                throw new ArgumentNullException("axis2Placement");
            }

            // Unlike the array constructor, this keeps the array the placement returns rather than
            // copying its entries.
            _matrix = axis2Placement.Matrix;
        }

        public Transformation(double[,] inputMatrix)
        {
            // Only exactly 4×4 arrays are accepted; a 3×3 or 4×3 array throws.
            if ((inputMatrix.GetLength(0) != 4) || (inputMatrix.GetLength(1) != 4))
            {
                throw new ArgumentException("matrix size mismatch");
            }

            _matrix = new double[4, 4];

            for (int row = 0; row < 4; ++row)
            {
                for (int col = 0; col < 4; ++col)
                {
                    _matrix[row, col] = inputMatrix[row, col];
                }
            }
        }

        public double[,] Matrix
        {
            get
            {
                // Returns a fresh copy, so callers who modify the result do not change this
                // transformation.
                var output = new double[4, 4];
                
                for (int row = 0; row < 4; ++row)
                {
                    for (int col = 0; col < 4; ++col)
                    {
                        output[row, col] = _matrix[row, col];
                    }
                }

                return output;
            }
        }

        public bool IsAffine
        {
            get
            {
                if (IsProjection)
                {
                    // Current transformation is a projection transformation.
                    // Projection transformations are not affine and
                    // therefore not rigid body.
                    return false;
                }

                // Determine affine transformation.
                // Rigid Body Transformations are special cases of affine
                // transformations.
                FenleLio.Math.Matrix affineSub = new FenleLio.Math.Matrix(3, 3);

                for (int i = 0; i < 3; i++)
                {
                    for (int j = 0; j < 3; j++)
                    {
                        affineSub[i, j] = Matrix[i, j];
                    }
                }

                // Exact comparison: after Scale(1, 1, 0) column 2 of the 3×3 block is all zero,
                // the determinant is 0 and the result is false.
                if (affineSub.Determinant == 0.0)
                {
                    return false;
                }

                return true;
            }
        }

        public bool IsRigidBody
        {
            get
            {
                if (!IsAffine)
                {
                    return false;
                }

                // Determine rigid body transformation.
                Point3DVal p1 = TransformPosition(1.0, 0.0, 0.0);
                Point3DVal p2 = TransformPosition(0.0, 1.0, 0.0);
                Point3DVal p3 = TransformPosition(0.0, 0.0, 1.0);
                Point3DVal p4 = TransformPosition(0.0, 0.0, 0.0);

                // Edge vectors from the image of the origin to the images of the three unit
                // points; for the identity they are the unit axes themselves.
                Vector3DVal v12 = p1 - p4;
                Vector3DVal v13 = p2 - p4;
                Vector3DVal v14 = p3 - p4;

                // The operator * between two vectors is the cross product, as in Vector3d, so
                // these are normals of the three edge pairs.
                Vector3DVal vc1 = v12 * v13;
                Vector3DVal vc2 = v13 * v14;
                Vector3DVal vc3 = v14 * v12;

                // check distances for equivalence AND
                // check cross products to ensure cross product from desired bases
                // determine dot products to ensure cross products facing correct direction AND
                // check the triple product to ensure a valid rotation transformation
                if (MathUtil.IsZero((p2 - p1).LengthSquared - 2.0) &&
                    MathUtil.IsZero((p3 - p2).LengthSquared - 2.0) &&
                    MathUtil.IsZero((p1 - p3).LengthSquared - 2.0) &&
                    (Vector3DVal.DotProduct(vc2, v12) > 0) &&
                    (Vector3DVal.DotProduct(vc3, v13) > 0) &&
                    (Vector3DVal.DotProduct(vc1, v14) > 0))
                {
                    // For the identity, each pair of axis tips is √2 apart, so each squared
                    // distance is 2. Also, vc2 = (1,0,0) gives a dot of 1 with v12, and likewise
                    // for the other pairs. A mirror such as Scale(-1, 1, 1) keeps the distances
                    // but makes each dot −1, so it is not rigid body.
                    return true;
                }
                else
                {
                    return false;
                }
            }
        }

        public bool IsProjection
        {
            get
            {
                // Exact comparisons: any nonzero entry in rows 0–2 of column 3, or a [3,3] other
                // than 1, counts as a projection.
                return ((_matrix[0, 3] != 0.0) ||
                        (_matrix[1, 3] != 0.0) ||
                        (_matrix[2, 3] != 0.0) ||
                        (_matrix[3, 3] != 1.0));
            }
        }

        public void Identity()
        {
            for (int i = 0; i < 4; ++i)
            {
                // j starts at i, so each off-diagonal pair is visited once and both mirrored
                // entries are zeroed together.
                for (int j = i; j < 4; j++)
                {
                    if (i == j)
                    {
                        _matrix[i, i] = 1.0;
                    }
                    else
                    {
                        _matrix[i, j] = 0.0;
                        _matrix[j, i] = 0.0;
                    }
                }
            }
        }

        public Point3DVal TransformPoint(Point3DVal point)
        {
            return TransformPosition(point.X, point.Y, point.Z);
        }

        public IPoint3d TransformPoint (IPoint3d point)
        {
            if (point == null)
            {
                throw new ArgumentNullException("point");
            }

            return new Point3d(TransformPosition(point.X, point.Y, point.Z));
        }

        public IEnumerable<Point3DVal> TransformPoints(IEnumerable<Point3DVal> points)
        {
            // Because this is an iterator method, the null check runs at the first MoveNext, not
            // when the method is called; TransformVectors behaves the same.
            if (points == null)
            {
                throw new ArgumentNullException("points");
            }

            foreach (Point3DVal point in points)
            {
                yield return TransformPoint(point);
            }
        }

        public IEnumerable<Vector3DVal> TransformVectors(IEnumerable<Vector3DVal> vectors)
        {
            if (vectors == null)
            {
                throw new ArgumentNullException("vectors");
            }

            foreach (Vector3DVal vector in vectors)
            {
                yield return TransformVector(vector);
            }
        }

        private Point3DVal TransformPosition(double x, double y, double z)
        {
            double w = 1.0;
            // Row-vector product, for example x' = m00·x + m10·y + m20·z + m30. After Translate(1,
            // 2, 3) on the identity, the origin maps to (1, 2, 3).
            Point3DVal vOut = new Point3DVal(
                ((_matrix[0, 0] * x) + (_matrix[1, 0] * y) + (_matrix[2, 0] * z) + _matrix[3, 0]),
                ((_matrix[0, 1] * x) + (_matrix[1, 1] * y) + (_matrix[2, 1] * z) + _matrix[3, 1]),
                ((_matrix[0, 2] * x) + (_matrix[1, 2] * y) + (_matrix[2, 2] * z) + _matrix[3, 2]));

            if (IsProjection)
            {
                // With an otherwise identity matrix but [2,3] = 1 and [3,3] = 0, w = z and (x, y,
                // z) maps to (x/z, y/z, 1). A w of zero gives non-finite coordinates from floating
                // division rather than an exception.
                w = ((_matrix[0, 3] * x) + (_matrix[1, 3] * y) + (_matrix[2, 3] * z) + _matrix[3, 3]);
                return vOut.ScalarMultiply(1.0 / w);
            }

            return vOut;
        }

        public Vector3DVal TransformVector(Vector3DVal vIn)
        {
            double w = 1.0;
            // Row 3 is left out, so translation does not move vectors; after Translate(1, 2, 3),
            // the vector (1, 0, 0) stays (1, 0, 0).
            var vOut = new Vector3DVal(
                ((_matrix[0, 0] * vIn.X) + (_matrix[1, 0] * vIn.Y) + (_matrix[2, 0] * vIn.Z)),
                ((_matrix[0, 1] * vIn.X) + (_matrix[1, 1] * vIn.Y) + (_matrix[2, 1] * vIn.Z)),
                ((_matrix[0, 2] * vIn.X) + (_matrix[1, 2] * vIn.Y) + (_matrix[2, 2] * vIn.Z)));
            
            if (IsProjection)
            {
                // The projective divide still includes [3,3], as in TransformPosition.
                w = (_matrix[0, 3] * vIn.X) + (_matrix[1, 3] * vIn.Y) + (_matrix[2, 3] * vIn.Z) + _matrix[3, 3];
                vOut /= w;
            }

            return vOut;
        }

        public IVector3d TransformVector (IVector3d vIn)
        {
            if (vIn == null)
            {
                throw new ArgumentNullException("vIn");
            }

            return new Vector3d(TransformVector(vIn.Value));
        }

        public void Translate(double x, double y, double z)
        {
            // Adds to the existing translation row, so Translate(1, 0, 0) twice on the identity
            // leaves row 3 as (2, 0, 0, 1).
            _matrix[3, 0] += x;
            _matrix[3, 1] += y;
            _matrix[3, 2] += z;
        }

        public void Translate(Vector3DVal translation)
        {
            Translate(translation.X, translation.Y, translation.Z);
        }

        public void Scale(double sx, double sy, double sz)
        {
            // Scales columns 0–2 of every row, including the translation row, so a translation of
            // (1, 0, 0) followed by Scale(2, 1, 1) becomes (2, 0, 0). Column 3 is untouched.
            for(int i = 0; i < 4; ++i)
            {
                _matrix[i, 0] *= sx;
                _matrix[i, 1] *= sy;
                _matrix[i, 2] *= sz;
            }
        }

        public void RotateAboutAxis(double angle, Vector3DVal axis)
        {
            Axis2Placement axisAxis = new Axis2Placement();

            axisAxis.RotateAboutAxis(angle, axis);

            double[,] rotate = axisAxis.Matrix;
            // The result must start zero-filled because MatrixMultiply accumulates into it. It
            // also must be a separate array, because MatrixMultiply reads _matrix throughout the
            // product.
            double[,] result = new double[4, 4];

            // Computes current × rotation, so in row-vector form the rotation applies after every
            // step already in the matrix.
            MatrixMultiply(rotate, result);

            _matrix = result;
        }

        public void RotateAboutAxisAtPoint(double angle, Point3DVal point, Vector3DVal axis)
        {
            Axis2Placement axisAxis = new Axis2Placement();

            axisAxis.RotateAboutAxisAtPoint(angle, point, axis);

            double[,] rotate = axisAxis.Matrix;
            double[,] result = new double[4, 4];

            // Same order as RotateAboutAxis: the placement's rotation about the point applies
            // after the existing steps.
            MatrixMultiply(rotate, result);

            _matrix = result;
        }

        public void ConcatenateTransformation(ITransformation transform)
        {
            double[,] rotate = new double[4, 4];
            double[,] result = new double[4, 4];

            rotate = transform.Matrix;

            // Computes this × argument, so a point passes through this transformation first and
            // then through the argument's.
            MatrixMultiply(rotate, result);

            _matrix = result;
        }

        public Transformation Inverse
        {
            get
            {
                // Inverts a copy of the matrix. The new identity Transformation then has every one
                // of its sixteen entries overwritten with the inverse.
                IMatrix tempMatrix = new FenleLio.Math.Matrix(Matrix).Inverse;
                var retTransform = new Transformation();

                for (int i = 0; i < 4; ++i)
                {
                    for (int j = 0; j < 4; j++)
                    {
                        retTransform._matrix[i,j] = tempMatrix[i, j];
                    }
                }

                return retTransform;
            }
        }

        private void MatrixMultiply(double[,] rotate, double[,] result)
        {
            for (int row = 0; row < 4; ++row)
            {
                for (int col = 0; col < 4; ++col)
                {
                    for (int n = 0; n < 4; ++n)
                    {
                        // Accumulates with +=, so every caller must pass a zero-filled result
                        // array.
                        result[row, col] += _matrix[row, n] * rotate[n, col];
                    }
                }
            }
        }
    }
}
