using System;
using System.Collections.Generic;
using FenleLio.Framework;
using FenleLio.Math;

namespace FenleLio.Geometry
{
    /// <summary>
    /// Lightweight circle geometric primitive.
    /// </summary>
    public class Circle : GeometryImpl, ICircle
    {
        #region instance variables and constructors
        /// <summary>See <see cref="Radius"/></summary>
        protected double _radius;

        /// <summary>See <see cref="GetPlacement"/></summary>
        protected AffineMatrix3DVal _placement;

        /// <summary>
        /// Construct a default circle.
        /// </summary>
        /// <remarks>Default circle is plane with normal <c>Z</c>, has
        /// radius 0.5, and center located at the origin.</remarks>
        public Circle()
        {
            // Default: radius 0.5, centred at the world origin, in the XY plane.
            _radius = 0.5;
            _placement = AffineMatrix3DVal.Identity;
        }

        /// <summary>
        /// Construct a circle on a plane through 3 points.
        /// </summary>
        /// <param name="p0">the first point</param>
        /// <param name="p1">the second point</param>
        /// <param name="p2">the third point</param>
        public Circle(Point3DVal p0, Point3DVal p1, Point3DVal p2)
        {
            // The plane through the three points gives a 2D frame, so the centre can be solved in
            // two dimensions.
            Plane cpnp = new Plane(p0, p1, p2);

            // find the center
            Point3DVal p00 = cpnp.GetPlacement().Inverse.TransformPoint(p0);
            Point3DVal p11 = cpnp.GetPlacement().Inverse.TransformPoint(p1);
            Point3DVal p22 = cpnp.GetPlacement().Inverse.TransformPoint(p2);

            // The points are collinear when this determinant is zero, and then no circle exists.
            double del = (new Math.Matrix(new double[,] {
                {p00.X, p00.Y, 1},
                {p11.X, p11.Y, 1},
                {p22.X, p22.Y, 1}}).Determinant);
            if (MathUtil.IsZero(del))
                throw new InvalidOperationException("Could not compute valid circle from three points");

            // delx and dely are the determinant terms of the circle equation x²+y²+Dx+Ey+F=0; the
            // centre is (-D/2, -E/2).
            double delx = -new Math.Matrix(new double[,] {
                {p00.X * p00.X + p00.Y * p00.Y, p00.Y, 1},
                {p11.X * p11.X + p11.Y * p11.Y, p11.Y, 1},
                {p22.X * p22.X + p22.Y * p22.Y, p22.Y, 1}}).Determinant;
            double dely = new Math.Matrix(new double[,] {
                {p00.X * p00.X + p00.Y * p00.Y, p00.X, 1},
                {p11.X * p11.X + p11.Y * p11.Y, p11.X, 1},
                {p22.X * p22.X + p22.Y * p22.Y, p22.X, 1}}).Determinant; ;

            // Worked example: points (1,0), (0,1) and (-1,0) give the centre (0,0).
            Point3DVal ptCenter = new Point3DVal(-delx / (2 * del), -dely / (2 * del), 0);

            AffineMatrix3DVal placement = cpnp.GetPlacement().Value;
            // The 2D centre is mapped back into world coordinates.
            Point3DVal ptCenterPlane = ptCenter * placement;

            // The radius is the distance from p0 to the centre; the other two points are the same
            // distance away.
            _radius = (p0 - ptCenterPlane).Length;
            _placement = new AffineMatrix3DVal(placement.XAxis, placement.YAxis,
                ptCenterPlane);
        }

        /// <summary>
        /// Construct a circle via a starting point, tangent at that point,
        /// and an end point.
        /// </summary>
        /// <param name="p0">the circle start point</param>
        /// <param name="tan0">the circle tangent at the start point</param>
        /// <param name="p1">the second point on the circle</param>
        /// <remarks>
        /// Note that we can uniquely determine a circle from a starting and
        /// end point and a tangent at the beginning.  This constructor simply
        /// moves the tangent to be in the same plane as defined by the three
        /// points.
        /// </remarks>
        public Circle(Point3DVal p0, Vector3DVal tan0, Point3DVal p1)
        {
            Vector3DVal v = p1 - p0;
            Point3DVal pt1;
            // Here * between vectors is taken as the dot product, giving a point along tan0.
            pt1 = p0 + v * tan0 * tan0;

            Line l1 = new Line(p0, pt1);
            // p2 is the midpoint of the chord from p0 to p1.
            Point3DVal p2 = p0 + .5 * v;

            pt1 = p2 + v * tan0 * v;

            Line l2 = new Line(p2, pt1);

            Point3DVal center;
            // The centre is where the line through p0 and the line through the chord midpoint
            // meet; if they do not meet, no circle is built.
            if (!l1.FindIntersection(l2, out center))
                throw new InvalidOperationException("Could not compute valid circle.");
            _radius = (p0 - center).Length;
            // The circle's frame is the plane through the centre, p0 and p1, with its origin moved
            // to the centre.
            Plane plane = new Plane(center, p0, p1);
            _placement = new AffineMatrix3DVal(plane.GetPlacement().XAxis, plane.GetPlacement().YAxis,
                center);
        }

