using System;
using System.Diagnostics.CodeAnalysis;
using FenleLio.Framework;
using FenleLio.Math;

namespace FenleLio.Geometry
{
    /// <summary>
    /// Implementation of a simple line segment (a curve with a degree of 1)
    /// </summary>
    /// <preliminary/>
    public class Line : GeometryImpl, ILine
    {
        /// <summary>
        /// Stored by value; every setter that replaces a point raises both the geometry-changed and
        /// persistable-state notifications, while the constructors and deserialization assign
        /// without notifying.
        /// </summary>
        private Point3DVal _start;
        private Point3DVal _end;

        /// <summary>Default constructor creates Line from the origin to the origin</summary>
        /// <preliminary/>
        public Line()
        {
            _start = new Point3DVal();
            _end = new Point3DVal();
        }

        /// <summary>Constructor takes in a line to copy
        /// Preconditions:
        /// -  rhs != null</summary>
        /// <param name="rhs">Line to copy</param>
        /// <preliminary/>
        public Line(ILine rhs)
        {
            // Copies the endpoint values, so later edits to rhs do not move this line; only a null
            // rhs is rejected here.
            if (rhs == null)
            {
                throw new ArgumentNullException("rhs");
            }

            _start = rhs.Start;
            _end = rhs.End;
        }

        /// <summary>Constructor with points
        /// Preconditions:
        /// -  start != end</summary>
        /// <param name="start">Start point</param>
        /// <param name="end">End point</param>
        /// <preliminary/>
        public Line(Point3DVal start, Point3DVal end)
        {
            // No check that start differs from end; a zero-length line can be built and then
            // reports IsValidGeometry as false.
            _start = start;
            _end = end;
        }

        /// <summary>Implementation-specific validity</summary>
        /// <preliminary/>
        public override bool IsValidGeometry
        {
            get
            {
                // Zero length is tested through IsZero, so a line shorter than that tolerance also
                // counts as invalid.
                if ((_start - _end).Length.IsZero())
                {
                    return false;
                }

                return true;
            }
        }

        #region properties

        /// <summary>Start point of line</summary>
        /// <preliminary/>
        public Point3DVal Start
        {
            get
            {
                return _start;
            }

            set
            {
                _start = value;
                OnGeometryChanged();
                RaiseNotifyPersistableStateChanged();
            }
        }

        /// <summary>End point of line</summary>
        /// <preliminary/>
        public Point3DVal End
        {
            get
            {
                return _end;
            }

            set
            {
                _end = value;

                OnGeometryChanged();
                RaiseNotifyPersistableStateChanged();
            }
        }

        /// <summary>Method to set both points of the line at once</summary>
        /// <param name="start">Start point</param>
        /// <param name="end">End point</param>
        /// <preliminary/>
        public void SetCanonical(Point3DVal start, Point3DVal end)
        {
            // Both points are assigned before any notification, so listeners see one change with
            // the line already in its final state, rather than two changes with a half-updated
            // line between them.
            _start = start;
            _end = end;

            OnGeometryChanged();
            RaiseNotifyPersistableStateChanged();
        }

        /// <summary>
        /// Determine if a point in space is an endpoint of this line.
        /// </summary>
        /// <param name="pt">point in space to check for a match</param>
        /// <param name="tol">tolerance distance</param>
        /// <param name="match">the other end point of that line if its an endpoint, the closest endpoint otherwise</param>
        /// <returns>true if pt is one of this lines endpoints</returns>
        public bool GetConnectedPt(Point3DVal pt, double? tol, out Point3DVal match)
        {
            // Comparing squared lengths avoids a square root; the tolerance is squared to match,
            // e.g. tol 0.01 gives tolSqr 0.0001.
            double tolSqr;
            if (tol.HasValue)
            {
                tolSqr = tol.Value*tol.Value;
            }
            else
            {
                tolSqr = GeometryTolerances.AbsoluteDistanceTolerance * GeometryTolerances.AbsoluteDistanceTolerance;
            }

            // Start is tested first, so when both endpoints lie within tolerance (a very short
            // line) the match is always the end point.
            if ((_start-pt).LengthSquared <= tolSqr)
            {
                match = _end;
                return true;
            }
            else if ((_end-pt).LengthSquared <= tolSqr)
            {
                match = _start;
                return true;
            }
            else
            {
                // On a miss, match is a default point, not the closest endpoint.
                match = new Point3DVal();
                return false;
            }
        }

