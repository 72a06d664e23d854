using System;
using System.Collections.Generic;
using System.ComponentModel;
using FenleLio.Framework;
using FenleLio.Math;

namespace FenleLio.Geometry
{
	/// <summary>
    /// Represents a geometric plane, defined by a point in space and a normal vector.
	/// </summary>
    [TypeConverter(typeof(PlaneConverter))]
    public class Plane: GeometryImpl, IPlane
	{
        #region Construction
        /// <summary>
        /// The X and Y axes of this matrix span the plane, the Z axis is the normal, and the offset
        /// is the plane origin.
        /// </summary>
        private AffineMatrix3DVal _affineMatrix;
        /// <summary>
        /// The bounds are in the plane's local (u, v) coordinates. Infinite bounds on both axes
        /// mean the plane is unbounded.
        /// </summary>
        private Extent2d _bound;

        /// <summary>
        /// Constructor.
        /// </summary>
        public Plane()
        {
            _affineMatrix = AffineMatrix3DVal.Identity;
            _bound = new Extent2d(new Point2DVal(double.NegativeInfinity,double.NegativeInfinity), new Point2DVal(double.PositiveInfinity,double.PositiveInfinity));
        }
        
        /// <summary>
        /// Constructor
        /// </summary>
        public Plane(Point3DVal pointVal, Vector3DVal normalVal)
        {
            // special case, normal is parallel to +/- x-axis
            if (Vector3DVal.AreParallel(normalVal, new Vector3DVal(1, 0, 0)))
            {
                // For a normal along X, the X-axis cross product would vanish, so the axes are set
                // directly. The sign of the normal flips the local Y axis, so the Z axis follows
                // the normal's direction.
                double sign = System.Math.Sign(Vector3DVal.DotProduct(normalVal, new Vector3DVal(1, 0, 0)));
                _affineMatrix = new AffineMatrix3DVal(new Vector3DVal(0, sign, 0), new Vector3DVal(0, 0, 1), pointVal);
            }
            else
            {
                // Use the x-axis to compute the plane
                Vector3DVal Azim = normalVal * (new Vector3DVal(1, 0, 0));
                Vector3DVal Elev = (Azim * normalVal);
                _affineMatrix = new AffineMatrix3DVal(Elev, Azim, pointVal);
            }
            _bound = new Extent2d(new Point2DVal(double.NegativeInfinity, double.NegativeInfinity), new Point2DVal(double.PositiveInfinity, double.PositiveInfinity));
		}

		/// <summary>
		/// Constructor. Create a plane from ax+by+cz+d=0
		/// </summary>
		public Plane(double a, double b, double c, double d)
		{
			Vector3DVal norm = new Vector3DVal(a, b, c);
			// The plane's distance from the origin along the unit normal. For example, (0,0,2,-4)
			// gives a distance of 2, which puts the origin point at (0,0,2).
			double dist = -d / norm.Length;
			Vector3DVal nNorm = Vector3DVal.Normalize(norm);
			Point3DVal vAdd = new Point3DVal(0, 0, 0) + (nNorm * dist);
            
            // special case, normal is parallel to +/- z-axis
            if (Vector3DVal.AreParallel(nNorm, new Vector3DVal(0, 0, 1)))
            {
                double sign = System.Math.Sign(Vector3DVal.DotProduct(nNorm, new Vector3DVal(0, 0, 1)));
                _affineMatrix = new AffineMatrix3DVal(new Vector3DVal(1, 0, 0), new Vector3DVal(0, sign, 0), vAdd);
            }
            else
            {
                // Use the z-axis to compute the plane
                Vector3DVal Azim = nNorm * (new Vector3DVal(0, 0, 1));
                Vector3DVal Elev = (nNorm * Azim);
                // Here the axes are built from world Z. The order of the cross products differs
                // from the point-and-normal constructor.
                _affineMatrix = new AffineMatrix3DVal(Azim, Elev, vAdd);
            }
            _bound = new Extent2d(new Point2DVal(double.NegativeInfinity, double.NegativeInfinity), new Point2DVal(double.PositiveInfinity, double.PositiveInfinity));
		}