        /// <summary>
        /// Construct a circle from a radius and a center point.
        /// </summary>
        /// <param name="radius">the radius of the circle</param>
        /// <param name="center">the center</param>
        /// <param name="plane">the plane in which the circle lies</param>
        /// <remarks>
        /// The circle's axes are taken from the placement of <paramref name="plane"/>.
        /// </remarks>
        public Circle(double radius, Point3DVal center, IPlane plane)
        {
            _radius = radius;
            // Only the plane's axes are used; the plane's origin is replaced by center.
            _placement = new AffineMatrix3DVal(plane.GetPlacement().XAxis,
                plane.GetPlacement().YAxis, center);
        }

        /// <summary>
        /// Construct a circle from a radius and a center point.
        /// </summary>
        /// <param name="radius">the radius of the circle</param>
        /// <param name="center">the center</param>
        /// <param name="normal">the normal of the circle</param>
        /// <remarks>
        /// When creating a circle from a center and a normal, the circle's
        /// axes are computed as a best fit plane from the center and normal.
        /// </remarks>
        public Circle( double radius, Point3DVal center, Vector3DVal normal )
        {
            _radius = radius;
            Plane plane = new Plane( center, normal );
            // The axes come from Plane, and the plane's origin is taken as the centre.
            _placement = new AffineMatrix3DVal( plane.GetPlacement() );
        }

        /// <summary>
        /// Construct a circle defined by specifying its diameter and
        /// exact placement.
        /// </summary>
        /// <param name="diameter">the diameter of the circle</param>
        /// <param name="placement">the center and normal of the circle</param>
        public Circle( double diameter, IAxis2Placement placement )
        {
            if (placement == null)
                throw new ArgumentNullException( "placement", "Null placement argument passed into Circle constructor." );
            // The stored radius is half the diameter that was passed in.
            this._radius = diameter * 0.5;
            this._placement = new AffineMatrix3DVal( placement );
        }

        /// <summary>
        /// Construct a circle from another circle.
        /// </summary>
        /// <param name="rhs">the circle to copy</param>
        public Circle( ICircle rhs )
        {
            _radius = rhs.Radius;
            _placement = new AffineMatrix3DVal(rhs.GetPlacement());
        }
        #endregion

        #region ICurve Members

