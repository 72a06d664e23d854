// Plain stand-in for the CAD host's SDK (Rhino.Geometry value types: points, vectors, planes,
// transforms, boxes, lines, circles, spheres), written from the plug-in's calls.
using System;
using System.Collections.Generic;
using System.Globalization;

namespace Rhino
{
	/// <summary>Numeric helpers of the host.</summary>
	public static class RhinoMath
	{
		public const double UnsetValue = -1.23432101234321e+308;
		public const double ZeroTolerance = 1.0e-12;
		public const double SqrtEpsilon = 1.490116119385e-8;
		public static double ToRadians(double degrees) { return degrees * Math.PI / 180.0; }
		public static bool IsValidDouble(double x) { return x != UnsetValue && !double.IsNaN(x) && !double.IsInfinity(x); }
	}
}

namespace Rhino.Geometry
{
	/// <summary>A 3-D point.</summary>
	public struct Point3d : IEquatable<Point3d>
	{
		public double X { get; set; }
		public double Y { get; set; }
		public double Z { get; set; }
		public Point3d(double x, double y, double z) { X = x; Y = y; Z = z; }
		public Point3d(Point3d p) { X = p.X; Y = p.Y; Z = p.Z; }
		public static Point3d Origin { get { return new Point3d(0, 0, 0); } }
		public static Point3d Unset { get { return new Point3d(RhinoMath.UnsetValue, RhinoMath.UnsetValue, RhinoMath.UnsetValue); } }
		public bool IsValid { get { return RhinoMath.IsValidDouble(X) && RhinoMath.IsValidDouble(Y) && RhinoMath.IsValidDouble(Z); } }
		public double DistanceTo(Point3d p) { return (p - this).Length; }
		public static Point3d operator +(Point3d a, Vector3d b) { return new Point3d(a.X + b.X, a.Y + b.Y, a.Z + b.Z); }
		public static Point3d operator +(Point3d a, Point3d b) { return new Point3d(a.X + b.X, a.Y + b.Y, a.Z + b.Z); }
		public static Point3d operator -(Point3d a, Vector3d b) { return new Point3d(a.X - b.X, a.Y - b.Y, a.Z - b.Z); }
		public static Vector3d operator -(Point3d a, Point3d b) { return new Vector3d(a.X - b.X, a.Y - b.Y, a.Z - b.Z); }
		public static Point3d operator *(Point3d a, double s) { return new Point3d(a.X * s, a.Y * s, a.Z * s); }
		public static Point3d operator *(double s, Point3d a) { return new Point3d(a.X * s, a.Y * s, a.Z * s); }
		public static bool operator ==(Point3d a, Point3d b) { return a.X == b.X && a.Y == b.Y && a.Z == b.Z; }
		public static bool operator !=(Point3d a, Point3d b) { return !(a == b); }
		public bool Equals(Point3d other) { return this == other; }
		public override bool Equals(object obj) { return obj is Point3d && this == (Point3d)obj; }
		public override int GetHashCode() { return X.GetHashCode() ^ (Y.GetHashCode() * 31) ^ (Z.GetHashCode() * 17); }
		public override string ToString() { return string.Format(CultureInfo.InvariantCulture, "{0},{1},{2}", X, Y, Z); }
	}

	/// <summary>A 2-D point.</summary>
	public struct Point2d
	{
		public double X { get; set; }
		public double Y { get; set; }
		public Point2d(double x, double y) { X = x; Y = y; }
	}