        /// <summary>Gets the length Of the Line</summary>
        /// <preliminary/>
        public double Length
        {
            get
            {
                return (_end - _start).Length;
            }
        }

        /// <summary>Reverses the direction of a line.</summary>
        /// <preliminary/>
        public void ReverseDirection()
        {
            Point3DVal temp = _start;
            _start = _end;
            _end = temp;

            OnGeometryChanged();
            RaiseNotifyPersistableStateChanged();
        }

        /// <summary>Determines the distance between the line and a specified point</summary>
        /// <param name="point">Point from which to find the distance to this line, normal to it</param>
        /// <param name="keepWithinBounds">If true, then will compute the distance to the end point (or start point) if the vertical is outside the bounds of the line.</param>
        /// <returns>The distance from the point passed to the line</returns>
        /// <preliminary/>
        public double DistanceTo(Point3DVal point, bool keepWithinBounds = false)
        {
            // A degenerate line would divide by zero below, so the distance to the start point is
            // returned instead.
            double length = Length;
            if (length.IsZero())
            {
                // no distance exists
                return (point - _start).Length;
            }

            // Without clamping, the result is the distance to the infinite line through the
            // endpoints.
            if (keepWithinBounds)
            {
                // d = || (y1-y0) x0 - (x2-x1)y0 + x2y1 - y2x1 || / || y1 - y0 ||;
                //   = || (point - start) * (point - end) ||  / ||end - start||;
                //
                // d.minimized = 0
                // d/dx = (x2-x1)(x0-x1) - (x2-x1)(y0-y1)
                //      = || end-start || || point - start || cos (theta) - (|| end - start || )(|| point - start || ) sin(theta)
                double dMin = -Vector3DVal.DotProduct((_start - point), (_end - _start)) / (length * length);

                // dMin is the projection parameter of the point onto the line, 0 at start and 1 at
                // end; e.g. start (0,0,0), end (2,0,0), point (3,1,0) gives dMin 1.5, so the
                // distance is measured to the end point.
                if (dMin < 0.0)
                {
                    return (point - _start).Length;
                }
                else if (dMin > 1.0)
                {
                    return (point - _end).Length;
                }
            }

            // The cross product of the two endpoint offsets has a length equal to twice the
            // triangle area; dividing by the base length gives the height, which is the
            // perpendicular distance.
            return ((point - _start) * (point - _end)).Length / length;
        }

        /// <summary>Determines the distance between the line and a specified point</summary>
        /// <param name="x">X coordinate of the given point</param>
        /// <param name="y">Y coordinate of the given point</param>
        /// <param name="z">Z coordinate of the given point</param>
        /// <returns>The distance from the point passed to the line</returns>
        /// <preliminary/>
        public double DistanceTo(double x, double y, double z)
        {
            return DistanceTo(new Point3DVal(x, y, z), false);
        }

        /// <summary>Determines if this line intersects a specified line</summary>
        /// <param name="otherLine">Line to test for intersection</param>
        /// <param name="intersection">Point of intersection if one exists</param>
        /// <returns>Whether the lines intersect</returns>
        /// <preliminary/>
        public bool FindIntersection(ILine otherLine, out Point3DVal intersection)
        {
            if (otherLine == null)
            {
                throw new ArgumentNullException("otherLine");
            }

            bool thisPointInBounds;
            bool otherPointInBounds;
            return FindIntersection(otherLine, out intersection, out thisPointInBounds, out otherPointInBounds);
        }

