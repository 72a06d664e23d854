// Plain stand-in for the CAD host's SDK (more of Rhino.Geometry curves, surfaces and breps:
// control points, trims, pull-back and push-up, edge surfaces, contours, projections, volumes),
// written from the plug-in's calls. Curves made here are polylines through samples of the source;
// edge surfaces are Coons patches on a point grid; trimmed breps and joins are bilinear patches
// and face lists.
using System;
using System.Collections.Generic;
using RMA.OpenNURBS;

namespace Rhino.Geometry
{
	/// <summary>How a curve is extended past its ends.</summary>
	public enum CurveExtensionStyle { Line = 0, Arc = 1, Smooth = 2 }

	/// <summary>A control point: location and weight.</summary>
	public struct ControlPoint
	{
		public ControlPoint(Point3d location, double weight) { Location = location; Weight = weight; }
		public Point3d Location { get; set; }
		public double Weight { get; set; }
	}

	/// <summary>The control points of a NURBS curve.</summary>
	public class NurbsCurvePointList : IEnumerable<ControlPoint>
	{
		private readonly OnNurbsCurve curve;
		internal NurbsCurvePointList(OnNurbsCurve curve) { this.curve = curve; }
		public int Count { get { return curve.CVCount(); } }
		public ControlPoint this[int index]
		{
			get { return new ControlPoint(GeometryBase.P(curve.CV(index)), curve.Weight(index)); }
			set { SetPoint(index, value.Location, value.Weight); }
		}
		public bool SetPoint(int index, Point3d point) { return curve.SetCV(index, GeometryBase.P(point)); }
		public bool SetPoint(int index, Point3d point, double weight) { return curve.SetCV(index, GeometryBase.P(point)) && curve.SetWeight(index, weight); }
		public IEnumerator<ControlPoint> GetEnumerator() { for (int i = 0; i < Count; i++) yield return this[i]; }
		System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator() { return GetEnumerator(); }
	}

	public partial class NurbsCurve
	{
		public NurbsCurvePointList Points { get { return new NurbsCurvePointList(N); } }
	}

	public abstract partial class GeometryBase
	{
		public bool HasBrepForm { get { return on.HasBrepForm(); } }
	}

	public abstract partial class Curve
	{
		private const int Samples = 64;

		/// <summary>Every curve here has a NURBS form.</summary>
		public int HasNurbsForm() { return 1; }

		/// <summary>The piece between the two parameters (a polyline through samples).</summary>
		public Curve Trim(double t0, double t1)
		{
			if (t0 == t1) return null;
			PolylineCurve pc = new PolylineCurve();
			OnPolylineCurve opc = (OnPolylineCurve)pc.on;
			for (int i = 0; i <= Samples; i++) opc.m_pline.Append(P(PointAt(t0 + (t1 - t0) * i / Samples)));
			opc.SetDomain(Math.Min(t0, t1), Math.Max(t0, t1));
			return pc;
		}

		/// <summary>Moves the end onto the start when the gap is within tolerance.</summary>
		public bool MakeClosed(double tolerance)
		{
			if (IsClosed) return true;
			if (PointAtStart.DistanceTo(PointAtEnd) > Math.Max(tolerance, RhinoMath.ZeroTolerance)) return false;
			OnPolylineCurve pl = on as OnPolylineCurve;
			if (pl != null) { pl.m_pline[pl.m_pline.Count() - 1] = new On3dPoint(pl.m_pline[0]); return true; }
			OnNurbsCurve nc = on as OnNurbsCurve;
			if (nc != null) { nc.SetEndPoint(nc.CV(0)); return true; }
			return false;
		}

		/// <summary>Joins curves; a tolerance of zero uses the document's.</summary>
		public static Curve[] JoinCurves(IEnumerable<Curve> inputCurves, double joinTolerance, bool preserveDirection)
		{
			if (joinTolerance <= 0) joinTolerance = RhinoDoc.ActiveDoc != null ? RhinoDoc.ActiveDoc.ModelAbsoluteTolerance : 0.001;
			return JoinCurves(inputCurves, joinTolerance);
		}

