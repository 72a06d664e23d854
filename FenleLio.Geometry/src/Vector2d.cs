/*
 * A mutable two-dimensional vector with Cartesian and polar access, built on GeometryImpl with
 * geometry tracking switched off, so its GeomID stays Guid.Empty. The arithmetic operators, and
 * the static helpers that forward to them, return new instances and reject null operands. The X,
 * Y, indexer and public SetCanonical setters change this instance in place, then call
 * OnGeometryChanged followed by a second persistable-state change. The polar setters and
 * deserialization write the fields directly, with no notification. IsParallel relies on
 * AngleBetween, which throws ArithmeticException for zero-length vectors.
 */
using System;
using FenleLio.Framework;
using FenleLio.Geometry.Properties;

namespace FenleLio.Geometry
{
    /// <summary>
    /// Vector2d: 2 dimensional vector
    /// </summary>
    public class Vector2d : GeometryImpl, IVector2d, IPointPolar
    {
        #region Member Variables

        /// <summary>
        /// private member variables _x and _y respectively
        /// are the x and y coordinates.
        /// </summary>
        private double _x;
        private double _y;

        #endregion

        #region Constructor

        /// <summary>
        /// default constructor: sets the x and y coordinates to 0.
        /// </summary>
        public Vector2d()
            : base(true)
        {
            _x = 0.0;
            _y = 0.0;
        }

        /// <summary>
        /// parameterized constructor: takes 2 double values and
        /// sets them as the x and y. 
        /// </summary>
        public Vector2d(double x, double y)
            : this()
        {
            _x = x;
            _y = y;
        }

        /// <summary>
        /// Copy constructor: sets two doubles x and y to the x and y of
        /// the other vector.
        /// </summary>
        public Vector2d(IVector2d other)
            : this()
        {
            // Each copy constructor chains to this() first and throws ArgumentNullException for
            // null. A Vector2d argument binds to the Vector2d overload at compile time, not to the
            // interface overload.
            if (other == null)
                throw new ArgumentNullException("other");
            _x = other.X;
            _y = other.Y;
        }

        public Vector2d(IPoint2d point)
            : this()
        {
            if (point == null)
                throw new ArgumentNullException("point");
            _x = point.X;
            _y = point.Y;
        }

        public Vector2d(Vector2d vector)
            : this()
        {
            if (vector == null)
                throw new ArgumentNullException("vector");
            _x = vector.X;
            _y = vector.Y;
        }

        #endregion

        #region Static Functions

        /// <summary>
        /// The angle is in radians, measured from the positive x axis; radius 2 and angle pi give
        /// about (-2, 0), with a tiny y left by rounding in Sin.
        /// </summary>
        public static Vector2d Polar(double radius, double angle)
        {
            double result_x, result_y;
            result_x = radius * System.Math.Cos(angle);
            result_y = radius * System.Math.Sin(angle);
            return new Vector2d(result_x, result_y);
        }

        public static Vector2d Axis(CardinalDirection direction)
        {
            // Any value outside the four listed directions throws ArgumentException.
            switch (direction)
            {
                case CardinalDirection.PositiveXAxis:
                    return new Vector2d(1, 0);
                case CardinalDirection.PositiveYAxis:
                    return new Vector2d(0, 1);
                case CardinalDirection.NegativeXAxis:
                    return new Vector2d(-1, 0);
                case CardinalDirection.NegativeYAxis:
                    return new Vector2d(0, -1);
                default:
                    throw new ArgumentException("Invalid cardinal direction passed to Vector2d Axis method");
            }
        }

        #endregion

        #region Operator Overload

        public static Vector2d operator -(Vector2d vector)
        {
            if (vector == null)
                throw new ArgumentNullException("vector");
            return new Vector2d(-vector.X, -vector.Y);
        }