        /// <summary>
        /// Compute the intersection of this circle with an <paramref name="line"/>.
        /// </summary>
        /// <param name="line">the line to compute intersections of</param>
        /// <param name="intersections">returns one or more intersection points.</param>
        /// <returns>returns <c>true</c> if circle and <paramref name="line"/>
        /// intersect, <c>false</c> otherwise.</returns>
        public bool FindIntersection( ILine line, out IList<Point3DVal> intersections )
        {
            // Stays true when the line meets the plane at a point not on the circle; the empty
            // list then makes the result false.
            bool intersectionOccurred = true;
            intersections = null;

            try
            {
                intersections = new List<Point3DVal>();

                // the line crosses the plane of the circle
                Point3DVal planePt;
                // The circle's own plane, through the centre with the local Z axis as normal.
                IPlane plane = new Plane( _placement.Offset, _placement.ZAxis );
    
                if (line.FindIntersection( plane, out planePt ))
                {
                    // A line crossing the plane can touch the circle at the crossing point only.
                    if (MathUtil.IsZero( _placement.Offset.DistanceTo( planePt ) - _radius)) // single intersect
                        intersections.Add( planePt );
                }
                else // parallel, check plane of the circle
                {
                    // A parallel line off the plane has no intersection and leaves the list empty.
                    if (MathUtil.IsZero( plane.DistanceTo( line.Start ) ))
                    {
                        // lines in the plane, think parallel lines....
                        // transform the start and end in the local system, then do the math
                        AffineMatrix3DVal invMatrix = _placement.Inverse;
                        Point3DVal start = line.Start * invMatrix;
                        Point3DVal end = line.End * invMatrix;

                        /*
                         * (X - Xctr)^2 + (Y - Yctr)^2 = R^2
                         * let X         = X0 + (X1-X0)t
                         *     Y         = Y0 + (Y1-Y0)t
                         *     (Xctr,Yctr) = (0,0)
                         * (X0 + (X1-X0)t)^2 + (Y0 + (Y1-Y0)t)^2 = R^2
                         * t^2(X1-X0)^2 + 2t(X0)(X1-X0) + X0^2 + t^2(Y1-Y0)^2 + 2t(Y0)(Y1-Y0) + Y0^2 = R^2
                         * t^2((X1-X0)^2 + (Y1-Y0)^2) + 2t(X0(X1-X0) + Y0(Y1-Y0)) + (X0^2 + Y0^2 - R^2) = 0
                         **/
                        double a = System.Math.Pow( (end.X - start.X), 2.0 ) + System.Math.Pow( (end.Y - start.Y), 2.0 );
                        double b = 2.0 * ((start.X * (end.X - start.X)) + (start.Y * (end.Y - start.Y)));
                        double c = start.X * start.X + start.Y * start.Y - _radius * _radius;
                        double discriminant = b * b - 4.0 * a * c;

                        // A zero discriminant means the line touches the circle at one point. If a
                        // is zero, start and end are the same point, and the division gives an
                        // infinite or NaN parameter.
                        if (MathUtil.IsZero( discriminant ) || MathUtil.IsZero( a ))
                        {
                            double t = -0.5 * b / a;
                            intersections.Add( _placement.TransformPoint( start + (end - start) * t ) );
                        }
                        else if (discriminant > 0) // two points
                        {
                            // t is measured along the segment from start to end, but points beyond
                            // the segment are kept too.
                            double t = 0.5 * (-b + System.Math.Sqrt( discriminant )) / a;
                            intersections.Add( _placement.TransformPoint( start + (end - start) * t ) );
                            t = (0.5 * (-b - System.Math.Sqrt( discriminant )) / a);
                            intersections.Add( _placement.TransformPoint( start + (end - start) * t ) );
                        }
                        else
                        {
                            intersectionOccurred = false;
                        }
                    }
                }
                return intersectionOccurred && intersections.Count > 0;
            }
            catch
            {
                // Any exception is reported as no intersection; the list may then be partly
                // filled.
                return false;
            }
        }
        #endregion

        #region ICircle Members

        /// <summary>
        /// Gets or sets the radius of the circle.
        /// </summary>
        /// <value>Circle radius.</value>
        /// <remarks><para>If a new value is assigned which differs from the current value,
        /// <see cref="Persistable.PropertyChanged"/> is raised.</para></remarks>
        public double Radius
        {
            get { return _radius; }
            set
            {
                // An exact comparison, so the notification is raised only on a real change.
                if (_radius != value)
                {
                    _radius = value;
                    RaiseNotifyPersistablePropertyChanged("Radius");
                }
            }
        }

        /// <summary>
        /// Get the placement associated with this circle.
        /// </summary>
        /// <returns>an <see cref="IAxis2Placement"/> corresponding to this circle.</returns>
        /// <remarks>Within the placement, the local <c>Z</c> axis will be the normal
        /// to the circle (that is, the circle lies in the local <c>XY</c> plane.</remarks>
        public IAxis2Placement GetPlacement()
        {
            // A new placement object is made each call; changing it does not affect this circle.
            return new Axis2Placement(_placement);
        }

        #endregion
        #region Curve Members

        /// <summary><see cref="Curve.Parameterization"/></summary>
        /// <value>Always returns <see cref="ParameterizationType.Specified"/></value>
        public ParameterizationType Parameterization
        {
            get { return ParameterizationType.Specified; }
        }

        /// <summary><see cref="Curve.Range"/></summary>
        public virtual Extent1d Range
        {
            get
            {
                // A plain circle always has the full parameter range of one turn.
                return new Extent1d( -System.Math.PI, System.Math.PI );
            }
        }