		/// <summary>Projects the curve along the direction onto each face of the brep; one polyline per run of hits.</summary>
		public static Curve[] ProjectToBrep(Curve curve, Brep brep, Vector3d direction, double tolerance)
		{
			List<Curve> result = new List<Curve>();
			if (curve == null || brep == null || !direction.Unitize()) return result.ToArray();
			double hitTolerance = Math.Max(tolerance, RhinoMath.SqrtEpsilon) * 10;
			Interval d = curve.Domain;
			foreach (BrepFace face in brep.Faces)
			{
				Polyline run = new Polyline();
				for (int i = 0; i <= Samples; i++)
				{
					Point3d p = curve.PointAt(d.ParameterAt((double)i / Samples));
					double u, v, dist;
					face.ClosestToLine(p, direction, out u, out v, out dist);
					if (dist <= hitTolerance) { run.Add(face.PointAt(u, v)); continue; }
					if (run.Count >= 2) result.Add(new PolylineCurve(run));
					run = new Polyline();
				}
				if (run.Count >= 2) result.Add(new PolylineCurve(run));
			}
			return result.ToArray();
		}

		/// <summary>The curve at a parameter normalised to [0, 1].</summary>
		internal Point3d PointAtNormalized(double s) { return PointAt(Domain.ParameterAt(s)); }
	}

	public partial class Surface
	{
		public bool IsPlanar() { return IsPlanar(RhinoMath.ZeroTolerance); }
		public bool IsPlanar(double tolerance) { OnPlane p = null; return S.IsPlanar(ref p, tolerance); }
		public bool TryGetPlane(out Plane plane) { return TryGetPlane(out plane, RhinoMath.ZeroTolerance); }
		public bool TryGetPlane(out Plane plane, double tolerance)
		{
			OnPlane p = null;
			if (!S.IsPlanar(ref p, tolerance)) { plane = Plane.Unset; return false; }
			plane = new Plane(P(p.origin), V(p.xaxis), V(p.yaxis));
			return true;
		}

		/// <summary>The profile swept straight along the direction (its NURBS form, two rows).</summary>
		internal static Surface Extrude(Curve profile, Vector3d direction)
		{
			if (profile == null || direction.IsTiny(RhinoMath.ZeroTolerance)) return null;
			OnNurbsCurve c = profile.C.NurbsCurve();
			OnNurbsSurface s = new OnNurbsSurface(3, c.IsRational(), c.Order(), 2, c.CVCount(), 2);
			for (int i = 0; i < c.CVCount(); i++)
			{
				s.SetCV(i, 0, c.CV(i));
				s.SetCV(i, 1, c.CV(i) + V(direction));
				s.SetWeight(i, 0, c.Weight(i));
				s.SetWeight(i, 1, c.Weight(i));
			}
			s.m_knot[0] = (double[])c.m_knot.Clone();
			s.m_knot[1] = new double[] { 0, 1 };
			return new Surface(s);
		}

		/// <summary>Parameters of the surface point nearest the infinite line through p along the unit direction.</summary>
		internal void ClosestToLine(Point3d p, Vector3d unitDirection, out double u, out double v, out double distance)
		{
			Interval du = Domain(0), dv = Domain(1);
			Func<double, double, double> f = (a, b) =>
			{
				Vector3d w = PointAt(a, b) - p;
				return (w - unitDirection * (w * unitDirection)).Length;
			};
			int n = 24;
			u = du.T0; v = dv.T0; distance = double.MaxValue;
			for (int i = 0; i <= n; i++)
				for (int j = 0; j <= n; j++)
				{
					double a = du.ParameterAt((double)i / n), b = dv.ParameterAt((double)j / n), e = f(a, b);
					if (e < distance) { distance = e; u = a; v = b; }
				}
			double hu = du.Length / n, hv = dv.Length / n;
			for (int k = 0; k < 30; k++)
			{
				hu *= 0.5; hv *= 0.5;
				double bu = u, bv = v;
				for (int i = -1; i <= 1; i++)
					for (int j = -1; j <= 1; j++)
					{
						double a = Math.Max(du.Min, Math.Min(du.Max, bu + i * hu)), b = Math.Max(dv.Min, Math.Min(dv.Max, bv + j * hv)), e = f(a, b);
						if (e < distance) { distance = e; u = a; v = b; }
					}
			}
		}
	}