        /// <summary>
        /// The plane at a signed distance from the origin along the normal (n.x = distance).
        /// </summary>
        public Plane(Vector3d normal, double distance)
            : this(normal.X, normal.Y, normal.Z, -distance * System.Math.Sqrt(normal.X * normal.X + normal.Y * normal.Y + normal.Z * normal.Z))
        {
        }

        /// <summary>
        /// The normal comes from the winding of pt1, pt2 and pt3. The origin is placed at their
        /// centroid. Collinear points give a zero normal, and any exception is wrapped as
        /// InvalidOperationException.
        /// </summary>
        public Plane(Point3DVal pt1, Point3DVal pt2, Point3DVal pt3)
        {
            try
            {
                Vector3DVal v1, v2, normal;
                Point3DVal vpoint;
                v1 = pt2 - pt1;
                v2 = pt3 - pt2;
                normal = v1 * v2;
                vpoint = new Point3DVal((pt1.X + pt2.X + pt3.X) / 3, (pt1.Y + pt2.Y + pt3.Y) / 3, (pt1.Z + pt2.Z + pt3.Z) / 3);

                if (Vector3DVal.AreParallel(normal, Vector3DVal.UnitZ))
                {
                    // Special case, normal is parallel to z-axis; the sign of the normal flips the local Y axis
                    double sign = System.Math.Sign(Vector3DVal.DotProduct(normal, Vector3DVal.UnitZ));
                    _affineMatrix = new AffineMatrix3DVal(Vector3DVal.UnitX, new Vector3DVal(0, sign, 0), vpoint);
                }
                else
                {
                    // Use the z-axis to compute the plane
                    Vector3DVal Azim = normal * Vector3DVal.UnitZ;
                    Vector3DVal Elev = normal * Azim;
                    _affineMatrix = new AffineMatrix3DVal(Azim, Elev, vpoint);
                }
                _bound = new Extent2d(new Point2DVal(double.NegativeInfinity, double.NegativeInfinity), new Point2DVal(double.PositiveInfinity, double.PositiveInfinity));
            }
            catch (Exception ex)
            {
                throw new InvalidOperationException("Could not create plane from specified points.\n" + ex.Message, ex);
            }
        }

        /// <summary>
        /// Exactly three points are fitted through the points. More than three are fitted by least
        /// squares. The bounds are always reset to unbounded, even though the inner plane is built
        /// separately.
        /// </summary>
        public Plane(IList<Point3DVal> arrPts)
        {
            Plane epPlane = null;
            if (arrPts == null)
                throw new ArgumentNullException("Null point array passed into plane constructor.");
            if (arrPts.Count < 3)
                throw new ArgumentException("Point array passed into plane constructor contains less than 3 points.");

            if (arrPts.Count == 3)
                epPlane = PlaneFrom3Points(arrPts[0], arrPts[1], arrPts[2]);
            else
                epPlane = bestFitPlane(arrPts);
            
            if (epPlane == null)
                throw new InvalidOperationException("Failed to compute plane from 3 points.");

            _affineMatrix = epPlane._affineMatrix;
            _bound = new Extent2d(new Point2DVal(double.NegativeInfinity, double.NegativeInfinity), new Point2DVal(double.PositiveInfinity, double.PositiveInfinity));
        }

        private Plane PlaneFrom3Points(Point3DVal pt1, Point3DVal pt2, Point3DVal pt3)
        {
            Vector3DVal v1, v2, normal;
            v1 = pt2 - pt1;
            v2 = pt3 - pt2;
            normal = v1 * v2;
            return new Plane(new Point3DVal((pt1.X + pt2.X + pt3.X) / 3, (pt1.Y + pt2.Y + pt3.Y) / 3, (pt1.Z + pt2.Z + pt3.Z) / 3), normal);
        }