        /// <summary>
        /// Evaluate a point on this curve at the specified parameter.
        /// </summary>
        /// <param name="s">the parameter at which to evaluate.</param>
        /// <param name="pointOnCurve">returns the evaluated position.</param>
        /// <returns><c>true</c> if the evaluation succeeded, false otherwise.</returns>
        /// <remarks>The argument <paramref name="s"/> represents the angle in radians.</remarks>
        public virtual bool Evaluate( double s, out Point3DVal pointOnCurve )
        {
            // The parameter is an angle in the local XY plane; s = 0 gives the point at centre
            // plus radius along X.
            pointOnCurve = _placement.Offset + ((_placement.XAxis * System.Math.Cos( s ) + (_placement.YAxis * System.Math.Sin( s ))) * _radius);
            return true;
        }

        /// <summary>
        /// Change the order of the curve for convexity/concavity calculations.
        /// </summary>
        public virtual void ReverseOrder()
        {
            // A half turn about local X flips the normal and the direction of travel.
            _placement = AffineMatrix3DVal.RotateAboutAxisAtPoint(_placement, System.Math.PI, _placement.Offset, _placement.XAxis);
        }

        /// <summary><see cref="Curve.IsPlanar"/></summary>
        public bool IsPlanar
        {
            get { return true; }
        }

        /// <summary><see cref="ICurve.Extents"/></summary>
        /// <value>The box of the whole circle: centre plus or minus radius times the sine of the
        /// angle between the normal and each axis.</value>
        public virtual IExtent3d Extents
        {
            get
            {
                Vector3DVal n = Vector3DVal.Normalize( _placement.ZAxis );
                Vector3DVal half = new Vector3DVal( _radius * System.Math.Sqrt( System.Math.Max( 0.0, 1.0 - n.X * n.X ) ),
                    _radius * System.Math.Sqrt( System.Math.Max( 0.0, 1.0 - n.Y * n.Y ) ),
                    _radius * System.Math.Sqrt( System.Math.Max( 0.0, 1.0 - n.Z * n.Z ) ) );
                return new Extent3d( _placement.Offset - half, _placement.Offset + half );
            }
        }

        /// <summary><see cref="Curve.IsClosed"/></summary>
        /// <value>Always returns <c>true</c></value>
        public virtual bool IsClosed
        {
            get { return true; }
        }

        /// <summary><see cref="Curve.BestFitPlane"/></summary>
        public IPlane BestFitPlane
        {
            get { return new Plane(_placement.Offset, _placement.ZAxis); }
        }

        /// <summary>
        /// Close this geometry; no-op.
        /// </summary>
        /// <returns><c>false</c> always, since that is what <see cref="Curve.Close"/> returns in this case.</returns>
        public virtual bool Close()
        {
            return false;
        }

        /// <summary><see cref="Curve.Start"/></summary>
        public virtual Point3DVal Start
        {
            // The start is at angle PI, which is the same position as -PI, the lower bound of
            // Range.
            get { return _placement.Offset - _placement.XAxis * _radius; }
        }

        /// <summary><see cref="Curve.End"/></summary>
        public virtual Point3DVal End
        {
            // A full circle ends where it starts.
            get { return this.Start; }
        }

        /// <summary>
        /// Intersect this geometry with another curve.
        /// </summary>
        /// <param name="curve">the curve which to find the intersection with</param>
        /// <param name="intersections">a list of points in which to return intersections</param>
        /// <returns>a bool indicating whether the calculation succeeded</returns>
        /// <remarks>There is no known way to compute the intersection of non-lines at
        /// this time, so if the curve passed into this is not an <see cref="ILine"/>, raises
        /// <see cref="NotImplementedException"/></remarks>
        public virtual bool IntersectCurve(ICurve curve, out IList<Point3DVal> intersections)
        {
            intersections = new List<Point3DVal>();
            if ((curve as ILine) != null)
            {
                return FindIntersection(curve as ILine, out intersections);
            }
            else
            {
                throw new NotImplementedException("This method is not yet implemented for anything other than line intersections.");
            }
        }
        #endregion
        #region IAreaProperties Members

        /// <summary><see cref="IAreaProperties.AreaProperties(out double,out IAxis2Placement,out Vector2DVal)"/></summary>
        public bool AreaProperties( out double area, out IAxis2Placement placement, out Vector2DVal secondAreaMoment )
        {
            area = System.Math.PI * _radius * _radius;
            placement = new Axis2Placement( _placement );
            // PI*r^4/4 is the second moment of a disc about any axis through its centre; for r = 2
            // it gives 4*PI.
            double moment = System.Math.PI / 4.0 * System.Math.Pow( _radius, 4.0 );
            secondAreaMoment = new Vector2DVal( moment, moment );
            return true;
        }