	public partial struct Cylinder
	{
		/// <summary>The plane of the bottom circle.</summary>
		public Plane BasePlane { get { Plane p = BaseCircle.Plane; p.Origin = p.Origin + p.ZAxis * Height1; return p; } }
		public double Radius { get { return BaseCircle.Radius; } }
		public double TotalHeight { get { return Height2 - Height1; } }

		/// <summary>The side of the cylinder as a surface of revolution.</summary>
		public RevSurface ToRevSurface()
		{
			Brep side = Brep.CreateFromCylinder(this, false, false);
			return new RevSurface(side.B.m_S[0]);
		}
	}

	/// <summary>A surface of revolution.</summary>
	public class RevSurface : Surface
	{
		internal RevSurface(OnSurface s) : base(s) { }
	}

	/// <summary>A rectangle on a plane.</summary>
	public class PlaneSurface : Surface
	{
		public PlaneSurface(Plane plane, Interval xExtents, Interval yExtents) : base(Make(plane, xExtents, yExtents)) { }

		private static OnPlaneSurface Make(Plane plane, Interval x, Interval y)
		{
			OnPlaneSurface s = new OnPlaneSurface(Pl(plane));
			s.SetExtents(0, new OnInterval(x.T0, x.T1), true);
			s.SetExtents(1, new OnInterval(y.T0, y.T1), true);
			return s;
		}
	}

	public partial class BrepFace
	{
		private const int Samples = 64;

		/// <summary>The curve in the face's parameter space (x = u, y = v) through its closest points.</summary>
		public Curve Pullback(Curve curve3d, double tolerance)
		{
			if (curve3d == null) return null;
			Polyline uv = new Polyline();
			for (int i = 0; i <= Samples; i++)
			{
				double u, v;
				ClosestPoint(curve3d.PointAtNormalized((double)i / Samples), out u, out v);
				uv.Add(new Point3d(u, v, 0));
			}
			return new PolylineCurve(uv);
		}

		/// <summary>The 3-D curve on the face of a curve in its parameter space.</summary>
		public Curve Pushup(Curve curve2d, double tolerance)
		{
			if (curve2d == null) return null;
			Polyline pts = new Polyline();
			for (int i = 0; i <= Samples; i++)
			{
				Point3d uv = curve2d.PointAtNormalized((double)i / Samples);
				pts.Add(PointAt(uv.X, uv.Y));
			}
			return new PolylineCurve(pts);
		}

		/// <summary>The isocurve (trims are not kept, so there is one piece).</summary>
		public Curve[] TrimAwareIsoCurve(int direction, double constantParameter)
		{
			return new[] { (Curve)Wrap(S.IsoCurve(direction, constantParameter)) };
		}

		/// <summary>A curve on the face through the parameter-space points (straight in u, v between them).</summary>
		public NurbsCurve InterpolatedCurveOnSurfaceUV(IEnumerable<Point2d> points, double tolerance)
		{
			List<Point2d> uv = new List<Point2d>(points);
			if (uv.Count < 2) return null;
			Polyline pts = new Polyline();
			int n = 16;
			for (int k = 0; k + 1 < uv.Count; k++)
				for (int i = k == 0 ? 0 : 1; i <= n; i++)
				{
					double s = (double)i / n;
					pts.Add(PointAt(uv[k].X + (uv[k + 1].X - uv[k].X) * s, uv[k].Y + (uv[k + 1].Y - uv[k].Y) * s));
				}
			return new PolylineCurve(pts).ToNurbsCurve();
		}
	}

	/// <summary>The surfaces of a brep.</summary>
	public class BrepSurfaceList : IEnumerable<Surface>
	{
		private readonly OnBrep brep;
		internal BrepSurfaceList(OnBrep brep) { this.brep = brep; }
		public int Count { get { return brep.m_S.Count(); } }
		public Surface this[int index] { get { return new Surface(brep.m_S[index]); } }
		public IEnumerator<Surface> GetEnumerator() { for (int i = 0; i < Count; i++) yield return this[i]; }
		System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator() { return GetEnumerator(); }
	}