	/// <summary>A 3-D vector.</summary>
	public partial struct Vector3d : IEquatable<Vector3d>
	{
		public double X { get; set; }
		public double Y { get; set; }
		public double Z { get; set; }
		public Vector3d(double x, double y, double z) { X = x; Y = y; Z = z; }
		public static Vector3d XAxis { get { return new Vector3d(1, 0, 0); } }
		public static Vector3d YAxis { get { return new Vector3d(0, 1, 0); } }
		public static Vector3d ZAxis { get { return new Vector3d(0, 0, 1); } }
		public static Vector3d Unset { get { return new Vector3d(RhinoMath.UnsetValue, RhinoMath.UnsetValue, RhinoMath.UnsetValue); } }
		public double Length { get { return Math.Sqrt(X * X + Y * Y + Z * Z); } }
		public bool IsValid { get { return RhinoMath.IsValidDouble(X) && RhinoMath.IsValidDouble(Y) && RhinoMath.IsValidDouble(Z); } }
		public bool IsZero { get { return X == 0 && Y == 0 && Z == 0; } }
		public bool IsTiny(double tolerance) { return Math.Abs(X) <= tolerance && Math.Abs(Y) <= tolerance && Math.Abs(Z) <= tolerance; }
		public double this[int i] { get { return i == 0 ? X : i == 1 ? Y : Z; } set { if (i == 0) X = value; else if (i == 1) Y = value; else Z = value; } }
		public bool Unitize() { double l = Length; if (l <= 0) return false; X /= l; Y /= l; Z /= l; return true; }
		public bool PerpendicularTo(Vector3d v)
		{
			if (Math.Abs(v.X) <= Math.Abs(v.Y) && Math.Abs(v.X) <= Math.Abs(v.Z)) this = new Vector3d(0, -v.Z, v.Y);
			else if (Math.Abs(v.Y) <= Math.Abs(v.Z)) this = new Vector3d(-v.Z, 0, v.X);
			else this = new Vector3d(-v.Y, v.X, 0);
			return !IsZero;
		}
		public static Vector3d CrossProduct(Vector3d a, Vector3d b) { return new Vector3d(a.Y * b.Z - a.Z * b.Y, a.Z * b.X - a.X * b.Z, a.X * b.Y - a.Y * b.X); }
		public static double VectorAngle(Vector3d a, Vector3d b)
		{
			double la = a.Length, lb = b.Length;
			if (la <= 0 || lb <= 0) return RhinoMath.UnsetValue;
			return Math.Acos(Math.Max(-1, Math.Min(1, (a * b) / (la * lb))));
		}
		public static Vector3d operator -(Vector3d a, Vector3d b) { return new Vector3d(a.X - b.X, a.Y - b.Y, a.Z - b.Z); }
		public static Vector3d operator -(Vector3d a) { return new Vector3d(-a.X, -a.Y, -a.Z); }
		public static Vector3d operator *(Vector3d a, double s) { return new Vector3d(a.X * s, a.Y * s, a.Z * s); }
		public static Vector3d operator *(double s, Vector3d a) { return new Vector3d(a.X * s, a.Y * s, a.Z * s); }
		public static double operator *(Vector3d a, Vector3d b) { return a.X * b.X + a.Y * b.Y + a.Z * b.Z; }
		public static bool operator ==(Vector3d a, Vector3d b) { return a.X == b.X && a.Y == b.Y && a.Z == b.Z; }
		public static bool operator !=(Vector3d a, Vector3d b) { return !(a == b); }
		public bool Equals(Vector3d other) { return this == other; }
		public override bool Equals(object obj) { return obj is Vector3d && this == (Vector3d)obj; }
		public override int GetHashCode() { return X.GetHashCode() ^ (Y.GetHashCode() * 31) ^ (Z.GetHashCode() * 17); }
		public override string ToString() { return string.Format(CultureInfo.InvariantCulture, "{0},{1},{2}", X, Y, Z); }
	}

	/// <summary>A real interval.</summary>
	public struct Interval
	{
		public double T0 { get; set; }
		public double T1 { get; set; }
		public Interval(double t0, double t1) { T0 = t0; T1 = t1; }
		public double Min { get { return Math.Min(T0, T1); } }
		public double Max { get { return Math.Max(T0, T1); } }
		public double Mid { get { return 0.5 * (T0 + T1); } }
		public double Length { get { return T1 - T0; } }
		public double ParameterAt(double s) { return (1 - s) * T0 + s * T1; }
	}

	/// <summary>A 4x4 transform.</summary>
	public partial struct Transform
	{
		/// <summary>
		/// Copies of this struct share one array once it exists, so setting an element through a
		/// copy changes the original too; in RhinoCommon each Transform holds its own sixteen
		/// values.
		/// </summary>
		private double[] m;
		private double[] M { get { if (m == null) m = new double[16]; return m; } }
		public double this[int row, int column] { get { return M[row * 4 + column]; } set { M[row * 4 + column] = value; } }
		public double M00 { get { return this[0, 0]; } set { this[0, 0] = value; } }
		public double M01 { get { return this[0, 1]; } set { this[0, 1] = value; } }
		public double M02 { get { return this[0, 2]; } set { this[0, 2] = value; } }
		public double M03 { get { return this[0, 3]; } set { this[0, 3] = value; } }
		public double M10 { get { return this[1, 0]; } set { this[1, 0] = value; } }
		public double M11 { get { return this[1, 1]; } set { this[1, 1] = value; } }
		public double M12 { get { return this[1, 2]; } set { this[1, 2] = value; } }
		public double M13 { get { return this[1, 3]; } set { this[1, 3] = value; } }
		public double M20 { get { return this[2, 0]; } set { this[2, 0] = value; } }
		public double M21 { get { return this[2, 1]; } set { this[2, 1] = value; } }
		public double M22 { get { return this[2, 2]; } set { this[2, 2] = value; } }
		public double M23 { get { return this[2, 3]; } set { this[2, 3] = value; } }