        /// <summary><see cref="IAreaProperties.AreaProperties(IAxis2Placement,out double)"/></summary>
        public bool AreaProperties( IAxis2Placement placement, out double area )
        {
            // The area is projected onto the other placement's plane by the cosine between the
            // normals, and it is negative when they point opposite ways.
            area = System.Math.PI * _radius * _radius * Vector3DVal.DotProduct( _placement.ZAxis, placement.Value.ZAxis );
            return true;
        }

        /// <summary><see cref="IAreaProperties.AreaProperties(IAxis2Placement,out double,out Vector2DVal)"/></summary>
        public bool AreaProperties( IAxis2Placement placement, out double area, out Vector2DVal firstAreaMoment )
        {
            area = System.Math.PI * _radius * _radius * Vector3DVal.DotProduct( _placement.ZAxis, placement.Value.ZAxis );
            Point3DVal centroid = placement.Inverse.TransformPoint( _placement.Offset );
            firstAreaMoment = new Vector2DVal( centroid.X, centroid.Y ) * area;
            return true;
        }

        /// <summary><see cref="IAreaProperties.AreaProperties(IAxis2Placement,out double,out Vector2DVal,out Vector3DVal)"/></summary>
        public bool AreaProperties( IAxis2Placement placement, out double area, out Vector2DVal firstAreaMoment,
            out Vector3DVal secondAreaMoment )
        {
            double dp = Vector3DVal.DotProduct( _placement.ZAxis, placement.Value.ZAxis ) ;
            // A circle seen edge-on has zero projected area, so every moment is zero.
            if (MathUtil.IsZero( dp ))
            {
                area = 0;
                firstAreaMoment = new Vector2DVal();
                secondAreaMoment = new Vector3DVal();
                return true;
            }
            area = System.Math.PI * _radius * _radius * dp;
            Point3DVal centroid = _placement.Offset * placement.Inverse.Value;
            firstAreaMoment = new Vector2DVal( centroid.X * area, centroid.Y * area );
            // Here * between vectors is taken as the cross product, giving the direction of the
            // tilt inside the target plane.
            Vector3DVal v = placement.Inverse.TransformVector( placement.ZAxis * _placement.ZAxis * placement.ZAxis );
            double theta = System.Math.Atan2( v.Y, v.X );
            double c = System.Math.Cos( 2.0 * theta );
            double s = System.Math.Sin( 2.0 * theta );
            double Ix = System.Math.PI / 4.0 * System.Math.Pow( _radius, 4.0 );
            // The projection makes an ellipse: one axis is shortened by dp, giving I*dp about one
            // axis and I*dp^3 about the other.
            double Iex = Ix * dp;
            double Iey = Ix * System.Math.Pow( dp, 3.0 );
            double Ixy = 0.0;

            /*
             * Ixx = 1/2*(a+b) + 1/2*(a-b)cos(2theta) - xycos(2theta)
             * Iyy = 1/2*(a+b) - 1/2*(a-b)cos(2theta) + xysin(2theta)
             * Ixy = 1/2*(a-b - xy)sin(2theta) + xycos(2theta)
             */
            double Ixx = 0.5 * (Iex + Iey) + 0.5 * (Iex - Iey) * c - Ixy * s;
            double Iyy = 0.5 * (Iex + Iey) - 0.5 * (Iex - Iey) * c + Ixy * s;
            double Ixy2 = 0.5 * (Iex - Iey) * s + Ixy * c;

            // The parallel axis theorem moves the moments from the centroid to the target
            // placement's origin.
            secondAreaMoment = new Vector3DVal( Ixx + area * centroid.Y * centroid.Y,
                Iyy + area * centroid.X * centroid.X,
                Ixy2 + area * centroid.X * centroid.Y );
            return true;
        }
        #endregion

        #region IGeometry Members

        /// <summary><see cref="IGeometry.IsValid"/></summary>
        /// <value><c>false</c> if <see cref="Radius"/> is not greater than zero.</value>
        public override bool IsValidGeometry
        {
            get
            {
                // A zero, negative or infinite radius is invalid; NaN is not caught by this check.
                if (_radius <= 0 || double.IsInfinity(_radius))
                    return false;
                return true;
            }
        }

