using System;
using System.Collections.Generic;
using FenleLio.Framework;
using System.ComponentModel;
using FenleLio.Math;

namespace FenleLio.Geometry
{
    /// <summary>
    /// Defines a local coordinate system via its position and two axes.
    /// </summary>
    [TypeConverter( typeof( Axis2PlacementConverter ) )]
    [Unit( BaseDimension.Unitless )]
    public class Axis2Placement : GeometryImpl, IAxis2Placement, IEquatable<IAxis2Placement>
    {
        #region Instance Data
        /// <summary><see cref="Value"/></summary>
        private AffineMatrix3DVal _affineMatrix;

        /// <summary>Matrix value rejected by <see cref="Value"/>.</summary>
        private static AffineMatrix3DVal _testMatrix;
        #endregion


        #region Constructors

        /// <summary>
        /// Construct an axis placement at the origin.
        /// </summary>
        /// <remarks>
        /// The placement is initialised with <see cref="AffineMatrix3DVal.Identity"/>.
        /// </remarks>
        public Axis2Placement()
            : base( true )
        { 
            // Identity places the axes at the world origin and aligned with the world axes.
            _affineMatrix = AffineMatrix3DVal.Identity; 
        }

        /// <summary>
        /// Construct an axis placement with origin, x-axis and y-axis specified by vectors.
        /// </summary>
        /// <param name="origin">specified origin</param>
        /// <param name="xAxis">specified local x axis direction</param>
        /// <param name="yAxis">specified local y axis direction</param>
        /// <remarks>Matrix computed by constructing a transformation matrix from the specified
        /// coordinate system to the canonical system (i.e., local to world).</remarks>
        /// <seealso cref="AffineMatrix3DVal.AffineMatrix3DVal(Vector3DVal, Vector3DVal, Point3DVal)"/>
        public Axis2Placement( Point3DVal origin, Vector3DVal xAxis, Vector3DVal yAxis )
            : base( true )
        { 
            // The matrix maps local to world coordinates: x and y give the axes, and origin gives
            // the offset.
            _affineMatrix = new AffineMatrix3DVal( xAxis, yAxis, origin ); 
        }

        /// <summary>
        /// Construct an axis placement from an origin given as a position vector and two axis
        /// vectors (see <see cref="Axis2Placement(Point3DVal, Vector3DVal, Vector3DVal)"/>).
        /// </summary>
        public Axis2Placement( IVector3d origin, IVector3d xAxis, IVector3d yAxis )
            : this( new Point3DVal( origin.X, origin.Y, origin.Z ), new Vector3DVal( xAxis.X, xAxis.Y, xAxis.Z ), new Vector3DVal( yAxis.X, yAxis.Y, yAxis.Z ) )
        { }

        /// <summary>
        /// Construct an axis placement from an origin point and two axis vectors.
        /// </summary>
        public Axis2Placement( IPoint3d origin, IVector3d xAxis, IVector3d yAxis )
            : this( new Point3DVal( origin.X, origin.Y, origin.Z ), new Vector3DVal( xAxis.X, xAxis.Y, xAxis.Z ), new Vector3DVal( yAxis.X, yAxis.Y, yAxis.Z ) )
        { }

        /// <summary>
        /// Construct an axis placement from another <see cref="IAxis2Placement" />.
        /// </summary>
        public Axis2Placement( IAxis2Placement other )
            : this( other.Origin, other.XAxis, other.YAxis )
        { }

        /// <summary>
        /// Construct an axis placement via an <see cref="AffineMatrix3DVal" />.
        /// </summary>
        /// <param name="matrix">the matrix to use</param>
        public Axis2Placement( AffineMatrix3DVal matrix )
            : base( true )
        {
            _affineMatrix = matrix;
        }

        #endregion

        #region Public Properties

        /// <summary>
        /// Get/set the <see cref="AffineMatrix3DVal"/> value for this placement.
        /// </summary>
        public AffineMatrix3DVal Value
        {
            get { return _affineMatrix; }
            set
            {
                // Any value equal to _testMatrix is rejected. _testMatrix is a static field that
                // is never assigned here, so it holds the type's default.
                if (value.Equals(_testMatrix))
                    throw new ArgumentException( "Supplied matrix is invalid." );
                _affineMatrix = value;
                // A matrix change announces "Origin", not a separate matrix property.
                RaiseNotifyPersistablePropertyChanged("Origin");
                OnGeometryChanged();
            }
        }

