/*
 * Holds an immutable triple of doubles as a 3D point, with point minus point giving a Vector3DVal
 * and point plus or minus a vector giving a new point. The static Add and Subtract methods repeat
 * those operators. Equality is exact through ==, !=, both Equals forms and the static Equals, each
 * comparing the three fields directly, while AreEqual measures Euclidean distance against a
 * tolerance. CompareTo orders points by X, then Y, then Z. MeanPosition and WeightedSum fold a
 * sequence into one point, and WrapValues and UnwrapValues convert sequences lazily to and from
 * Point3d.
 */
using System.Collections.Generic;
using System.ComponentModel;
using FenleLio.Framework;
using FenleLio.Math;

namespace FenleLio.Geometry
{
    /// <summary>
    /// Registers Point3dConverter as the converter that System.ComponentModel returns for this
    /// type, for example through TypeDescriptor.GetConverter.
    /// </summary>
    [TypeConverter(typeof(Point3dConverter))]
    public struct Point3DVal : ICartesianPoint, System.IComparable<Point3DVal>, System.IComparable, System.IEquatable<Point3DVal>, IControlPoint<Point3DVal>, IImmutableRoundTrip, System.IFormattable, IEnumerable<double>, System.Collections.IEnumerable
    {
        /// <summary>
        /// Readonly coordinates, assigned only in constructors; every method returns a new value
        /// instead of changing this one.
        /// </summary>
        private readonly double _x;
        private readonly double _y;
        private readonly double _z;

        #region Constructor, Initialization & Copy methods

        public Point3DVal(double x, double y, double z)
        {
            _x = x;
            _y = y;
            _z = z;
        }

        public Point3DVal(Vector3DVal vector)
            : this(vector.X, vector.Y, vector.Z)
        {
        }

        /// <summary>
        /// Lifts a 2D point into the XY plane with Z set to 0, so (1,2) becomes (1,2,0).
        /// </summary>
        public Point3DVal(Point2DVal point2D)
            : this(point2D.X, point2D.Y, 0.0)
        {
        }

        /// <summary>
        /// Copies all three coordinates. A null argument throws ArgumentNullException without a
        /// parameter name, as it does in the ICartesianPoint overload below.
        /// </summary>
        public Point3DVal(IPoint3d point)
        {
            if (point == null)
            {
                throw new System.ArgumentNullException();
            }

            _x = point.X;
            _y = point.Y;
            _z = point.Z;
        }
        /// <summary>
        /// An ICartesianPoint reference to a Point2DVal yields Z = 0, because Point2DVal reports
        /// its Z as 0.
        /// </summary>
        public Point3DVal(ICartesianPoint point)
        {
            if (point == null)
            {
                throw new System.ArgumentNullException();
            }

            _x = point.X;
            _y = point.Y;
            _z = point.Z;
        }

        /// <summary>
        /// Declared without an access modifier, so only code inside Point3DVal can call it. It
        /// reads the "x|y|z" form written by ToSimpleRoundTripString. Exactly three '|'-separated
        /// parts are required, each parsed into its field through ref by
        /// RoundTrip.TryParseRoundTrip; "1|2" throws ArgumentException.
        /// </summary>
        Point3DVal(string pointInfo)
        {
            string[] vals = pointInfo.Split('|');
            if (vals.Length != 3)
            {
                throw new System.ArgumentException("String could not be interpretted as Point3DVal.");
            }
            RoundTrip.TryParseRoundTrip(vals[0], ref _x);
            RoundTrip.TryParseRoundTrip(vals[1], ref _y);
            RoundTrip.TryParseRoundTrip(vals[2], ref _z);
        }
        /// <summary>
        /// Reads no fields of this instance, so every point returns the same four points: the
        /// default origin (0,0,0), followed by (1,0,0), (0,1,0) and (0,0,1).
        /// </summary>
        public Point3DVal[] CreateSimplex()
        {
            Point3DVal origin = new Point3DVal();
            Point3DVal xPoint = origin + Vector3DVal.UnitX;
            Point3DVal yPoint = origin + Vector3DVal.UnitY;
            Point3DVal zPoint = origin + Vector3DVal.UnitZ;
            return new Point3DVal[] { origin, xPoint, yPoint, zPoint };
        }
        #endregion