		public Transform(double diagonal) { m = new double[16]; m[0] = m[5] = m[10] = diagonal; m[15] = 1; }
		public static Transform Identity { get { return new Transform(1.0); } }

		public static Transform Translation(Vector3d motion) { Transform t = Identity; t[0, 3] = motion.X; t[1, 3] = motion.Y; t[2, 3] = motion.Z; return t; }
		public static Transform Scale(Point3d anchor, double s)
		{
			Transform t = Identity;
			t[0, 0] = t[1, 1] = t[2, 2] = s;
			t[0, 3] = anchor.X * (1 - s); t[1, 3] = anchor.Y * (1 - s); t[2, 3] = anchor.Z * (1 - s);
			return t;
		}
		public static Transform Rotation(double angle, Vector3d axis, Point3d center)
		{
			RMA.OpenNURBS.OnXform x = new RMA.OpenNURBS.OnXform();
			x.Rotation(angle, new RMA.OpenNURBS.On3dVector(axis.X, axis.Y, axis.Z), new RMA.OpenNURBS.On3dPoint(center.X, center.Y, center.Z));
			return FromOn(x);
		}
		public static Transform Rotation(Vector3d start, Vector3d end, Point3d center)
		{
			RMA.OpenNURBS.OnXform x = new RMA.OpenNURBS.OnXform();
			x.Rotation(new RMA.OpenNURBS.On3dVector(start.X, start.Y, start.Z), new RMA.OpenNURBS.On3dVector(end.X, end.Y, end.Z), new RMA.OpenNURBS.On3dPoint(center.X, center.Y, center.Z));
			return FromOn(x);
		}
		public static Transform Mirror(Point3d pointOnMirrorPlane, Vector3d normal)
		{
			RMA.OpenNURBS.OnXform x = new RMA.OpenNURBS.OnXform();
			x.Mirror(new RMA.OpenNURBS.On3dPoint(pointOnMirrorPlane.X, pointOnMirrorPlane.Y, pointOnMirrorPlane.Z), new RMA.OpenNURBS.On3dVector(normal.X, normal.Y, normal.Z));
			return FromOn(x);
		}

		internal static Transform FromOn(RMA.OpenNURBS.IOnXform x) { Transform t = new Transform(); for (int i = 0; i < 4; i++) for (int j = 0; j < 4; j++) t[i, j] = x[i, j]; return t; }
		internal RMA.OpenNURBS.OnXform ToOn() { RMA.OpenNURBS.OnXform x = new RMA.OpenNURBS.OnXform(); for (int i = 0; i < 4; i++) for (int j = 0; j < 4; j++) x[i, j] = this[i, j]; return x; }

		public Transform Inverse() { return FromOn(ToOn().Inverse()); }
		/// <summary>
		/// Always true in this stub; RhinoCommon returns false for a singular transform.
		/// </summary>
		public bool TryGetInverse(out Transform inverse) { inverse = Inverse(); return true; }

		public static Transform operator *(Transform a, Transform b)
		{
			Transform r = new Transform();
			for (int i = 0; i < 4; i++) for (int j = 0; j < 4; j++) { double s = 0; for (int k = 0; k < 4; k++) s += a[i, k] * b[k, j]; r[i, j] = s; }
			return r;
		}
		public static Point3d operator *(Transform t, Point3d p)
		{
			double x = t[0, 0] * p.X + t[0, 1] * p.Y + t[0, 2] * p.Z + t[0, 3];
			double y = t[1, 0] * p.X + t[1, 1] * p.Y + t[1, 2] * p.Z + t[1, 3];
			double z = t[2, 0] * p.X + t[2, 1] * p.Y + t[2, 2] * p.Z + t[2, 3];
			double w = t[3, 0] * p.X + t[3, 1] * p.Y + t[3, 2] * p.Z + t[3, 3];
			if (w != 0 && w != 1) { x /= w; y /= w; z /= w; }
			return new Point3d(x, y, z);
		}
		public static Vector3d operator *(Transform t, Vector3d v)
		{
			return new Vector3d(t[0, 0] * v.X + t[0, 1] * v.Y + t[0, 2] * v.Z, t[1, 0] * v.X + t[1, 1] * v.Y + t[1, 2] * v.Z, t[2, 0] * v.X + t[2, 1] * v.Y + t[2, 2] * v.Z);
		}
	}

