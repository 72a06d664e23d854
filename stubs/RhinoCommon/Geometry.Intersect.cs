// Plain stand-in for the CAD host's SDK (more of the Rhino.Geometry value types, and the
// intersections of simple primitives: line/line, plane/sphere), written from the plug-in's calls.
// The math is exact for these primitives.
using System;
using System.Collections.Generic;
using Rhino.Geometry.Intersect;

namespace Rhino.Geometry
{
	/// <summary>What kind of similarity a transform is.</summary>
	public enum TransformSimilarityType { NotSimilarity = 0, OrientationPreserving = 1, OrientationReversing = -1 }

	public partial struct Vector3d
	{
		/// <summary>The dot product.</summary>
		public static double Multiply(Vector3d a, Vector3d b) { return a * b; }

		/// <summary>The angle from a to b turning about the normal, in [0, 2π).</summary>
		public static double VectorAngle(Vector3d a, Vector3d b, Vector3d vNormal)
		{
			Vector3d n = vNormal;
			if (!n.Unitize()) return VectorAngle(a, b);
			Vector3d pa = a - n * (a * n), pb = b - n * (b * n);
			if (pa.IsTiny(RhinoMath.ZeroTolerance) || pb.IsTiny(RhinoMath.ZeroTolerance)) return RhinoMath.UnsetValue;
			double angle = Math.Atan2(CrossProduct(pa, pb) * n, pa * pb);
			return angle < 0 ? angle + 2 * Math.PI : angle;
		}

		/// <summary>Rotates the vector about the axis (right-hand rule).</summary>
		public bool Rotate(double angleRadians, Vector3d rotationAxis)
		{
			if (rotationAxis.IsTiny(RhinoMath.ZeroTolerance)) return false;
			this = Geometry.Transform.Rotation(angleRadians, rotationAxis, Point3d.Origin) * this;
			return true;
		}
	}

	public partial struct Line
	{
		public static Line Unset { get { return new Line(Point3d.Unset, Point3d.Unset); } }
		public BoundingBox BoundingBox { get { return new BoundingBox(new[] { From, To }); } }

		/// <summary>Distance from the point to the segment, or to the infinite line.</summary>
		public double DistanceTo(Point3d testPoint, bool limitToFiniteSegment) { return ClosestPoint(testPoint, limitToFiniteSegment).DistanceTo(testPoint); }

		/// <summary>Makes the segment span the box's corners projected on the infinite line (the line need not cross the box).</summary>
		public bool ExtendThroughBox(BoundingBox box)
		{
			if (!box.IsValid || Direction.IsTiny(RhinoMath.ZeroTolerance)) return false;
			double t0 = double.PositiveInfinity, t1 = double.NegativeInfinity;
			foreach (Point3d c in box.GetCorners())
			{
				double t = ClosestParameter(c);
				t0 = Math.Min(t0, t);
				t1 = Math.Max(t1, t);
			}
			Point3d p0 = PointAt(t0), p1 = PointAt(t1);
			From = p0;
			To = p1;
			return true;
		}
	}

	public partial struct Plane
	{
		/// <summary>The plane-parameter extents of the plane's cut through the box; false when it misses the box.</summary>
		public bool ExtendThroughBox(BoundingBox box, out Interval s, out Interval t)
		{
			s = t = new Interval(0, 0);
			if (!box.IsValid) return false;
			Point3d[] c = box.GetCorners();
			int[,] edges = { { 0, 1 }, { 2, 3 }, { 4, 5 }, { 6, 7 }, { 0, 2 }, { 1, 3 }, { 4, 6 }, { 5, 7 }, { 0, 4 }, { 1, 5 }, { 2, 6 }, { 3, 7 } };
			List<Point3d> cut = new List<Point3d>();
			for (int e = 0; e < 12; e++)
			{
				Point3d a = c[edges[e, 0]], b = c[edges[e, 1]];
				double da = DistanceTo(a), db = DistanceTo(b);
				if (Math.Abs(da) <= RhinoMath.SqrtEpsilon) cut.Add(a);
				if (Math.Abs(db) <= RhinoMath.SqrtEpsilon) cut.Add(b);
				if (da * db < 0) cut.Add(a + (b - a) * (da / (da - db)));
			}
			if (cut.Count == 0) return false;
			double s0 = double.MaxValue, s1 = double.MinValue, t0 = double.MaxValue, t1 = double.MinValue;
			foreach (Point3d p in cut)
			{
				double u, v;
				ClosestParameter(p, out u, out v);
				s0 = Math.Min(s0, u); s1 = Math.Max(s1, u); t0 = Math.Min(t0, v); t1 = Math.Max(t1, v);
			}
			s = new Interval(s0, s1);
			t = new Interval(t0, t1);
			return true;
		}
	}

	public partial struct Circle
	{
		/// <summary>The point of the circle nearest the test point.</summary>
		public Point3d ClosestPoint(Point3d testPoint)
		{
			Point3d p = Plane.ClosestPoint(testPoint);
			Vector3d v = p - Center;
			if (!v.Unitize()) return PointAt(0);
			return Center + v * Math.Abs(Radius);
		}

		/// <summary>Whether the whole circle lies in the plane within tolerance.</summary>
		public bool IsInPlane(Plane plane, double tolerance)
		{
			for (int i = 0; i < 4; i++)
				if (Math.Abs(plane.DistanceTo(PointAt(i * Math.PI / 2))) > tolerance) return false;
			return Math.Abs(plane.DistanceTo(Center)) <= tolerance;
		}
	}