        /// <summary><see cref="IAxis2Placement.Origin"/></summary>
        [Unit( BaseDimension.Unitless )]
        [TypeConverter( typeof( Point3DValConverter ) )]
        [RefreshProperties( RefreshProperties.All )]
        public Point3DVal Origin
        {
            get { return _affineMatrix.Offset; }
            set
            {
                // Only the offset is replaced; both axis directions are kept.
                _affineMatrix = new AffineMatrix3DVal( _affineMatrix.XAxis, _affineMatrix.YAxis, value );
                RaiseNotifyPersistablePropertyChanged("Origin");
                OnGeometryChanged();
            }
        }

        /// <summary><see cref="IAxis2Placement.XAxis"/></summary>
        [TypeConverter( typeof( Vector3DValConverter ) )]
        [RefreshProperties( RefreshProperties.All )]
        public Vector3DVal XAxis
        {
            get { return _affineMatrix.XAxis; }
            set
            {
                // Replacing the X axis keeps the stored Y axis, and Z is taken from the new
                // matrix.
                _affineMatrix = new AffineMatrix3DVal( value, _affineMatrix.YAxis, _affineMatrix.Offset );
                RaiseNotifyPersistablePropertyChanged("XAxis");
                OnGeometryChanged();
            }
        }

        /// <summary><see cref="IAxis2Placement.YAxis"/></summary>
        [TypeConverter( typeof( Vector3DValConverter ) )]
        [RefreshProperties( RefreshProperties.All )]
        public Vector3DVal YAxis
        {
            get { return _affineMatrix.YAxis; }
            set
            {
                _affineMatrix = new AffineMatrix3DVal( _affineMatrix.XAxis, value, _affineMatrix.Offset );
                RaiseNotifyPersistablePropertyChanged("YAxis");
                OnGeometryChanged();
            }
        }

        /// <summary><see cref="IAxis2Placement.ZAxis"/></summary>
        [ReadOnly( true )]
        [TypeConverter( typeof( Vector3DValConverter ) )]
        public Vector3DVal ZAxis
        {
            get { return _affineMatrix.ZAxis; }
        }

        /// <summary><see cref="IAxis2Placement.Matrix"/></summary>
        [ReadOnly( true )]
        [TypeConverter( typeof( MultiDimensionalArrayConverter ) )]
        public double[,] Matrix
        {
            // Row-vector layout: the rotation goes in the upper 3x3 and the translation in the
            // bottom row, with 0,0,0,1 in the last column.
            get { return new double[,] {{  _affineMatrix.M11, _affineMatrix.M12, _affineMatrix.M13, 0 },
                { _affineMatrix.M21, _affineMatrix.M22, _affineMatrix.M23, 0 },
                { _affineMatrix.M31, _affineMatrix.M32, _affineMatrix.M33, 0 },
                { _affineMatrix.OffsetX, _affineMatrix.OffsetY, _affineMatrix.OffsetZ, 1 } }; }
        }
        #endregion

        #region Public Functions

        /// <summary><see cref="IAxis2Placement.SetCanonical(IAxis2Placement)"/></summary>
        public void SetCanonical( IAxis2Placement placement )
        {
            if (placement == null)
                throw new ArgumentNullException( "placement" );
            // The axes are rebuilt from the other placement's values, so no state is shared with
            // it.
            _affineMatrix = new AffineMatrix3DVal( placement.XAxis, placement.YAxis, placement.Origin );
            RaiseNotifyPersistablePropertyChanged("Matrix");
            OnGeometryChanged();
        }

        /// <summary><see cref="IAxis2Placement.SetCanonical(Point3DVal, Vector3DVal, Vector3DVal)"/></summary>
        public void SetCanonical( Point3DVal origin, Vector3DVal xAxis, Vector3DVal yAxis )
        {
            _affineMatrix = new AffineMatrix3DVal( xAxis, yAxis, origin );
            RaiseNotifyPersistablePropertyChanged("Matrix");
            OnGeometryChanged();
        }