	/// <summary>A plane: origin and orthonormal axes.</summary>
	public partial struct Plane
	{
		public Point3d Origin { get; set; }
		public Vector3d XAxis { get; set; }
		public Vector3d YAxis { get; set; }
		public Vector3d ZAxis { get; set; }
		public Vector3d Normal { get { return ZAxis; } }

		public Plane(Point3d origin, Vector3d normal) : this()
		{
			Vector3d z = normal; z.Unitize();
			Vector3d x = new Vector3d(); x.PerpendicularTo(z); x.Unitize();
			Vector3d y = Vector3d.CrossProduct(z, x); y.Unitize();
			Origin = origin; XAxis = x; YAxis = y; ZAxis = z;
		}
		public Plane(Point3d origin, Vector3d xDirection, Vector3d yDirection) : this()
		{
			Vector3d x = xDirection; x.Unitize();
			Vector3d y = yDirection - x * (x * yDirection); y.Unitize();
			Vector3d z = Vector3d.CrossProduct(x, y); z.Unitize();
			Origin = origin; XAxis = x; YAxis = y; ZAxis = z;
		}
		public Plane(Point3d origin, Point3d xPoint, Point3d yPoint) : this(origin, xPoint - origin, yPoint - origin) { }

		public static Plane WorldXY { get { return new Plane(Point3d.Origin, Vector3d.XAxis, Vector3d.YAxis); } }
		public static Plane Unset { get { return new Plane { Origin = Point3d.Unset, XAxis = Vector3d.Unset, YAxis = Vector3d.Unset, ZAxis = Vector3d.Unset }; } }
		/// <summary>
		/// Only the origin and the length of the normal are checked here; RhinoCommon also requires
		/// unit, mutually perpendicular axes.
		/// </summary>
		public bool IsValid { get { return Origin.IsValid && Math.Abs(ZAxis.Length - 1) < 1e-8; } }

		public Point3d PointAt(double u, double v) { return Origin + XAxis * u + YAxis * v; }
		public bool ClosestParameter(Point3d p, out double s, out double t) { Vector3d d = p - Origin; s = d * XAxis; t = d * YAxis; return true; }
		public Point3d ClosestPoint(Point3d p) { double s, t; ClosestParameter(p, out s, out t); return PointAt(s, t); }
		public double DistanceTo(Point3d p) { return (p - Origin) * ZAxis; }
		public bool RemapToPlaneSpace(Point3d p, out Point3d planePoint) { double s, t; ClosestParameter(p, out s, out t); planePoint = new Point3d(s, t, DistanceTo(p)); return true; }
		public bool Transform(Transform xform)
		{
			Point3d o = xform * Origin;
			Plane p = new Plane(o, xform * XAxis, xform * YAxis);
			this = p;
			return true;
		}
		public bool Translate(Vector3d delta) { Origin = Origin + delta; return true; }
		public void Flip() { Vector3d x = XAxis; XAxis = YAxis; YAxis = x; ZAxis = -ZAxis; }
	}

	/// <summary>An axis-aligned box.</summary>
	public struct BoundingBox
	{
		public Point3d Min { get; set; }
		public Point3d Max { get; set; }
		public BoundingBox(Point3d min, Point3d max) { Min = min; Max = max; }
		public BoundingBox(double minX, double minY, double minZ, double maxX, double maxY, double maxZ) { Min = new Point3d(minX, minY, minZ); Max = new Point3d(maxX, maxY, maxZ); }
		public BoundingBox(IEnumerable<Point3d> points) : this() { this = Empty; foreach (Point3d p in points) Union(p); }
		public static BoundingBox Empty { get { return new BoundingBox(new Point3d(1, 1, 1), new Point3d(-1, -1, -1)); } }
		public static BoundingBox Unset { get { return new BoundingBox(Point3d.Unset, Point3d.Unset); } }
		public bool IsValid { get { return Min.IsValid && Max.IsValid && Min.X <= Max.X && Min.Y <= Max.Y && Min.Z <= Max.Z; } }
		public Point3d Center { get { return 0.5 * (Min + Max); } }
		public Vector3d Diagonal { get { return Max - Min; } }
		public void Union(Point3d p)
		{
			if (!IsValid) { Min = p; Max = p; return; }
			Min = new Point3d(Math.Min(Min.X, p.X), Math.Min(Min.Y, p.Y), Math.Min(Min.Z, p.Z));
			Max = new Point3d(Math.Max(Max.X, p.X), Math.Max(Max.Y, p.Y), Math.Max(Max.Z, p.Z));
		}
		public void Union(BoundingBox other) { if (!other.IsValid) return; Union(other.Min); Union(other.Max); }
		public static BoundingBox Union(BoundingBox a, BoundingBox b) { BoundingBox r = a; r.Union(b); return r; }
		public Point3d[] GetCorners()
		{
			List<Point3d> c = new List<Point3d>();
			for (int k = 0; k < 2; k++) for (int j = 0; j < 2; j++) for (int i = 0; i < 2; i++)
						c.Add(new Point3d(i == 0 ? Min.X : Max.X, j == 0 ? Min.Y : Max.Y, k == 0 ? Min.Z : Max.Z));
			return c.ToArray();
		}
		public bool Transform(Transform xform) { Point3d[] c = GetCorners(); this = Empty; foreach (Point3d p in c) Union(xform * p); return true; }
		public Brep ToBrep() { return Brep.CreateFromBox(this); }
	}