        /// <summary>
        /// Least-squares fit. Once the points are centred, the right singular vector with the
        /// smallest singular value gives the normal.
        /// </summary>
        private Plane bestFitPlane(IList<Point3DVal> arrPts)
        {
            // Compute the centroid
            Point3DVal centroid;
            int count = arrPts.Count;
            Vector3DVal vSum = new Vector3DVal();
            foreach (Point3DVal pt in arrPts)
                vSum += new Vector3DVal(pt);
            centroid = new Point3DVal(vSum.X / count, vSum.Y / count, vSum.Z / count);

            // Subtract the centroid from the points
            Matrix mat = new Matrix(count, 3);
            for (int i = 0; i < count; i++)
            {
                mat[i, 0] = arrPts[i].X - centroid.X;
                mat[i, 1] = arrPts[i].Y - centroid.Y;
                mat[i, 2] = arrPts[i].Z - centroid.Z;
            }

            // Compute the svd
            SingularValueDecomposition svd = new SingularValueDecomposition(mat);
            double[] diag = svd.Diagonal;
            double[,] v = svd.V;

            // Find min value
            double minVal = diag[0];
            int minIdx = 0;
            for (int i = 1; i < diag.Length; i++)
            {
                if (diag[i] < minVal)
                {
                    minVal = diag[i];
                    minIdx = i;
                }
            }

            // Get corresponding column of V
            Vector3DVal normal = new Vector3DVal(-v[0, minIdx], -v[1, minIdx], -v[2, minIdx]);
            return new Plane(centroid, normal);
        }

        /// <summary>
        /// Constructor.
        /// </summary>
        /// <param name="pt">The origin of the plane.</param>
        /// <param name="roll">The rotation about the X axis, in radians.</param>
        /// <param name="pitch">The rotation about the Y axis, in radians.</param>
        /// <param name="yaw">The rotation about the Z axis, in radians.</param>
        public Plane(Point3DVal pt, double roll, double pitch, double yaw)
		{
            // The order matters: roll about X, then pitch about Y, then yaw about Z, and only then
            // the translation to pt.
            _affineMatrix = AffineMatrix3DVal.RotateAboutAxis(AffineMatrix3DVal.Identity, roll, Vector3DVal.UnitX);
            _affineMatrix = AffineMatrix3DVal.RotateAboutAxis(_affineMatrix, pitch, Vector3DVal.UnitY);
            _affineMatrix = AffineMatrix3DVal.RotateAboutAxis(_affineMatrix, yaw, Vector3DVal.UnitZ);
            _affineMatrix = AffineMatrix3DVal.Translate(_affineMatrix, pt.X, pt.Y, pt.Z);
            _bound = new Extent2d(new Point2DVal(double.NegativeInfinity, double.NegativeInfinity), new Point2DVal(double.PositiveInfinity, double.PositiveInfinity));
		}

        public Plane(IPlane plane)
        {
            _affineMatrix = new AffineMatrix3DVal(plane.GetPlacement());
            _bound = new Extent2d(plane.GetBoundedExtent());
        }

        /// <summary>
        /// Gets the Axis2Placement that defines the lcoal coordinate system.
        /// </summary>
        public IAxis2Placement GetPlacement()
        {
            return new Axis2Placement(_affineMatrix);
        }

		/// <summary>
		/// Determine if the the two planes are parallel. Only orientation is checked.
		/// </summary>
		/// <param name="other">Plane to compare to.</param>
		/// <returns>True of the planes are parallel.</returns>
		public bool IsParallel(IPlane other)
		{
            // Only the normals are compared. Two coincident planes and two separate parallel
            // planes both count as parallel.
            return Vector3DVal.AreParallel(_affineMatrix.ZAxis, other.Normal);
        }

		/// <summary>
		/// Determine if the the two planes are perpendicular. Only orientation is checked.
		/// </summary>
		/// <param name="other">Plane to compare to.</param>
		/// <returns>True of the planes are perpendicular.</returns>
		public bool IsPerpendicular(IPlane other)
		{
            return Vector3DVal.ArePerpendicular(_affineMatrix.ZAxis, other.Normal);
        }

        public bool IsBounded
        {
            // The plane is bounded only when all four limits are finite. A single infinite side
            // makes it unbounded.
            get { return ((_bound.Min.X != double.NegativeInfinity) &&
                    (_bound.Max.X != double.PositiveInfinity) &&
                    (_bound.Min.Y != double.NegativeInfinity) &&
                    (_bound.Max.Y != double.PositiveInfinity)); }
        }
        #endregion



        #region Evaluation

