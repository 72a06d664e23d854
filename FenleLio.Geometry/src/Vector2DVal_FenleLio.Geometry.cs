using System;
using System.Collections.Generic;
using FenleLio.Framework;
using FenleLio.Math;

namespace FenleLio.Geometry
{
    public struct Vector2DVal : IComparable<Vector2DVal>, System.IComparable, System.IEquatable<Vector2DVal>, IControlPoint<Vector2DVal>, IImmutableRoundTrip, IEnumerable<double>, System.Collections.IEnumerable
    {
        /// <summary>
        /// Fields are readonly; a default instance is the zero vector.
        /// </summary>
        private readonly double _x;
        private readonly double _y;

        public Vector2DVal(double x, double y)
        {
            _x = x;
            _y = y;
        }

        public Vector2DVal(Point2DVal point)
            : this(point.X, point.Y)
        {
        }

        public Vector2DVal(Vector3DVal vector3D)
            : this(vector3D.X, vector3D.Y)
        {
        }

        public Vector2DVal(ICartesianPoint point)
        {
            if (point == null)
            {
                throw new ArgumentNullException("point");
            }

            _x = point.X;
            _y = point.Y;
        }

        /// <summary>
        /// Expects exactly two '|'-separated fields, as written by ToSimpleRoundTripString. A field
        /// that fails to parse leaves that component at 0.
        /// </summary>
        public Vector2DVal(string vectorInfo)
        {
            var parts = vectorInfo.Split('|');

            if (parts.Length != 2)
            {
                throw new System.ArgumentException("String could not be interpretted as Vector2DVal.");
            }

            RoundTrip.TryParseRoundTrip(parts[0], ref _x);
            RoundTrip.TryParseRoundTrip(parts[1], ref _y);
        }

        #region Fields, Properties Go Here

        public double X => _x;

        public double Y => _y;

        /// <summary>
        /// Avoids a square root; tolerance checks compare against the squared tolerance.
        /// </summary>
        public double LengthSquared => (_x * _x) + (_y * _y);

        public double Length => System.Math.Sqrt(LengthSquared);
        #endregion

        #region Static Methods

        /// <summary>
        /// Rotates the vector 90 degrees counter-clockwise. For example, (1,0) becomes (0,1). The
        /// length is preserved.
        /// </summary>
        public static Vector2DVal CreatePerpendicular(Vector2DVal vector)
        {
            return new Vector2DVal(-vector.Y, vector.X);
        }

        public static Vector2DVal UnitX => new Vector2DVal(1, 0);

        public static Vector2DVal UnitY => new Vector2DVal(0, 1);

        /// <summary>
        /// Determine whether or not the two vectors are parallel. Each vector's length must be 1 or
        /// they will not be compared correctly using this function. Whether or not each vectors
        /// is 1 in length can be determined by the FenleLio.MathUtil.IsNearlyEqual(vectorLeft.Length, 1)
        /// function.
        /// </summary>
        public static bool AreParallel(Vector2DVal vector1, Vector2DVal vector2)
        {
            // Dividing by the product of lengths makes the test hold for vectors that are not unit
            // length. For example, (2,0) and (-3,0) give |dot| = 6 and a product of 6, so they
            // count as parallel.
            var thisProduct = vector1.Length * vector2.Length;

            // if there's not enough precision to get a good result, punt.
            if (thisProduct.IsZero())
            {
                throw new ArithmeticException("One or both vectors have zero length");
            }

            // need to take the absolute value since the vectors could be anti-parallel, which means
            // that they would have a dot product of -1.
            var dp = System.Math.Abs(DotProduct(vector1, vector2));
            // The ratio is |cos| of the angle between the vectors. It is parallel when this is 1
            // within IsZero tolerance, which includes anti-parallel vectors.
            return (1 - (dp / thisProduct)).IsZero();
        }

        /// <summary>
        /// If the line segment in the vector1 is perpendicular to the line segment in
        /// vector2, then this method returns true. Zero length vectors throw an ArithmeticException.
        /// </summary>
        public static bool ArePerpendicular(Vector2DVal vector1, Vector2DVal vector2)
        {
            var thisProduct = vector1.Length * vector2.Length;

            // if there's not enough precision to get a good result, punt.
            if (thisProduct.IsZero())
            {
                throw new ArithmeticException("One or both vectors have zero length");
            }

            // Perpendicular when |cos| of the angle is zero within IsZero tolerance. For example,
            // (1,1) and (2,-2) give a dot product of 0.
            return (System.Math.Abs(DotProduct(vector1, vector2)) / thisProduct).IsZero();
        }

