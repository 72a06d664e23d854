/*
 * Holds an immutable pair of doubles as a 2D point and gives it point algebra, exact and
 * tolerance-based equality, lexicographic ordering, text forms and enumeration. Points combine
 * with Vector2DVal: subtracting two points yields a vector, and adding or subtracting a vector
 * yields a new point. Every distance and tolerance check is built on that difference's Length or
 * LengthSquared. The == operator, Equals(object) and Equals(Point2DVal) share one exact
 * comparison, while the relational operators all route through CompareTo. ToSimpleRoundTripString
 * writes the "x|y" form that the string constructor reads back.
 */
using System.Collections.Generic;
using FenleLio.Framework;
using FenleLio.Math;

namespace FenleLio.Geometry
{
    /// <summary>
    /// Represents a point in a two-dimensional cartesian space.
    /// </summary>
    public struct Point2DVal : System.IComparable<Point2DVal>, System.IComparable, System.IEquatable<Point2DVal>, ICartesianPoint, IControlPoint<Point2DVal>, IImmutableRoundTrip, IEnumerable<double>, System.Collections.IEnumerable
    {
        /// <summary>
        /// Both coordinates are readonly and set only in constructors, so every operation below
        /// returns a new Point2DVal instead of changing this one.
        /// </summary>
        private readonly double _x;
        private readonly double _y;
        #region Constructors
        public Point2DVal(double x, double y)
        {
            _x = x;
            _y = y;
        }

        public Point2DVal(Vector2DVal vector)
            : this(vector.X, vector.Y)
        {
        }

        /// <summary>
        /// Converts the specified 3D point to a Point2DVal by 
        /// 'projecting' it into the X-Y plane.
        /// </summary>
        public Point2DVal(Point3DVal point3D)
            : this(point3D.X, point3D.Y)
        {
        }
        #endregion
        /// <summary>
        /// Copies X and Y from any ICartesianPoint and ignores its Z; a null argument throws
        /// ArgumentNullException naming "point".
        /// </summary>
        public Point2DVal(ICartesianPoint point)
        {
            if (point == null)
            {
                throw new System.ArgumentNullException("point");
            }

            _x = point.X;
            _y = point.Y;
        }

        /// <summary>
        /// Reads the "x|y" form that ToSimpleRoundTripString writes: for "1.5|2", Split gives two
        /// parts, and RoundTrip.TryParseRoundTrip parses each one into its field through ref. Any
        /// other part count, such as "1|2|3", throws ArgumentException, and a null string fails at
        /// the Split call.
        /// </summary>
        public Point2DVal(string pointInfo)
        {
            string[] parts = pointInfo.Split('|');
            if (parts.Length != 2)
            {
                throw new System.ArgumentException("String could not be interpretted as Point2DVal.");
            }
            RoundTrip.TryParseRoundTrip(parts[0], ref _x);
            RoundTrip.TryParseRoundTrip(parts[1], ref _y);
        }

        /// <summary>
        /// Same copy as the ICartesianPoint constructor, but a null argument throws
        /// ArgumentNullException with no parameter name.
        /// </summary>
        public Point2DVal(IPoint2d point)
        {
            if (point == null)
            {
                throw new System.ArgumentNullException();
            }

            _x = point.X;
            _y = point.Y;
        }

        #region Fields, Properties go here

        public double X => _x;

        public double Y => _y;

        #endregion

        /// <summary>
        /// Builds the unit triangle by adding the unit axis vectors to the default (0,0) point,
        /// giving (0,0), (1,0) and (0,1) in that order.
        /// </summary>
        public static Point2DVal[] CreateSimplex()
        {
            Point2DVal origin = new Point2DVal();
            Point2DVal xPoint = origin + Vector2DVal.UnitX;
            Point2DVal yPoint = origin + Vector2DVal.UnitY;
            return new Point2DVal[] { origin, xPoint, yPoint };
        }

        #region Operators                
        /// <summary>
        /// Point minus point is a displacement: (5,7) - (2,3) gives the vector (3,4), which the
        /// distance and tolerance methods below measure.
        /// </summary>
        static public Vector2DVal operator -(Point2DVal left, Point2DVal right)
        {
            return new Vector2DVal(left.X - right.X, left.Y - right.Y);
        }

        static public Point2DVal operator +(Point2DVal point, Vector2DVal vector)
        {
            return new Point2DVal(
                point.X + vector.X,
                point.Y + vector.Y);
        }

        static public Point2DVal operator -(Point2DVal point, Vector2DVal vector)
        {
            return new Point2DVal(
                point.X - vector.X,
                point.Y - vector.Y);
        }