        /// <summary><see cref="IAxis2Placement.TransformAxis2Placement(IAxis2Placement)"/></summary>
        /// <see cref="AffineMatrix3DVal.TransformAxis2Placement(IAxis2Placement)"/>
        public IAxis2Placement TransformAxis2Placement( IAxis2Placement other )
        {
            if (other == null)
                throw new ArgumentNullException( "other" );
            // This matrix is applied to the other placement's matrix: _affineMatrix * other.Value.
            return new Axis2Placement( _affineMatrix * other.Value );
        }

        /// <summary><see cref="IAxis2Placement.TransformAxis2Placement(IAxis2Placement,out IAxis2Placement)"/></summary>
        public void TransformAxis2Placement( IAxis2Placement input, out IAxis2Placement result )
        {
            if (input == null)
                throw new ArgumentNullException( "input" );
            result = new Axis2Placement( _affineMatrix * input.Value );
        }

        /// <summary><see cref="IAxis2Placement.TransformVector(Vector3DVal)"/></summary>
        /// <see cref="AffineMatrix3DVal.TransformVector(Vector3DVal)"/>
        public Vector3DVal TransformVector( Vector3DVal vector )
        {
            return _affineMatrix.TransformVector( vector );
        }

        /// <summary><see cref="IAxis2Placement.TransformVector(IVector3d)"/></summary>
        /// <see cref="AffineMatrix3DVal.TransformVector(Vector3DVal)"/>
        public IVector3d TransformVector( IVector3d vector )
        {
            if (vector == null)
                throw new ArgumentNullException( "vector" );
            return new Vector3d( _affineMatrix.TransformVector( vector.Value ) );
        }

        /// <summary><see cref="IAxis2Placement.TransformPoint(Point3DVal)"/></summary>
        /// <see cref="AffineMatrix3DVal.TransformPoint(Point3DVal)"/>
        public Point3DVal TransformPoint( Point3DVal point )
        {
            return _affineMatrix.TransformPoint( point );
        }

        /// <summary><see cref="IAxis2Placement.TransformPoint(IPoint3d)"/></summary>
        /// <see cref="AffineMatrix3DVal.TransformPoint(Point3DVal)"/>
        public IPoint3d TransformPoint( IPoint3d point )
        {
            if (point == null)
                throw new ArgumentNullException( "point" );
            return new Point3d( _affineMatrix.TransformPoint( point.Value ) );
        }

        /// <summary><see cref="IAxis2Placement.TransformPoints(IEnumerable{Point3DVal})"/></summary>
        /// <see cref="AffineMatrix3DVal.TransformPoints(IEnumerable{Point3DVal})"/>
        public IEnumerable<Point3DVal> TransformPoints( IEnumerable<Point3DVal> points )
        {
            if (points == null)
                throw new ArgumentNullException( "points" );
            return _affineMatrix.TransformPoints( points );
        }

        /// <summary><see cref="IAxis2Placement.TransformForce(Vector3DVal,out Vector3DVal,out Vector3DVal)"/></summary>
        /// <see cref="AffineMatrix3DVal.TransformForce(Vector3DVal, out Vector3DVal, out Vector3DVal)"/>
        public void TransformForce( Vector3DVal force, out Vector3DVal f, out Vector3DVal m )
        {
            _affineMatrix.TransformForce( force, out f, out m );
        }

        /// <summary><see cref="IAxis2Placement.TransformForce(Vector3DVal,Point3DVal,out Vector3DVal,out Vector3DVal)"/></summary>
        /// <see cref="AffineMatrix3DVal.TransformForce(Vector3DVal,Point3DVal,out Vector3DVal,out Vector3DVal)"/>
        public void TransformForce( Vector3DVal force, Point3DVal pt, out Vector3DVal f, out Vector3DVal m )
        {
            _affineMatrix.TransformForce( force, pt, out f, out m );
        }