        #region Operators
        static public Point3DVal operator +(Point3DVal point, Vector3DVal vector)
        {
            return new Point3DVal(point._x + vector.X, point._y + vector.Y, point._z + vector.Z);
        }

        static public Point3DVal operator -(Point3DVal point, Vector3DVal vector)
        {
            return new Point3DVal(point._x - vector.X, point._y - vector.Y, point._z - vector.Z);
        }

        /// <summary>
        /// Displacement from point2 to point1: (4,6,8) - (1,2,3) gives the vector (3,4,5).
        /// </summary>
        static public Vector3DVal operator -(Point3DVal point1, Point3DVal point2)
        {
            return new Vector3DVal(point1._x - point2._x, point1._y - point2._y, point1._z - point2._z);
        }

        /// <summary>
        /// Exact comparison of points
        /// </summary>
        static public bool operator ==(Point3DVal point1, Point3DVal point2)
        {
            // Field-by-field exact test, so a point with a NaN coordinate is unequal to itself.
            return point1._x == point2._x && point1._y == point2._y && point1._z == point2._z;
        }

        /// <summary>
        /// Exact comparison of points
        /// </summary>
        static public bool operator !=(Point3DVal point1, Point3DVal point2)
        {
            // Exact negation of ==, true as soon as any one coordinate differs.
            return point1._x != point2._x || point1._y != point2._y || point1._z != point2._z;
        }
        #endregion

        public static bool Equals(Point3DVal point1, Point3DVal point2)
        {
            return point1._x == point2._x && point1._y == point2._y && point1._z == point2._z;
        }
        public static Point3DVal Add(Point3DVal point, Vector3DVal vector)
        {
            return new Point3DVal(point._x + vector.X, point._y + vector.Y, point._z + vector.Z);
        }
        public static Vector3DVal Subtract(Point3DVal point1, Point3DVal point2)
        {
            return new Vector3DVal(point1._x - point2._x, point1._y - point2._y, point1._z - point2._z);
        }
        public static Point3DVal Subtract(Point3DVal point, Vector3DVal vector)
        {
            return new Point3DVal(point._x - vector.X, point._y - vector.Y, point._z - vector.Z);
        }
        /// <summary>
        /// Uses this - other; the direction only affects the sign of the vector, not its Length.
        /// </summary>
        public double DistanceTo(Point3DVal other)
        {
            return (this - other).Length;
        }
        /// <summary>
        /// Computes the length directly from the coordinates: (1,2,2) gives sqrt(1+4+4) = 3.
        /// </summary>
        public double DistanceToOrigin => System.Math.Sqrt((_x * _x) + (_y * _y) + (_z * _z));
        #region Fields, Properties go here
        public double X => _x;

        public double Y => _y;

        public double Z => _z;

        #endregion

        #region object overrides
        public bool Equals(Point3DVal other)
        {
            return _x == other._x && _y == other._y && _z == other._z;
        }
        /// <summary>
        /// Only a boxed Point3DVal can match; null or any other type returns false.
        /// </summary>
        public override bool Equals(object obj)
        {
            if (obj is Point3DVal)
                return Equals((Point3DVal)obj);
            else
                return false;
        }

        /// <summary>
        /// For a two-point blend, the distance fraction document in
        /// the Windows MapX help under the dciinterpolatex help topic.
        /// </summary>
        static public Point3DVal Blend(Point3DVal leftPoint, Point3DVal rightPoint, double distanceFraction)
        {
            // Weights are 1 - fraction for leftPoint and fraction for rightPoint. At 0.5, (0,0,0)
            // and (2,4,6) blend to (1,2,3). Fractions outside 0 to 1 extrapolate along the same
            // line.
            double inverseDistanceFraction = 1.0 - distanceFraction;
            return new Point3DVal(
                (inverseDistanceFraction * leftPoint.X) + (distanceFraction * rightPoint.X),
                (inverseDistanceFraction * leftPoint.Y) + (distanceFraction * rightPoint.Y),
                (inverseDistanceFraction * leftPoint.Z) + (distanceFraction * rightPoint.Z));
        }