	public partial class Brep
	{
		public BrepSurfaceList Surfaces { get { return new BrepSurfaceList(B); } }

		/// <summary>The brep form of a brep, surface or face; null for other geometry.</summary>
		public static Brep TryConvertBrep(GeometryBase geometry)
		{
			if (geometry is BrepFace) return ((BrepFace)geometry).DuplicateFace(false);
			if (geometry is Brep) return ((Brep)geometry).DuplicateBrep();
			if (geometry is Surface) return ((Surface)geometry).ToBrep();
			return null;
		}

		/// <summary>
		/// The part of the brep on the cutter's inner side (opposite its normal): each face is cut on a
		/// 32 x 32 grid of its parameters, along where the side of the cutter changes (found on the grid
		/// lines), into bilinear patches (a triangle is a patch with one side collapsed).
		/// </summary>
		public Brep[] Trim(Brep cutter, double intersectionTolerance)
		{
			if (cutter == null) return new Brep[0];
			List<On3dPoint> samples = new List<On3dPoint>();
			List<int[]> at = new List<int[]>();
			int mu = 128, mv = 16, n = 32;
			for (int f = 0; f < cutter.B.m_F.Count(); f++)
				for (int i = 0; i <= mu; i++)
					for (int j = 0; j <= mv; j++)
					{
						OnSurface cs = cutter.B.m_F[f].SurfaceOf();
						samples.Add(cs.PointAt(cs.Domain(0).ParameterAt((double)i / mu), cs.Domain(1).ParameterAt((double)j / mv)));
						at.Add(new[] { f, i, j });
					}
			// Signed distance from the cutter: the nearest sample, refined on its face, against the face's normal.
			Func<On3dPoint, double> side = p =>
			{
				int best = 0;
				for (int k = 1; k < samples.Count; k++) if (samples[k].DistanceTo(p) < samples[best].DistanceTo(p)) best = k;
				OnBrepFace face = cutter.B.m_F[at[best][0]];
				OnSurface cs = face.SurfaceOf();
				OnInterval du = cs.Domain(0), dv = cs.Domain(1);
				double u = du.ParameterAt((double)at[best][1] / mu), v = dv.ParameterAt((double)at[best][2] / mv), hu = du.Length() / mu, hv = dv.Length() / mv;
				double d = cs.PointAt(u, v).DistanceTo(p);
				for (int k = 0; k < 30; k++, hu *= 0.5, hv *= 0.5)
				{
					double bu = u, bv = v;
					for (int i = -1; i <= 1; i++)
						for (int j = -1; j <= 1; j++)
						{
							double a = Math.Max(du.Min(), Math.Min(du.Max(), bu + i * hu)), b = Math.Max(dv.Min(), Math.Min(dv.Max(), bv + j * hv)), e = cs.PointAt(a, b).DistanceTo(p);
							if (e < d) { d = e; u = a; v = b; }
						}
				}
				// At a crease across u (or the seam of a face closed in u) the unit normals of both sides
				// count alike: each side's from its first stretch of some length.
				On3dPoint q = cs.PointAt(u, v);
				bool closed = cs.PointAt(du.Min(), v).DistanceTo(cs.PointAt(du.Max(), v)) <= RhinoMath.SqrtEpsilon;
				On3dVector across = cs.PointAt(u, Math.Min(dv.Max(), v + dv.Length() * 1e-5)) - cs.PointAt(u, Math.Max(dv.Min(), v - dv.Length() * 1e-5)), normal = new On3dVector();
				foreach (int way in new[] { -1, 1 })
					for (double h = du.Length() * 1e-6; h <= du.Length(); h *= 2)
					{
						double t = u + way * h;
						if (closed) t = t < du.Min() ? t + du.Length() : t > du.Max() ? t - du.Length() : t;
						On3dVector along = (cs.PointAt(Math.Max(du.Min(), Math.Min(du.Max(), t)), v) - q) * way, n = OnUtil.ON_CrossProduct(along, across);
						if (along.Length() <= RhinoMath.SqrtEpsilon || !n.Unitize()) continue;
						normal = normal + n;
						break;
					}
				return OnUtil.ON_DotProduct(p - q, normal) * (face.m_bRev ? -1 : 1);
			};
			OnBrep kept = new OnBrep();
			foreach (OnBrepFace f in B.m_F)
			{
				OnSurface s = f.SurfaceOf();
				Func<double, double, Point2d> uv = (i, j) => new Point2d(s.Domain(0).ParameterAt(i / n), s.Domain(1).ParameterAt(j / n));
				double[,] d = new double[n + 1, n + 1];
				for (int i = 0; i <= n; i++)
					for (int j = 0; j <= n; j++)
					{
						Point2d q = uv(i, j);
						d[i, j] = side(s.PointAt(q.X, q.Y));
					}
				// Where the side changes along a grid line, by false position (kept per grid line, so neighbouring cells share it).
				Dictionary<string, Point2d> crossings = new Dictionary<string, Point2d>();
				Func<int, int, int, int, Point2d> cross = (i0, j0, i1, j1) =>
				{
					string key = Math.Min(i0, i1) + "," + Math.Min(j0, j1) + "," + (i0 != i1);
					Point2d c;
					if (crossings.TryGetValue(key, out c)) return c;
					double a = 0, b = 1, da = d[i0, j0], db = d[i1, j1], t = 0;
					for (int k = 0; k < 12; k++)
					{
						t = a + (b - a) * da / (da - db);
						double dt = side(s.PointAt(uv(i0 + (i1 - i0) * t, j0 + (j1 - j0) * t).X, uv(i0 + (i1 - i0) * t, j0 + (j1 - j0) * t).Y));
						if (dt == 0) break;
						if ((dt < 0) == (da < 0)) { a = t; da = dt; } else { b = t; db = dt; }
					}
					return crossings[key] = uv(i0 + (i1 - i0) * t, j0 + (j1 - j0) * t);
				};
				for (int i = 0; i < n; i++)
					for (int j = 0; j < n; j++)
					{
						int[,] corner = { { i, j }, { i + 1, j }, { i + 1, j + 1 }, { i, j + 1 } };
						List<Point2d> polygon = new List<Point2d>();
						for (int k = 0; k < 4; k++)
						{
							int a0 = corner[k, 0], a1 = corner[k, 1], b0 = corner[(k + 1) % 4, 0], b1 = corner[(k + 1) % 4, 1];
							if (d[a0, a1] < 0) polygon.Add(uv(a0, a1));
							if ((d[a0, a1] < 0) != (d[b0, b1] < 0)) polygon.Add(cross(a0, a1, b0, b1));
						}
						// Opposite corners kept: one band through the cell when its centre is kept, else two corners.
						List<List<Point2d>> polygons = new List<List<Point2d>> { polygon };
						Point2d centre = uv(i + 0.5, j + 0.5);
						if (polygon.Count == 6 && (d[i, j] < 0) == (d[i + 1, j + 1] < 0) && !(side(s.PointAt(centre.X, centre.Y)) < 0))
							polygons = d[i, j] < 0 ? new List<List<Point2d>> { new List<Point2d> { polygon[5], polygon[0], polygon[1] }, polygon.GetRange(2, 3) }
								: new List<List<Point2d>> { polygon.GetRange(0, 3), polygon.GetRange(3, 3) };
						foreach (List<Point2d> piece in polygons)
							for (int k = 1; k + 1 < piece.Count; k += 2)
							{
								Point2d[] patch = { piece[0], piece[k], piece[k + 1], piece[Math.Min(k + 2, piece.Count - 1)] };
								if (k + 2 >= piece.Count) patch[3] = patch[2];
								OnNurbsSurface ns = new OnNurbsSurface(3, false, 2, 2, 2, 2);
								ns.SetCV(0, 0, s.PointAt(patch[0].X, patch[0].Y));
								ns.SetCV(1, 0, s.PointAt(patch[1].X, patch[1].Y));
								ns.SetCV(1, 1, s.PointAt(patch[2].X, patch[2].Y));
								ns.SetCV(0, 1, s.PointAt(patch[3].X, patch[3].Y));
								kept.NewFace(ns).m_bRev = f.m_bRev;
							}
					}
			}
			return kept.m_F.Count() == 0 ? new Brep[0] : new[] { new Brep(kept) };
		}