		/// <summary>
		/// Determine if the given point in 3d is above, below or part of this Surface.
		/// </summary>
		/// <remarks>
		/// <para>Custom surfaces must define their own concept of above/below. If the
		/// surface is a planar, a simple solution is possible. If not, then it is up
		/// to the implementor to best define the semantics.</para>
		/// </remarks>
		/// <returns>-1 if the point is below the surface, 1 if the point is above the surface, or
		/// 0 if the point lies on the surface.</returns>
		public int PointLocation(Point3DVal point)
		{
			// Returns the sign of the offset along the normal. The 0 result needs exact equality,
			// with no tolerance.
			double normOffset = Vector3DVal.DotProduct(point - ClosestPointTo(point), Normal);

			if (normOffset < 0.0d)
				return -1;
			else if (normOffset > 0.0d)
				return 1;
			else
				return 0;
		}

        /// <summary>
        /// Calculates the extents of this plane.
        /// </summary>
        [Unit()]
        public IExtent3d Extents
        {
            get
            {
                if (IsBounded)
                {
                    Extent3d ext = new Extent3d();

                    Point3DVal[] extPts = new Point3DVal[] {
                        new Point3DVal(_bound.Min.X, _bound.Min.Y, 0.0),
                        new Point3DVal(_bound.Min.X, _bound.Max.Y, 0.0),
                        new Point3DVal(_bound.Max.X, _bound.Max.Y, 0.0),
                        new Point3DVal(_bound.Max.X, _bound.Min.Y, 0.0), };

                    // The four corners of the bounds are moved into world space, so the extent
                    // covers the rectangle of the plane after it is rotated.
                    foreach (Point3DVal pt in _affineMatrix.TransformPoints(extPts))
                        ext.IncludePoint(pt);

                    return ext;
                }
                else
                    return null;
            }
        }

        /// <summary>
        /// Returns the flag to indicate the surface is closed.
        /// </summary>
        public bool IsClosed
        {
            get { return false; }
        }

        /// <summary>
        /// Given the u and v values, return the 3d point that corresponds to it.
        /// </summary>
        /// <param name="pointOnSurface">The resulting point on surface.</param>
        /// <returns>true if the specified point is valid, otherwise false.</returns>
        public bool Evaluate(double u, double v, out Point3DVal pointOnSurface)
        {
            // The point is always computed. The return value only says whether (u, v) lies within
            // the bounds.
            pointOnSurface = _affineMatrix.Offset + (_affineMatrix.XAxis * u) + (_affineMatrix.YAxis * v);
            Point2DVal pt = new Point2DVal(u, v);
            return _bound.ContainsPoint(pt);
        }

        public void ReverseOrder(int direction)
        {
            // Turns the frame a quarter turn about its normal, then remaps the bounds into the turned frame.
            _affineMatrix = AffineMatrix3DVal.RotateAboutAxisAtPoint(_affineMatrix, System.Math.PI / 2.0, _affineMatrix.Offset, _affineMatrix.ZAxis);
            Point2DVal tempPt = _bound.Min;
            _bound.Min = new Point2DVal(tempPt.Y, -_bound.Max.X);
            _bound.Max = new Point2DVal(_bound.Max.Y, -tempPt.X);
        }

        #endregion


		/// <summary>
		/// Get the normal to the plane
		/// </summary>
		public Vector3DVal Normal
		{
			get { return _affineMatrix.ZAxis; }
		}

		/// <summary>
		/// Gets the constant in the vector equation: A·X + d = 0
		/// </summary>
        [Unit()]
		public double PlaneConstant
		{
            // The offset projected onto the normal gives the signed distance of the plane from the
            // origin along the normal.
            get { return Vector3DVal.DotProduct(new Vector3DVal(_affineMatrix.Offset), _affineMatrix.ZAxis); }
		}

		/// <summary>
		/// Returns the a, b, c, d coefficients of the plane equation:
		/// ax+by+cz+d=0
		/// </summary>
		/// <param name="a">A coefficient.</param>
		/// <param name="b">B coefficient.</param>
		/// <param name="c">C coefficient.</param>
		/// <param name="d">D coefficient.</param>
		public void Equation(out double a, out double b, out double c, out double d)
		{
			a = Normal.X;
			b = Normal.Y;
			c = Normal.Z;
			d = -PlaneConstant;
		}