        /// <summary>Determines if this line intersects a specified line</summary>
        /// <param name="otherLine">Line to test for intersection</param>
        /// <param name="intersection">Point of intersection if one exists</param>
        /// <param name="inBetweenThis">Were the lines intersected?</param>
        /// <param name="inBetweenOther">Does the intersection lie on both the lines?</param>
        /// <returns>Whether the lines intersect</returns>
        /// <preliminary/>
        public bool FindIntersection(ILine otherLine, out Point3DVal intersection, out bool inBetweenThis, out bool inBetweenOther)
        {
            if (otherLine == null)
            {
                throw new ArgumentNullException("otherline");
            }

            intersection = new Point3DVal();

            inBetweenThis = false;
            inBetweenOther = false;

            // Zero-length lines have no direction, so the parallel and coplanar tests below would
            // be meaningless.
            if (!IsValidGeometry || !otherLine.IsValidGeometry)
            {
                return false;
            }

            Vector3DVal v1 = _end - _start;
            Vector3DVal v2 = otherLine.End - otherLine.Start;
            Vector3DVal v3 = otherLine.Start - _start;

            /*
            n1 = V × V1 = (V3 * V1) × V1 ;  V = V3*V1
            d = (n1/||n1||) · V2
            d = ((V3 * V1) * V1 / ||(V3 * V1) * V1||) · V2;      V3*V1 is k, V1 is i, so k*i = - (i*k) ==> -V
            let d = 0;
             DotProduct(-V, V2) ==> d = 0
             */
            Vector3DVal n1 = v1 * v2;   // Normal to the plane that is defined by this line and the otherline
            // Lines in 3D intersect only if they are coplanar and not parallel; v3 must lie in the
            // plane spanned by v1 and v2, so its dot product with their normal must be zero.
            if (Vector3DVal.AreParallel(v1, v2) || MathUtil.IsNotZero(Vector3DVal.DotProduct(v3, n1)))
            {
                //this line and other line are parallel (have no intersection)
                //or the lines are not coplanar (i.e. they don't intersect)
                return false;
            }

            //Define a Plane that has the other line has a line on itself.
            Plane intersectingPlane = new Plane(otherLine.Start, v2 * n1);

            bool doesIntersect = FindIntersection(intersectingPlane, out intersection, out inBetweenThis);

            if (doesIntersect)
            {
                // Containment in the other line is judged on the first axis along which its
                // endpoints differ; an intersection exactly on an endpoint gives a zero sign and
                // counts as in between.
                if (otherLine.Start.X != otherLine.End.X)
                {
                    inBetweenOther = !(System.Math.Sign(otherLine.Start.X - intersection.X) == System.Math.Sign(otherLine.End.X - intersection.X));
                    return doesIntersect;
                }

                if (otherLine.Start.Y != otherLine.End.Y)
                {
                    inBetweenOther = !(System.Math.Sign(otherLine.Start.Y - intersection.Y) == System.Math.Sign(otherLine.End.Y - intersection.Y));
                    return doesIntersect;
                }

                if (otherLine.Start.Z != otherLine.End.Z)
                {
                    inBetweenOther = !(System.Math.Sign(otherLine.Start.Z - intersection.Z) == System.Math.Sign(otherLine.End.Z - intersection.Z));
                }
            }

            return doesIntersect;
        }

        /// <summary>Determines if this line intersects a specified plane</summary>
        /// <param name="plane">plane to test for intersection</param>
        /// <param name="intersection">Point of intersection if one exists</param>
        /// <returns>Whether the lines intersect</returns>
        /// <preliminary/>
        public bool FindIntersection(IPlane plane, out Point3DVal intersection)
        {
            bool inBetweenThis;
            return FindIntersection(plane, out intersection, out inBetweenThis);
        }

        /// <summary>Determines if this line intersects a specified plane</summary>
        /// <param name="plane">Plane to test for intersection</param>
        /// <param name="intersection">Point of intersection if one exists</param>
        /// <param name="inBetween">Were the lines intersected?</param>
        /// <returns>Whether the line intersects the specified plane</returns>
        /// <preliminary/>
        public bool FindIntersection(IPlane plane, out Point3DVal intersection, out bool inBetween)
        {
            double s;

            return FindIntersection(plane, out intersection, out inBetween, out s);
        }