	/// <summary>A line segment.</summary>
	public partial struct Line
	{
		public Point3d From { get; set; }
		public Point3d To { get; set; }
		public Line(Point3d from, Point3d to) { From = from; To = to; }
		public Line(Point3d start, Vector3d span) { From = start; To = start + span; }
		public Line(Point3d start, Vector3d direction, double length) { Vector3d d = direction; d.Unitize(); From = start; To = start + d * length; }
		public double Length { get { return From.DistanceTo(To); } }
		public Vector3d Direction { get { return To - From; } }
		public bool IsValid { get { return From.IsValid && To.IsValid && From != To; } }
		public Point3d PointAt(double t) { return From + (To - From) * t; }
		public double ClosestParameter(Point3d p) { Vector3d d = Direction; double dd = d * d; return dd == 0 ? 0 : ((p - From) * d) / dd; }
		public Point3d ClosestPoint(Point3d p, bool limitToFiniteSegment) { double t = ClosestParameter(p); if (limitToFiniteSegment) t = Math.Max(0, Math.Min(1, t)); return PointAt(t); }
	}

	/// <summary>A circle on a plane.</summary>
	public partial struct Circle
	{
		public Plane Plane { get; set; }
		public double Radius { get; set; }
		public Circle(Plane plane, double radius) { Plane = plane; Radius = radius; }
		public Circle(Plane plane, Point3d center, double radius) { Plane p = plane; p.Origin = center; Plane = p; Radius = radius; }
		public Point3d Center { get { return Plane.Origin; } set { Plane p = Plane; p.Origin = value; Plane = p; } }
		public Vector3d Normal { get { return Plane.ZAxis; } }
		public bool IsValid { get { return Radius > 0 && Plane.IsValid; } }
		public Point3d PointAt(double t) { return Plane.PointAt(Radius * Math.Cos(t), Radius * Math.Sin(t)); }
		public bool Translate(Vector3d delta) { Plane p = Plane; p.Translate(delta); Plane = p; return true; }
		/// <summary>
		/// The radius is kept as is in this stub, whereas RhinoCommon rescales it when the
		/// transform scales.
		/// </summary>
		public bool Transform(Transform xform) { Plane p = Plane; p.Transform(xform); Plane = p; return true; }
	}

	/// <summary>A sphere.</summary>
	public struct Sphere
	{
		public Point3d Center { get; set; }
		public double Radius { get; set; }
		public Sphere(Point3d center, double radius) { Center = center; Radius = radius; }
		public static Sphere Unset { get { return new Sphere(Point3d.Unset, RhinoMath.UnsetValue); } }
		public bool IsValid { get { return Center.IsValid && Radius > 0 && RhinoMath.IsValidDouble(Radius); } }
	}

	/// <summary>A capped or open cylinder over a circle.</summary>
	public partial struct Cylinder
	{
		public Circle BaseCircle { get; set; }
		public double Height1 { get; set; }
		public double Height2 { get; set; }
		public Cylinder(Circle baseCircle, double height) { BaseCircle = baseCircle; Height1 = 0; Height2 = height; }
		public bool IsValid { get { return BaseCircle.IsValid && Height1 != Height2; } }
		public Brep ToBrep(bool capBottom, bool capTop) { return Brep.CreateFromCylinder(this, capBottom, capTop); }
	}

	/// <summary>A list of points joined by straight segments.</summary>
	public class Polyline : List<Point3d>
	{
		public Polyline() { }
	}
}