        /// <summary><see cref="IAxis2Placement.TransformForceMoment(Vector3DVal,Vector3DVal,out Vector3DVal,out Vector3DVal)"/></summary>
        /// <see cref="AffineMatrix3DVal.TransformForceMoment(Vector3DVal,Vector3DVal,out Vector3DVal,out Vector3DVal)"/>
        public void TransformForceMoment(Vector3DVal forceA, Vector3DVal momentA,
            out Vector3DVal forceB, out Vector3DVal momentB)
        {
            _affineMatrix.TransformForceMoment(forceA, momentA, out forceB, out momentB);
        }

        /// <summary><see cref="IAxis2Placement.Translate(Vector3DVal)"/></summary>
        public void Translate( Vector3DVal vector )
        {
            // The change event fires before the persistable state notification; the translating
            // and rotating methods below keep this same order.
            _affineMatrix = AffineMatrix3DVal.Translate( _affineMatrix, vector.X, vector.Y, vector.Z );
            OnGeometryChanged();
            RaiseNotifyPersistableStateChanged();
        }

        /// <summary><see cref="IAxis2Placement.Translate(double,double,double)"/></summary>
        public void Translate( double x, double y, double z )
        {
            _affineMatrix = AffineMatrix3DVal.Translate( _affineMatrix, x, y, z );
            OnGeometryChanged();
            RaiseNotifyPersistableStateChanged();
        }

        /// <summary><see cref="IAxis2Placement.RotateAboutAxis(double,Vector3DVal)"/></summary>
        public void RotateAboutAxis( double angle, Vector3DVal axis )
        {
            // A near-zero axis has no direction, so the rotation is refused before any change is
            // made.
            if (axis.Length <= MathUtil.EffZero)
                throw new ArithmeticException( StringManager.GetString( "ZeroLengthVectorException" ) );
            _affineMatrix = AffineMatrix3DVal.RotateAboutAxis( _affineMatrix, angle, axis );
            OnGeometryChanged();
            RaiseNotifyPersistableStateChanged();
        }

        /// <summary><see cref="IAxis2Placement.RotateAboutAxisAtPoint"/></summary>
        /// <seealso cref="AffineMatrix3DVal.RotateAboutAxisAtPoint"/>
        public void RotateAboutAxisAtPoint(double angle, Point3DVal point, Vector3DVal axis)
        {
            _affineMatrix = AffineMatrix3DVal.RotateAboutAxisAtPoint( _affineMatrix, angle, point, axis );
            OnGeometryChanged();
            RaiseNotifyPersistableStateChanged();
        }

        /// <summary><see cref="IAxis2Placement.Inverse"/></summary>
        [ReadOnly( true )]
        public Axis2Placement Inverse
        {
            // A new placement is returned each time; this one is not changed.
            get { return new Axis2Placement( _affineMatrix.Inverse ); }
        }

        /// <summary>See <see cref="AffineMatrix3DVal.ComputeEquivalentEulerAngles()"/></summary>
        public Vector3DVal ComputeEquivalentEulerAngles()
        {
            return _affineMatrix.ComputeEquivalentEulerAngles();
        }
        #endregion

        #region IGeometry Members

        /// <summary><see cref="IGeometry.Place"/></summary>
        public override void Place( IAxis2Placement axis2Placement )
        {
            if (axis2Placement == null)
                throw new ArgumentNullException( "axis2Placement" );
            // Unlike Transform, this changes the matrix without raising any change notification.
            _affineMatrix *= axis2Placement.Value;
        }

        /// <summary><see cref="IGeometry.CanTransform"/></summary>
        public override bool CanTransform( ITransformation transformation )
        {
            if (transformation == null)
                throw new ArgumentNullException( "transformation" );
            // Only rigid-body transformations are reported as supported, even though Transform
            // accepts any affine one.
            return transformation.IsRigidBody;
        }