        /// <summary>
        /// Exactly compares whether or not the x and y values are exactly equal.
        /// </summary>
        static public bool operator ==(Point2DVal left, Point2DVal right)
        {
            // Delegates to Equals(Point2DVal). A point with a NaN coordinate is unequal to every
            // point, itself included, because double == is false for NaN.
            return left.Equals(right);
        }

        /// <summary>
        /// Exactly compares whether or not the x and y values are exactly unequal.
        /// </summary>
        static public bool operator !=(Point2DVal left, Point2DVal right)
        {
            return !left.Equals(right);
        }

        /// <summary>
        /// Lexicographically compares the points.
        /// </summary>
        static public bool operator <(Point2DVal left, Point2DVal right)
        {
            return left.CompareTo(right) < 0;
        }

        /// <summary>
        /// Lexicographically compares the points.  See <see cref="CompareTo(Point2DVal)"/>.
        /// </summary>
        static public bool operator <=(Point2DVal left, Point2DVal right)
        {
            return left.CompareTo(right) <= 0;
        }

        /// <summary>
        /// Lexicographically compares the points.  See <see cref="CompareTo(Point2DVal)"/>.
        /// </summary>
        static public bool operator >=(Point2DVal left, Point2DVal right)
        {
            return left.CompareTo(right) >= 0;
        }

        /// <summary>
        /// Lexicographically compares the points.  See <see cref="CompareTo(Point2DVal)"/>.
        /// </summary>
        static public bool operator >(Point2DVal left, Point2DVal right)
        {
            return left.CompareTo(right) > 0;
        }
        #endregion

        #region Static Methods

        /// <summary>
        /// Linear interpolation: 0 returns leftPoint and 1 returns rightPoint. For example, (0,0)
        /// to (4,8) at 0.25 gives (0.75*0+0.25*4, 0.75*0+0.25*8) = (1,2). The fraction is not
        /// clamped, so 2 extrapolates past rightPoint to 2*right - left.
        /// </summary>
        static public Point2DVal Blend(Point2DVal leftPoint, Point2DVal rightPoint, double distanceFraction)
        {
            double inverseDistanceFraction = 1.0 - distanceFraction;

            return new Point2DVal(
                (inverseDistanceFraction * leftPoint.X) + (distanceFraction * rightPoint.X),
                (inverseDistanceFraction * leftPoint.Y) + (distanceFraction * rightPoint.Y));
        }

        /// <summary>
        /// Compares squared distance to squared tolerance, avoiding a square root. With tolerance
        /// 0.5, dsqr is 0.25, and (0,0) vs (0.3,0.4) gives 0.09+0.16 = 0.25, which passes because
        /// the test is inclusive. A null tolerance falls back to
        /// GeometryTolerances.AbsoluteDistanceTolerance. Squaring drops the sign, so -0.5 acts as
        /// 0.5.
        /// </summary>
        static public bool AreEqual(Point2DVal point1, Point2DVal point2, double? tolerance = null)
        {
            double d = (tolerance ?? GeometryTolerances.AbsoluteDistanceTolerance);
            double dsqr = d * d;
            return (point2 - point1).LengthSquared <= dsqr;
        }

        /// <summary>
        /// Euclidean distance, symmetric in its arguments; (0,0) and (3,4) are 5 apart.
        /// </summary>
        static public double DistanceBetween(Point2DVal point1, Point2DVal point2)
        {
            return (point1 - point2).Length;
        }
        #endregion

        #region Instance Methods

        /// <summary>
        /// Instance form of DistanceBetween; the subtraction order only flips the vector's sign,
        /// not its Length.
        /// </summary>
        public double DistanceTo(Point2DVal other)
        {
            return (other - this).Length;
        }

        #region IComparable Members