        /// <summary>
        /// Accumulates sums and a count in one pass over the sequence, then divides: (0,0,0) and
        /// (2,4,6) give (1,2,3). An empty sequence returns default, the origin, rather than
        /// dividing by zero.
        /// </summary>
        public static Point3DVal MeanPosition(IEnumerable<Point3DVal> points)
        {
            double x = 0, y = 0, z = 0;
            double count = 0;
            foreach (Point3DVal point in points)
            {
                x += point.X;
                y += point.Y;
                z += point.Z;
                ++count;
            }
            return count > 0 ? new Point3DVal(x / count, y / count, z / count) : default;
        }

        /// <summary>
        /// Each coordinate's weighted total is divided by the total weight. For example, (0,0,0)
        /// with weight 1 and (4,0,0) with weight 3 yield (12/4,0,0) = (3,0,0). When the weights
        /// fail IsNotZero, for example 1 and -1 or an empty sequence, the origin is returned.
        /// </summary>
        public static Point3DVal WeightedSum(IEnumerable<PersistableTuple<Point3DVal, double>> weightedPositions)
        {
            double x = 0, y = 0, z = 0;
            double totalWeight = 0;
            foreach (PersistableTuple<Point3DVal, double> point in weightedPositions)
            {
                x += point.Item1.X * point.Item2;
                y += point.Item1.Y * point.Item2;
                z += point.Item1.Z * point.Item2;
                totalWeight += point.Item2;
            }
            return totalWeight.IsNotZero() ? new Point3DVal(x / totalWeight, y / totalWeight, z / totalWeight) : default;
        }

        public override int GetHashCode()
        {
            // XOR of the three coordinate hashes, so points whose coordinates are a permutation of
            // each other, such as (1,2,3) and (3,2,1), share a hash.
            return _x.GetHashCode() ^ _y.GetHashCode() ^ _z.GetHashCode();
        }

        #endregion

        #region IControlPoint implementation
        public Point3DVal ScalarMultiply(double scale)
        {
            return new Point3DVal(_x * scale, _y * scale, _z * scale);
        }

        public Point3DVal Add(Point3DVal other)
        {
            return new Point3DVal(_x + other._x, _y + other._y, _z + other._z);
        }

        public System.Collections.Generic.IList<double> GetRangeValues()
        {
            // Returns a new array each call, so changes to it never reach this point.
            return new double[] { _x, _y, _z };
        }

        public Point3DVal SetRangeValues(System.Collections.Generic.IList<double> range)
        {
            // Builds a new point from exactly three values in X, Y, Z order; any other count
            // throws ArgumentException.
            if (range.Count != 3)
            {
                throw new System.ArgumentException("range contain 3 doubles.");
            }
            return new Point3DVal(range[0], range[1], range[2]);
        }
        #endregion IControlPoint methods

        #region IComparable implementation

        /// <summary>
        /// A boxed Point3DVal is unboxed and ordered by CompareTo; null or any other type throws
        /// ArgumentException.
        /// </summary>
        int System.IComparable.CompareTo(object obj)
        {
            if (obj is Point3DVal)
            {
                return CompareTo((Point3DVal)obj);
            }
            throw new System.ArgumentException("Argument must be of type Point3DVal", "obj");
        }

        public int CompareTo(Point3DVal other)
        {
            // Each coordinate decides only when all earlier ones are equal. For example, (1,2,3)
            // vs (1,2,5) reaches Z and returns -1, while (0,9,9) vs (1,0,0) stops at X with -1. A
            // NaN coordinate makes != true and < false, so that step returns +1.
            if (this._x != other.X)
            {
                if (_x < other.X)
                    return -1;
                else
                    return +1;
            }
            else if (this._y != other.Y)
            {
                if (_y < other.Y)
                    return -1;
                else
                    return +1;
            }
            else if (this._z != other.Z)
            {
                if (_z < other.Z)
                    return -1;
                else
                    return +1;
            }
            else
            {
                return 0;
            }
        }
        #endregion