        /// <summary>
        /// Finds if the line intersects a plane, also calculate s-parameter (not constrained to [0-1]).
        /// </summary>
        /// <param name="plane">plane to intersect with line</param>
        /// <param name="intersection">intersection point, if any</param>
        /// <param name="inBetween">in-bet</param>
        /// <param name="s">the s-parameter</param>
        /// <returns>true if intersected</returns>
        public bool FindIntersection(IPlane plane, out Point3DVal intersection, out bool inBetween, out double s)
        {
            //Another algorithm for this in Graphics Gems
            intersection = new Point3DVal();
            inBetween = false;
            // s stays NaN whenever no single crossing point exists.
            s = Double.NaN;
            if (!IsValidGeometry)
            {
                return false;
            }

            Vector3DVal u = new Vector3DVal(_start);
            Vector3DVal v = new Vector3DVal(_end);
            // With the plane as n·p = c and points u + s(v−u), solving gives s = (c − n·u) /
            // (n·(v−u)); e.g. c 5, n·u 1, n·(v−u) 8 gives s 0.5, the midpoint.
            double num = plane.PlaneConstant - Vector3DVal.DotProduct(u, plane.Normal);
            double den = Vector3DVal.DotProduct(v - u, plane.Normal);

            // A zero denominator means the line is parallel to the plane; an exact zero numerator
            // means it lies in the plane, reported by inBetween with a false result.
            if(den.IsZero())
            {
                //line segment is parallel or in plane
                if(num == 0)
                {
                    inBetween = true;
                }
                return false;
            }

            s = num/den;
            // s is not clamped, so the returned point may lie beyond either endpoint; inBetween
            // tells whether it lies on the segment.
            Evaluate(s, out intersection);

            if (s >= 0.0 && s <= 1.0)
            {
                inBetween = true;
            }
            else
            {
                inBetween = false;
            }

            return true;
        }

        /// <summary>Determines if an intersection lies between two lines</summary>
        /// <param name="otherLine">Second line to compare</param>
        /// <param name="closestPoint">Closest point to the lines if no intersection lies</param>
        /// <param name="distance">The distance from the start point to the closest point</param>
        /// <returns>Whether the two lines intersect</returns>
        public bool FindIntersectionOrClosestPoint(ILine otherLine, out Point3DVal closestPoint, out double distance)
        {
            if (otherLine == null)
            {
                throw new ArgumentNullException("otherline");
            }

            distance = 0;
            closestPoint = new Point3DVal();
            if (!IsValidGeometry || !otherLine.IsValidGeometry)
            {
                return false;
            }

            Vector3DVal v1 = _end - _start;
            Vector3DVal v2 = otherLine.End - otherLine.Start;
            // Normalizing makes the dot product below a signed distance rather than one scaled by
            // the normal length.
            Vector3DVal v3 = Vector3DVal.Normalize(v1 * v2);   // Normal to the plane that is defined by this line and the otherline

            if (Vector3DVal.AreParallel(v1, v2))
            {
                //this line and other line are parallel
                return false;
            }

            //Define a plane that has the other line are a line on itself.
            Plane intersectingPlane = new Plane(otherLine.Start, (v2 * v3));

            // The return value is ignored; the plane contains the other line, so the point found
            // is where this line passes closest to it.
            FindIntersection(intersectingPlane, out closestPoint);

            // The distance is signed along the common normal, measured from the other line, and is
            // zero when the lines truly cross.
            distance = Vector3DVal.DotProduct(v3, (closestPoint - otherLine.Start));


            return true;
        }

        /// <summary>
        /// Since there are no arb mathematical definitions of a curve, the intersection must be done on a per-type basis (i.e. there is no way to write a general algorithm).
        /// So, this method allows you to query for the actual type of a curve, and do the appropriate intersection tests.
        /// </summary>
        /// <param name="curve">curve to intersect this one with</param>
        /// <param name="intersections">all intersections, from start to end of this curve</param>
        /// <returns>true if intersects</returns>
        public bool IntersectCurve(ICurve curve, out System.Collections.Generic.IList<Point3DVal> intersections)
        {
            intersections = new System.Collections.Generic.List<Point3DVal>();

            // Only line-to-line intersection is handled; any other curve type throws.
            if (curve is ILine)
            {
                Point3DVal pt;
                bool res = FindIntersection(curve as ILine, out pt);
                if (res)
                {
                    intersections.Add(pt);
                }

                return res;
            }
            throw new NotImplementedException("This method is not yet implemented for anything other than line intersections.");
        }
        #endregion properties