        #region IGeometry Members
        /// <summary><see cref="IGeometry.CanTransform"/></summary>
        public override bool CanTransform( ITransformation transformation )
        {
            return true;
        }

        /// <summary><see cref="IGeometry.Transform"/></summary>
        /// <remarks>Centre and in-plane axes are transformed; the radius becomes the transformed
        /// length of a radius vector, as in <see cref="GetTransformedGeometry"/>.</remarks>
        public override void Transform( ITransformation transformation )
        {
            if (transformation == null)
                throw new ArgumentNullException( "Null transformation" );
            _radius = transformation.TransformVector( _placement.XAxis * _radius ).Length;
            _placement = new AffineMatrix3DVal( transformation.TransformVector( _placement.XAxis ),
                transformation.TransformVector( _placement.YAxis ), transformation.TransformPoint( _placement.Offset ) );
            OnGeometryChanged();
            RaiseNotifyPersistableStateChanged();
        }

        /// <summary><see cref="IGeometry.Place"/></summary>
        public override void Place( IAxis2Placement axis2Placement )
        {
            if (axis2Placement == null)
                throw new ArgumentNullException( "Null axis2placement" );
            // The given placement is applied after the circle's own placement.
            _placement = axis2Placement.Value * _placement;
            OnGeometryChanged();
            RaiseNotifyPersistableStateChanged();
        }

        /// <summary><see cref="IGeometry.GetPlacedGeometry"/></summary>
        public override IGeometry GetPlacedGeometry( IAxis2Placement axis2Placement )
        {
            if (axis2Placement == null)
                throw new ArgumentNullException( "Null axis2placement" );
            // The result is rebuilt from centre and normal only, so its in-plane axes may differ
            // from this circle's axes.
            return new Circle( _radius, _placement.Offset * axis2Placement.Value, _placement.ZAxis * axis2Placement.Value );
        }

        /// <summary><see cref="IGeometry.GetTransformedGeometry"/></summary>
        public override IGeometry GetTransformedGeometry( ITransformation transformation )
        {
            if (transformation == null)
                throw new ArgumentNullException( "Null transformation" );
            // The radius is the transformed length of a radius vector, so a scaling changes its size.
            return new Circle( transformation.TransformVector( _placement.XAxis * _radius ).Length, transformation.TransformPoint( _placement.Offset ), transformation.TransformVector( _placement.ZAxis ) );
        }
        #endregion 
        #region IPersistable Members

        /// <summary><see cref="IPersistable.SerializeSimpleTypeMembers"/></summary>
        public override void SerializeSimpleTypeMembers( IFenleLioSimpleTypeWriter writer )
        {
            base.SerializeSimpleTypeMembers( writer );
            writer.WriteValue("radius", _radius);
        }

        /// <summary><see cref="IPersistable.SerializeCompoundTypeMembers"/></summary>
        /// <param name="writer">the writer into which compound type data is to be written</param>
        public override void SerializeCompoundTypeMembers( IFenleLioCompoundTypeWriter writer )
        {
            base.SerializeCompoundTypeMembers( writer );
            // The matrix is wrapped in an Axis2Placement so it is saved as a serializable
            // instance.
            writer.WriteSerializableInstance( "placement", new Axis2Placement( _placement ) );
        }

        /// <summary><see cref="IPersistable.DeserializeSimpleTypeMembers"/></summary>
        /// <param name="reader">a reader object with instructions for how to parse simple data from the XML</param>
        public override void DeserializeSimpleTypeMembers( IFenleLioSimpleTypeReader reader )
        {
            base.DeserializeSimpleTypeMembers( reader );
            double dtmp = 0;
            if (reader.ReadValue( "radius", out dtmp ))
                _radius = dtmp;
        }

        /// <summary><see cref="IPersistable.DeserializeCompoundTypeMembers"/></summary>
        /// <param name="reader">a reader object with instructions for how to parse compound data from the XML</param>
        public override void DeserializeCompoundTypeMembers( IFenleLioCompoundTypeReader reader )
        {
            base.DeserializeCompoundTypeMembers( reader );
            IFenleLioSerializable ser1 = null;
            // If "placement" is missing, the current placement is kept.
            if (reader.ReadAndCreateInstance( "placement", out ser1 ))
                _placement = new AffineMatrix3DVal( ser1 as IAxis2Placement );
        }
        #endregion
        #endregion
    }
}