        /// <summary><see cref="IGeometry.Transform"/></summary>
        public override void Transform( ITransformation transformation )
        {
            if (transformation == null)
                throw new ArgumentNullException( "transformation" );
            if (!transformation.IsAffine)
                throw new ArgumentException( StringManager.GetString( "NonAffineTransformationException" ) );
            else
            {
                // The translation is read from row 3 and the axes from rows 0 and 1, matching the
                // row-vector layout of Matrix.
                Point3DVal origin = new Point3DVal( transformation.Matrix[3, 0], transformation.Matrix[3, 1], transformation.Matrix[3, 2] );
                Vector3DVal xAxis = new Vector3DVal( transformation.Matrix[0, 0], transformation.Matrix[0, 1], transformation.Matrix[0, 2] );
                Vector3DVal yAxis = new Vector3DVal( transformation.Matrix[1, 0], transformation.Matrix[1, 1], transformation.Matrix[1, 2] );
                // The incoming transformation is multiplied after the current matrix.
                _affineMatrix *= new AffineMatrix3DVal( xAxis, yAxis, origin );
                OnGeometryChanged();
                RaiseNotifyPersistableStateChanged();
            }
        }

        /// <summary><see cref="IGeometry.GetPlacedGeometry(IAxis2Placement)"/></summary>
        public override IGeometry GetPlacedGeometry( IAxis2Placement axis2Placement )
        {
            if (axis2Placement == null)
                throw new ArgumentNullException( "axis2Placement" );
            // The result is a new placement; this one is left unchanged.
            return this.TransformAxis2Placement( axis2Placement );
        }

        /// <summary><see cref="IGeometry.GetTransformedGeometry"/></summary>
        public override IGeometry GetTransformedGeometry( ITransformation transformation )
        {
            if (transformation == null)
                throw new ArgumentNullException( "transformation" );
            // A clone is built from the axes and origin, so transforming it leaves this placement
            // unchanged.
            Axis2Placement clone = new Axis2Placement( Origin, XAxis, YAxis );
            clone.Transform( transformation );
            return clone;
        }
        #endregion

        #region IPersistable Members

        /// <summary><see cref="IPersistable.DeserializeSimpleTypeMembers"/></summary>
        public override void DeserializeSimpleTypeMembers( IFenleLioSimpleTypeReader reader )
        {
            base.DeserializeSimpleTypeMembers( reader );
            // If "affineMatrix" is missing, the reader decides what _affineMatrix becomes, since
            // it is passed as an out argument.
            reader.ReadValue( "affineMatrix", out _affineMatrix );
        }


        /// <summary><see cref="IPersistable.SerializeSimpleTypeMembers"/></summary>
        public override void SerializeSimpleTypeMembers( IFenleLioSimpleTypeWriter writer )
        {
            base.SerializeSimpleTypeMembers( writer );
            writer.WriteValue( "affineMatrix", _affineMatrix );
        }

        #endregion

        #region Static methods

        /// <summary>
        /// Determines if two <see cref="IAxis2Placement"/> objects are equal, within
        /// tolerances for points and axes.
        /// </summary>
        /// <param name="a">the first placement</param>
        /// <param name="b">the second placement</param>
        /// <param name="tolPoint">the amount by which the points could differ</param>
        /// <param name="tolAxis">the amount by which the axes could differ</param>
        /// <returns><c>true</c> if <paramref name="a"/> and <paramref name="b"/> are
        /// equal; <c>false</c> otherwise.</returns>
        /// <seealso cref="AffineMatrix3DVal.AreEqual(AffineMatrix3DVal, AffineMatrix3DVal, double, double)"/>
        public static bool AreEqual(IAxis2Placement a, IAxis2Placement b, double tolPoint = 1.0E-08, double tolAxis = 1.0E-08)
        {
            // Both arguments must be non-null; there is no null check here.
            return AffineMatrix3DVal.AreEqual(a.Value, b.Value, tolPoint, tolAxis);
        }

        /// <summary>
        /// The <see cref="IEquatable{T}"/> implementation.
        /// </summary>
        /// <param name="other">the other object to compare</param>
        /// <returns><see cref="IEquatable{T}.Equals(T)"/></returns>
        public bool Equals(IAxis2Placement other)
        {
            // An exact matrix comparison, with no tolerance; use AreEqual for a tolerant one.
            return other != null && _affineMatrix.Equals(other.Value);
        }

        #endregion
    }
}