        #region ICurve Implementation

        /// <summary>
        /// The parameterization of this curve.
        /// </summary>
        public ParameterizationType Parameterization
        {
            get
            {
                return ParameterizationType.Specified;
            }
        }

        /// <summary>
        /// Range of parameterization.
        /// </summary>
        public Extent1d Range
        {
            get
            {
                throw new Exception("The method or operation is not implemented.");
            }
        }

        /// <summary>
        /// Evaluate the geometry at the provided parameter.
        /// </summary>
        /// <param name="s">parameter to curve</param>
        /// <param name="pointOnCurve">returned point of evaluation</param>
        /// <returns>true if success, false if not evaluatable</returns>
        /// <remarks>Output values are undefined if the return value is false</remarks>
        public bool Evaluate(double s, out Point3DVal pointOnCurve)
        {
            // Evaluation is a linear blend, so s 0 gives start, 1 gives end, and values outside
            // [0,1] extrapolate; it always succeeds.
            pointOnCurve = Point3DVal.Blend(_start, _end, s);
            return true;
        }

        /// <summary>
        /// Reverses the direction of the curve.
        /// </summary>
        public void ReverseOrder()
        {
            ReverseDirection();
        }

        #endregion

        #region IExtent3d Members

        /// <summary>
        /// Extents of this item.
        /// </summary>
        public IExtent3d Extents
        {
            get
            {
                Extent3d extent = new Extent3d(this.Start);
                extent.IncludePoint(this.End);
                return extent;
            }
        }

        #endregion

        #region ICurve implementation
        /// <summary>
        /// Planar or not...
        /// </summary>
        public bool IsPlanar
        {
            get
            {
                // A line is planar exactly when it has nonzero length.
                return IsValidGeometry;
            }
        }

        /// <summary>
        /// Is the start == the end
        /// </summary>
        public bool IsClosed
        {
            get
            {
                return false;
            }
        }

        #endregion

        #region IPlaneContainer

        /// <summary>
        /// Get the best fit plane (described by an IAxis2Placement (a = start, b = normalize(end-start), c = normalize(normal of a)).
        /// </summary>
        public IPlane BestFitPlane
        {
            get
            {
                throw new Exception("The method or operation is not implemented.");
            }
        }

        /// <summary>
        /// Not possible.
        /// </summary>
        /// <returns>throws exception</returns>
        public bool Close()
        {
            throw new Exception("The method or operation is not implemented.");
        }


        #endregion
        #region IAreaProperties Members

        public bool AreaProperties(out double area, out IAxis2Placement placement, out Vector2DVal secondAreaMoment)
        {
            //placement will be, by default, the start point with the z-direction as the vector between the endpoints
            area = 0d;
            Vector3DVal normal = (this.End - this.Start);
            Vector3DVal xdim;
            // The x direction must not be parallel to the normal, so a different reference axis is
            // crossed when the line runs along Z.
            if (Vector3DVal.AreParallel(normal, Vector3DVal.UnitZ))
            {
                xdim = normal * Vector3DVal.UnitX;
            }
            else
            {
                xdim = Vector3DVal.UnitZ * normal;
            }
            placement = new Axis2Placement(this.Start, normal, xdim);
            secondAreaMoment = new Vector2DVal();
            return true;
        }

        public bool AreaProperties(IAxis2Placement placement, out double area)
        {
            //the area is always undefined (to 0)
            area = 0d;
            return true;
        }

        public bool AreaProperties(IAxis2Placement placement, out double area, out Vector2DVal firstAreaMoment)
        {
            //the area is always undefined (to 0)
            area = 0d;
            firstAreaMoment = new Vector2DVal();
            return true;
        }

