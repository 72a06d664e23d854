namespace FenleLio.Geometry
{
    using System;
    using System.Collections.Generic;
    using System.ComponentModel;

    using FenleLio.Framework;

    using FenleLio.Math;

    /// <summary>
    /// Represents a vector.
    /// </summary>
    [TypeConverter(typeof(Vector3dConverter))]
    public class Vector3d : GeometryImpl, IVector3d, IControlPoint<Vector3d>
    {
        #region Data
        /// <summary>
        /// Holds the value for this vector.
        /// </summary>
        private Vector3DVal _value;
        #endregion

        #region Construction

        /// <summary>
        /// Initializes a new instance of the <see cref="Vector3d"/> class.
        /// </summary>
        public Vector3d()
            : base(true)
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="Vector3d"/> class.
        /// </summary>
        /// <param name="x">The x value.</param>
        /// <param name="y">The y value.</param>
        /// <param name="z">The z value.</param>
        public Vector3d(double x, double y, double z)
            : this()
        {
            _value = new Vector3DVal(x, y, z);
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="Vector3d"/> class.
        /// </summary>
        /// <param name="other">The copied vector.</param>
        public Vector3d(IVector3d other)
            : this()
        {
            if (other == null)
            {
                throw new ArgumentNullException("other");
            }

            _value = new Vector3DVal(other);
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="Vector3d"/> class.
        /// </summary>
        /// <param name="point">The point.</param>
        public Vector3d(IPoint3d point)
            : this()
        {
            if (point == null)
            {
                throw new ArgumentNullException("point");
            }

            _value = new Vector3DVal(point);
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="Vector3d"/> class.
        /// </summary>
        /// <param name="vector">The vector.</param>
        public Vector3d(Vector3d vector)
            : this()
        {
            if (vector == null)
            {
                throw new ArgumentNullException("vector");
            }

            _value = new Vector3DVal((IVector3d)vector);
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="Vector3d"/> class.
        /// </summary>
        /// <param name="vectorVal">The vector value.</param>
        public Vector3d(Vector3DVal vectorVal)
            : this()
        {
            _value = vectorVal;
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="Vector3d"/> class.
        /// </summary>
        /// <param name="pointVal">The vector value.</param>
        public Vector3d(Point3DVal pointVal)
            : this()
        {
            _value = new Vector3DVal(pointVal);
        }

        #endregion

        #region Factories

        /// <summary>
        /// Creates a vector along correspondingly named axes.
        /// </summary>
        /// <param name="direction">The axis enum referring to the axis along which to make this vector.</param>
        /// <returns>An axial unit vector.</returns>
        public static Vector3d Axis(CardinalDirection direction)
        {
            // The six cardinal directions map to signed unit axes. Any other enum value throws.
            switch (direction)
            {
                case CardinalDirection.PositiveXAxis:
                    return new Vector3d(Vector3DVal.UnitX);

                case CardinalDirection.PositiveYAxis:
                    return new Vector3d(Vector3DVal.UnitY);

                case CardinalDirection.PositiveZAxis:
                    return new Vector3d(Vector3DVal.UnitZ);

                case CardinalDirection.NegativeXAxis:
                    return new Vector3d(-Vector3DVal.UnitX);

                case CardinalDirection.NegativeYAxis:
                    return new Vector3d(-Vector3DVal.UnitY);

                case CardinalDirection.NegativeZAxis:
                    return new Vector3d(-Vector3DVal.UnitZ);

                default:
                    throw new ArgumentException("Invalid cardinal direction passed to Vector3d Axis method");
            }
        }

        /// <summary>
        /// Creates a vector on the cylinder defined by the given radius and cylindrical coordinates.
        /// </summary>
        /// <param name="radius">The radius.</param>
        /// <param name="angle">The angle.</param>
        /// <param name="height">The height.</param>
        /// <returns>A vector in the desired position.</returns>
        public static Vector3d Cylindrical(double radius, double angle, double height)
        {
            // The angle is in radians, because System.Math.Cos and System.Math.Sin are used.
            // Example: radius 2, angle pi/2, height 3 gives about (0, 2, 3).
            double x = radius * System.Math.Cos(angle);
            double y = radius * System.Math.Sin(angle);
            double z = height;

            return new Vector3d(x, y, z);
        }

        #endregion

        #region Public members

        [Browsable(false)]
        public Vector3DVal Value
        {
            get
            {
                return _value;
            }

            set
            {
                // The value is stored before the notifications, so handlers see the new value.
                _value = value;
                OnGeometryChanged();
                this.RaiseNotifyPersistableStateChanged();
            }
        }

        /// <summary>
        /// Gets or sets the x coordinate.
        /// </summary>
        /// <value>The x coordinate.</value>
        [RefreshProperties(RefreshProperties.All)]
        [TypeConverter(typeof(UnitConverter))]
        public double X
        {
            get { return _value.X; }
            set
            {
                // Vector3DVal is rebuilt with one component replaced, not mutated in place.
                _value = new Vector3DVal(value, _value.Y, _value.Z);
                OnGeometryChanged();
                this.RaiseNotifyPersistableStateChanged();
            }
        }

        /// <summary>
        /// Gets or sets the y coordinate.
        /// </summary>
        /// <value>The y coordinate.</value>
        [RefreshProperties(RefreshProperties.All)]
        [TypeConverter(typeof(UnitConverter))]
        public double Y
        {
            get { return _value.Y; }
            set
            {
                _value = new Vector3DVal(_value.X, value, _value.Z);
                OnGeometryChanged();
                this.RaiseNotifyPersistableStateChanged();
            }
        }

        /// <summary>
        /// Gets or sets the z coordinate.
        /// </summary>
        /// <value>The z coordinate.</value>
        [RefreshProperties(RefreshProperties.All)]
        [TypeConverter(typeof(UnitConverter))]
        public double Z
        {
            get { return _value.Z; }
            set
            {
                _value = new Vector3DVal(_value.X, _value.Y, value);
                OnGeometryChanged();
                this.RaiseNotifyPersistableStateChanged();
            }
        }

        /// <summary>
        /// Gets the length.
        /// </summary>
        /// <value>The length.</value>
        [Browsable(false)]
        [TypeConverter(typeof(UnitConverter))]
        public double Length
        {
            get
            {
                return System.Math.Sqrt(LengthSquared());
            }
        }

        /// <summary>
        /// Gets the squared length.
        /// </summary>
        /// <returns>length squared</returns>
        private double LengthSquared()
        {
            return _value.LengthSquared;
        }

        /// <summary>
        /// Sets the canonical form of this vector.
        /// </summary>
        /// <param name="x">The x coordinate.</param>
        /// <param name="y">The y coordinate.</param>
        /// <param name="z">The z coordinate.</param>
        public void SetCanonical(double x, double y, double z)
        {
            _value = new Vector3DVal(x, y, z);
            OnGeometryChanged();
            this.RaiseNotifyPersistableStateChanged();
        }

        /// <summary>
        /// Set the canonical form of this vector.
        /// </summary>
        /// <param name="other">The other vector from which to copy.</param>
        public void SetCanonical(IVector3d other)
        {
            // other is not null-checked here, unlike in the other members that take an IVector3d.
            _value = other.Value;
            OnGeometryChanged();
            this.RaiseNotifyPersistableStateChanged ();
        }

        /// <summary>
        /// Set the canonical form of this vector.
        /// </summary>
        /// <param name="other">The other vector from which to copy.</param>
        public void SetCanonical(IPoint3d other)
        {
            _value = new Vector3DVal(other);
            OnGeometryChanged();
            this.RaiseNotifyPersistableStateChanged ();
        }

        /// <summary>
        /// Determines if this vector is parallel to another vector.
        /// </summary>
        /// <param name="other">The other vector.</param>
        /// <returns>True if parallel, false otherwise.</returns>
        public bool IsParallel(IVector3d other)
        {
            if (other == null)
            {
                throw new ArgumentNullException("other");
            }

            return  Vector3DVal.AreParallel(_value, other.Value);
        }

        /// <summary>
        /// Determines if this vector is perpendicular to another vector.
        /// </summary>
        /// <param name="other">The other vector.</param>
        /// <returns>True if perpendicular, false otherwise.</returns>
        public bool IsPerpendicular(IVector3d other)
        {
            if (other == null)
            {
                throw new ArgumentNullException("other");
            }

            return Vector3DVal.ArePerpendicular(_value, other.Value);
        }

        /// <summary>
        /// Adds the specified vector to this one.
        /// </summary>
        /// <param name="other">The vector to add.</param>
        /// <returns>The sum of these vectors.</returns>
        public IVector3d Add(IVector3d other)
        {
            if (other == null)
            {
                throw new ArgumentNullException("other");
            }

            return new Vector3d(_value + other.Value);
        }

        /// <summary>
        /// Subtracts the specified vector from this one.
        /// </summary>
        /// <param name="other">The vector to subtract.</param>
        /// <returns>The difference of these vectors.</returns>
        public IVector3d Subtract(IVector3d other)
        {
            if (other == null)
            {
                throw new ArgumentNullException("other");
            }

            return new Vector3d(_value - other.Value);
        }

        /// <summary>
        /// Scales this vector by the specified scale factor.
        /// </summary>
        /// <param name="scale">The scale factor.</param>
        /// <returns>The scaled vector.</returns>
        public IVector3d ScalarMultiply(double scale)
        {
            return new Vector3d(_value * scale);
        }

        /// <summary>
        /// Forms the cross product of this vector with another.
        /// </summary>
        /// <param name="other">The other vector.</param>
        /// <returns>The cross product.</returns>
        public IVector3d CrossProduct(IVector3d other)
        {
            if (other == null)
            {
                throw new ArgumentNullException("other");
            }

            return new Vector3d(_value * other.Value);
        }

        /// <summary>
        /// Forms the dot product of this vector with another.
        /// </summary>
        /// <param name="other">The other vector.</param>
        /// <returns>The dot product.</returns>
        public double DotProduct(IVector3d other)
        {
            if (other == null)
            {
                throw new ArgumentNullException("other");
            }

            return Vector3DVal.DotProduct(_value, other.Value);
        }

        /// <summary>
        /// Measures the angle between this vector and another.
        /// </summary>
        /// <param name="other">The other vector.</param>
        /// <returns>The angle between these vectors in radians.</returns>
        /// <exception cref="ArgumentOutOfRangeException"><paramref name="other" /> is the zero vector.</exception>
        [Unit(FenleLio.Framework.DerivedDimension.Angle)]
        [TypeConverter(typeof(UnitConverter))]
        public double AngleBetween(IVector3d other)
        {
            if (other == null)
            {
                throw new ArgumentNullException("other");
            }

            return Vector3DVal.AngleBetween(_value, other.Value);
        }

        /// <summary>
        /// Normalize this vector.
        /// </summary>
        public void Unitize()
        {
            // Assigning through Value raises the change and persistence notifications.
            Value = Vector3DVal.Normalize(_value);
        }

        /// <summary>
        /// Transforms this vector using an axis 2 placement.
        /// </summary>
        /// <param name="axis2Placement">The axis 2 placement by which to transform this vector.</param>
        public override void Place(IAxis2Placement axis2Placement)
        {
            if (axis2Placement == null)
            {
                throw new ArgumentNullException("axis2Placement");
            }

            // Like Transform, this goes through the Value setter, so notifications are raised.
            Value = _value * axis2Placement.Value;
        }

        /// <summary>
        /// Gets whether the given transformation can be transformed to this vector.
        /// </summary>
        /// <param name="transformation">The proposed transformation.</param>
        /// <returns>True if valid, false otherwise.</returns>
        public override bool CanTransform(ITransformation transformation)
        {
            if (transformation == null)
            {
                throw new ArgumentNullException("transformation");
            }

            // Any transformation that is not null is accepted, projective ones included.
            return true;
        }

        /// <summary>
        /// Transforms this vector using the given transformation.
        /// </summary>
        /// <param name="transformation">The transformation with which to transform this vector.</param>
        public override void Transform(ITransformation transformation)
        {
            if (transformation == null)
            {
                throw new ArgumentNullException("transformation");
            }

            // Assigning through Value raises the change and persistence notifications.
            Value = transformation.TransformVector(Value);
        }

        /// <summary>
        /// Produces a new Vector3d that is transformed by the specified IAxis2Placement.
        /// </summary>
        /// <param name="axis2Placement">The IAxis2Placement that was used to transform the new Vector3d.</param>
        /// <returns>The Vector3d after transformation by the IAxis2Placement.</returns>
        public override IGeometry GetPlacedGeometry(IAxis2Placement axis2Placement)
        {
            if (axis2Placement == null)
            {
                throw new ArgumentNullException("axis2Placement");
            }
            else
            {
                return new Vector3d(axis2Placement.TransformVector(_value));
            }
        }

        /// <summary>
        /// Produces a new Vector3d that is transformed by the specified ITransformation.
        /// </summary>
        /// <param name="transformation">The ITransformation that was used to transform the new Vector3d.</param>
        /// <returns>The Vector3d after transformation by the ITransformation.</returns>
        public override IGeometry GetTransformedGeometry(ITransformation transformation)
        {
            if (transformation == null)
            {
                throw new ArgumentNullException("transformation");
            }
            else
            {
                return new Vector3d(transformation.TransformVector(_value));
            }
        }

        /// <summary>
        /// Overloaded negation operator for &lt;-Vector3d&gt;.
        /// </summary>
        public static Vector3d operator -(Vector3d vector)
        {
            if (vector == null)
            {
                throw new ArgumentNullException("vector");
            }

            return new Vector3d(-vector.Value);
        }

        /// <summary>
        /// Overloaded addition operator for &lt;Vector3d + Vector3d&gt;.
        /// </summary>
        public static Vector3d operator +(Vector3d left, Vector3d right)
        {
            if (left == null)
            {
                throw new ArgumentNullException("left");
            }

            if (right == null)
            {
                throw new ArgumentNullException("right");
            }

            return new Vector3d(left.Value + right.Value);
        }

        /// <summary>
        /// Overloaded subtraction operator for &lt;Vector3d - Vector3d&gt;.
        /// </summary>
        public static Vector3d operator -(Vector3d left, Vector3d right)
        {
            if (left == null)
            {
                throw new ArgumentNullException("left");
            }

            if (right == null)
            {
                throw new ArgumentNullException("right");
            }

            return new Vector3d(left.Value - right.Value);
        }

        /// <summary>
        /// Gets the value of this vector in a zero-indexed manner.
        /// </summary>
        /// <param name="index">Zero-indexed value representing which compoment of the vector to retrieve.</param>
        /// <returns>The value of the component specified.</returns>
        /// <exception cref="IndexOutOfRangeException"><paramref name="index"/> is out of range.</exception>
        public double this[int index]
        {
            get
            {
                switch (index)
                {
                    case 0:
                        return _value.X;

                    case 1:
                        return _value.Y;

                    case 2:
                        return _value.Z;

                    default:
                        throw new IndexOutOfRangeException();
                }
            }

            set
            {
                switch (index)
                {
                    case 0:
                        _value = new Vector3DVal(value, _value.Y, _value.Z);
                        break;

                    case 1:
                        _value = new Vector3DVal(_value.X, value, _value.Z);
                        break;

                    case 2:
                        _value = new Vector3DVal(_value.X, _value.Y, value);
                        break;

                    default:
                        throw new IndexOutOfRangeException();
                }

                OnGeometryChanged();
                this.RaiseNotifyPersistableStateChanged ();
            }
        }

        /// <summary>
        /// Overloaded multiplication operator for &lt;double * Vector3d&gt;.
        /// </summary>
        public static Vector3d operator *(double scale, Vector3d right)
        {
            if (right == null)
            {
                throw new ArgumentNullException("right");
            }

            return new Vector3d(scale * right._value);
        }

        /// <summary>
        /// Overloaded multiplication operator for &lt;Vector3d * double&gt;.
        /// </summary>
        public static Vector3d operator *(Vector3d left, double scale)
        {
            if (left == null)
            {
                throw new ArgumentNullException("left");
            }

            return new Vector3d(left._value * scale);
        }

        /// <summary>
        /// Overloaded division operator for &lt;Vector3d / double&gt;.
        /// </summary>
        public static Vector3d operator /(Vector3d left, double scale)
        {
            if (left == null)
            {
                throw new ArgumentNullException("left");
            }

            // Rejects divisors within MathUtil.EffZero of zero, not just an exact 0, so very small
            // scales also throw.
            if (System.Math.Abs(scale) <= MathUtil.EffZero)
            {
                throw new DivideByZeroException(StringManager.GetString("DivideByZeroException"));
            }

            return new Vector3d(left._value / scale);
        }

        /// <summary>
        /// Overloaded multiplication operator for Cross Product &lt;Vector3d * Vector3d&gt;.
        /// </summary>
        public static Vector3d operator *(Vector3d left, Vector3d right)
        {
            if (left == null)
            {
                throw new ArgumentNullException("left");
            }

            if (right == null)
            {
                throw new ArgumentNullException("right");
            }

            // Here * on two vectors is the cross product, not a component-wise product.
            return new Vector3d(left._value * right._value);
        }

        /// <summary>
        /// Overloaded multiplication operator &lt;3x3Matrix * Vector3d&gt;.
        /// </summary>
        /// <remarks>Uses Matrix index<zero-based> as the row and the Vector3d index as the column.</remarks>
        public static Vector3d operator *(IMatrix left, Vector3d right)
        {
            // left is not null-checked, so a null matrix fails when its Columns is read.
            if (left.Columns != 3 || left.Rows != 3)
            {
                throw new ArgumentException("Matrix must be 3x3 to perform multiplication and guarantee 3 dimensional vector result.");
            }

            // Matrix row * Vector3d column
            Vector3d result = new Vector3d();

            for (int i = 0; i < 3; i++)
            {
                for (int j = 0; j < 3; j++)
                {
                    // Each += goes through the indexer setter, so a new result raises nine change
                    // notifications. result[i] = sum of left[i, j] * right[j].
                    result[i] += right[j] * left[i, j];
                }
            }

            return result;
        }

        public static Vector3d Negate(Vector3d vector)
        {
            return -vector;
        }

        public static Vector3d Add(Vector3d left, Vector3d right)
        {
            return left + right;
        }

        public static Vector3d Subtract(Vector3d left, Vector3d right)
        {
            return left - right;
        }

        public static Vector3d Multiply(Vector3d left, double scale)
        {
            return left * scale;
        }

        public static Vector3d Multiply(double scale, Vector3d right)
        {
            return scale * right;
        }

        public static Vector3d Divide(Vector3d left, double scale)
        {
            return left / scale;
        }

        /// <summary>
        /// Deserializes this vector.
        /// </summary>
        /// <param name="reader">The reader from which to deserialize.</param>
        public override void DeserializeSimpleTypeMembers(IFenleLioSimpleTypeReader reader)
        {
            base.DeserializeSimpleTypeMembers(reader);

            // All three components must read successfully. If any is missing, the previous value
            // is kept, which is zero for a new instance.
            if ((reader.ReadValue("X", out double x)) &&
                (reader.ReadValue("Y", out double y)) &&
                (reader.ReadValue("Z", out double z)))
            {
                _value = new Vector3DVal(x, y, z);
            }
        }

        /// <summary>
        /// Serializes this vector.
        /// </summary>
        /// <param name="writer">The writer to which to save.</param>
        public override void SerializeSimpleTypeMembers(IFenleLioSimpleTypeWriter writer)
        {
            base.SerializeSimpleTypeMembers(writer);

            writer.WriteValue("X", _value.X);
            writer.WriteValue("Y", _value.Y);
            writer.WriteValue("Z", _value.Z);
        }

        #endregion

        /// <summary>
        /// Tests whether the specified object is a value equal to this vector.
        /// </summary>
        /// <param name="obj">The vector to test for equality.</param>
        /// <returns>True if equal, false otherwise.</returns>
        public override bool Equals(object obj)
        {
            // for vectors, comparison of vectors is done by distance from one to the other
            if (obj is IVector3d)
            {
                // Equality is tolerance-based: two vectors are equal when the length of their
                // difference is near zero, judged by MathUtil.IsZero.
                return MathUtil.IsZero((Subtract(obj as IVector3d)).Length);
            }
            else
            {
                return base.Equals(obj);
            }
        }

        public override int GetHashCode()
        {
            // Because Equals uses a tolerance, vectors that compare equal can still give different
            // hash codes, so hashed collections may not match them.
            return X.GetHashCode() ^ Y.GetHashCode() ^ Z.GetHashCode();
        }

        Vector3d IControlPoint<Vector3d>.ScalarMultiply(double scale)
        {
            return new Vector3d(_value * scale);
        }

        Vector3d IControlPoint<Vector3d>.Add(Vector3d other)
        {
            return new Vector3d(_value + other._value);
        }

        IList<double> IControlPoint<Vector3d>.GetRangeValues()
        {
            return _value.GetRangeValues();
        }

        Vector3d IControlPoint<Vector3d>.SetRangeValues(IList<double> range)
        {
            Vector3DVal result = _value.SetRangeValues(range);
            return new Vector3d(result);
        }

        public override string ToString()
        {
            return string.Format("{{{0},{1},{2}}}", _value.X.ToString(), _value.Y.ToString(), _value.Z.ToString());
        }

        public string ToString(IFormatProvider provider)
        {
            return string.Format("{{{0},{1},{2}}}", _value.X.ToString(provider), _value.Y.ToString(provider), _value.Z.ToString(provider));
        }

        public string ToString(string format)
        {
            return string.Format("{{{0},{1},{2}}}", _value.X.ToString(format), _value.Y.ToString(format), _value.Z.ToString(format));
        }

        public string ToString(string format, IFormatProvider provider)
        {
            return string.Format(
                "{{{0},{1},{2}}}",
                _value.X.ToString(format, provider),
                _value.Y.ToString(format, provider),
                _value.Z.ToString(format, provider));
        }

        /// <summary>
        /// Addto this by other.
        /// </summary>
        /// <param name="other">Instance to add to this.</param>
        public void AssignAdd(IVector3d other)
        {
            // Compound assignment with no change or persistence notification; other must not be
            // null.
            _value += other.Value;
        }

        /// <summary>
        /// Multiply this by other, component by component.
        /// </summary>
        /// <param name="other">Instance to multiply this by.</param>
        public void AssignMul(IVector3d other)
        {
            _value = new Vector3DVal(_value.X * other.X, _value.Y * other.Y, _value.Z * other.Z);
        }

        /// <summary>
        /// Multiply this by a scale factor.
        /// </summary>
        /// <param name="scale">The scale factor.</param>
        public void AssignScale(double scale)
        {
            _value *= scale;
        }

        public void AssignAddScale(IVector3d other, double scale)
        {
            // Adds other scaled by scale, for example (1, 0, 0) + 2 * (0, 1, 0) = (1, 2, 0). No
            // notifications are raised.
            _value += other.Value * scale;
        }
    }
}