		/// <summary>
		/// Joins breps whose open edges meet: two join where two points apart on one's open edges (or all
		/// of them) lie within the tolerance of the other's. The open edges are the faces' sides no other
		/// face of the brep shares.
		/// </summary>
		public static Brep[] JoinBreps(IEnumerable<Brep> breps, double tolerance)
		{
			List<Brep> list = new List<Brep>(breps);
			List<List<On3dPoint[]>> open = list.ConvertAll(b => OpenEdges(b.B));
			int[] group = new int[list.Count];
			for (int i = 0; i < group.Length; i++) group[i] = i;
			Func<int, int> root = null;
			root = i => group[i] == i ? i : root(group[i]);
			for (int i = 0; i < list.Count; i++)
				for (int j = i + 1; j < list.Count; j++)
					if (root(i) != root(j) && (Meet(open[i], open[j], tolerance) || Meet(open[j], open[i], tolerance))) group[root(j)] = root(i);
			List<Brep> result = new List<Brep>();
			for (int i = 0; i < list.Count; i++)
			{
				if (root(i) != i) continue;
				OnBrep joined = new OnBrep();
				for (int j = 0; j < list.Count; j++)
					if (root(j) == i)
						foreach (OnBrepFace f in list[j].B.m_F) joined.NewFace((OnSurface)f.SurfaceOf().Duplicate()).m_bRev = f.m_bRev;
				result.Add(new Brep(joined));
			}
			return result.ToArray();
		}