        public static Vector2d operator +(Vector2d left, Vector2d right)
        {
            if (left == null)
                throw new ArgumentNullException("left");
            if (right == null)
                throw new ArgumentNullException("right");
            return new Vector2d(left.X + right.X, left.Y + right.Y);
        }

        public static Vector2d operator -(Vector2d left, Vector2d right)
        {
            if (left == null)
                throw new ArgumentNullException("left");
            if (right == null)
                throw new ArgumentNullException("right");
            return new Vector2d(left.X - right.X, left.Y - right.Y);
        }

        public double this[int index]
        {
            get
            {
                // Index 0 is X and 1 is Y. Any other index throws IndexOutOfRangeException on get
                // and on set, and a failed set changes nothing and notifies no one.
                switch (index)
                {
                    case 0:
                        return _x;
                    case 1:
                        return _y;
                    default:
                        throw new IndexOutOfRangeException(
                            "The allowable index values are 0 and 1");
                }
            }
            set
            {
                switch (index)
                {
                    case 0:
                        _x = value;
                        break;
                    case 1:
                        _y = value;
                        break;
                    default:
                        throw new IndexOutOfRangeException(
                            "The allowable index values are 0 and 1");
                }
                // OnGeometryChanged already raises a persistable-state change, so listeners see
                // that event twice per assignment; the same pair follows every field write in X, Y
                // and SetCanonical.
                OnGeometryChanged();
                RaiseNotifyPersistableStateChanged();
            }
        }

        public static Vector2d operator *(double scale, Vector2d right)
        {
            if (right == null)
                throw new ArgumentNullException("right");
            return new Vector2d(scale * right.X, scale * right.Y);
        }

        public static Vector2d operator *(Vector2d left, double scale)
        {
            if (left == null)
                throw new ArgumentNullException("left");
            return new Vector2d(left.X * scale, left.Y * scale);
        }

        public static Vector2d operator /(Vector2d left, double scale)
        {
            if (left == null)
                throw new ArgumentNullException("left");
            // A divisor whose magnitude is at most MathUtil.EffZero throws DivideByZeroException
            // instead of producing huge or infinite components.
            if (System.Math.Abs(scale) <= MathUtil.EffZero)
                throw new DivideByZeroException("DivideByZeroException");
            return new Vector2d(left.X / scale, left.Y / scale);
        }

        #endregion

        #region Static Methods

        /// <summary>
        /// These wrappers only forward to the operators, so they keep the operators' null checks
        /// and return new instances.
        /// </summary>
        public static Vector2d Negate(Vector2d vector)
        {
            return -vector;
        }

        public static Vector2d Add(Vector2d left, Vector2d right)
        {
            return left + right;
        }

        public static Vector2d Subtract(Vector2d left, Vector2d right)
        {
            return left - right;
        }

        public static Vector2d Multiply(Vector2d left, double scale)
        {
            return left * scale;
        }

        public static Vector2d Multiply(double scale, Vector2d right)
        {
            return scale * right;
        }

        public static Vector2d Divide(Vector2d left, double scale)
        {
            return left / scale;
        }

        #endregion

        #region Properties
        /// <summary>
        /// X coordinate
        /// </summary>
        public double X
        {
            get { return _x; }
            set
            {
                _x = value;
                OnGeometryChanged();
                RaiseNotifyPersistableStateChanged();
            }
        }

        /// <summary>
        /// Y coordinate
        /// </summary>
        public double Y
        {
            get { return _y; }
            set
            {
                _y = value;
                OnGeometryChanged();
                RaiseNotifyPersistableStateChanged();
            }
        }

        public double Length { get { return System.Math.Sqrt(LengthSquared()); } }

        private double LengthSquared()
        {
            return _x * _x + _y * _y;
        }

        #endregion

        #region Methods

        /// <summary>
        /// Each SetCanonical overload replaces both coordinates before one notification pair;
        /// setting X and then Y separately notifies twice as often.
        /// </summary>
        public void SetCanonical(double x, double y)
        {
            _x = x;
            _y = y;
            OnGeometryChanged();
            RaiseNotifyPersistableStateChanged();
        }