        #region static utility functions
        static public bool AreEqual(Point3DVal point1, Point3DVal point2, double? tolerance = null)
        {
            double d = (tolerance ?? GeometryTolerances.AbsoluteDistanceTolerance);
            // Compares the true Length with the tolerance, taking a square root. For example,
            // (0,0,0) and (1,2,2) are 3 apart, so they match only when the tolerance is at least
            // 3. A null tolerance uses GeometryTolerances.AbsoluteDistanceTolerance.
            return (point2 - point1).Length <= d;
        }

        static public bool AreEqual(Point3DVal point1, Point3DVal point2)
        {
            // A call with two arguments binds to this overload, since C# prefers the candidate
            // that omits no optional parameter. The result matches passing a null tolerance to the
            // other overload.
            return AreEqual(point1, point2, GeometryTolerances.AbsoluteDistanceTolerance);
        }
        #endregion

        #region ICartesianPoint implementation
        /// <summary>
        /// Explicit, so the count 3 is seen only through ICartesianPoint.
        /// </summary>
        int ICartesianPoint.Dimensions => 3;
        #endregion ICartesianPoint implementation


        #region Instance Methods, Event Handlers

        public override string ToString()
        {
            // Doubled braces are literal, so (1,2,3) prints as "{1,2,3}", with no space after each
            // comma. The current culture formats each number.
            return $"{{{_x},{_y},{_z}}}";
        }


        public string ToString(System.IFormatProvider provider)
        {
            return $"{{{_x.ToString(provider)},{_y.ToString(provider)},{_z.ToString(provider)}}}";
        }
        public string ToString(string format)
        {
            return $"{{{_x.ToString(format)},{_y.ToString(format)},{_z.ToString(format)}}}";
        }

        public string ToString(string format, System.IFormatProvider provider)
        {
            // The same format and provider apply to all three coordinates.
            return $"{{{_x.ToString(format, provider)},{_y.ToString(format, provider)},{_z.ToString(format, provider)}}}";
        }

        /// <summary>
        /// Lazy iterator: nothing is read and no Point3d is built until the result is enumerated.
        /// Each pass over it builds the wrappers again, and a null sequence fails only then.
        /// </summary>
        public static IEnumerable<Point3d> WrapValues(IEnumerable<Point3DVal> values)
        {
            foreach (Point3DVal _value in values)
            {
                yield return new Point3d(_value);
            }
        }

        /// <summary>
        /// Also lazy, reading Value from each Point3d only as the result is enumerated.
        /// </summary>
        public static IEnumerable<Point3DVal> UnwrapValues(IEnumerable<Point3d> wrappedValues)
        {
            foreach (Point3d wrappedValue in wrappedValues)
            {
                yield return wrappedValue.Value;
            }
        }

        #endregion Instance Methods, Event Handlers

        #region IImmutableRoundTrip implementation

        public string ToSimpleRoundTripString()
        {
            // Writes "x|y|z" with ToRoundTripString for each coordinate, the form the string
            // constructor splits back on '|'.
            return $"{_x.ToRoundTripString()}|{_y.ToRoundTripString()}|{_z.ToRoundTripString()}";
        }
        #endregion IImmutableRoundTrip implementation
        
        /// <summary>
        /// No nan coordinates
        /// </summary>
        public static bool IsValid(Point3DVal val)
        {
            // Infinite coordinates still count as valid; IsInfinite checks for those separately.
            return !(double.IsNaN(val.X) || double.IsNaN(val.Y) || double.IsNaN(val.Z));
        }

        /// <summary>
        /// Any infinit coordinates
        /// </summary>
        public static bool IsInfinite(Point3DVal val)
        {
            // NaN is not infinity, so a point whose only non-finite coordinates are NaN returns
            // false here and instead fails IsValid.
            return (double.IsInfinity(val.X) || double.IsInfinity(val.Y) || double.IsInfinity(val.Z));
        }

        #region IEnumerable implementation

        /// <summary>
        /// Yields X, Y, Z in order, three values per enumeration; the non-generic enumerator
        /// returns the same sequence.
        /// </summary>
        public IEnumerator<double> GetEnumerator()
        {
            yield return _x;
            yield return _y;
            yield return _z;
        }

        System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator()
        {
            return this.GetEnumerator();
        }
        #endregion IEnumerable implementation
    }
}