		/// <summary>
		/// Returns the b, c, d coefficients of the plane equation described
		/// for x as a function of y and z:
		/// x = ay+bz+d
		/// </summary>
		/// <param name="b">B coefficient.</param>
		/// <param name="c">C coefficient.</param>
		/// <param name="d">D coefficient.</param>
		public void EquationX(out double b, out double c, out double d)
		{
			double a;
			Equation(out a, out b, out c, out d);

			// The check uses exact zero. A nearly zero coefficient still divides, which gives very
			// large coefficients.
			if (a == 0.0)
				throw new ArithmeticException("Plane is not a function of y and z, cannot divide by 0.");

			b = -b / a;
			c = -c / a;
			d = -d / a;
		}

		/// <summary>
		/// Returns the a, c, d coefficients of the plane equation described
		/// for y as a function of x and z:
		/// y = ax+cz+d
		/// </summary>
		/// <param name="a">A coefficient.</param>
		/// <param name="c">C coefficient.</param>
		/// <param name="d">D coefficient.</param>
		public void EquationY(out double a, out double c, out double d)
		{
			double b;
			Equation(out a, out b, out c, out d);

			if (b == 0.0)
				throw new ArithmeticException("Plane is not a function of x and z, cannot divide by 0.");

			a = -a / b;
			c = -c / b;
			d = -d / b;
		}

		/// <summary>
		/// Returns the a, b, d coefficients of the plane equation described
		/// for z as a function of x and y:
		/// z = ax+by+d
		/// </summary>
		/// <param name="a">A coefficient.</param>
		/// <param name="b">B coefficient.</param>
		/// <param name="d">D coefficient.</param>
		public void EquationZ(out double a, out double b, out double d)
		{
			double c;
			Equation(out a, out b, out c, out d);

			if (c == 0.0)
				throw new ArithmeticException("Plane is not a function of x and y, cannot divide by 0.");

			a = -a / c;
			b = -b / c;
			d = -d / c;
		}

        /// <summary>
        /// Projects the specified point onto the plane.
        /// </summary>
        /// <param name="point">The point to project.</param>
        /// <returns>The projected point.</returns>
        public Point2DVal ProjectPointOntoPlane(Point3DVal point)
        {
            // Maps the world point into the plane frame and keeps the local X and Y as (u, v).
            return new Point2DVal(point * _affineMatrix.Inverse);
        }

        /// <summary>
		/// Finds the point on the plane that is closest to the specified point.
		/// </summary>
		/// <param name="point">Point to find closest point to.</param>
		/// <returns>The closest point to the specified point that is also on the plane.</returns>
        public Point3DVal ClosestPointTo(Point3DVal point)
		{
			double distance;
			return ClosestPointTo(point, out distance);
		}

        /// <summary>
        /// Finds the point on the plane that is closest to the specified point.
        /// </summary>
        /// <param name="point">Point to find closest point to.</param>
        /// <param name="distance">The distance between the specified point and the point found on the plane.</param>
        /// <returns>The closest point to the specified point that is also on the plane.</returns>
        public Point3DVal ClosestPointTo(Point3DVal point, out double distance)
		{
			distance = DistanceTo(point);
			// The distance is signed, so subtracting distance times the normal gives the foot of
			// the perpendicular from either side.
			return point - distance * Normal;
		}

        /// <summary>
		/// Returns z distance the specified point is above or below the plane.
		/// </summary>
		/// <param name="point">Point to calculate distance to.</param>
		/// <returns>Distance to the specified point. If the value is positive, the 
		/// point lies in the halfspace given by the normal. Otherwise the point lies on
		/// the opposite side of the plane.</returns>
		public double DistanceTo(Point3DVal point)
		{
            return Vector3DVal.DotProduct(point - _affineMatrix.Offset, _affineMatrix.ZAxis);
		}

		/// <summary>
		/// Returns z distance the specified point is above or below the plane.
		/// </summary>
		/// <returns>Distance to the specified point. If the value is positive, the 
		/// point lies in the halfspace given by the normal. Otherwise the point lies on
		/// the opposite side of the plane.</returns>
		public double DistanceTo(double x, double y, double z)
		{
			return DistanceTo(new Point3DVal(x, y, z));
		}