        public bool AreaProperties(IAxis2Placement placement, out double area, out Vector2DVal firstAreaMoment, out Vector3DVal secondAreaMoment)
        {
            //the area is always undefined (to 0)
            area = 0d;
            firstAreaMoment = new Vector2DVal();
            secondAreaMoment = new Vector3DVal();
            return true;
        }

        #endregion

        #region IGeometry Members

        /// <summary>
        /// Places (non-const) the object based on the supplied axis2placement.
        /// </summary>
        /// <param name="axis2Placement">The axis2placement used to place the item.</param>
        public override void Place(IAxis2Placement axis2Placement)
        {
            if (axis2Placement == null)
            {
                throw new ArgumentNullException("Null axis2placement");
            }

            // The placement matrix is applied to both endpoints before any notification, so
            // listeners never see one endpoint moved alone.
            _start *= axis2Placement.Value;
            _end *= axis2Placement.Value;

            OnGeometryChanged();
            RaiseNotifyPersistableStateChanged();
        }

        /// <summary>
        /// Returns whether or not this type of object can be transformed.
        /// </summary>
        /// <param name="transformation">non-null transformation to test.</param>
        /// <returns>true if can be transformed.</returns>
        /// <exception cref="ArgumentNullException">if <paramref name="transformation"/> is null</exception>
        public override bool CanTransform(ITransformation transformation)
        {
            return true;
        }

        /// <summary>
        /// Transforms (non-const) the object based on the supplied transformation.
        /// </summary>
        /// <param name="transformation">The transformation used to transform the item.</param>
        /// <exception cref="ArgumentNullException">if <paramref name="transformation"/> is null</exception>
        public override void Transform(ITransformation transformation)
        {
            if (transformation == null)
            {
                throw new ArgumentNullException("Null transformation");
            }

            _start = transformation.TransformPoint(_start);
            _end = transformation.TransformPoint(_end);
            OnGeometryChanged();
            RaiseNotifyPersistableStateChanged();
        }

        /// <summary>
        /// Gets a geometry (of a consistent type) that represents the geometry placed by the supplied axis2placement.
        /// </summary>
        /// <param name="axis2Placement">The axis2placement used to place the geometry.</param>
        /// <returns>A geometry representing the placed geometry.</returns>
        public override IGeometry GetPlacedGeometry(IAxis2Placement axis2Placement)
        {
            if (axis2Placement == null)
            {
                throw new ArgumentNullException("Null axis2placement");
            }

            // Returns a new line and leaves this one unchanged.
            return new Line(_start * axis2Placement.Value, _end * axis2Placement.Value);
        }

        /// <summary>
        /// Refactored from similar methods in IaxisPlacedFlatProps to provide code reuse
        /// </summary>
        /// <param name="transformation">Transformation to apply</param>
        /// <returns>IGeometry</returns>
        public override IGeometry GetTransformedGeometry(ITransformation transformation)
        {
            if (transformation == null)
            {
                throw new ArgumentNullException("Null transformation");
            }

            return new Line( transformation.TransformPoint(_start), transformation.TransformPoint(_end) );
        }

        #endregion 

        #region IFenleLioSerializable Members

        public override void DeserializeSimpleTypeMembers(IFenleLioSimpleTypeReader reader)
        {
            base.DeserializeSimpleTypeMembers(reader);

            Point3DVal val;

            // A missing key keeps the current value, so partial data leaves the unread endpoint
            // unchanged.
            if (reader.ReadValue<Point3DVal>("Start", out val))
            {
                _start = val;
            }

            if (reader.ReadValue<Point3DVal>("End", out val))
            {
                _end = val;
            }
        }

        public override void SerializeSimpleTypeMembers(IFenleLioSimpleTypeWriter writer)
        {
            base.SerializeSimpleTypeMembers(writer);
            // The key names must match those read in DeserializeSimpleTypeMembers.
            writer.WriteValue<Point3DVal>("Start", _start);
            writer.WriteValue<Point3DVal>("End", _end);
        }
        #endregion

    }
}