	public partial struct Transform
	{
		/// <summary>
		/// Change of basis: takes the coordinates of a point in the basis (X0, Y0, Z0) to its
		/// coordinates in the basis (X1, Y1, Z1).
		/// </summary>
		public static Transform ChangeBasis(Vector3d initialBasisX, Vector3d initialBasisY, Vector3d initialBasisZ, Vector3d finalBasisX, Vector3d finalBasisY, Vector3d finalBasisZ)
		{
			Transform b0 = Columns(initialBasisX, initialBasisY, initialBasisZ), b1 = Columns(finalBasisX, finalBasisY, finalBasisZ);
			return b1.Inverse() * b0;
		}

		private static Transform Columns(Vector3d x, Vector3d y, Vector3d z)
		{
			Transform t = Identity;
			for (int i = 0; i < 3; i++) { t[i, 0] = x[i]; t[i, 1] = y[i]; t[i, 2] = z[i]; }
			return t;
		}

		/// <summary>Whether the transform keeps shapes (rotation, uniform scale, translation, mirror).</summary>
		public TransformSimilarityType IsSimilarity(double tolerance)
		{
			if (Math.Abs(this[3, 0]) > tolerance || Math.Abs(this[3, 1]) > tolerance || Math.Abs(this[3, 2]) > tolerance || Math.Abs(this[3, 3] - 1) > tolerance)
				return TransformSimilarityType.NotSimilarity;
			Vector3d[] c = new Vector3d[3];
			for (int j = 0; j < 3; j++) c[j] = new Vector3d(this[0, j], this[1, j], this[2, j]);
			double l = c[0].Length;
			if (l <= tolerance) return TransformSimilarityType.NotSimilarity;
			for (int j = 1; j < 3; j++) if (Math.Abs(c[j].Length - l) > tolerance * Math.Max(1, l)) return TransformSimilarityType.NotSimilarity;
			double tol2 = tolerance * Math.Max(1, l * l);
			if (Math.Abs(c[0] * c[1]) > tol2 || Math.Abs(c[0] * c[2]) > tol2 || Math.Abs(c[1] * c[2]) > tol2) return TransformSimilarityType.NotSimilarity;
			double det = Vector3d.CrossProduct(c[0], c[1]) * c[2];
			return det > 0 ? TransformSimilarityType.OrientationPreserving : TransformSimilarityType.OrientationReversing;
		}

		/// <summary>Splits a rotation into yaw (about Z), pitch (about Y) and roll (about X); false when it is no rotation.</summary>
		public bool GetYawPitchRoll(out double yaw, out double pitch, out double roll)
		{
			yaw = pitch = roll = 0;
			if (IsSimilarity(RhinoMath.SqrtEpsilon) != TransformSimilarityType.OrientationPreserving) return false;
			double s = new Vector3d(this[0, 0], this[1, 0], this[2, 0]).Length;
			if (Math.Abs(s - 1) > RhinoMath.SqrtEpsilon) return false;
			pitch = Math.Asin(Math.Max(-1, Math.Min(1, -this[2, 0])));
			if (Math.Abs(Math.Cos(pitch)) > RhinoMath.SqrtEpsilon)
			{
				yaw = Math.Atan2(this[1, 0], this[0, 0]);
				roll = Math.Atan2(this[2, 1], this[2, 2]);
			}
			else
			{
				yaw = Math.Atan2(-this[0, 1], this[1, 1]);
				roll = 0;
			}
			return true;
		}
	}
}

namespace Rhino.Geometry.Intersect
{
	/// <summary>How a plane meets a sphere.</summary>
	public enum PlaneSphereIntersection { None = 0, Point = 1, Circle = 2 }

	public static partial class Intersection
	{
		/// <summary>Parameters of the closest points of two infinite lines; false when they are parallel.</summary>
		public static bool LineLine(Line lineA, Line lineB, out double a, out double b)
		{
			Vector3d d1 = lineA.Direction, d2 = lineB.Direction, r = lineA.From - lineB.From;
			double A = d1 * d1, B = d1 * d2, C = d2 * d2, D = d1 * r, E = d2 * r;
			double den = A * C - B * B;
			if (A <= 0 || C <= 0 || Math.Abs(den) <= RhinoMath.SqrtEpsilon * A * C) { a = b = 0; return false; }
			a = (B * E - C * D) / den;
			b = (A * E - B * D) / den;
			return true;
		}

		/// <summary>The circle (or point) where the plane cuts the sphere.</summary>
		public static PlaneSphereIntersection PlaneSphere(Plane plane, Sphere sphere, out Circle intersectionCircle)
		{
			double d = plane.DistanceTo(sphere.Center), r = Math.Abs(sphere.Radius);
			Point3d foot = sphere.Center - plane.ZAxis * d;
			double tol = RhinoMath.SqrtEpsilon * Math.Max(1, r);
			if (Math.Abs(d) > r + tol) { intersectionCircle = new Circle(plane, foot, 0); return PlaneSphereIntersection.None; }
			if (Math.Abs(Math.Abs(d) - r) <= tol) { intersectionCircle = new Circle(plane, foot, 0); return PlaneSphereIntersection.Point; }
			intersectionCircle = new Circle(plane, foot, Math.Sqrt(r * r - d * d));
			return PlaneSphereIntersection.Circle;
		}
	}
}