        #endregion

        #region Operators

        public static Vector2DVal operator -(Vector2DVal vector)
        {
            return new Vector2DVal(-vector.X, -vector.Y);
        }

        public static Vector2DVal Negate(Vector2DVal vector)
        {
            return -vector;
        }

        public static Vector2DVal operator -(Vector2DVal left, Vector2DVal right)
        {
            return new Vector2DVal(left.X - right.X, left.Y - right.Y);
        }

        public static Vector2DVal Subtract(Vector2DVal left, Vector2DVal right)
        {
            return left - right;
        }

        public static Vector2DVal operator +(Vector2DVal left, Vector2DVal right)
        {
            return new Vector2DVal(left.X + right.X, left.Y + right.Y);
        }

        public static Vector2DVal Add(Vector2DVal left, Vector2DVal right)
        {
            return left + right;
        }

        /// <summary>
        /// Default multiplication; postmultiply.
        /// </summary>
        public static Vector2DVal operator *(Vector2DVal vector, double scalar)
        {
            return new Vector2DVal(vector.X * scalar, vector.Y * scalar);
        }

        /// <summary>
        /// Premultiply by scalar.
        /// </summary>
        public static Vector2DVal operator *(double scalar, Vector2DVal vector)
        {
            // Gives the same result as postmultiplication; both orders are supported so scalar *
            // vector compiles.
            return new Vector2DVal(vector.X * scalar, vector.Y * scalar);
        }

        /// <summary>
        /// Multplies scalar times vector.
        /// </summary>
        public static Vector2DVal Multiply(Vector2DVal vector, double scalar)
        {
            return vector * scalar;
        }

        /// <summary>
        /// Scales the vector by dividing the x and y values by scale
        /// </summary>
        public static Vector2DVal operator /(Vector2DVal vector, double scale)
        {
            // A near-zero scale, not just an exact 0, throws rather than producing huge or
            // infinite components.
            if (scale.IsZero())
            {
                throw new System.ArgumentException("scale cannot be zero");
            }
            return new Vector2DVal(vector.X / scale, vector.Y / scale);
        }

        static public bool operator ==(Vector2DVal left, Vector2DVal right)
        {
            return left.Equals(right);
        }

        static public bool operator !=(Vector2DVal left, Vector2DVal right)
        {
            return !left.Equals(right);
        }

        /// <summary>
        /// Lexicographically compares the points.
        /// </summary>
        public static bool operator <(Vector2DVal left, Vector2DVal right)
        {
            return left.CompareTo(right) < 0;
        }

        /// <summary>
        /// Lexicographically compares the points.  See <see cref="CompareTo(Vector2DVal)"/>.
        /// </summary>
        public static bool operator <=(Vector2DVal left, Vector2DVal right)
        {
            return left.CompareTo(right) <= 0;
        }

        /// <summary>
        /// Lexicographically compares the points.  See <see cref="CompareTo(Vector2DVal)"/>.
        /// </summary>
        public static bool operator >=(Vector2DVal left, Vector2DVal right)
        {
            return left.CompareTo(right) >= 0;
        }

        /// <summary>
        /// Lexicographically compares the points.  See <see cref="CompareTo(Vector2DVal)"/>.
        /// </summary>
        public static bool operator >(Vector2DVal left, Vector2DVal right)
        {
            return left.CompareTo(right) > 0;
        }
        #endregion

        #region Static Utility Functions

        /// <summary>
        /// Squared-length comparison: the tolerance is the Euclidean distance between the vectors,
        /// and a null tolerance uses the shared geometry tolerance.
        /// </summary>
        public static bool AreEqual(Vector2DVal left, Vector2DVal right, double? tolerance = null)
        {
            double d = (tolerance ?? GeometryTolerances.AbsoluteDistanceTolerance);
            double dsqr = d * d;
            return (left - right).LengthSquared <= dsqr;
        }

        public static double DotProduct(Vector2DVal left, Vector2DVal right)
        {
            return left.X * right.X + left.Y * right.Y;
        }

        /// <summary>
        /// A near-zero vector returns the zero vector instead of throwing, so callers must not
        /// assume that the result has unit length.
        /// </summary>
        public static Vector2DVal Normalize(Vector2DVal vector)
        {
            double len = vector.Length;
            if (len.IsZero())
            {
                return new Vector2DVal();
            }
            return new Vector2DVal(vector.X / len, vector.Y / len);
        }