        /// <summary>
        /// This lexicographically compares the Points.  First, the two points' X values
        /// are compared.  If those are equal, then the two points' Y values are 
        /// compared.
        /// </summary>
        public int CompareTo(Point2DVal other)
        {
            // X decides unless the X values are equal, and only then does Y decide, so (1,9) sorts
            // before (2,0) and (1,2) before (1,3). With a NaN coordinate the != test is true and <
            // is false, so the result is +1 whichever side holds the NaN.
            if (_x != other.X)
            {
                if (_x < other.X)
                    return -1;
                else
                    return +1;
            }
            else
            {
                if (_y != other.Y)
                {
                    if (_y < other.Y)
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

        /// <summary>
        /// A boxed Point2DVal is unboxed and compared by the generic CompareTo; any other argument,
        /// null included, fails the type test and throws ArgumentException.
        /// </summary>
        int System.IComparable.CompareTo(object obj)
        {
            if (obj is Point2DVal)
            {
                return CompareTo((Point2DVal)obj);
            }
            throw new System.ArgumentException("Argument must be of type Point2DVal", "obj");
        }
        #endregion

        #region equals
        public override int GetHashCode()
        {
            // XOR of the two coordinate hashes, so swapping X and Y, as in (1,2) and (2,1), gives
            // the same hash.
            return _x.GetHashCode() ^ _y.GetHashCode();
        }

        public override bool Equals(object obj)
        {
            // Only a boxed Point2DVal can be equal; the comparison then goes through == and on to
            // Equals(Point2DVal).
            if (obj is Point2DVal)
            {
                Point2DVal point = (Point2DVal)obj;
                return this == point;
            }
            return false;
        }

        public bool Equals(Point2DVal other)
        {
            return (this._x == other._x) && (this._y == other._y);
        }
        public bool EffEquals(Point2DVal other)
        {
            // Tolerant per-coordinate test: each difference must pass the IsZero extension. Equals
            // instead needs exact matches, and AreEqual limits the Euclidean distance.
            return (_x - other._x).IsZero() && (_y - other._y).IsZero();
        }
        #endregion
        public static bool IsValid(Point2DVal val)
        {
            // Only NaN makes a point invalid; infinite coordinates still pass.
            return !(double.IsNaN(val.X) || double.IsNaN(val.Y));
        }
        #endregion

        #region IControlPoint implementation

        /// <summary>
        /// Multiplies each value in the point by the specified scale factor
        /// </summary>
        /// <returns>The resulting points.</returns>
        public Point2DVal ScalarMultiply(double scale)
        {
            // Scales both coordinates about the origin: (2,-3) times 2 is (4,-6).
            return new Point2DVal(_x * scale, _y * scale);
        }

        /// <summary>
        /// Add two points по компоненте.
        /// </summary>
        public Point2DVal Add(Point2DVal other)
        {
            // Component-wise sum of two points: (1,2) plus (3,4) is (4,6).
            return new Point2DVal(_x + other.X, _y + other.Y);
        }

        /// <summary>
        /// Returns a list containing the x and y values.
        /// </summary>
        public IList<double> GetRangeValues()
        {
            // A new array is built on each call, so writing into the returned list never reaches
            // this point.
            return new double[] { _x, _y };
        }

        /// <summary>
        /// Given the x and y values in the list returns a copy of this object
        /// with those as the new values.
        /// </summary>
        public Point2DVal SetRangeValues(IList<double> range)
        {
            // Returns a fresh point built from the list and leaves this point as it is. The list
            // must be non-null and hold exactly two values, X first.
            if (range == null)
            {
                throw new System.ArgumentNullException(nameof(range));
            }

            if (range.Count != 2)
            {
                throw new System.ArgumentException("range must have exactly two values.");
            }
            return new Point2DVal(range[0], range[1]);
        }
        #endregion
        #region object overrides
        public override string ToString()
        {
            // Culture-sensitive display form such as "{1.5, 2}". The string constructor cannot
            // read it because it expects the '|' separator.
            return "{" + _x.ToString() + ", " + _y.ToString() + "}";
        }


        public string ToString(System.IFormatProvider provider)
        {
            return "{" + _x.ToString(provider) + ", " + _y.ToString(provider) + "}";
        }
        public string ToString(string format)
        {
            return "{" + _x.ToString(format) + ", " + _y.ToString(format) + "}";
        }

        /// <summary>
        /// Applies the same format and provider to both coordinates; with "F1", the point (1.24,2)
        /// shows as "{1.2, 2.0}".
        /// </summary>
        public string ToString(string format, System.IFormatProvider provider)
        {
            return "{" + _x.ToString(format, provider) + ", " + _y.ToString(format, provider) + "}";
        }

        #endregion

        #region ICartesianPoint implementation
        /// <summary>
        /// Visible only through the ICartesianPoint interface, since it is implemented explicitly.
        /// </summary>
        int ICartesianPoint.Dimensions => 2;

        double ICartesianPoint.Z => 0; // treat this as if it has 0 z coordinate

        #endregion ICartesianPoint implementation

        #region IImmutableRoundTrip implementation
        /// <summary>
        /// SYmmetric to Point2DVal(string poinfInfo)
        /// </summary>
        public string ToSimpleRoundTripString()
        {
            // Writes "x|y" using ToRoundTripString for each coordinate; the string constructor
            // splits on the same '|' to rebuild the point.
            return $"{X.ToRoundTripString()}|{Y.ToRoundTripString()}";
        }
        #endregion IImmutableRoundTrip implementation
        
        #region IEnumerable implementation
        /// <summary>
        /// Yields X then Y, so foreach over a point visits exactly two values; the non-generic
        /// enumerator below returns this same sequence.
        /// </summary>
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