		/// <summary>The sides of the faces (16 segments each) that no other face of the brep shares.</summary>
		private static List<On3dPoint[]> OpenEdges(OnBrep brep)
		{
			Dictionary<string, List<On3dPoint[]>> sides = new Dictionary<string, List<On3dPoint[]>>();
			foreach (OnBrepFace f in brep.m_F)
			{
				OnSurface s = f.SurfaceOf();
				OnInterval du = s.Domain(0), dv = s.Domain(1);
				for (int k = 0; k < 4; k++)
				{
					On3dPoint[] pts = new On3dPoint[17];
					for (int i = 0; i <= 16; i++)
					{
						double t = i / 16.0;
						pts[i] = k == 0 ? s.PointAt(du.ParameterAt(t), dv.Min()) : k == 1 ? s.PointAt(du.Max(), dv.ParameterAt(t))
							: k == 2 ? s.PointAt(du.ParameterAt(t), dv.Max()) : s.PointAt(du.Min(), dv.ParameterAt(t));
					}
					if (pts[0].DistanceTo(pts[16]) + pts[0].DistanceTo(pts[8]) == 0) continue;
					On3dPoint mid = pts[8];
					string key = Math.Round(mid.x, 9) + "," + Math.Round(mid.y, 9) + "," + Math.Round(mid.z, 9);
					List<On3dPoint[]> l;
					if (!sides.TryGetValue(key, out l)) sides[key] = l = new List<On3dPoint[]>();
					l.Add(pts);
				}
			}
			List<On3dPoint[]> open = new List<On3dPoint[]>();
			foreach (List<On3dPoint[]> l in sides.Values) if (l.Count == 1) open.Add(l[0]);
			return open;
		}

		private static bool Meet(List<On3dPoint[]> a, List<On3dPoint[]> b, double tolerance)
		{
			On3dPoint first = null;
			bool all = true;
			foreach (On3dPoint[] side in a)
				foreach (On3dPoint p in side)
				{
					bool near = b.Exists(other =>
					{
						for (int i = 0; i + 1 < other.Length; i++)
						{
							OnLine segment = new OnLine(other[i], other[i + 1]);
							double t = 0;
							segment.ClosestPointTo(p, ref t);
							if (segment.PointAt(Math.Max(0, Math.Min(1, t))).DistanceTo(p) <= tolerance) return true;
						}
						return false;
					});
					if (!near) { all = false; continue; }
					if (first != null && first.DistanceTo(p) > tolerance) return true;
					if (first == null) first = p;
				}
			return all && first != null;
		}