        public static Vector2DVal Normalize(double x, double y)
        {
            // For example, (3,4) gives a length of 5 and normalizes to (0.6,0.8).
            double len = System.Math.Sqrt(x * x + y * y);
            if (len.IsZero())
            {
                return new Vector2DVal();
            }
            return new Vector2DVal(x / len, y / len);
        }

        #endregion

        #region instance methods

        /// <summary>
        /// This lexicographically compares the Vectors.  First, the two vectors' X values
        /// are compared.  If those are equal, then the two points' Y values are 
        /// compared.
        /// </summary>
        public int CompareTo(Vector2DVal other)
        {
            // This is lexicographic on X then Y. A NaN component gives +1 in both directions.
            if (this._x != other.X)
            {
                if (this._x < other.X)
                    return -1;
                else
                    return +1;
            }
            else
            {
                if (this._y != other.Y)
                {
                    if (this._y < other.Y)
                        return -1;
                    else
                        return +1;
                }
                else
                {
                    return 0;
                }
            }
        }

        int IComparable.CompareTo(object obj)
        {
            if (obj is Vector2DVal)
            {
                return CompareTo((Vector2DVal)obj);
            }
            throw new ArgumentException("Argument must be of type Vector2DVal", nameof(obj));
        }

        public override int GetHashCode()
        {
            // XOR hashing: (a,b) and (b,a) collide. This is consistent with exact Equals.
            return _x.GetHashCode() ^ _y.GetHashCode();
        }

        public override bool Equals(object obj)
        {
            if (obj is Vector2DVal)
            {
                Vector2DVal vector2D = (Vector2DVal)obj;
                // Delegates through operator == to the exact Equals(Vector2DVal), so boxed and
                // typed equality agree.
                return this == vector2D;
            }
            return false;
        }

        public bool Equals(Vector2DVal other)
        {
            return (this._x == other._x) && (this._y == other._y);
        }
        #endregion

        #region IControlPoint implementation

        /// <summary>
        /// Multiplies each value in the point by the specified scale factor
        /// </summary>
        /// <returns>The resulting points.</returns>
        public Vector2DVal ScalarMultiply(double scale)
        {
            return new Vector2DVal(_x * scale, _y * scale);
        }

        /// <summary>
        /// Add two points по компоненте.
        /// </summary>
        public Vector2DVal Add(Vector2DVal other)
        {
            return new Vector2DVal(_x + other.X, _y + other.Y);
        }

        /// <summary>
        /// Returns a list containing the x and y values.
        /// </summary>
        public IList<double> GetRangeValues()
        {
            return new double[] { _x, _y };
        }

        /// <summary>
        /// Given the x and y values in the list returns a copy of this object
        /// with those as the new values.
        /// </summary>
        public Vector2DVal SetRangeValues(IList<double> range)
        {
            if (range == null)
            {
                throw new System.ArgumentNullException(nameof(range));
            }

            // The list must have exactly two items, so lists from GetRangeValues round-trip.
            if (range.Count != 2)
            {
                throw new System.ArgumentException("range must have exactly to values.");
            }
            return new Vector2DVal(range[0], range[1]);
        }
        #endregion

        #region object overrides
        public override string ToString()
        {
            // Culture-dependent display text; use ToSimpleRoundTripString for lossless text.
            return "{" + _x.ToString() + ", " + _y.ToString() + "}";
        }


        public string ToString(IFormatProvider provider)
        {
            return "{" + _x.ToString(provider) + ", " + _y.ToString(provider) + "}";
        }
        public string ToString(string format)
        {
            return "{" + _x.ToString(format) + ", " + _y.ToString(format) + "}";
        }

        public string ToString(string format, IFormatProvider provider)
        {
            return "{" + _x.ToString(format, provider) + ", " + _y.ToString(format, provider) + "}";
        }

        #endregion

        #region IImmutableRoundTrip implementation
        /// <summary>
        /// SYmmetric to Vector2DVal(string vectorInfo)
        /// </summary>
        public string ToSimpleRoundTripString()
        {
            // Uses the same '|'-separated, two-field layout that the string constructor parses.
            return $"{X.ToRoundTripString()}|{Y.ToRoundTripString()}";
        }

        #endregion IImmutableRoundTrip implementation

        #region IEnumerable implementation

        public IEnumerator<double> GetEnumerator()
        {
            yield return _x;
            yield return _y;
        }

        System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator()
        {
            return this.GetEnumerator();
        }
        #endregion IEnumerable implementation
    }
}