        public void SetCanonical(IPoint2d point2d)
        {
            _x = point2d.X;
            _y = point2d.Y;
            OnGeometryChanged();
            RaiseNotifyPersistableStateChanged();
        }

        public void SetCanonical(IVector2d vector2d)
        {
            _x = vector2d.X;
            _y = vector2d.Y;
            OnGeometryChanged();
            RaiseNotifyPersistableStateChanged();
        }

        public bool IsParallel(IVector2d other)
        {
            if (other == null)
                throw new ArgumentNullException("other");
            bool result = false;
            Vector2d otherV = new Vector2d(other);
            try
            {
                // AngleBetween throws for zero-length vectors, so this test throws too. Angles
                // within MathUtil.IsZero of 0 or pi count as parallel, so opposite vectors
                // qualify.
                double angle = AngleBetween(otherV);
                if (MathUtil.IsZero(angle) ||
                    MathUtil.IsZero(angle - System.Math.PI))
                    return true;
            }
            catch (Exception)
            {
                throw;
            }
            return result;
        }

        public bool IsPerpendicular(IVector2d other)
        {
            if (other == null)
                throw new ArgumentNullException("other");
            Vector2d otherV = new Vector2d(other);
            // Lengths are checked squared against EffZero, but the result is an exact dot-product
            // test: (1, 0) and (0, 2) give 0 and pass, while (1, 0) and (1e-20, 1) give 1e-20 and
            // fail.
            if (LengthSquared() <= MathUtil.EffZero ||
                otherV.LengthSquared() <= MathUtil.EffZero)
                throw new ArithmeticException("ZeroLengthVectorException");
            return DotProduct(other) == 0.0;
        }

        public IVector2d ScalarMultiply(double scale)
        {
            return this * scale;
        }

        /// <summary>
        /// Copying other through the Vector2d constructor throws ArgumentNullException for null
        /// before the operator runs.
        /// </summary>
        public IVector2d Add(IVector2d other)
        {
            Vector2d thatVector = new Vector2d(other);
            return this + thatVector;
        }

        public IVector2d Subtract(IVector2d other)
        {
            Vector2d thatVector = new Vector2d(other);
            return this - thatVector;
        }

        public IVector2d Subtract(Vector2d other)
        {
            Vector2d thatVector = new Vector2d(other);
            return this - thatVector;
        }

        public void Unitize()
        {
            // The division happens on a copy and is written back through SetCanonical, so this
            // vector changes and notifies only after the length check passes; (3, 4) becomes (0.6,
            // 0.8).
            Vector2d tempVector = new Vector2d(this);
            double length = Length;
            if (!MathUtil.IsZero(length))
            {
                tempVector /= length;
            }
            else
            {
                throw new ArithmeticException("ZeroLengthVectorException");
            }
            SetCanonical(tempVector.X, tempVector.Y);
        }

        public double DotProduct(IVector2d other)
        {
            // The copy rejects null before the plain sum of products; (1, 2) with (3, 4) gives 3 +
            // 8 = 11.
            Vector2d newVector = new Vector2d(other);
            return this.X * newVector.X + this.Y * newVector.Y;
        }

        public double AngleBetween(IVector2d other)
        {
            Vector2d thisCopy = new Vector2d(this);
            Vector2d otherCopy = new Vector2d(other);
            double lengthOfThis = Length;
            double lengthOfOther = otherCopy.Length;
            if (lengthOfThis < MathUtil.EffZero || lengthOfOther < MathUtil.EffZero)
                throw new ArithmeticException("ZeroLengthVectorException");
            Vector2d thisNormalized = thisCopy / lengthOfThis;
            otherCopy /= lengthOfOther;
            double cosOfAngle = thisNormalized.DotProduct(otherCopy);
            // Rounding can push the cosine of parallel unit vectors just past 1 or -1, where Acos
            // returns NaN. Values within EffZero / 100 of either end are snapped, so the result
            // lies in [0, pi].
            if (cosOfAngle > (1.0 - MathUtil.EffZero / 100.0))
                cosOfAngle = 1.0;
            if (cosOfAngle < (-1.0 + MathUtil.EffZero / 100.0))
                cosOfAngle = -1.0;
            return System.Math.Acos(cosOfAngle);
        }