        /// <summary>
        /// Returns the extent of distances the specified points are above or below
        /// this plane.
        /// </summary>
        public IExtent1d DistanceTo(IEnumerable<Point3DVal>points)
        {
            // An empty sequence returns the extent exactly as Extent1d's default constructor
            // creates it.
            Extent1d ext1d = new Extent1d();
            foreach (Point3DVal point in points)
                ext1d.IncludeValue(DistanceTo(point));
            return ext1d;
        }

		/// <summary>
		/// Finds the line of intersection between two planes. If they
		/// are parallel, null is returned.
		/// </summary>
		/// <param name="other">The separate plane to find the intersection with.</param>
		/// <returns>The line of intersection between the two planes.</returns>
        public ILine FindIntersection(IPlane other)
		{
			if (other == null)
				throw new ArgumentNullException("other");

            if (IsParallel(other))
                return null;

            // The line direction is the cross product of the two normals.
            Vector3DVal direction = _affineMatrix.ZAxis * other.Normal;
            Point3DVal pt;
            // The plane's X axis is tried first. If that line misses the other plane, the Y axis
            // is used, because the other plane cannot be parallel to both axes.
            Line line = new Line(_affineMatrix.Offset, _affineMatrix.Offset + _affineMatrix.XAxis);
            if (!line.FindIntersection(other, out pt))
            {
                line.End = _affineMatrix.Offset + _affineMatrix.YAxis;
                line.FindIntersection(other, out pt);
            }
            return new Line(pt, pt + direction);
		}

        public void SetBoundedExtent(IExtent2d extent)
        {
            // The bounds are stored in the plane's local (u, v) coordinates.
            _bound.Min = extent.Min;
            _bound.Max = extent.Max;

            this.RaiseNotifyPersistableStateChanged();
        }

        public IExtent2d GetBoundedExtent()
        {
            return new Extent2d(_bound);
        }

        #region GeometryImpl implementation

        /// <summary>
        /// Places the object based on the specified axis2Placement
        /// </summary>
        /// <param name="axis2Placement">The axis2Placement specifying how to place the object.</param>
        public override void Place(IAxis2Placement axis2Placement)
        {
            if (axis2Placement == null)
                throw new ArgumentNullException("axis2Placement");

            // The placement is applied on top of the current frame by matrix multiplication.
            _affineMatrix *= axis2Placement.Value;

            OnGeometryChanged();
            this.RaiseNotifyPersistableStateChanged();
        }

        /// <summary>
        /// Evaluates if the <paramref name="transformation"/> can be applied on the current geometry.
        /// </summary>
        /// <param name="transformation">The transformation to be evaluated.</param>
        /// <returns>true if transformations can be applied; otherwise false.</returns>
        public override bool CanTransform(ITransformation transformation)
        {
            if (transformation == null)
                throw new ArgumentNullException("transformation");

            return true;
        }

        /// <summary>
        /// Transforms the current object with the specified transformation.
        /// </summary>
        /// <param name="transformation">The transformation to apply.</param>
        public override void Transform(ITransformation transformation)
        {
            if (transformation == null)
                throw new ArgumentNullException("transformation");

            Vector3DVal xAxis = transformation.TransformVector(_affineMatrix.XAxis);
            Vector3DVal yAxis = transformation.TransformVector(_affineMatrix.YAxis);
            Point3DVal offset = transformation.TransformPoint(_affineMatrix.Offset);
            // The normal is not passed here. The frame is rebuilt from the transformed X and Y
            // axes and the offset.
            _affineMatrix = new AffineMatrix3DVal(xAxis, yAxis, offset);

            OnGeometryChanged();

            this.RaiseNotifyPersistableStateChanged();
        }

        /// <summary>
        /// Computes a new geometry which is placed using the specified axis2Placement.
        /// </summary>
        /// <param name="axis2Placement">The axis2Placement specifying how to place the object.</param>
        /// <returns>The new <see cref="IGeometry"/> that has been moved based on <paramref name="axis2Placement"/>.</returns>
        public override IGeometry GetPlacedGeometry(IAxis2Placement axis2Placement)
        {
            if (axis2Placement == null)
                throw new ArgumentNullException("axis2Placement");

            AffineMatrix3DVal newMatrix = _affineMatrix * axis2Placement.Value;

            // The new plane keeps the placed frame, so its (u, v) frame matches the copied bounds.
            Plane pln = new Plane();
            pln._affineMatrix = newMatrix;
            pln.SetBoundedExtent(this._bound);
            return pln;
        }

