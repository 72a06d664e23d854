namespace FenleLio.Geometry
{
    using System;
    using System.Collections.Generic;
    using System.ComponentModel;

    using FenleLio.Framework;
    using FenleLio.Math;

    /// <summary>
    /// A (non-homogeneous) point in 3D space (immutable).
    /// </summary>
    [TypeConverter(typeof(Point3dConverter))]
    public class Point3d : GeometryImpl, IPoint3d, ICartesianPoint, IControlPoint<Point3d>, IPointCylindrical, IPointSpherical
    {
        #region Constructors

        /// <summary>
        /// Initializes a new instance of the <see cref="Point3d"/> class.
        /// </summary>
        public Point3d()
            : base(true)
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="Point3d"/> class.
        /// </summary>
        /// <param name="x">The "x" coordinate.</param>
        /// <param name="y">The "y" coordinate.</param>
        /// <param name="z">The "z" coordinate.</param>
        public Point3d(double x, double y, double z)
            : this()
            => _value = new Point3DVal(x, y, z);

        /// <summary>
        /// Initializes a new instance of the <see cref="Point3d"/> class.
        /// </summary>
        /// <param name="point">The real point to clone.</param>
        public Point3d(IPoint3d point)
            : this()
        {
            if (point == null)
            {
                throw new ArgumentNullException(nameof(point));
            }

            // Copies the other point's value, so later changes to the source do not affect this
            // instance.
            _value = new Point3DVal(point);
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="Point3d"/> class.
        /// </summary>
        /// <param name="vector">The vector to clone.</param>
        public Point3d(IVector3d vector)
            : this()
            => _value = vector == null
                ? throw new ArgumentNullException(nameof(vector))
                : new Point3DVal(vector.X, vector.Y, vector.Z);

        /// <summary>
        /// Initializes a new instance of the <see cref="Point3d"/> class.
        /// </summary>
        /// <param name="vector">The vector to clone.</param>
        public Point3d(Vector3DVal vector)
            : this()
            => _value = new Point3DVal(vector.X, vector.Y, vector.Z);

        /// <summary>
        /// Initializes a new instance of the <see cref="Point3d"/> class.
        /// </summary>
        /// <param name="pointVal">The point value to clone.</param>
        public Point3d(Point3DVal pointVal)
            : this() => _value = pointVal;

        /// <summary>
        /// Create a Point3d from Cylindrical coordinates.
        /// </summary>
        /// <param name="radius">The radius.</param>
        /// <param name="angle">The angle in radians from the positive x-axis.</param>
        /// <param name="height">The height.</param>
        /// <returns>A Cartesian point equivalent to the specified radius, angle, height in space.</returns>
        public static Point3d Cylindrical(double radius, double angle, double height)
        {
            // Cylindrical-to-Cartesian conversion with the angle measured from +x in the z=0
            // plane; for example, radius 2, angle π/2 and height 5 give about (0, 2, 5).
            var x = radius * Math.Cos(angle);
            var y = radius * Math.Sin(angle);
            var z = height;
            return new Point3d(x, y, z);
        }

        /// <summary>
        /// Computes the centroid of the point cloud.
        /// </summary>
        /// <param name="pointCloud">The point cloud.</param>
        /// <returns>The centroid, computed as the average of all of the points in the point cloud.</returns>
        public static IPoint3d PointCloudCentroid(IEnumerable<IPoint3d> pointCloud)
        {
            var count = 0;
            Vector3DVal sum = new Vector3DVal();
            // The input is enumerated once, so a lazy sequence is evaluated only a single time.
            foreach (var point in pointCloud)
            {
                sum += new Vector3DVal(point);
                count++;
            }

            // For an empty sequence the count stays 0 and the sum stays the default vector, so the
            // division receives a zero divisor. A null sequence throws as soon as the foreach
            // starts.
            return new Point3d(sum / count);
        }

        #endregion Constructors

        /// <summary>
        /// Change the value of a Point (not necessarily preserving geometry or topology).
        /// </summary>
        [Browsable(false)]
        public Point3DVal Value
        {
            get
            {
                return _value;
            }

            set
            {
                // The field is assigned before the events are raised, so handlers see the new
                // value.
                _value = value;
                OnGeometryChanged();
                RaiseNotifyPersistableStateChanged();
            }
        }

        /// <inheritdoc/>
        public override void Place(IAxis2Placement axis2Placement)
        {
            if (axis2Placement == null)
            {
                throw new ArgumentNullException(nameof(axis2Placement));
            }

            // Like Transform, this goes through the Value setter, so notifications are raised.
            Value = _value * axis2Placement.Value;
        }

        /// <inheritdoc/>
        public override bool CanTransform(ITransformation transformation)
        {
            if (transformation == null)
            {
                throw new ArgumentNullException(nameof(transformation));
            }

            // Every non-null transformation is accepted, because a point has no shape that a
            // transformation could invalidate.
            return true;
        }

        /// <inheritdoc/>
        public override void Transform(ITransformation transformation)
        {
            if (transformation == null)
            {
                throw new ArgumentNullException(nameof(transformation));
            }

            // Assigning through Value rather than _value makes the transform raise the
            // geometry-changed and persistable-state notifications.
            this.Value = transformation.TransformPoint(this.Value);
        }

        /// <inheritdoc/>
        public override IGeometry GetPlacedGeometry(IAxis2Placement axis2Placement)
        {
            if (axis2Placement == null)
            {
                throw new ArgumentNullException(nameof(axis2Placement));
            }

            // This returns a new point and leaves this instance unchanged, unlike Place.
            return new Point3d(axis2Placement.TransformPoint(_value));
        }

        /// <inheritdoc/>
        public override IGeometry GetTransformedGeometry(ITransformation transformation)
        {
            if (transformation == null)
            {
                throw new ArgumentNullException(nameof(transformation));
            }

            // This builds a new point and leaves this instance untouched.
            return new Point3d(transformation.TransformPoint(_value));
        }

        /// <summary>
        /// Set the value of the point (because this is an immutible point).
        /// </summary>
        /// <param name="point">The point whose value is taken.</param>
        public void SetCanonical(IPoint3d point)
        {
            // A null point throws NullReferenceException here rather than ArgumentNullException.
            // Only the Value property-changed event is raised.
            this._value = point.Value;
            RaiseNotifyPersistablePropertyChanged(nameof(Value));
        }

        /// <summary>
        /// Set the value of the point to the specified coordinates.
        /// </summary>
        /// <param name="x">The "x" coordinate.</param>
        /// <param name="y">The "y" coordinate.</param>
        /// <param name="z">The "z" coordinate.</param>
        public void SetCanonical(double x, double y, double z)
        {
            this._value = new Point3DVal(x, y, z);
            RaiseNotifyPersistablePropertyChanged(nameof(Value));
        }

        #region IPoint3d implementation

        /// <summary>
        /// Gets or sets the x value of the point.
        /// </summary>
        /// <value>The X.</value>
        public double X
        {
            get => _value.X;

            set
            {
                // The comparison suppresses the change notification when the value is unchanged.
                // NaN never compares equal, so assigning NaN always raises it.
                if (value != _value.X)
                {
                    // Point3DVal is rebuilt with the other two coordinates copied, because only
                    // this one coordinate is replaced.
                    _value = new Point3DVal(value, _value.Y, _value.Z);
                    RaiseNotifyPersistablePropertyChanged(nameof(X));
                }
            }
        }

        /// <summary>
        /// Gets or sets the Y value of the point.
        /// </summary>
        /// <value>The Y.</value>
        public double Y
        {
            get => _value.Y;

            set
            {
                // The notification is raised only when Y actually changes. NaN always counts as a
                // change.
                if (value != _value.Y)
                {
                    _value = new Point3DVal(_value.X, value, _value.Z);
                    RaiseNotifyPersistablePropertyChanged(nameof(Y));
                }
            }
        }

        /// <summary>
        /// Gets or sets the Z.
        /// </summary>
        /// <value>The Z.</value>
        public double Z
        {
            get => _value.Z;

            set
            {
                // The notification is raised only when Z actually changes. NaN always counts as a
                // change.
                if (value != _value.Z)
                {
                    _value = new Point3DVal(_value.X, _value.Y, value);
                    RaiseNotifyPersistablePropertyChanged(nameof(Z));
                }
            }
        }

        /// <summary>
        /// Adds the specified translation.
        /// </summary>
        /// <param name="other">The translation.</param>
        /// <returns>The resulting point.</returns>
        IPoint3d IPoint3d.Add(IVector3d other)
        {
            if (other == null)
            {
                throw new ArgumentNullException(nameof(other));
            }

            // This returns a new point translated by the vector and leaves this instance
            // unchanged.
            return new Point3d(_value + other.Value);
        }

        /// <summary>
        /// Converts this instance to cylindrical coordinates.
        /// </summary>
        /// <returns>The point coordinates in the cylindrical coordinate system.</returns>
        IPointCylindrical IPoint3d.ToCylindrical()
            => this;

        /// <summary>
        /// Converts this instance to spherical coordinates.
        /// </summary>
        /// <returns>The point coordinates in the spherical coordinate system.</returns>
        IPointSpherical IPoint3d.ToSpherical()
            => this;

        /// <summary>
        /// Computes the signed difference between two points.
        /// </summary>
        /// <param name="other">The other.</param>
        /// <returns>
        /// An <see cref="IVector3d"/>.
        /// </returns>
        /// <exception cref="ArgumentNullException">other.</exception>
        public IVector3d Subtract(IPoint3d other)
        {
            if (other == null)
            {
                throw new ArgumentNullException(nameof(other));
            }

            // The result points from other to this point, that is, this minus other.
            return new Vector3d(_value - other.Value);
        }

        /// <summary>
        /// Converts this instance to a vector.  The target instance is assumed to be a translation from the origin.
        /// </summary>
        /// <returns>An <see cref="IVector3d" />.</returns>
        public IVector3d ToVectorFromOrigin()
            => new Vector3d(this);

        /// <summary>
        /// Return the distance from the target point to the other point.
        /// </summary>
        /// <param name="other">The other point.</param>
        /// <returns>The distance from the target point to the other point.</returns>
        public double DistanceTo(IPoint3d other)
        {
            if (other == null)
            {
                throw new ArgumentNullException(nameof(other));
            }

            // The Euclidean distance equals the length of the difference vector, so the result is
            // never negative.
            return (_value - other.Value).Length;
        }

        #endregion IPoint3d implementation

        #region IPointCylindrical Members

        /// <summary>
        /// Gets or sets the radius.
        /// </summary>
        /// <value>The radius.</value>
        double IPointCylindrical.Radius
        {
            get
            {
                // The cylindrical radius ignores Z and is the distance from the z axis. For
                // example, (3, 4, 7) gives 5.
                return Math.Sqrt((_value.X * _value.X) + (_value.Y * _value.Y));
            }

            set
            {
                // The angle must be read before _value changes, because it is derived from the
                // current x and y. At x = y = 0, Atan2 returns 0, so the new radius is laid along
                // +x.
                var angle = ((IPointCylindrical)this).Angle;
                _value = new Point3DVal(value * Math.Cos(angle), value * Math.Sin(angle), _value.Z);
                OnGeometryChanged();
                RaiseNotifyPersistableStateChanged();
            }
        }

        /// <summary>
        /// Gets or sets the angle.  (In cylindrical coordinates, angle specifies the angle measured from the
        /// plane x=0, y=0 to the vector (x,y,0).
        /// </summary>
        /// <value>The angle.</value>
        double IPointCylindrical.Angle
        {
            get
            {
                // Atan2 returns a value in (-π, π], so points below the x axis report negative
                // angles rather than angles near 2π.
                return Math.Atan2(_value.Y, _value.X);
            }

            set
            {
                // The current horizontal radius is captured first so that only the direction
                // changes. For example, a point at (3, 4, z) keeps radius 5 for any new angle.
                var r = ((IPointCylindrical)this).Radius;
                _value = new Point3DVal(r * Math.Cos(value), r * Math.Sin(value), _value.Z);
                OnGeometryChanged();
                RaiseNotifyPersistableStateChanged();
            }
        }

        /// <summary>
        /// Gets or sets the height.
        /// </summary>
        /// <value>The height.</value>
        double IPointCylindrical.Height
        {
            get
            {
                return _value.Z;
            }

            set
            {
                _value = new Point3DVal(_value.X, _value.Y, value);
                OnGeometryChanged();
                RaiseNotifyPersistableStateChanged();
            }
        }

        /// <summary>
        /// Sets the cylindrical point cylindrical angle height.
        /// </summary>
        /// <param name="radius">The radius.</param>
        /// <param name="angle">The angle.</param>
        /// <param name="height">The height.</param>
        void IPointCylindrical.SetCanonical(double radius, double angle, double height)
        {
            _value = new Point3DVal(radius * Math.Cos(angle), radius * Math.Sin(angle), height);
            OnGeometryChanged();
            RaiseNotifyPersistableStateChanged();
        }

        /// <summary>
        /// Returns this instance as a Cartesian point.
        /// </summary>
        /// <returns>An <see cref="IPoint3d" />.</returns>
        IPoint3d IPointCylindrical.ToCartesian()
            => this;

        #endregion IPointCylindrical Members

        #region IPointSpherical Members

        /// <summary>
        /// Gets or sets the radius.
        /// </summary>
        /// <value>The radius.</value>
        double IPointSpherical.Radius
        {
            get
            {
                // This is the full distance from the origin. For example, (2, 3, 6) gives 7.
                return Math.Sqrt(_value.X * _value.X + _value.Y * _value.Y + _value.Z * _value.Z);
            }

            set
            {
                // The angle and azimuth are read before _value is replaced because both are
                // derived from the current coordinates. At the origin both come back as 0, so a
                // new radius places the point on +x.
                var c = (IPointSpherical)this;
                var angle = c.Angle;
                var azimuth = c.Azimuth;
                _value = new Point3DVal(value * Math.Cos(angle) * Math.Cos(azimuth),
                                        value * Math.Sin(angle) * Math.Cos(azimuth),
                                        value * Math.Sin(azimuth));
                OnGeometryChanged();
                RaiseNotifyPersistableStateChanged();
            }
        }

        /// <summary>
        /// Gets or sets the angle.
        /// </summary>
        /// <value>The angle (in the plane z=constant) in radians.</value>
        double IPointSpherical.Angle
        {
            get
            {
                return Math.Atan2(_value.Y, _value.X);
            }

            set
            {
                var c = (IPointSpherical)this;
                var r = c.Radius;
                var azimuth = c.Azimuth;
                // Only the horizontal projection is rotated, using the current radius and azimuth.
                // Z is kept as it was, so the spherical radius and azimuth stay the same.
                _value = new Point3DVal(r * Math.Cos(value) * Math.Cos(azimuth),
                                        r * Math.Sin(value) * Math.Cos(azimuth),
                                        _value.Z);
                OnGeometryChanged();
                RaiseNotifyPersistableStateChanged();
            }
        }

        /// <summary>
        /// Gets or sets the azimuth.
        /// </summary>
        /// <value>The azimuth (in the plane z=constant) in radians.</value>
        double IPointSpherical.Azimuth
        {
            get
            {
                // The second argument to Atan2 is never negative, so the azimuth lies in [-π/2,
                // π/2] and is measured from the z=0 plane, not from the z axis. For example, (1,
                // 0, 1) gives π/4.
                return Math.Atan2(_value.Z, Math.Sqrt(_value.X * _value.X + _value.Y * _value.Y));
            }

            set
            {
                // The radius and angle are taken before the write because the setter rebuilds all
                // three coordinates from them. On the z axis the angle reads as 0, so changing the
                // azimuth moves the point into the x-z plane.
                var c = (IPointSpherical)this;
                var r = c.Radius;
                var angle = c.Angle;
                _value = new Point3DVal(r * Math.Cos(angle) * Math.Cos(value),
                                        r * Math.Sin(angle) * Math.Cos(value),
                                        r * Math.Sin(value));
                OnGeometryChanged();
                RaiseNotifyPersistableStateChanged();
            }
        }

        /// <summary>
        /// Sets the spherical point.
        /// </summary>
        /// <param name="radius">The radius (distance from origin).</param>
        /// <param name="angle">The angle of the projection onto z=0 plane, measured from the positive "x" axis.</param>
        /// <param name="azimuth">The azimuth of the point, measured from the plane z=0.</param>
        void IPointSpherical.SetCanonical(double radius, double angle, double azimuth)
        {
            // Z comes from sin(azimuth) and the horizontal components are scaled by cos(azimuth).
            // For example, radius 2, angle 0 and azimuth π/6 give about (1.732, 0, 1).
            _value = new Point3DVal(
                radius * Math.Cos(angle) * Math.Cos(azimuth),
                radius * Math.Sin(angle) * Math.Cos(azimuth),
                radius * Math.Sin(azimuth));
            OnGeometryChanged();
            RaiseNotifyPersistableStateChanged();
        }

        /// <summary>
        /// Returns this instance as a Cartesian point.
        /// </summary>
        /// <returns>An <see cref="IPoint3d" />.</returns>
        IPoint3d IPointSpherical.ToCartesian()
            => this;

        #endregion IPointSpherical Members

        #region operators

        /// <summary>
        /// Implements the operator -.
        /// </summary>
        /// <param name="left">The left side.</param>
        /// <param name="right">The right side.</param>
        /// <returns>An IVector3d.</returns>
        public static Vector3d operator -(Point3d left, Point3d right)
        {
            if (left is null)
            {
                throw new ArgumentNullException(nameof(left));
            }

            if (right is null)
            {
                throw new ArgumentNullException(nameof(right));
            }

            return new Vector3d(left.Value - right.Value);
        }

        /// <summary>
        /// Implement an indexer that allows set and get values of the x,y, and z coordinate by index value.
        /// </summary>
        /// <param name="index">0 = X, 1 = Y, 2 = Z</param>
        /// <returns>A double value representing the corresponding x,y, or z coordinate.</returns>
        /// <exception cref="System.IndexOutOfRangeException">If the index is not between 0 and 2</exception>
        public double this[int index]
        {
            // return the coordinate by integer index.
            get
            {
                // The valid indices are 0 to 2, in the order X, Y, Z. Any other index throws.
                switch (index)
                {
                    case 0: return _value.X;
                    case 1: return _value.Y;
                    case 2: return _value.Z;
                    default: throw new IndexOutOfRangeException();
                }
            }

            // implement the write operation
            set
            {
                // An out-of-range index throws before any notification is raised, so the point is
                // left unchanged.
                switch (index)
                {
                    case 0: _value = new Point3DVal(value, _value.Y, _value.Z); break;
                    case 1: _value = new Point3DVal(_value.X, value, _value.Z); break;
                    case 2: _value = new Point3DVal(_value.X, _value.Y, value); break;
                    default: throw new IndexOutOfRangeException();
                }

                OnGeometryChanged();
                RaiseNotifyPersistableStateChanged();
            }
        }

        #endregion operators

        #region DeserializeSimpleTypeMembers and SerializeSimpleTypeMembers

        /// <summary>
        /// Deserializes the simple type members of this element.  Overrides the base class method.
        /// </summary>
        /// <param name="reader">The reader.</param>
        public override void DeserializeSimpleTypeMembers(IFenleLioSimpleTypeReader reader)
        {
            // The base members are read first, and then the coordinate keys.
            base.DeserializeSimpleTypeMembers(reader);

            double x, y, z;

            // The && chain stops at the first missing key. _value is replaced only when all three
            // coordinates were read, and otherwise it keeps its prior value.
            if (reader.ReadValue("X", out x) && reader.ReadValue("Y", out y) && reader.ReadValue("Z", out z))
            {
                _value = new Point3DVal(x, y, z);
            }
        }

        /// <summary>
        /// Serializes the simple type members of this element.
        /// </summary>
        /// <param name="writer">The writer.</param>
        public override void SerializeSimpleTypeMembers(IFenleLioSimpleTypeWriter writer)
        {
            // The key names written here must match those read in DeserializeSimpleTypeMembers.
            base.SerializeSimpleTypeMembers(writer);

            writer.WriteValue("X", _value.X);
            writer.WriteValue("Y", _value.Y);
            writer.WriteValue("Z", _value.Z);
        }

        #endregion DeserializeSimpleTypeMembers and SerializeSimpleTypeMembers

        #region IEquatable<IPoint3d> Members

        /// <summary>
        /// Determines whether the specified point is equal to this instance.
        /// </summary>
        /// <param name="other">The point to compare with this instance.</param>
        /// <returns>
        /// <c>true</c> if the distance between the points is zero; otherwise, <c>false</c>.
        /// </returns>
        public bool Equals(IPoint3d? other)
            => !(other is null) && MathUtil.IsZero(Subtract(other).Length);

        #endregion IEquatable<IPoint3d> Members

        #region Override methods

        /// <summary>
        /// Determines whether the specified <see cref="T:System.Object"/> is equal to this instance.
        /// </summary>
        /// <param name="obj">The <see cref="T:System.Object"/> to compare with this instance.</param>
        /// <returns>
        /// <c>true</c> if the specified <see cref="T:System.Object"/> is equal to this instance; otherwise, <c>false</c>.
        /// </returns>
        public override bool Equals(object? obj)
        {
            // Any IPoint3d is compared by distance. Anything else falls back to the base
            // comparison.
            if (obj is IPoint3d)
            {
                return MathUtil.IsZero(Subtract((obj as IPoint3d)!).Length);
            }

            return base.Equals(obj);
        }

        /// <summary>
        /// Returns a hash code for this instance.
        /// </summary>
        /// <returns>
        /// A hash code for this instance, suitable for use in hashing algorithms and data structures like a hash table.
        /// </returns>
        public override int GetHashCode()
        {
            // Equals allows a small distance, so points it calls equal can differ in every
            // coordinate bit; only a hash shared by all points agrees with it.
            return 0;
        }

        #endregion Override methods

        #region IControlPoint<Point3d> Members

        /// <summary>
        /// Multiply the point by a scaling factor.
        /// </summary>
        /// <param name="scale">The scaling factor.</param>
        /// <returns>The scaled point.</returns>
        Point3d IControlPoint<Point3d>.ScalarMultiply(double scale)
        {
            // Each coordinate is multiplied by the factor. For example, scale 2 turns (1, 2, 3)
            // into (2, 4, 6).
            return new Point3d(_value.X * scale, _value.Y * scale, _value.Z * scale);
        }

        /// <summary>
        /// Add a point to the given point.
        /// </summary>
        /// <param name="other">The other point to add.</param>
        /// <returns>The point that represents the sum of thos points.</returns>
        Point3d IControlPoint<Point3d>.Add(Point3d other)
        {
            // This is component-wise addition as used for control-point blending, and it returns a
            // new point.
            return new Point3d(X + other.X, Y + other.Y, Z + other.Z);
        }

        /// <summary>
        /// Gets the range values.
        /// </summary>
        /// <returns>A list of values that can be used to serialize coordinates of the point.</returns>
        IList<double> IControlPoint<Point3d>.GetRangeValues()
        {
            return _value.GetRangeValues();
        }

        /// <summary>
        /// Sets the range values.
        /// </summary>
        /// <param name="range">A list of values that can be used to serialize coordinates of the point.</param>
        /// <returns>A new point set to the specified point list.</returns>
        Point3d IControlPoint<Point3d>.SetRangeValues(IList<double> range)
        {
            return new Point3d(_value.SetRangeValues(range));
        }

        #endregion IControlPoint<Point3d> Members

        #region ToString methods

        /// <summary>
        /// Converts the point to a string representation.
        /// </summary>
        /// <returns>A string of the form (x.xx,    y.yy,    z.zz).</returns>
        public override string ToString()
        {
            // The coordinates are formatted with the current culture, so the decimal separator
            // depends on it.
            return "(" + _value.X.ToString() + ",    " + _value.Y.ToString() + ",    " + _value.Z.ToString() + ")";
        }

        /// <summary>
        /// Converts the point to a string representation.
        /// </summary>
        /// <param name="format">A format specifier to apply.</param>
        /// <returns>A string of the form (x.xx,    y.yy,    z.zz).</returns>
        public string ToString(string format)
        {
            return "(" + _value.X.ToString(format) + ",    " + _value.Y.ToString(format) + ",    " + _value.Z.ToString(format) + ")";
        }

        #endregion ToString methods

        #region ICartesianPoint Members

        /// <summary>
        /// Gets the dimensions.
        /// </summary>
        /// <value>The dimensions of the cartesian point.</value>
        [Browsable(false)]
        public int Dimensions
        {
            get
            {
                // This is always 3 for this type.
                return 3;
            }
        }

        #endregion ICartesianPoint Members

        /// <summary>
        /// This is the single source of the coordinates, and every setter replaces it whole.
        /// </summary>
        private Point3DVal _value;
    }
}