		/// <summary>
		/// A surface spanning two to four edge curves (curves of no length left out): a ruled surface
		/// between two, a Coons patch on the loop the curves make (ends joined in turn) for three or four.
		/// </summary>
		public static Brep CreateEdgeSurface(IEnumerable<Curve> curves)
		{
			List<Curve> list = new List<Curve>();
			foreach (Curve c in curves) if (c != null && c.GetLength() > RhinoMath.SqrtEpsilon) list.Add(c);
			if (list.Count < 2 || list.Count > 4) return null;
			Func<double, Point3d>[] e = new Func<double, Point3d>[4];
			if (list.Count == 2)
			{
				Curve a = list[0], b = list[1];
				bool flip = a.PointAtStart.DistanceTo(b.PointAtStart) + a.PointAtEnd.DistanceTo(b.PointAtEnd) > a.PointAtStart.DistanceTo(b.PointAtEnd) + a.PointAtEnd.DistanceTo(b.PointAtStart);
				Func<double, Point3d> ca = s => a.PointAtNormalized(s), cb = s => b.PointAtNormalized(flip ? 1 - s : s);
				return GridBrep((u, v) => ca(u) * (1 - v) + cb(u) * v);
			}
			// Chain the curves into a loop, each starting where the last ended.
			List<Curve> rest = new List<Curve>(list);
			Curve first = rest[0];
			rest.RemoveAt(0);
			e[0] = s => first.PointAtNormalized(s);
			for (int k = 1; k < list.Count; k++)
			{
				Point3d end = e[k - 1](1);
				int best = 0; bool reversed = false; double bestDistance = double.MaxValue;
				for (int i = 0; i < rest.Count; i++)
				{
					double ds = rest[i].PointAtStart.DistanceTo(end), de = rest[i].PointAtEnd.DistanceTo(end);
					if (ds < bestDistance) { bestDistance = ds; best = i; reversed = false; }
					if (de < bestDistance) { bestDistance = de; best = i; reversed = true; }
				}
				Curve c = rest[best];
				rest.RemoveAt(best);
				bool r = reversed;
				e[k] = s => c.PointAtNormalized(r ? 1 - s : s);
			}
			if (list.Count == 3) { Point3d corner = e[0](0); e[3] = s => corner; }
			Point3d p00 = e[0](0), p10 = e[0](1), p11 = e[2](0), p01 = e[2](1);
			return GridBrep((u, v) =>
				e[0](u) * (1 - v) + e[2](1 - u) * v + e[3](1 - v) * (1 - u) + e[1](v) * u
				+ p00 * (-(1 - u) * (1 - v)) + p10 * (-u * (1 - v)) + p01 * (-(1 - u) * v) + p11 * (-u * v));
		}

		/// <summary>A one-face brep on a bilinear grid through the surface function's samples.</summary>
		private static Brep GridBrep(Func<double, double, Point3d> surface)
		{
			int n = 16;
			OnNurbsSurface s = new OnNurbsSurface(3, false, 2, 2, n + 1, n + 1);
			for (int i = 0; i <= n; i++)
				for (int j = 0; j <= n; j++)
					s.SetCV(i, j, P(surface((double)i / n, (double)j / n)));
			OnBrep b = new OnBrep();
			b.NewFace(s);
			return new Brep(b);
		}

		/// <summary>Where the plane cuts the brep: polylines through its meshed faces.</summary>
		public static Curve[] CreateContourCurves(Brep brepToContour, Plane sectionPlane)
		{
			List<Curve> result = new List<Curve>();
			if (brepToContour == null) return result.ToArray();
			OnMesh[] meshes = null;
			brepToContour.B.CreateMesh(new OnMeshParameters { m_grid_min_count = 1024 }, ref meshes);
			foreach (OnMesh m in meshes)
				foreach (Polyline pl in MeshPlane(m, sectionPlane))
					if (pl.Count >= 2) result.Add(new PolylineCurve(pl));
			return result.ToArray();
		}