        #endregion

        #region Serialization Members

        public override void DeserializeSimpleTypeMembers(IFenleLioSimpleTypeReader reader)
        {
            base.DeserializeSimpleTypeMembers(reader);

            double val;
            // Fields are set directly, so loading raises no change notifications, and a missing
            // key keeps the current value, which is 0 for a new vector.
            if (reader.ReadValue("X", out val))
                _x = val;

            if (reader.ReadValue("Y", out val))
                _y = val;
        }

        public override void SerializeSimpleTypeMembers(IFenleLioSimpleTypeWriter writer)
        {
            base.SerializeSimpleTypeMembers(writer);
            writer.WriteValue("X", _x);
            writer.WriteValue("Y", _y);
        }

        #endregion

        public IVector2d Subtract(IPoint2d other)
        {
            Vector2d thatVector = new Vector2d(other);
            return this - thatVector;
        }

        public override void Place(IAxis2Placement axis2Placement)
        {
            throw new NotImplementedException("The method or operation is not implemented.");
        }

        public override void Transform(ITransformation transformation)
        {
            throw new NotImplementedException("The method or operation is not implemented.");
        }

        public override IGeometry GetPlacedGeometry(IAxis2Placement axis2Placement)
        {
            throw new NotImplementedException("The method or operation is not implemented.");
        }

        public override IGeometry GetTransformedGeometry(ITransformation transformation)
        {
            throw new NotImplementedException("The method or operation is not implemented.");
        }

        #region Other Overrides
        public override string ToString()
        {
            // Uses the current culture and a comma followed by four spaces; under a culture using
            // '.', (1.5, -2) prints as (1.5,    -2).
            return "(" + _x.ToString() + ",    " + _y.ToString() + ")";
        }

        public string ToString(string format)
        {
            return "(" + _x.ToString(format) + ",    " + _y.ToString(format) + ")";
        }

        #endregion

        #region IVector2d Members


        public IVector2d ToVectorFromOrigin()
        {
            // Returns this same instance, not a copy, so changes made through the result change
            // this vector.
            return (IVector2d)this;
        }


        #endregion

        #region IPointPolar Members

        public double Radius
        {
            get
            {
                return System.Math.Sqrt(_x * _x + _y * _y);
            }
            set
            {
                // Keeps the current angle. A zero vector has Atan2(0, 0) = 0, so setting Radius to
                // 2 on (0, 0) gives (2, 0), and no notification is raised.
                double angle = ((IPointPolar)this).Angle;
                _x = value * System.Math.Cos(angle);
                _y = value * System.Math.Sin(angle);
            }
        }

        public double Angle
        {
            get
            {
                return System.Math.Atan2(_y, _x);
            }
            set
            {
                // Keeps the current radius, so a zero vector stays at the origin whatever the
                // angle; (0, 3) set to angle 0 becomes (3, 0).
                double radius = ((IPointPolar)this).Radius;
                _x = radius * System.Math.Cos(value);
                _y = radius * System.Math.Sin(value);
            }
        }

        /// <summary>
        /// This explicit interface form takes polar values, unlike the public Cartesian
        /// SetCanonical overloads, and raises no notification.
        /// </summary>
        void IPointPolar.SetCanonical(double radius, double angle)
        {
            _x = radius * System.Math.Cos(angle);
            _y = radius * System.Math.Sin(angle);
        }

        public IPoint2d ToCartesian()
        {
            return this as IPoint2d;
        }
        #endregion
    }
}
