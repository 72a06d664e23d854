using System;
using System.Collections.Generic;
using System.ComponentModel;
using FenleLio.Framework;
using FenleLio.Geometry;
using FenleLio.Math;

namespace FenleLio.Geometry
{
    /// <summary>
    ///   Represents a three-dimensional vector using doubles for coordinates.
    /// </summary>
    [TypeConverter(typeof(Vector3dConverter))]
    public struct Vector3DVal
    :
        IComparable<Vector3DVal>,
        IComparable,
        IEquatable<Vector3DVal>,
        IControlPoint<Vector3DVal>,
        IImmutableRoundTrip,
        IFormattable,
        ICloneable,
        IEnumerable<double>
    {
        /// <summary>
        /// The three components are readonly and set only by constructors, so every operation
        /// returns a new vector and no instance ever changes after construction.
        /// </summary>
        private readonly double _x;
        private readonly double _y;
        private readonly double _z;

        //
        // C O N S T R U C T O R S
        //

        /// <summary>
        ///   Sets the value of the vector using the supplied coordinates.
        /// </summary>
        public Vector3DVal(double x, double y, double z)
        {
            // Components are stored as given. NaN and infinity are accepted here and can be
            // detected later through AnyNaN and AnyInf.
            _x = x;
            _y = y;
            _z = z;
        }

        /// <summary>
        ///   Constructs a vector from a point. The vector will have the same numerical value as
        ///   the supplied point. It will merely be interpreted differently.
        /// </summary>
        public Vector3DVal(Point3DVal point)
            : this(point.X, point.Y, point.Z)
        {
        }

        /// <summary>
        ///   Constructs a vector from a IVector3d.
        /// </summary>
        public Vector3DVal(IVector3d vector)
        {
            // Null is rejected up front so the failure names the argument, instead of surfacing as
            // a null dereference when X is read.
            if (vector == null)
                throw new ArgumentNullException("vector");
            _x = vector.X;
            _y = vector.Y;
            _z = vector.Z;
        }

        /// <summary>
        ///   Constructs a vector from a IPoint3d.
        /// </summary>
        public Vector3DVal(IPoint3d point)
        {
            // Null is rejected up front so the failure names the argument.
            if (point == null)
                throw new ArgumentNullException("point");
            _x = point.X;
            _y = point.Y;
            _z = point.Z;
        }

        /// <summary>
        ///   Constructs a vector from a ICartesianPoint.
        /// </summary>
        public Vector3DVal(ICartesianPoint point)
        {
            // Null is rejected up front so the failure names the argument.
            if (point == null)
                throw new ArgumentNullException("point");
            _x = point.X;
            _y = point.Y;
            _z = point.Z;
        }

        /// <summary>
        /// Parses the '|'-separated form written by ToSimpleRoundTripString, for example "a|b|c".
        /// Exactly three parts are required, so a string with a trailing separator or only two
        /// values throws.
        /// </summary>
        private Vector3DVal(string vectorInfo)
        {
            var values = vectorInfo.Split('|');
            if (values.Length != 3)
                throw new ArgumentException("String could not be interpretted as Vector3DVal.");
            // Each component goes through RoundTrip so it reads back the exact text form that
            // ToRoundTripString produced for the same double.
            RoundTrip.TryParseRoundTrip(values[0], ref _x);
            RoundTrip.TryParseRoundTrip(values[1], ref _y);
            RoundTrip.TryParseRoundTrip(values[2], ref _z);
        }

        /// <summary>
        ///   Returns the x-component of the vector.
        /// </summary>
        public double X
        {
            get { return _x; }
        }

        /// <summary>
        ///   Returns the y-component of the vector.
        /// </summary>
        public double Y
        {
            get { return _y; }
        }

        /// <summary>
        ///   Returns the z-component of the vector.
        /// </summary>
        public double Z
        {
            get { return _z; }
        }

        #region Equals and GetHashCode implementation

        /// <summary>
        ///   Returns a value indicating whether the specified vector is equal
        ///   to the current vector.
        /// </summary>
        /// <remarks>
        ///   Two vectors are equal is all their respective components are equal.
        /// </remarks>
        public override bool Equals(object obj)
        {
            // Comparison is exact with no tolerance; use AreEqual for closeness within a distance.
            // A component holding NaN never compares equal, not even to the same vector.
            return obj is Vector3DVal && ((Vector3DVal) obj)._x == _x
                                      && ((Vector3DVal) obj)._y == _y
                                      && ((Vector3DVal) obj)._z == _z;
        }

        /// <summary>
        ///   Returns a value indicating whether the two specified vectors are
        ///   equal.
        /// </summary>
        /// <remarks>
        ///   Two vectors are equal is all their respective components are equal.
        /// </remarks>
        public static bool Equals(Vector3DVal vector1, Vector3DVal vector2)
        {
            // Exact component equality, the same rule as the instance Equals. A NaN component
            // makes the result false.
            return vector1._x == vector2._x && vector1._y == vector2._y
                                            && vector1._z == vector2._z;
        }

        #region Perpendicular, Parallel, and Angle

        /// <summary>
        ///   Returns true if two vectors are ARE_PERPENDICULAR within LinearPrecision
        /// </summary>
        /// <param name = "left">One of the vectors tested.</param>
        /// <param name = "right">The other vector tested.</param>
        /// <returns>True if the two vectors are ARE_PERPENDICULAR, false otherwise.</returns>
        public static bool ArePerpendicular(Vector3DVal left, Vector3DVal right)
        {
            // Both lengths enter the denominator, so a zero-length vector on either side throws
            // rather than yielding a meaningless ratio.
            double denominator = left.Length *right.Length;
            if (MathUtil.IsZero(denominator))
                throw new ArithmeticException("One or both vectors have zero length");

            double cosTheta = CrossProduct(left, right).Length/denominator;
            return MathUtil.IsZero(1.0 - cosTheta);
        }

        /// <summary>
        ///   Returns true if two vectors are PARALLEL within LinearPrecision
        /// </summary>
        /// <param name = "left">One of the vectors tested.</param>
        /// <param name = "right">The other vector tested.</param>
        /// <returns>True if the two vectors are PARALLEL, false otherwise.</returns>
        public static bool AreParallel(Vector3DVal left, Vector3DVal right)
        {
            // A zero-length vector has no direction, so parallelism is undefined and the method
            // throws.
            double denominator = left.Length*right.Length;
            if (MathUtil.IsZero(denominator))
                throw new ArithmeticException("One or both vectors have zero length");

            // [DP].[DP] = ||D||*||P||*Cos(theta)
            // acos[ (DP).(DP) / ||D||^2 ||P||^2 ]  = theta

            double cosTheta = System.Math.Abs(DotProduct(left, right)/denominator);
            // Taking the absolute cosine first means antiparallel vectors also count as parallel.
            // For example, (1,0,0) and (-2,0,0) give |cos| = 1.
            return MathUtil.IsZero(1.0 - cosTheta);
        }

        /// <summary>
        ///   Returns the angle between two vectors.
        /// </summary>
        public static double AngleBetween(Vector3DVal left, Vector3DVal right)
        {
            // A zero product of lengths means the angle is undefined, so this throws instead of
            // dividing by zero.
            double denominator = left.Length*right.Length;

            // The same zero test as the parallel check, so both methods reject the same inputs.
            if (MathUtil.IsZero(denominator))
                throw new ArithmeticException("One or both vectors have zero length");

            // [DP].[DP] = ||D||*||P||*Cos(theta)
            // acos[ (DP).(DP) / ||D||^2 ||P||^2 ]  = theta

            return System.Math.Acos(System.Math.Max(System.Math.Min((DotProduct(left, right)/denominator), 1.0), -1.0));
        }

        #endregion

        #endregion

        #region Math Methods

        //
        // M A T H   M E T H O D S
        //

        /// <summary>
        ///   Negates the value of the vector's coordinates.
        /// </summary>
        public static Vector3DVal operator -(Vector3DVal left)
        {
            // Unary minus flips the direction and keeps the length.
            return new Vector3DVal(-left._x,
                                   -left._y,
                                   -left._z);
        }

        /// <summary>
        ///   Returns a vector whose coordinates represent the sum of two specified vectors.
        /// </summary>
        /// <param name = "left">The first vector, represent by the left side of the addition operator.</param>
        /// <param name = "right">The second vector, represented by the right side of the addition operator.</param>
        /// <returns>A vector representing the sum of vector left to vector right.</returns>
        public static Vector3DVal operator +(Vector3DVal left, Vector3DVal right)
        {
            return new Vector3DVal(left._x + right._x,
                                   left._y + right._y,
                                   left._z + right._z);
        }

        /// <summary>
        ///   Returns a vector whose coordinates represent the sum of two specified vectors.
        /// </summary>
        /// <param name = "left">The first vector, represent by the left side of the addition operator.</param>
        /// <param name = "right">The second vector, represented by the right side of the addition operator.</param>
        /// <returns>A vector representing the sum of vector left to vector right.</returns>
        public static Vector3DVal Add(Vector3DVal left, Vector3DVal right)
        {
            return left + right;
        }

        /// <summary>
        ///   Returns a vector whose coordinates represent the difference between two specified vectors.
        /// </summary>
        /// <param name = "left">The first vector, represent by the left side of the subtraction operator.</param>
        /// <param name = "right">The second vector, represented by the right side of the subtraction operator.</param>
        /// <returns>A vector representing the differenct between vector left and vector right.</returns>
        public static Vector3DVal operator -(Vector3DVal left, Vector3DVal right)
        {
            return new Vector3DVal(left._x - right._x,
                                   left._y - right._y,
                                   left._z - right._z);
        }

        /// <summary>
        ///   Returns a vector whose coordinates represent the difference between two specified vectors.
        /// </summary>
        /// <param name = "left">The first vector, represent by the left side of the subtraction operator.</param>
        /// <param name = "right">The second vector, represented by the right side of the subtraction operator.</param>
        /// <returns>A vector representing the differenct between vector left and vector right.</returns>
        public static Vector3DVal Subtract(Vector3DVal left, Vector3DVal right)
        {
            return left - right;
        }

        /// <summary>
        ///   Returns a vector value whose coordinates represent the product the value
        ///   obtained when multiplying vector right by a value scale.
        /// </summary>
        /// <param name = "scale">A value representing the scaling factor applied to the vector right.</param>
        /// <param name = "right">The vector being scaled by value scale.</param>
        /// <returns>A vector value representing the scaled vector.</returns>
        public static Vector3DVal operator *(double scale, Vector3DVal right)
        {
            // Scaling by zero gives the zero vector. Scaling by a negative value reverses
            // direction.
            return new Vector3DVal(right._x*scale,
                                   right._y*scale,
                                   right._z*scale);
        }

        /// <summary>
        ///   Returns a vector value whose coordinates represent the product the value
        ///   obtained when multiplying vector right by a value scale.
        /// </summary>
        /// <param name = "scale">A value representing the scaling factor applied to the vector right.</param>
        /// <param name = "right">The vector being scaled by value scale.</param>
        /// <returns>A vector value representing the scaled vector.</returns>
        public static Vector3DVal Scale(double scale, Vector3DVal right)
        {
            return scale*right;
        }

        /// <summary>
        ///   Returns a vector value whose coordinates represent the product the value
        ///   obtained when multiplying vector left by a value scale.
        /// </summary>
        /// <param name = "left">The vector being scaled by value scale.</param>
        /// <param name = "scale">A value representing the scaling factor applied to the vector left.</param>
        /// <returns>A vector value representing the scaled vector.</returns>
        public static Vector3DVal operator *(Vector3DVal left, double scale)
        {
            return new Vector3DVal(left._x*scale,
                                   left._y*scale,
                                   left._z*scale);
        }

        /// <summary>
        ///   Returns a vector value whose coordinates represent the quotient obtained
        ///   when dividing vector left by a value scale.
        /// </summary>
        /// <param name = "left">The vector being divided by value scale.</param>
        /// <param name = "scale">A value representing the divisor applied to the vector left.</param>
        /// <returns>A vector value representing the scaled vector.</returns>
        public static Vector3DVal operator /(Vector3DVal left, double scale)
        {
            // Division by a value that MathUtil treats as zero is rejected, not just exact 0.0.
            // This prevents components from becoming infinite or NaN.
            if (MathUtil.IsZero(scale))
                throw new ArgumentException("scale cannot be zero");
            return new Vector3DVal(left._x/scale,
                                   left._y/scale,
                                   left._z/scale);
        }

        /// <summary>
        ///   Calculates the vector represents the cross product of two supplied vectors a and b;
        /// </summary>
        /// <param name = "left">The left operand.</param>
        /// <param name = "right">The right operand.</param>
        /// <returns>The cross product between two vectors, a x b.</returns>
        public static Vector3DVal operator *(Vector3DVal left, Vector3DVal right)
        {
            // The operator * between two vectors is the cross product, not a component-wise
            // product. It follows the right-hand rule: UnitX * UnitY = UnitZ, and swapping the
            // operands negates the result.
            return new Vector3DVal(left._y*right._z - left._z*right._y,
                                   left._z*right._x - left._x*right._z,
                                   left._x*right._y - left._y*right._x);
        }

        /// <summary>
        ///   Calculates the vector represents the cross product of two supplied vectors a and b;
        /// </summary>
        /// <param name = "left">The left operand.</param>
        /// <param name = "right">The right operand.</param>
        /// <returns>The cross product between two vectors, a x b.</returns>
        public static Vector3DVal CrossProduct(Vector3DVal left, Vector3DVal right)
        {
            return left*right;
        }

        /// <summary>
        ///   Sums the multiple of the components of two vectors into a single value.
        /// </summary>
        /// <param name = "left">The left operand.</param>
        /// <param name = "right">The right operand.</param>
        /// <returns>The double precision multiples of the constituents of two vectors (a.x * b.x + a.y * b.y + a.z * b.z).</returns>
        public static double DotProduct(Vector3DVal left, Vector3DVal right)
        {
            // Example: (1,2,3)·(4,5,6) = 4 + 10 + 18 = 32.
            return left._x*right._x + left._y*right._y + left._z*right._z;
        }

        /// <summary>
        ///   Returns the length of the current vector.
        /// </summary>
        [Browsable(false)]
        public double Length
        {
            // Example: (3,4,0) has length 5.
            get { return System.Math.Sqrt(_x*_x + _y*_y + _z*_z); }
        }

        /// <summary>
        ///   Returns the dot product of a vector on itself and by extension the
        ///   square of the length of a vector.
        /// </summary>
        [Browsable(false)]
        public double LengthSquared
        {
            // Avoids the square root. Prefer it when only comparing lengths.
            get { return _x*_x + _y*_y + _z*_z; }
        }

        /// <summary>
        ///   Returns a value that represents the normalized version of a vector.
        /// </summary>
        /// <param name = "vector">The vector being normalized.</param>
        /// <returns>A vector value representing the normalized version of the supplied vector.</returns>
        public static Vector3DVal Normalize(Vector3DVal vector)
        {
            // Near-zero vectors yield the zero vector rather than throwing. Callers must therefore
            // check for a zero result when they need a unit vector.
            double length = vector.Length;

            // If the vector is zero then return a 'NullVector'
            if (MathUtil.IsZero(length))
                return new Vector3DVal();

            return new Vector3DVal(vector.X/length, vector.Y/length, vector.Z/length);
        }

        /// <summary>
        ///   Returns a value that represents the normalized version of a vector.
        /// </summary>
        /// <param name = "x">The x-component of the vector being normalized.</param>
        /// <param name = "y">The y-component of the vector being normalized.</param>
        /// <param name = "z">The z-component of the vector being normalized.</param>
        /// <returns>A vector value representing the normalized version of the supplied vector.</returns>
        public static Vector3DVal Normalize(double x, double y, double z)
        {
            // Same rule as the vector overload. Example: (0,3,4) normalizes to (0,0.6,0.8).
            double length = System.Math.Sqrt(x*x + y*y + z*z);

            // If the vector is zero then return a 'NullVector'
            if (MathUtil.IsZero(length))
                return new Vector3DVal();

            return new Vector3DVal(x/length, y/length, z/length);
        }

        /// <summary>
        ///   Returns a value indicating if any of the vector components have
        ///   values that can be interpreted as not a number.
        /// </summary>
        [Browsable(false)]
        public bool AnyNaN
        {
            get { return Double.IsNaN(_x) || Double.IsNaN(_y) || Double.IsNaN(_z); }
        }

        /// <summary>
        ///   Returns a value indicating if any of the vector components have
        ///   values that can be interpreted as infinity.
        /// </summary>
        [Browsable(false)]
        public bool AnyInf
        {
            get { return Double.IsInfinity(_x) || Double.IsInfinity(_y) || Double.IsInfinity(_z); }
        }

        /// <summary>
        ///   Returns a value that represents this vector multiplied by a scalar.
        /// </summary>
        /// <param name = "scale">The scale.</param>
        /// <returns>A vector value representing this vector multiplied by a scalar.</returns>
        public Vector3DVal ScalarMultiply(double scale)
        {
            return new Vector3DVal(_x*scale, _y*scale, _z*scale);
        }

        /// <summary>
        ///   Returns a value that represents the sum of this vector and another.
        /// </summary>
        /// <param name = "other">The other vector.</param>
        /// <returns>A vector value representing the sum of this vector and another.</returns>
        public Vector3DVal Add(Vector3DVal other)
        {
            return new Vector3DVal(_x + other._x, _y + other._y, _z + other._z);
        }

        #endregion

        #region IRangeValues<double> Members

        /// <summary>
        /// Components come back in x, y, z order, which SetRangeValues expects.
        /// </summary>
        public IList<double> GetRangeValues()
        {
            return new[] {_x, _y, _z};
        }

        /// <summary>
        /// Builds a new vector and leaves this one unchanged. The list must hold exactly three
        /// values in x, y, z order.
        /// </summary>
        public Vector3DVal SetRangeValues(IList<double> range)
        {
            if (range == null)
                throw new ArgumentNullException("range");
            if (range.Count != 3)
                throw new ArgumentException("range contain 3 doubles.");
            return new Vector3DVal(range[0], range[1], range[2]);
        }

        #endregion

        #region IComparable<Vector3DVal> Members

        /// <summary>
        ///   Compares two vectors and determines if one is equal to, greater than, or less
        ///   than one another.
        /// </summary>
        /// <param name = "other">The vector being compared.</param>
        /// <returns>
        ///   Less than zero if the current vector is less than the vector other.  Zero if the two
        ///   vectors are equal and greater than zero if the current vector is greater than vector other.
        /// </returns>
        /// <remarks>
        ///   Less than and greater than are determined by comparing the x, y and z components
        ///   in that order; the first component that differs decides.
        /// </remarks>
        public int CompareTo(Vector3DVal other)
        {
            // Ordering is lexicographic: x decides first, then y, then z. For example, (1,9,9) <
            // (2,0,0). A NaN component is never less than anything, so it always yields 1.
            if (_x != other.X)
                return (_x < other.X) ? -1 : 1;
            if (_y != other.Y)
                return (_y < other.Y) ? -1 : 1;
            if (_z != other.Z)
                return (_z < other.Z) ? -1 : 1;
            return 0;
        }

        #endregion

        #region IComparable Members

        /// <summary>
        /// Boxed comparison accepts only Vector3DVal. Any other type, including null, throws
        /// ArgumentException.
        /// </summary>
        int IComparable.CompareTo(object obj)
        {
            if (obj is Vector3DVal)
                return CompareTo((Vector3DVal) obj);
            else
                throw new ArgumentException("Argument must be of type Vector3DVal.", "obj");
        }

        #endregion

        #region IEquatable<Vector3DVal> Members

        /// <summary>
        /// Defined through CompareTo, so it agrees with ==, !=, and the ordering operators.
        /// </summary>
        public bool Equals(Vector3DVal other)
        {
            return (CompareTo(other) == 0);
        }

        #endregion

        #region Comparison operators

        /// <summary>
        ///   Determines if left vector is less than right vector.
        /// </summary>
        /// <param name = "left">The left vector.</param>
        /// <param name = "right">The right vector.</param>
        /// <returns>Returns true if the left is less than the right vector.</returns>
        public static bool operator <(Vector3DVal left, Vector3DVal right)
        {
            return (left.CompareTo(right) < 0);
        }

        /// <summary>
        ///   Determines if left vector is less than or equal to the right vector.
        /// </summary>
        /// <param name = "left">The left vector.</param>
        /// <param name = "right">The right vector.</param>
        /// <returns>Returns true if the left is less than or equal to the right vector.</returns>
        public static bool operator <=(Vector3DVal left, Vector3DVal right)
        {
            return (left.CompareTo(right) <= 0);
        }

        /// <summary>
        ///   Determines if left vector is greater than or equal to the right vector.
        /// </summary>
        /// <param name = "left">The left vector.</param>
        /// <param name = "right">The right vector.</param>
        /// <returns>Returns true if the left is greater than or equal to the right vector.</returns>
        public static bool operator >=(Vector3DVal left, Vector3DVal right)
        {
            return (left.CompareTo(right) >= 0);
        }

        /// <summary>
        ///   Determines if left vector is greater than the right vector.
        /// </summary>
        /// <param name = "left">The left vector.</param>
        /// <param name = "right">The right vector.</param>
        /// <returns>Returns true if the left is greater than the right vector.</returns>
        public static bool operator >(Vector3DVal left, Vector3DVal right)
        {
            return (left.CompareTo(right) > 0);
        }

        /// <summary>
        ///   Determines if left vector is equal to right vector.
        /// </summary>
        /// <param name = "left">The left vector.</param>
        /// <param name = "right">The right vector.</param>
        /// <returns>Returns true if the left vector is equal to the right vector.</returns>
        public static bool operator ==(Vector3DVal left, Vector3DVal right)
        {
            // Exact equality through CompareTo. Two vectors that differ only by rounding are
            // unequal here.
            return (left.CompareTo(right) == 0);
        }

        /// <summary>
        ///   Determines if left vector is not equal to right vector.
        /// </summary>
        /// <param name = "left">The left vector.</param>
        /// <param name = "right">The right vector.</param>
        /// <returns>Returns true if the left vector is not equal to the right vector.</returns>
        public static bool operator !=(Vector3DVal left, Vector3DVal right)
        {
            return (left.CompareTo(right) != 0);
        }

        #endregion

        /// <summary>
        ///   Returns an integer hash code for the current vector based on
        ///   the current vector's component values.
        /// </summary>
        public override int GetHashCode()
        {
            // Equal vectors always hash equal. Because XOR is symmetric, permuted components such
            // as (1,2,3) and (3,2,1) collide.
            return _x.GetHashCode() ^ _y.GetHashCode() ^ _z.GetHashCode();
        }

        /// <summary>
        /// Tolerance-based equality: true when the distance between the vectors is at most the
        /// tolerance. When no tolerance is passed, GeometryTolerances.AbsoluteDistanceTolerance is
        /// used.
        /// </summary>
        public static bool AreEqual(Vector3DVal vector1, Vector3DVal vector2, double? tolerance = null)
        {
            // The subtraction order does not matter, since only the length of the difference is
            // used.
            var delta = vector2 - vector1;
            double identityTolerance = tolerance ?? GeometryTolerances.AbsoluteDistanceTolerance;
            return (delta.Length <= identityTolerance);
        }


        /// <summary>
        ///   Calculates the distance between two points. Note that this operation measures distance
        ///   between and euclidean space or vector field (in the case of vectors).
        /// </summary>
        public static double Distance(Vector3DVal v1, Vector3DVal v2)
        {
            // Euclidean distance between the two vectors viewed as points. Example: (0,0,0) to
            // (1,2,2) is 3.
            return System.Math.Sqrt(System.Math.Pow(v2.X - v1.X, 2) + System.Math.Pow(v2.Y - v1.Y, 2) +
                             System.Math.Pow(v2.Z - v1.Z, 2));
        }

        /// <summary>
        ///   Calculates the distance between two points. Note that this operation measures distance
        ///   between and euclidean space or vector field (in the case of vectors).
        /// </summary>
        public static double Distance(Vector3DVal v1, ICartesianPoint v2)
        {
            // Same formula as above against any ICartesianPoint. v2 is dereferenced without a null
            // check.
            return System.Math.Sqrt(System.Math.Pow(v2.X - v1.X, 2) + System.Math.Pow(v2.Y - v1.Y, 2) +
                             System.Math.Pow(v2.Z - v1.Z, 2));
        }
        
        /// <summary>
        ///   Returns the zero vector.
        /// </summary>
        public static Vector3DVal Zero
        {
            get { return new Vector3DVal(0, 0, 0); }
        }

        /// <summary>
        ///   Returns a vector that represents the unit x-axis vector.
        /// </summary>
        public static Vector3DVal UnitX
        {
            get { return new Vector3DVal(1, 0, 0); }
        }

        /// <summary>
        ///   Returns a vector that represents the unit y-axis vector.
        /// </summary>
        public static Vector3DVal UnitY
        {
            get { return new Vector3DVal(0, 1, 0); }
        }

        /// <summary>
        ///   Returns a vector that represents the unit z-axis vector.
        /// </summary>
        public static Vector3DVal UnitZ
        {
            get { return new Vector3DVal(0, 0, 1); }
        }

        /// <summary>
        ///   Returns a vector that represents an invalid vector.
        /// </summary>
        public static Vector3DVal NaN
        {
            // Every component is NaN, so AnyNaN is true, and the value never equals itself under
            // ==.
            get { return new Vector3DVal(Double.NaN, Double.NaN, Double.NaN); }
        }

        /// <summary>
        ///   Returns the textual representation of this vector.
        /// </summary>
        public override string ToString()
        {
            // The format is "{x,y,z}" using the current culture. Use ToSimpleRoundTripString when
            // the text must parse back exactly.
            return string.Format("{{{0},{1},{2}}}", _x.ToString(), _y.ToString(), _z.ToString());
        }

        /// <summary>
        ///   Returns the textual representation of this vector
        ///   using the supplied format provider.
        /// </summary>
        public string ToString(IFormatProvider provider)
        {
            return string.Format("{{{0},{1},{2}}}",
                                 _x.ToString(provider),
                                 _y.ToString(provider),
                                 _z.ToString(provider));
        }

        /// <summary>
        ///   Returns the textual representation of this vector
        ///   using the supplied format.
        /// </summary>
        public string ToString(string format)
        {
            return string.Format("{{{0},{1},{2}}}",
                                 _x.ToString(format),
                                 _y.ToString(format),
                                 _z.ToString(format));
        }

        /// <summary>
        ///   Returns the textual representation of this vector
        ///   using the supplied format and format provider.
        /// </summary>
        public string ToString(string format, IFormatProvider provider)
        {
            return string.Format("{{{0},{1},{2}}}",
                                 _x.ToString(format, provider),
                                 _y.ToString(format, provider),
                                 _z.ToString(format, provider));
        }

        /// <summary>
        /// Wrapping is deferred: each element is converted only as the sequence is enumerated.
        /// </summary>
        public static IEnumerable<Vector3d> WrapValues(IEnumerable<Vector3DVal> values)
        {
            foreach (Vector3DVal value in values)
                yield return new Vector3d(value);
        }

        /// <summary>
        /// Deferred like WrapValues. It reads Value from each wrapper.
        /// </summary>
        public static IEnumerable<Vector3DVal> UnwrapValues(IEnumerable<Vector3d> wrappedValues)
        {
            foreach (Vector3d wrappedValue in wrappedValues)
                yield return wrappedValue.Value;
        }

        #region IRoundTrip Members

        public string ToSimpleRoundTripString()
        {
            // Components are separated by '|'. This layout is what the private string constructor
            // splits on, so the two must change together.
            return string.Format("{0}|{1}|{2}",
                                 RoundTrip.ToRoundTripString(_x),
                                 RoundTrip.ToRoundTripString(_y),
                                 RoundTrip.ToRoundTripString(_z));
        }

        #endregion

        #region ICloneable Members

        /// <summary>Creates a new object that is a copy of the current instance.</summary>
        public object Clone()
        {
            // Because the struct is immutable, the copy is interchangeable with the original.
            return new Vector3DVal(_x, _y, _z);
        }

        #endregion

        #region IEnumerable<double> Members

        /// <summary>
        /// Yields x, y, z in that order, matching GetRangeValues.
        /// </summary>
        public IEnumerator<double> GetEnumerator()
        {
            yield return _x;
            yield return _y;
            yield return _z;
        }

        #endregion

        #region IEnumerable Members

        System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }

        #endregion
    }
}