		/// <summary>Chains the crossing points of mesh edges with the plane into polylines.</summary>
		internal static List<Polyline> MeshPlane(OnMesh mesh, Plane plane)
		{
			double[] d = new double[mesh.m_V.Count];
			for (int i = 0; i < d.Length; i++) d[i] = plane.DistanceTo(P(mesh.m_V[i]));
			Dictionary<long, Point3d> points = new Dictionary<long, Point3d>();
			Dictionary<long, List<long>> links = new Dictionary<long, List<long>>();
			Func<int, int, long> cross = (a, b) =>
			{
				int lo = Math.Min(a, b), hi = Math.Max(a, b);
				long key = ((long)lo << 32) | (uint)hi;
				if (!points.ContainsKey(key))
				{
					double t = d[lo] / (d[lo] - d[hi]);
					points[key] = P(mesh.m_V[lo]) + (P(mesh.m_V[hi]) - P(mesh.m_V[lo])) * t;
				}
				return key;
			};
			Action<int, int, int> triangle = (a, b, c) =>
			{
				int[] v = { a, b, c };
				List<long> keys = new List<long>();
				for (int i = 0; i < 3; i++)
				{
					int p = v[i], q = v[(i + 1) % 3];
					if ((d[p] >= 0) != (d[q] >= 0)) keys.Add(cross(p, q));
				}
				if (keys.Count != 2) return;
				foreach (int k in new[] { 0, 1 })
				{
					List<long> l;
					if (!links.TryGetValue(keys[k], out l)) links[keys[k]] = l = new List<long>();
					l.Add(keys[1 - k]);
				}
			};
			foreach (OnMeshFace f in mesh.m_F)
			{
				triangle(f.vi[0], f.vi[1], f.vi[2]);
				if (f.IsQuad()) triangle(f.vi[0], f.vi[2], f.vi[3]);
			}
			List<Polyline> result = new List<Polyline>();
			HashSet<long> used = new HashSet<long>();
			// Open chains start at a point with one link; closed loops anywhere.
			List<long> starts = new List<long>();
			foreach (KeyValuePair<long, List<long>> kv in links) if (kv.Value.Count == 1) starts.Add(kv.Key);
			foreach (long k in links.Keys) starts.Add(k);
			foreach (long start in starts)
			{
				if (used.Contains(start)) continue;
				Polyline pl = new Polyline();
				long current = start, previous = -1;
				while (true)
				{
					used.Add(current);
					pl.Add(points[current]);
					long next = -1;
					foreach (long n in links[current]) if (n != previous && !used.Contains(n)) { next = n; break; }
					if (next < 0)
					{
						if (links[current].Contains(start) && pl.Count > 2) pl.Add(points[start]);
						break;
					}
					previous = current;
					current = next;
				}
				result.Add(pl);
			}
			return result;
		}
	}

	/// <summary>The volume enclosed by a brep (from its meshed faces).</summary>
	public class VolumeMassProperties
	{
		private VolumeMassProperties(double volume) { Volume = volume; }
		public double Volume { get; private set; }

		/// <summary>Signed volume: positive when the faces point outward.</summary>
		public static VolumeMassProperties Compute(Brep brep, bool volume, bool firstMoments, bool secondMoments, bool productMoments)
		{
			if (brep == null) return null;
			OnMesh[] meshes = null;
			brep.B.CreateMesh(new OnMeshParameters { m_grid_min_count = 1024 }, ref meshes);
			double v = 0;
			foreach (OnMesh m in meshes)
				foreach (OnMeshFace f in m.m_F)
				{
					v += Tetra(m.m_V[f.vi[0]], m.m_V[f.vi[1]], m.m_V[f.vi[2]]);
					if (f.IsQuad()) v += Tetra(m.m_V[f.vi[0]], m.m_V[f.vi[2]], m.m_V[f.vi[3]]);
				}
			return new VolumeMassProperties(v);
		}

		private static double Tetra(On3dPoint a, On3dPoint b, On3dPoint c) { return OnUtil.ON_DotProduct(new On3dVector(a), OnUtil.ON_CrossProduct(new On3dVector(b), new On3dVector(c))) / 6.0; }
	}
}