        /// <summary>
        /// Computes a new geometry based on the specified transformation.
        /// </summary>
        /// <param name="transformation">The transformation to apply.</param>
        /// <returns>The new <see cref="IGeometry"/> that has been transformed.</returns>
        public override IGeometry GetTransformedGeometry(ITransformation transformation)
        {
            if (transformation == null)
                throw new ArgumentNullException("transformation");

            Vector3DVal xAxis = transformation.TransformVector(_affineMatrix.XAxis);
            Vector3DVal yAxis = transformation.TransformVector(_affineMatrix.YAxis);
            Point3DVal offset = transformation.TransformPoint(_affineMatrix.Offset);

            AffineMatrix3DVal newMatrix = new AffineMatrix3DVal(xAxis, yAxis, offset);

            // Like Transform, the copy built here keeps the in-plane axes and the bounds.
            Plane pln = new Plane();
            pln._affineMatrix = newMatrix;
            pln._bound = new Extent2d(_bound);
            return pln;
        }

        /// <summary>
        /// Constructs a plane that is perpendicular to the x-axis.
        /// </summary>
        /// <param name="x">The initial x value.</param>
        /// <returns>A plane that is perpendicular to and along the x-axis.</returns>
        public static Plane ConstantX(double x = 0.0)
        {
            return new Plane(new Point3DVal(x, 0, 0), new Vector3DVal(1, 0, 0));
        }

        /// <summary>
        /// Constructs a plane that is perpendicular to the y-axis.
        /// </summary>
        /// <param name="y">The initial y value.</param>
        /// <returns>A plane that is perpendicular to and along the y-axis.</returns>
        public static Plane ConstantY(double y = 0.0)
        {
            return new Plane(new Point3DVal(0, y, 0), new Vector3DVal(0, 1, 0));
        }

        /// <summary>
        /// Constructs a plane that is perpendicular to the z-axis.
        /// </summary>
        /// <param name="z">The initial z value.</param>
        /// <returns>A plane that is perpendicular to and along the z-axis.</returns>
        public static Plane ConstantZ(double z = 0.0)
        {
            return new Plane(new Point3DVal(0, 0, z), new Vector3DVal(0, 0, 1));
        }
        #endregion

        #region IFenleLioSerializable members
        /// <summary>
        /// Deserialize the members for this object from the passed reader.
        /// </summary>
        /// <param name="reader">The IFenleLioCompoundTypeReader reader that is providing
        /// the data and structure information for this deserialization.</param>
        /// <remarks>
        /// <para>This call should occur within a call to ReadCompoundType.</para>
        /// </remarks>
        public override void DeserializeCompoundTypeMembers(IFenleLioCompoundTypeReader reader)
        {
            base.DeserializeCompoundTypeMembers(reader);

            IFenleLioSerializable result;
            // Each field is read only if it is present, so older or partial archives keep the
            // defaults from construction.
            if (reader.ReadAndCreateInstance("Placement", out result))
            {
                IAxis2Placement pos = (IAxis2Placement)result;
                _affineMatrix = pos.Value;
            }
            if (reader.ReadAndCreateInstance("Bounds", out result))
                _bound = (Extent2d)result;
        }

        /// <summary>
        /// Serialize the members of this object using the passed writer.
        /// </summary>
        /// <param name="writer">The IFenleLioCompoundTypeWriter being used to create the archive.</param>
        /// <remarks>
        /// <para>This call should occur within a call to WriteCompoundType.</para>
        /// </remarks>
        public override void SerializeCompoundTypeMembers(IFenleLioCompoundTypeWriter writer)
        {
            base.SerializeCompoundTypeMembers(writer);

            writer.WriteSerializableInstance("Placement", new Axis2Placement(_affineMatrix));
            writer.WriteSerializableInstance("Bounds", _bound);
        }
        #endregion
    }
}
