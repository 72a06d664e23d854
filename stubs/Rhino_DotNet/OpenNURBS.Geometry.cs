// Plain stand-in for the CAD host's SDK (RMA.OpenNURBS geometry: curves, NURBS surfaces, breps,
// meshes), written from the plug-in's calls. The geometry keeps its control points, knots and
// faces; evaluation uses the plain NURBS formulas, and curves meet surfaces where their distance
// from the surface changes sign.
using System;
using System.Collections.Generic;

namespace RMA.OpenNURBS
{
	/// <summary>Read access to any object of the geometry library.</summary>
	public interface IOnObject
	{
		Guid ModelObjectId();
		bool GetUserString(string key, ref string value);
		OnObject DuplicateOnObject();
	}

	/// <summary>Base of the geometry library's objects.</summary>
	public abstract class OnObject : IOnObject
	{
		private readonly Dictionary<string, string> userStrings = new Dictionary<string, string>();

		/// <summary>
		/// Always true here, unlike OpenNURBS, which checks the object's data.
		/// </summary>
		public virtual bool IsValid() { return true; }
		public virtual OnClassId ClassId() { return new OnClassId(GetType().Name); }
		public bool SetUserString(string key, string value) { if (value == null) userStrings.Remove(key); else userStrings[key] = value; return true; }
		public bool GetUserString(string key, ref string value) { return userStrings.TryGetValue(key, out value); }
		public virtual Guid ModelObjectId() { return Guid.Empty; }
		public virtual OnObject DuplicateOnObject() { return (OnObject)MemberwiseClone(); }
		/// <summary>A handle standing in for the native pointer of the object.</summary>
		public IntPtr InternalPointer { get { return NativeHandles.Of(this); } }
		internal void CopyUserStrings(OnObject other) { foreach (var kv in other.userStrings) userStrings[kv.Key] = kv.Value; }
	}

	/// <summary>Read access to a class id.</summary>
	public interface IOnClassId
	{
		string ClassName();
	}

	/// <summary>Identifies a class of the geometry library by name and id; every id made is registered.</summary>
	public class OnClassId : IOnClassId
	{
		private static readonly Dictionary<Guid, OnClassId> registered = new Dictionary<Guid, OnClassId>();
		private readonly Guid uuid;

		/// <summary>
		/// The id is an MD5 hash of the name, so it does not match the host's fixed class ids.
		/// </summary>
		public OnClassId(string name) : this(name, NameUuid(name)) { }
		public OnClassId(string name, Guid uuid)
		{
			Name = name;
			this.uuid = uuid;
			lock (registered) if (!registered.ContainsKey(uuid)) registered[uuid] = this;
		}

		public string Name { get; private set; }
		public string ClassName() { return Name; }
		public Guid Uuid() { return uuid; }

		/// <summary>The registered class with the id, or null.</summary>
		public static IOnClassId ClassId(Guid uuid) { lock (registered) { OnClassId c; return registered.TryGetValue(uuid, out c) ? c : null; } }

		/// <summary>A stable id from the class name.</summary>
		private static Guid NameUuid(string name)
		{
			using (System.Security.Cryptography.MD5 md5 = System.Security.Cryptography.MD5.Create())
				return new Guid(md5.ComputeHash(System.Text.Encoding.UTF8.GetBytes(name ?? "")));
		}
	}

	/// <summary>Read access to geometry.</summary>
	public interface IOnGeometry : IOnObject
	{
		IOn.object_type ObjectType();
		OnBoundingBox BoundingBox();
		bool GetUserString(string key, ref string value);
		bool HasBrepForm();
		OnBrep BrepForm();
		OnCOMPONENT_INDEX ComponentIndex();
	}

	/// <summary>Base of all geometry.</summary>
	public abstract class OnGeometry : OnObject, IOnGeometry
	{
		public abstract IOn.object_type ObjectType();
		public abstract OnBoundingBox BoundingBox();
		public bool GetBoundingBox(ref OnBoundingBox box, bool growBox) { if (!growBox || box == null) box = BoundingBox(); else box.Union(BoundingBox()); return true; }
		public bool GetTightBoundingBox(ref OnBoundingBox box, bool growBox) { return GetBoundingBox(ref box, growBox); }
		public abstract bool Transform(IOnXform xform);
		public bool Scale(double s) { OnXform xf = new OnXform(); xf.Scale(new On3dPoint(), s); return Transform(xf); }
		public virtual bool HasBrepForm() { return false; }
		public virtual OnBrep BrepForm() { return null; }
		/// <summary>A copy of the geometry (each class also offers a copy of its own type).</summary>
		public OnGeometry Duplicate() { return DuplicateGeometry(); }
		protected abstract OnGeometry DuplicateGeometry();
		public override OnObject DuplicateOnObject() { return Duplicate(); }
		public virtual OnCOMPONENT_INDEX ComponentIndex() { return new OnCOMPONENT_INDEX(); }
		/// <summary>The piece of the geometry a component index names (a brep face's surface).</summary>
		public virtual OnGeometry BrepComponent(IOnCOMPONENT_INDEX ci) { return null; }
	}

	/// <summary>A single point.</summary>
	public interface IOnPoint : IOnGeometry
	{
		On3dPoint point { get; }
	}

	/// <summary>A point object.</summary>
	public class OnPoint : OnGeometry, IOnPoint
	{
		public On3dPoint point { get; set; } = new On3dPoint();
		public OnPoint() { }
		public OnPoint(IOn3dPoint p) { point = new On3dPoint(p); }
		public override IOn.object_type ObjectType() { return IOn.object_type.point_object; }
		public override OnBoundingBox BoundingBox() { return new OnBoundingBox(point, point); }
		public override bool Transform(IOnXform xform) { point = xform.Apply(point); return true; }
		protected override OnGeometry DuplicateGeometry() { return new OnPoint(point); }
	}

	/// <summary>NURBS evaluation shared by curves and surfaces.</summary>
	internal static class Nurbs
	{
		internal static int FindSpan(int order, int cvCount, double[] knots, double t)
		{
			// knots has cvCount + order - 2 entries (no superfluous end knots).
			int lo = order - 2, hi = cvCount - 1;
			if (t >= knots[hi]) return hi - 1;
			if (t <= knots[lo]) return lo;
			int span = lo;
			while (span < hi - 1 && t >= knots[span + 1]) span++;
			return span;
		}

		/// <summary>Basis functions of the given order at t; span is the knot index with knots[span] &lt;= t &lt; knots[span+1].</summary>
		internal static double[] Basis(int order, double[] knots, int span, double t)
		{
			int p = order - 1;
			double[] N = new double[order];
			double[] left = new double[order], right = new double[order];
			N[0] = 1;
			for (int j = 1; j <= p; j++)
			{
				left[j] = t - Knot(knots, span + 1 - j);
				right[j] = Knot(knots, span + j) - t;
				double saved = 0;
				for (int r = 0; r < j; r++)
				{
					double den = right[r + 1] + left[j - r];
					double tmp = den == 0 ? 0 : N[r] / den;
					N[r] = saved + right[r + 1] * tmp;
					saved = left[j - r] * tmp;
				}
				N[j] = saved;
			}
			return N;
		}

		private static double Knot(double[] knots, int i) { return knots[Math.Max(0, Math.Min(knots.Length - 1, i))]; }

		internal static double[] ClampedUniformKnots(int order, int cvCount, double t0, double t1)
		{
			int n = cvCount + order - 2;
			double[] k = new double[n];
			int spans = cvCount - order + 1;
			for (int i = 0; i < n; i++)
			{
				int j = i - (order - 2);
				k[i] = j <= 0 ? t0 : j >= spans ? t1 : t0 + (t1 - t0) * j / spans;
			}
			return k;
		}
	}

	/// <summary>Read access to a curve.</summary>
	public interface IOnCurve : IOnGeometry
	{
		OnInterval Domain();
		On3dPoint PointAt(double t);
		bool IsPlanar(OnPlane plane, double tolerance);
		OnCurve DuplicateCurve();
		bool GetLength(ref double length);
	}

	/// <summary>Base of curves.</summary>
	public abstract class OnCurve : OnGeometry, IOnCurve
	{
		public static OnCurve ConstCast(IOnObject o) { return o as OnCurve; }

		public override IOn.object_type ObjectType() { return IOn.object_type.curve_object; }
		public abstract OnInterval Domain();
		public abstract bool SetDomain(double t0, double t1);
		public abstract On3dPoint PointAt(double t);
		public On3dPoint PointAtStart() { return PointAt(Domain().m_t0); }
		public On3dPoint PointAtEnd() { return PointAt(Domain().m_t1); }
		public abstract bool Reverse();
		public abstract OnNurbsCurve NurbsCurve();
		public OnCurve DuplicateCurve() { return (OnCurve)Duplicate(); }
		public new OnCurve Duplicate() { return (OnCurve)DuplicateGeometry(); }
		public bool IsClosed() { return PointAtStart().DistanceTo(PointAtEnd()) <= OnUtil.On_ZERO_TOLERANCE; }

		protected List<On3dPoint> Samples(int n)
		{
			OnInterval d = Domain();
			List<On3dPoint> pts = new List<On3dPoint>();
			for (int i = 0; i <= n; i++) pts.Add(PointAt(d.ParameterAt((double)i / n)));
			return pts;
		}

		/// <summary>The length: a polyline's (order 2) is the sum of its segments, others are summed over 256 samples.</summary>
		public bool GetLength(ref double length)
		{
			OnNurbsCurve nc = NurbsCurve();
			List<On3dPoint> pts = nc.m_order == 2 ? new List<On3dPoint>(nc.m_cv) : Samples(256);
			length = 0;
			for (int i = 1; i < pts.Count; i++) length += pts[i - 1].DistanceTo(pts[i]);
			return true;
		}

		public override OnBoundingBox BoundingBox()
		{
			OnBoundingBox b = new OnBoundingBox();
			// The box comes from 64 samples, so it can miss extremes between them, and the tight
			// box is this same box.
			foreach (On3dPoint p in Samples(64)) b.Set(p, true);
			return b;
		}

		public bool IsPlanar(ref OnPlane plane, double tolerance)
		{
			List<On3dPoint> pts = Samples(32);
			On3dPoint o = pts[0];
			On3dVector n = new On3dVector();
			for (int i = 1; i < pts.Count && n.Length() <= 1e-12; i++)
				for (int j = i + 1; j < pts.Count && n.Length() <= 1e-12; j++)
					n = OnUtil.ON_CrossProduct(pts[i] - o, pts[j] - o);
			if (n.Length() <= 1e-12)
			{
				On3dVector d = pts[pts.Count - 1] - o;
				n = new On3dVector(); n.PerpendicularTo(d);
				if (n.Length() <= 1e-12) n = new On3dVector(0, 0, 1);
			}
			OnPlane pl = new OnPlane(o, n);
			foreach (On3dPoint p in pts) if (Math.Abs(pl.DistanceTo(p)) > Math.Max(tolerance, 1e-9)) return false;
			plane = pl;
			return true;
		}

		public bool IsPlanar(OnPlane plane, double tolerance) { OnPlane p = null; bool r = IsPlanar(ref p, tolerance); if (r && plane != null) plane.CreateFromFrame(p.origin, p.xaxis, p.yaxis); return r; }

		/// <summary>Closest curve parameter to a point, by sampling and refinement.</summary>
		public bool GetClosestPoint(IOn3dPoint p, ref double t)
		{
			OnInterval d = Domain();
			int n = 200;
			double best = double.MaxValue;
			for (int i = 0; i <= n; i++)
			{
				double s = d.ParameterAt((double)i / n);
				double dist = PointAt(s).DistanceTo(p);
				if (dist < best) { best = dist; t = s; }
			}
			double step = d.Length() / n;
			for (int k = 0; k < 40; k++)
			{
				step *= 0.5;
				double a = Math.Max(d.Min(), t - step), b = Math.Min(d.Max(), t + step);
				if (PointAt(a).DistanceTo(p) < best) { best = PointAt(a).DistanceTo(p); t = a; }
				if (PointAt(b).DistanceTo(p) < best) { best = PointAt(b).DistanceTo(p); t = b; }
			}
			return true;
		}

		/// <summary>Where the curve meets the surface (see <see cref="OnSurface.Crossings"/>).</summary>
		public int IntersectSurface(IOnSurface surface, ref ArrayOnX_EVENT events)
		{
			if (events == null) events = new ArrayOnX_EVENT();
			// Only sign changes between 64 samples are found, so two crossings inside one step are
			// missed, unlike OpenNURBS, which intersects to a tolerance.
			return ((OnSurface)surface).Crossings(Domain(), PointAt, events);
		}

		/// <summary>Splits at t into two new curves.</summary>
		public bool Split(double t, ref OnCurve left, ref OnCurve right)
		{
			OnNurbsCurve nc = NurbsCurve();
			OnInterval d = Domain();
			if (nc == null || t <= d.Min() || t >= d.Max()) return false;
			// The pieces are polylines through 64 samples, not exact NURBS pieces as in OpenNURBS.
			left = Resampled(nc, d.Min(), t);
			right = Resampled(nc, t, d.Max());
			return true;
		}

		/// <summary>The piece from t0 to t1 as a polyline: through a polyline's (order 2) vertices, at 64 even parameters otherwise.</summary>
		private OnCurve Resampled(OnNurbsCurve nc, double t0, double t1)
		{
			OnPolylineCurve pc = new OnPolylineCurve();
			int n = 64;
			pc.m_t.Add(t0);
			if (nc.m_order == 2) { foreach (double k in nc.m_knot) if (k > pc.m_t[pc.m_t.Count - 1] && k < t1) pc.m_t.Add(k); }
			else for (int i = 1; i < n; i++) pc.m_t.Add(t0 + (t1 - t0) * i / n);
			pc.m_t.Add(t1);
			foreach (double s in pc.m_t) pc.m_pline.Append(PointAt(s));
			return pc;
		}
	}

	/// <summary>Read access to a NURBS curve.</summary>
	public interface IOnNurbsCurve : IOnCurve
	{
	}

	/// <summary>A NURBS curve: order, control points (with weights) and knots.</summary>
	public class OnNurbsCurve : OnCurve, IOnNurbsCurve
	{
		public int m_dim = 3;
		public bool m_is_rat;
		public int m_order;
		public int m_cv_count;
		public double[] m_knot = new double[0];
		public On3dPoint[] m_cv = new On3dPoint[0];
		public double[] m_w = new double[0];

		public OnNurbsCurve(int dim, bool isRational, int order, int cvCount) { Create(dim, isRational, order, cvCount); }
		public OnNurbsCurve(IOnNurbsCurve c) { OnNurbsCurve s = (OnNurbsCurve)c; CopyFrom(s); }

		public bool Create(int dim, bool isRational, int order, int cvCount)
		{
			m_dim = dim; m_is_rat = isRational; m_order = order; m_cv_count = cvCount;
			m_cv = new On3dPoint[cvCount];
			for (int i = 0; i < cvCount; i++) m_cv[i] = new On3dPoint();
			m_w = new double[cvCount];
			for (int i = 0; i < cvCount; i++) m_w[i] = 1;
			m_knot = Nurbs.ClampedUniformKnots(order, cvCount, 0, 1);
			return true;
		}

		private void CopyFrom(OnNurbsCurve s)
		{
			m_dim = s.m_dim; m_is_rat = s.m_is_rat; m_order = s.m_order; m_cv_count = s.m_cv_count;
			m_knot = (double[])s.m_knot.Clone();
			m_w = (double[])s.m_w.Clone();
			m_cv = new On3dPoint[s.m_cv.Length];
			for (int i = 0; i < m_cv.Length; i++) m_cv[i] = new On3dPoint(s.m_cv[i]);
		}

		public int CVCount() { return m_cv_count; }
		public int Order() { return m_order; }
		public bool SetKnot(int i, double k) { m_knot[i] = k; return true; }
		public bool IsRational() { return m_is_rat; }
		public bool GetCV(int i, ref On3dPoint p) { p = new On3dPoint(m_cv[i]); return true; }
		public On3dPoint CV(int i) { return m_cv[i]; }
		public bool SetCV(int i, IOn3dPoint p) { m_cv[i] = new On3dPoint(p); return true; }
		public double Weight(int i) { return m_w[i]; }
		public bool SetWeight(int i, double w) { m_w[i] = w; if (w != 1) m_is_rat = true; return true; }

		public override OnInterval Domain() { return new OnInterval(m_knot[m_order - 2], m_knot[m_cv_count - 1]); }
		public override bool SetDomain(double t0, double t1)
		{
			OnInterval d = Domain();
			for (int i = 0; i < m_knot.Length; i++) m_knot[i] = t0 + (m_knot[i] - d.m_t0) * (t1 - t0) / (d.m_t1 - d.m_t0);
			return true;
		}

		public override On3dPoint PointAt(double t)
		{
			if (m_cv_count == 0) return new On3dPoint();
			int span = Nurbs.FindSpan(m_order, m_cv_count, m_knot, t);
			double[] N = Nurbs.Basis(m_order, m_knot, span, t);
			double x = 0, y = 0, z = 0, w = 0;
			for (int i = 0; i < m_order; i++)
			{
				int k = span - (m_order - 2) + i;
				if (k < 0 || k >= m_cv_count) continue;
				double wi = m_w[k] * N[i];
				x += m_cv[k].x * wi; y += m_cv[k].y * wi; z += m_cv[k].z * wi; w += wi;
			}
			return w == 0 ? new On3dPoint(x, y, z) : new On3dPoint(x / w, y / w, z / w);
		}

		public override bool Reverse()
		{
			Array.Reverse(m_cv); Array.Reverse(m_w);
			double a = m_knot[0], b = m_knot[m_knot.Length - 1];
			for (int i = 0; i < m_knot.Length; i++) m_knot[i] = -m_knot[i];
			Array.Reverse(m_knot);
			return true;
		}

		public override OnNurbsCurve NurbsCurve() { return new OnNurbsCurve(this); }
		public override bool Transform(IOnXform xform) { for (int i = 0; i < m_cv.Length; i++) m_cv[i] = xform.Apply(m_cv[i]); return true; }
		protected override OnGeometry DuplicateGeometry() { return new OnNurbsCurve(this); }
		public bool SetEndPoint(IOn3dPoint p) { if (m_cv_count > 0) m_cv[m_cv_count - 1] = new On3dPoint(p); return true; }
	}

	/// <summary>A polyline curve: vertices and their parameters.</summary>
	public class OnPolylineCurve : OnCurve
	{
		public OnPolyline m_pline = new OnPolyline();
		public List<double> m_t = new List<double>();

		public OnPolylineCurve() { }
		public OnPolylineCurve(On3dPointArray points) { foreach (On3dPoint p in points) m_pline.Append(p); }
		public OnPolylineCurve(IEnumerable<IOn3dPoint> points) { foreach (IOn3dPoint p in points) m_pline.Append(p); }

		public int PointCount() { return m_pline.Count(); }
		public On3dPoint Point(int i) { return m_pline[i]; }

		private double[] Params()
		{
			int n = m_pline.Count();
			if (m_t.Count == n) return m_t.ToArray();
			double[] t = new double[n];
			for (int i = 0; i < n; i++) t[i] = i;
			return t;
		}

		public override OnInterval Domain() { double[] t = Params(); return t.Length == 0 ? new OnInterval(0, 0) : new OnInterval(t[0], t[t.Length - 1]); }
		public override bool SetDomain(double t0, double t1)
		{
			double[] t = Params();
			OnInterval d = Domain();
			m_t.Clear();
			foreach (double s in t) m_t.Add(d.Length() == 0 ? t0 : t0 + (s - d.m_t0) * (t1 - t0) / d.Length());
			return true;
		}

		public override On3dPoint PointAt(double s)
		{
			double[] t = Params();
			int n = t.Length;
			if (n == 0) return new On3dPoint();
			if (n == 1 || s <= t[0]) return new On3dPoint(m_pline[0]);
			for (int i = 1; i < n; i++)
				if (s <= t[i] || i == n - 1)
				{
					double f = t[i] == t[i - 1] ? 0 : (s - t[i - 1]) / (t[i] - t[i - 1]);
					f = Math.Max(0, Math.Min(1, f));
					On3dPoint a = m_pline[i - 1], b = m_pline[i];
					return new On3dPoint(a.x + f * (b.x - a.x), a.y + f * (b.y - a.y), a.z + f * (b.z - a.z));
				}
			return new On3dPoint(m_pline[n - 1]);
		}

		public override bool Reverse() { m_pline.Reverse(); if (m_t.Count > 0) { OnInterval d = Domain(); for (int i = 0; i < m_t.Count; i++) m_t[i] = -m_t[i]; m_t.Reverse(); } return true; }

		public override OnNurbsCurve NurbsCurve()
		{
			int n = m_pline.Count();
			OnNurbsCurve c = new OnNurbsCurve(3, false, 2, n);
			double[] t = Params();
			for (int i = 0; i < n; i++) { c.m_cv[i] = new On3dPoint(m_pline[i]); c.m_knot[i] = t[i]; }
			return c;
		}

		public override bool Transform(IOnXform xform) { m_pline.Transform(xform); return true; }
		protected override OnGeometry DuplicateGeometry()
		{
			OnPolylineCurve c = new OnPolylineCurve(m_pline);
			c.m_t.AddRange(m_t);
			return c;
		}
	}

	/// <summary>A line curve.</summary>
	public class OnLineCurve : OnCurve
	{
		public OnLine m_line = new OnLine();
		public OnInterval m_t = new OnInterval(0, 1);
		public OnLineCurve(IOn3dPoint a, IOn3dPoint b) { m_line = new OnLine(a, b); m_t = new OnInterval(0, a.DistanceTo(b)); }
		public OnLineCurve(OnLine line) { m_line = new OnLine(line.from, line.to); m_t = new OnInterval(0, line.Length()); }
		public override OnInterval Domain() { return new OnInterval(m_t.m_t0, m_t.m_t1); }
		public override bool SetDomain(double t0, double t1) { m_t = new OnInterval(t0, t1); return true; }
		public override On3dPoint PointAt(double t) { return m_line.PointAt(m_t.NormalizedParameterAt(t)); }
		public override bool Reverse() { m_line = new OnLine(m_line.to, m_line.from); m_t = new OnInterval(-m_t.m_t1, -m_t.m_t0); return true; }
		public override OnNurbsCurve NurbsCurve()
		{
			OnNurbsCurve c = new OnNurbsCurve(3, false, 2, 2);
			c.m_cv[0] = new On3dPoint(m_line.from); c.m_cv[1] = new On3dPoint(m_line.to);
			c.m_knot[0] = m_t.m_t0; c.m_knot[1] = m_t.m_t1;
			return c;
		}
		public override bool Transform(IOnXform xform) { return m_line.Transform(xform); }
		protected override OnGeometry DuplicateGeometry() { OnLineCurve c = new OnLineCurve(m_line); c.m_t = new OnInterval(m_t.m_t0, m_t.m_t1); return c; }
	}

	/// <summary>A list of curves.</summary>
	public class OnCurveArray : IEnumerable<OnCurve>
	{
		private readonly List<OnCurve> items = new List<OnCurve>();
		public OnCurveArray() { }
		public int Count() { return items.Count; }
		public void Append(IOnCurve c) { items.Add((OnCurve)c); }
		public void Empty() { items.Clear(); }
		public OnCurve this[int i] { get { return items[i]; } set { items[i] = value; } }
		public IEnumerator<OnCurve> GetEnumerator() { return items.GetEnumerator(); }
		System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator() { return items.GetEnumerator(); }
	}

	/// <summary>An intersection event (curve/curve or curve/surface).</summary>
	public class OnX_EVENT
	{
		public int m_type;
		public On3dPoint[] m_A = { new On3dPoint(), new On3dPoint() };
		public On3dPoint[] m_B = { new On3dPoint(), new On3dPoint() };
		public double[] m_a = new double[2];
		public double[] m_b = new double[2];
		public bool IsPointEvent() { return m_type == 1; }
		/// <summary>
		/// Always true here, even for curve and curve events.
		/// </summary>
		public bool IsCSXEvent() { return true; }
		public double get_m_a(int i) { return m_a[i]; }
		public bool IsOverlapEvent() { return m_type == 2; }
	}

	/// <summary>Read access to a surface.</summary>
	public interface IOnSurface : IOnGeometry
	{
		On3dPoint PointAt(double u, double v);
		OnNurbsSurface NurbsSurface();
		bool IsAtSingularity(double s, double t, bool exact);
		bool GetClosestPoint(IOn3dPoint p, ref double u, ref double v);
		OnCurve IsoCurve(int dir, double c);
		int Degree(int dir);
	}

	/// <summary>Base of surfaces.</summary>
	public abstract class OnSurface : OnGeometry, IOnSurface
	{
		public static OnSurface ConstCast(IOnObject o) { return o as OnSurface; }
		public static OnSurface Cast(IOnObject o) { return o as OnSurface; }

		public override IOn.object_type ObjectType() { return IOn.object_type.surface_object; }
		public abstract OnInterval Domain(int dir);
		public abstract On3dPoint PointAt(double u, double v);
		public abstract OnNurbsSurface NurbsSurface();
		public virtual int Degree(int dir) { return 1; }
		public virtual int SpanCount(int dir) { return 1; }
		public override bool HasBrepForm() { return true; }
		/// <summary>
		/// The face holds this surface itself, not a copy, so edits to one show in the other.
		/// </summary>
		public override OnBrep BrepForm() { OnBrep b = new OnBrep(); b.NewFace(this); return b; }

		public bool IsPlanar() { OnPlane p = null; return IsPlanar(ref p, OnUtil.On_ZERO_TOLERANCE); }
		public bool IsPlanar(ref OnPlane plane, double tolerance)
		{
			OnInterval du = Domain(0), dv = Domain(1);
			On3dPoint o = PointAt(du.Min(), dv.Min());
			On3dVector n = NormalAt(du.Mid(), dv.Mid());
			if (n.Length() <= 0) return false;
			OnPlane pl = new OnPlane(o, n);
			for (int i = 0; i <= 8; i++) for (int j = 0; j <= 8; j++)
					if (Math.Abs(pl.DistanceTo(PointAt(du.ParameterAt(i / 8.0), dv.ParameterAt(j / 8.0)))) > Math.Max(tolerance, 1e-9)) return false;
			plane = pl;
			return true;
		}

		public On3dVector NormalAt(double u, double v)
		{
			OnInterval du = Domain(0), dv = Domain(1);
			double hu = du.Length() * 1e-5, hv = dv.Length() * 1e-5;
			double u0 = Math.Max(du.Min(), u - hu), u1 = Math.Min(du.Max(), u + hu);
			double v0 = Math.Max(dv.Min(), v - hv), v1 = Math.Min(dv.Max(), v + hv);
			On3dVector su = PointAt(u1, v) - PointAt(u0, v), sv = PointAt(u, v1) - PointAt(u, v0);
			On3dVector n = OnUtil.ON_CrossProduct(su, sv);
			n.Unitize();
			return n;
		}

		public bool IsAtSingularity(double s, double t, bool exact)
		{
			OnInterval du = Domain(0), dv = Domain(1);
			double h = 1e-9;
			if (Math.Abs(s - du.Min()) <= h || Math.Abs(s - du.Max()) <= h)
				return PointAt(s, dv.Min()).DistanceTo(PointAt(s, dv.Max())) <= h && PointAt(s, dv.Mid()).DistanceTo(PointAt(s, dv.Min())) <= h;
			if (Math.Abs(t - dv.Min()) <= h || Math.Abs(t - dv.Max()) <= h)
				return PointAt(du.Min(), t).DistanceTo(PointAt(du.Max(), t)) <= h && PointAt(du.Mid(), t).DistanceTo(PointAt(du.Min(), t)) <= h;
			return false;
		}

		/// <summary>Closest parameters to a point, by grid sampling and refinement.</summary>
		public bool GetClosestPoint(IOn3dPoint p, ref double u, ref double v)
		{
			OnInterval du = Domain(0), dv = Domain(1);
			int n = 40;
			double best = double.MaxValue;
			for (int i = 0; i <= n; i++)
				for (int j = 0; j <= n; j++)
				{
					double a = du.ParameterAt((double)i / n), b = dv.ParameterAt((double)j / n);
					double d = PointAt(a, b).DistanceTo(p);
					if (d < best) { best = d; u = a; v = b; }
				}
			double hu = du.Length() / n, hv = dv.Length() / n;
			for (int k = 0; k < 40; k++)
			{
				hu *= 0.5; hv *= 0.5;
				for (int i = -1; i <= 1; i++)
					for (int j = -1; j <= 1; j++)
					{
						double a = Math.Max(du.Min(), Math.Min(du.Max(), u + i * hu));
						double b = Math.Max(dv.Min(), Math.Min(dv.Max(), v + j * hv));
						double d = PointAt(a, b).DistanceTo(p);
						if (d < best) { best = d; u = a; v = b; }
					}
			}
			return true;
		}

		/// <summary>The curve of constant parameter c in the other direction (dir 0: constant v... as the host: dir is the curve's running direction).</summary>
		public OnCurve IsoCurve(int dir, double c)
		{
			OnInterval d = Domain(dir);
			OnPolylineCurve pc = new OnPolylineCurve();
			int n = 64;
			for (int i = 0; i <= n; i++)
			{
				double s = d.ParameterAt((double)i / n);
				pc.m_pline.Append(dir == 0 ? PointAt(s, c) : PointAt(c, s));
			}
			pc.SetDomain(d.m_t0, d.m_t1);
			return pc;
		}

		public override OnBoundingBox BoundingBox()
		{
			OnBoundingBox b = new OnBoundingBox();
			OnInterval du = Domain(0), dv = Domain(1);
			for (int i = 0; i <= 16; i++)
				for (int j = 0; j <= 16; j++)
					b.Set(PointAt(du.ParameterAt(i / 16.0), dv.ParameterAt(j / 16.0)), true);
			return b;
		}

		/// <summary>
		/// Where a path over the parameters d meets the surface: sign changes of its distance from the
		/// surface (from the surface's plane where it is flat) refined by bisection, and runs of samples
		/// lying on it as overlaps; each kept where the point lies on the surface, not beyond its edges.
		/// </summary>
		internal int Crossings(OnInterval d, Func<double, On3dPoint> at, ArrayOnX_EVENT events)
		{
			const double tolerance = 1e-7;
			OnPlane plane = null;
			bool planar = IsPlanar(ref plane, 1e-9);
			Func<double, double> distance = t =>
			{
				On3dPoint p = at(t);
				if (planar) return plane.DistanceTo(p);
				double u = 0, v = 0;
				GetClosestPoint(p, ref u, ref v);
				return OnUtil.ON_DotProduct(p - PointAt(u, v), NormalAt(u, v));
			};
			int n = 64, before = events.Count();
			double[] ts = new double[n + 1], ds = new double[n + 1];
			for (int i = 0; i <= n; i++) { ts[i] = d.ParameterAt((double)i / n); ds[i] = distance(ts[i]); }
			for (int i = 0; i <= n; i++)
			{
				if (Math.Abs(ds[i]) <= tolerance)
				{
					int j = i;
					while (j < n && Math.Abs(ds[j + 1]) <= tolerance) j++;
					AddEvent(ts[i], ts[j], at, events);
					i = j;
				}
				else if (i < n && Math.Abs(ds[i + 1]) > tolerance && (ds[i] < 0) != (ds[i + 1] < 0))
				{
					double a = ts[i], b = ts[i + 1], da = ds[i];
					for (int k = 0; k < 60; k++)
					{
						double m = 0.5 * (a + b), dm = distance(m);
						if ((dm < 0) == (da < 0)) { a = m; da = dm; } else b = m;
					}
					AddEvent(0.5 * (a + b), 0.5 * (a + b), at, events);
				}
			}
			return events.Count() - before;
		}

		private void AddEvent(double t0, double t1, Func<double, On3dPoint> at, ArrayOnX_EVENT events)
		{
			On3dPoint p = at(t0);
			double u = 0, v = 0;
			GetClosestPoint(p, ref u, ref v);
			On3dPoint q = PointAt(u, v);
			if (q.DistanceTo(p) > 1e-6) return;
			OnX_EVENT e = new OnX_EVENT { m_type = t0 == t1 ? 1 : 2 };
			e.m_a[0] = t0; e.m_a[1] = t1;
			e.m_A[0] = p; e.m_A[1] = at(t1);
			e.m_b[0] = u; e.m_b[1] = v;
			e.m_B[0] = q; e.m_B[1] = new On3dPoint(q);
			events.Append(e);
		}

		/// <summary>A grid mesh of the surface.</summary>
		internal OnMesh GridMesh(int nu, int nv)
		{
			OnMesh m = new OnMesh();
			OnInterval du = Domain(0), dv = Domain(1);
			for (int j = 0; j <= nv; j++)
				for (int i = 0; i <= nu; i++)
					m.m_V.Add(PointAt(du.ParameterAt((double)i / nu), dv.ParameterAt((double)j / nv)));
			for (int j = 0; j < nv; j++)
				for (int i = 0; i < nu; i++)
				{
					int a = j * (nu + 1) + i;
					m.SetQuad(m.m_F.Count, a, a + 1, a + nu + 2, a + nu + 1);
				}
			return m;
		}
	}

	/// <summary>Read access to a NURBS surface.</summary>
	public interface IOnNurbsSurface : IOnSurface
	{
		int CVCount(int dir);
		bool GetCV(int i, int j, ref On3dPoint p);
		bool GetGrevilleAbcissae(int dir, ref double[] g);
	}

	/// <summary>A NURBS surface: orders, control net (with weights) and knots in both directions.</summary>
	public class OnNurbsSurface : OnSurface, IOnNurbsSurface
	{
		public int m_dim = 3;
		public bool m_is_rat;
		public int[] m_order = new int[2];
		public int[] m_cv_count = new int[2];
		public double[][] m_knot = { new double[0], new double[0] };
		private On3dPoint[,] cvs = new On3dPoint[0, 0];
		private double[,] weights = new double[0, 0];

		public OnNurbsSurface(int dim, bool isRational, int orderU, int orderV, int cvCountU, int cvCountV) { Create(dim, isRational, orderU, orderV, cvCountU, cvCountV); }
		public OnNurbsSurface(IOnNurbsSurface s) { CopyFrom((OnNurbsSurface)s); }

		public bool Create(int dim, bool isRational, int orderU, int orderV, int cvCountU, int cvCountV)
		{
			m_dim = dim; m_is_rat = isRational;
			m_order = new[] { orderU, orderV };
			m_cv_count = new[] { cvCountU, cvCountV };
			cvs = new On3dPoint[cvCountU, cvCountV];
			weights = new double[cvCountU, cvCountV];
			for (int i = 0; i < cvCountU; i++) for (int j = 0; j < cvCountV; j++) { cvs[i, j] = new On3dPoint(); weights[i, j] = 1; }
			m_knot = new[] { Nurbs.ClampedUniformKnots(orderU, cvCountU, 0, 1), Nurbs.ClampedUniformKnots(orderV, cvCountV, 0, 1) };
			return true;
		}

		private void CopyFrom(OnNurbsSurface s)
		{
			m_dim = s.m_dim; m_is_rat = s.m_is_rat;
			m_order = (int[])s.m_order.Clone(); m_cv_count = (int[])s.m_cv_count.Clone();
			m_knot = new[] { (double[])s.m_knot[0].Clone(), (double[])s.m_knot[1].Clone() };
			cvs = new On3dPoint[m_cv_count[0], m_cv_count[1]];
			weights = (double[,])s.weights.Clone();
			for (int i = 0; i < m_cv_count[0]; i++) for (int j = 0; j < m_cv_count[1]; j++) cvs[i, j] = new On3dPoint(s.cvs[i, j]);
			CopyUserStrings(s);
		}

		public int CVCount(int dir) { return m_cv_count[dir]; }
		public int get_m_cv_count(int dir) { return m_cv_count[dir]; }
		public int Order(int dir) { return m_order[dir]; }
		public override int Degree(int dir) { return m_order[dir] - 1; }
		public override int SpanCount(int dir) { return m_cv_count[dir] - m_order[dir] + 1; }
		public int KnotCount(int dir) { return m_knot[dir].Length; }
		public double Knot(int dir, int i) { return m_knot[dir][i]; }
		public bool SetKnot(int dir, int i, double k) { m_knot[dir][i] = k; return true; }
		public bool IsRational() { return m_is_rat; }
		public bool GetCV(int i, int j, ref On3dPoint p) { p = new On3dPoint(cvs[i, j]); return true; }
		public On3dPoint CV(int i, int j) { return cvs[i, j]; }
		public bool SetCV(int i, int j, IOn3dPoint p) { cvs[i, j] = new On3dPoint(p); return true; }
		public bool GetCV(int i, int j, ref On4dPoint p) { double w = weights[i, j]; p = new On4dPoint(cvs[i, j].x * w, cvs[i, j].y * w, cvs[i, j].z * w, w); return true; }
		public bool SetCV(int i, int j, On4dPoint p) { cvs[i, j] = new On3dPoint(p.x / p.w, p.y / p.w, p.z / p.w); weights[i, j] = p.w; return true; }
		public double Weight(int i, int j) { return weights[i, j]; }
		public bool SetWeight(int i, int j, double w) { weights[i, j] = w; if (w != 1) m_is_rat = true; return true; }
		public bool ZeroCVs() { for (int i = 0; i < m_cv_count[0]; i++) for (int j = 0; j < m_cv_count[1]; j++) { cvs[i, j] = new On3dPoint(); weights[i, j] = 1; } return true; }
		public bool MakeClampedUniformKnotVector(int dir, double delta) { m_knot[dir] = Nurbs.ClampedUniformKnots(m_order[dir], m_cv_count[dir], 0, delta * (m_cv_count[dir] - m_order[dir] + 1)); return true; }

		public override OnInterval Domain(int dir) { return new OnInterval(m_knot[dir][m_order[dir] - 2], m_knot[dir][m_cv_count[dir] - 1]); }

		public override On3dPoint PointAt(double u, double v)
		{
			if (m_cv_count[0] == 0 || m_cv_count[1] == 0) return new On3dPoint();
			int su = Nurbs.FindSpan(m_order[0], m_cv_count[0], m_knot[0], u);
			int sv = Nurbs.FindSpan(m_order[1], m_cv_count[1], m_knot[1], v);
			double[] Nu = Nurbs.Basis(m_order[0], m_knot[0], su, u);
			double[] Nv = Nurbs.Basis(m_order[1], m_knot[1], sv, v);
			double x = 0, y = 0, z = 0, w = 0;
			for (int i = 0; i < m_order[0]; i++)
			{
				int ki = su - (m_order[0] - 2) + i;
				if (ki < 0 || ki >= m_cv_count[0]) continue;
				for (int j = 0; j < m_order[1]; j++)
				{
					int kj = sv - (m_order[1] - 2) + j;
					if (kj < 0 || kj >= m_cv_count[1]) continue;
					double b = Nu[i] * Nv[j] * weights[ki, kj];
					x += cvs[ki, kj].x * b; y += cvs[ki, kj].y * b; z += cvs[ki, kj].z * b; w += b;
				}
			}
			return w == 0 ? new On3dPoint(x, y, z) : new On3dPoint(x / w, y / w, z / w);
		}

		/// <summary>Greville abscissae (knot averages) of one direction.</summary>
		public bool GetGrevilleAbcissae(int dir, ref double[] g)
		{
			int n = m_cv_count[dir], d = m_order[dir] - 1;
			g = new double[n];
			double[] k = m_knot[dir];
			for (int i = 0; i < n; i++)
			{
				double s = 0;
				for (int j = 0; j < d; j++) s += k[Math.Min(k.Length - 1, i + j)];
				g[i] = d == 0 ? k[Math.Min(k.Length - 1, i)] : s / d;
			}
			return true;
		}

		/// <summary>Next parameter in (t0, t1] where a knot has full multiplicity (a kink).</summary>
		public bool GetNextDiscontinuity(int dir, IOn.continuity c, double t0, double t1, ref double t)
		{
			double[] k = m_knot[dir];
			int d = m_order[dir] - 1;
			for (int i = 0; i < k.Length; i++)
			{
				if (k[i] <= t0 || k[i] >= t1) continue;
				int mult = 1;
				while (i + mult < k.Length && k[i + mult] == k[i]) mult++;
				if (mult >= d) { t = k[i]; return true; }
				i += mult - 1;
			}
			return false;
		}

		/// <summary>Inserts a knot (Boehm's algorithm), keeping the shape, up to that multiplicity (an existing knot counts).</summary>
		public bool InsertKnot(int dir, double knotValue, int multiplicity)
		{
			for (int m = Array.FindAll(m_knot[dir], k => k == knotValue).Length; m < Math.Max(1, multiplicity); m++)
				if (!InsertOneKnot(dir, knotValue)) return false;
			return true;
		}

		private bool InsertOneKnot(int dir, double t)
		{
			OnInterval d = Domain(dir);
			if (t <= d.Min() || t >= d.Max()) return false;
			int order = m_order[dir], p = order - 1;
			double[] k = m_knot[dir];
			// Full knot vector with the superfluous end knots.
			double[] U = new double[k.Length + 2];
			U[0] = k[0]; Array.Copy(k, 0, U, 1, k.Length); U[U.Length - 1] = k[k.Length - 1];
			int n = m_cv_count[dir];
			int s = p;
			while (s < n - 1 && t >= U[s + 1]) s++;
			int nu = m_cv_count[0], nv = m_cv_count[1];
			int newU = dir == 0 ? nu + 1 : nu, newV = dir == 1 ? nv + 1 : nv;
			On3dPoint[,] nc = new On3dPoint[newU, newV];
			double[,] nw = new double[newU, newV];
			int other = dir == 0 ? nv : nu;
			for (int o = 0; o < other; o++)
			{
				for (int i = 0; i <= n; i++)
				{
					double a = i <= s - p ? 1 : i > s ? 0 : (U[i + p] - U[i] == 0 ? 0 : (t - U[i]) / (U[i + p] - U[i]));
					On3dPoint P1 = i < n ? Get(dir, i, o) : null, P0 = i > 0 ? Get(dir, i - 1, o) : null;
					double w1 = i < n ? GetW(dir, i, o) : 0, w0 = i > 0 ? GetW(dir, i - 1, o) : 0;
					double wx = 0, x = 0, y = 0, z = 0;
					if (P1 != null) { wx += a * w1; x += a * w1 * P1.x; y += a * w1 * P1.y; z += a * w1 * P1.z; }
					if (P0 != null) { wx += (1 - a) * w0; x += (1 - a) * w0 * P0.x; y += (1 - a) * w0 * P0.y; z += (1 - a) * w0 * P0.z; }
					On3dPoint q = wx == 0 ? new On3dPoint() : new On3dPoint(x / wx, y / wx, z / wx);
					if (dir == 0) { nc[i, o] = q; nw[i, o] = wx; } else { nc[o, i] = q; nw[o, i] = wx; }
				}
			}
			List<double> kl = new List<double>(k);
			int pos = 0;
			while (pos < kl.Count && kl[pos] <= t) pos++;
			kl.Insert(pos, t);
			m_knot[dir] = kl.ToArray();
			m_cv_count[dir] = n + 1;
			cvs = nc; weights = nw;
			return true;
		}

		private On3dPoint Get(int dir, int i, int o) { return dir == 0 ? cvs[i, o] : cvs[o, i]; }
		private double GetW(int dir, int i, int o) { return dir == 0 ? weights[i, o] : weights[o, i]; }

		public override OnNurbsSurface NurbsSurface() { return new OnNurbsSurface(this); }
		public override bool Transform(IOnXform xform) { for (int i = 0; i < m_cv_count[0]; i++) for (int j = 0; j < m_cv_count[1]; j++) cvs[i, j] = xform.Apply(cvs[i, j]); return true; }
		protected override OnGeometry DuplicateGeometry() { return new OnNurbsSurface(this); }
	}

	/// <summary>A rectangular piece of a plane.</summary>
	public class OnPlaneSurface : OnSurface
	{
		public OnPlane m_plane = new OnPlane();
		private OnInterval[] extents = { new OnInterval(0, 1), new OnInterval(0, 1) };
		private OnInterval[] domain = { new OnInterval(0, 1), new OnInterval(0, 1) };

		public OnPlaneSurface(IOnPlane plane) { m_plane = new OnPlane(plane); }

		public bool SetExtents(int dir, OnInterval extent) { return SetExtents(dir, extent, false); }
		public bool SetExtents(int dir, OnInterval extent, bool syncDomain)
		{
			extents[dir] = new OnInterval(extent.m_t0, extent.m_t1);
			if (syncDomain) domain[dir] = new OnInterval(extent.m_t0, extent.m_t1);
			return true;
		}
		public OnInterval Extents(int dir) { return new OnInterval(extents[dir].m_t0, extents[dir].m_t1); }
		public bool SetDomain(int dir, double t0, double t1) { domain[dir] = new OnInterval(t0, t1); return true; }
		public override OnInterval Domain(int dir) { return new OnInterval(domain[dir].m_t0, domain[dir].m_t1); }

		public override On3dPoint PointAt(double u, double v)
		{
			double s = extents[0].ParameterAt(domain[0].NormalizedParameterAt(u));
			double t = extents[1].ParameterAt(domain[1].NormalizedParameterAt(v));
			return m_plane.PointAt(s, t);
		}

		public override OnNurbsSurface NurbsSurface()
		{
			OnNurbsSurface n = new OnNurbsSurface(3, false, 2, 2, 2, 2);
			for (int i = 0; i < 2; i++)
				for (int j = 0; j < 2; j++)
					n.SetCV(i, j, m_plane.PointAt(extents[0][i], extents[1][j]));
			n.m_knot[0] = new[] { domain[0].m_t0, domain[0].m_t1 };
			n.m_knot[1] = new[] { domain[1].m_t0, domain[1].m_t1 };
			return n;
		}

		public override bool Transform(IOnXform xform) { return m_plane.Transform(xform); }
		protected override OnGeometry DuplicateGeometry()
		{
			OnPlaneSurface p = new OnPlaneSurface(m_plane);
			p.extents = new[] { Extents(0), Extents(1) };
			p.domain = new[] { Domain(0), Domain(1) };
			return p;
		}
	}

	/// <summary>A cone (apex on the plane's normal at height).</summary>
	public class OnCone
	{
		public OnPlane plane = new OnPlane();
		public double radius;
		public double height;
		public OnCone(IOnPlane plane, double height, double radius) { this.plane = new OnPlane(plane); this.height = height; this.radius = radius; }
		/// <summary>The cone as a surface of revolution (here a NURBS grid through its profile).</summary>
		public OnRevSurface RevSurfaceForm() { return new OnRevSurface(this); }
	}

	/// <summary>A surface of revolution (as produced by OnCone.RevSurfaceForm).</summary>
	public class OnRevSurface : OnSurface
	{
		private readonly OnCone cone;
		internal OnRevSurface(OnCone cone) { this.cone = cone; }
		public override OnInterval Domain(int dir) { return dir == 0 ? new OnInterval(0, 2 * Math.PI) : new OnInterval(0, 1); }
		public override On3dPoint PointAt(double u, double v)
		{
			double r = cone.radius * v;
			OnPlane p = cone.plane;
			return p.PointAt(r * Math.Cos(u), r * Math.Sin(u), cone.height * (1 - v));
		}
		/// <summary>
		/// This gives a 17-sided bilinear approximation, unlike OpenNURBS, whose NURBS form of a
		/// revolution surface is exact and rational.
		/// </summary>
		public override OnNurbsSurface NurbsSurface()
		{
			int nu = 17;
			OnNurbsSurface n = new OnNurbsSurface(3, false, 2, 2, nu, 2);
			for (int i = 0; i < nu; i++)
			{
				double u = 2 * Math.PI * i / (nu - 1);
				n.SetCV(i, 0, PointAt(u, 0));
				n.SetCV(i, 1, PointAt(u, 1));
			}
			return n;
		}
		public override bool Transform(IOnXform xform) { return cone.plane.Transform(xform); }
		protected override OnGeometry DuplicateGeometry() { return new OnRevSurface(new OnCone(cone.plane, cone.height, cone.radius)); }
	}

	/// <summary>A face of a brep: its surface and orientation.</summary>
	public class OnBrepFace
	{
		internal OnBrep brep;
		public int m_face_index;
		public int m_si;
		public bool m_bRev;
		public OnBrepFace() { }
		public OnSurface SurfaceOf() { return brep.m_S[m_si]; }
	}

	/// <summary>An edge of a brep.</summary>
	public class OnBrepEdge
	{
		public int m_edge_index;
		public OnCurve m_curve;
		public OnBrepEdge() { }
		public OnCurve DuplicateCurve() { return m_curve == null ? null : m_curve.DuplicateCurve(); }
	}

	/// <summary>A list with the host's Count() call.</summary>
	public class OnArray<T> : IEnumerable<T>
	{
		private readonly List<T> items = new List<T>();
		public int Count() { return items.Count; }
		public T this[int i] { get { return items[i]; } set { items[i] = value; } }
		public void Append(T item) { items.Add(item); }
		public void Add(T item) { items.Add(item); }
		public void Clear() { items.Clear(); }
		public T[] Array() { return items.ToArray(); }
		public IEnumerator<T> GetEnumerator() { return items.GetEnumerator(); }
		System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator() { return items.GetEnumerator(); }
	}

	/// <summary>List of brep faces.</summary>
	public class OnBrepFaceArray : OnArray<OnBrepFace> { }

	/// <summary>List of brep surfaces.</summary>
	public class OnSurfaceArray : OnArray<OnSurface> { }

	/// <summary>List of brep edges.</summary>
	public class OnBrepEdgeArray : OnArray<OnBrepEdge> { }

	/// <summary>A list of intersection events.</summary>
	public class ArrayOnX_EVENT : OnArray<OnX_EVENT> { }

	/// <summary>Read access to a brep.</summary>
	public interface IOnBrep : IOnGeometry
	{
		OnBrepFaceArray m_F { get; }
		OnSurfaceArray m_S { get; }
		bool IsSurface();
		int CreateMesh(IOnMeshParameters mp, ref OnMesh[] meshes);
	}

	/// <summary>A boundary representation: faces on surfaces (trims are not kept).</summary>
	public class OnBrep : OnGeometry, IOnBrep
	{
		public OnBrepFaceArray m_F { get; } = new OnBrepFaceArray();
		public OnSurfaceArray m_S { get; } = new OnSurfaceArray();
		public OnBrepEdgeArray m_E { get; } = new OnBrepEdgeArray();
		internal bool solid;

		public OnBrep() { }
		/// <summary>A copy of another brep.</summary>
		public OnBrep(IOnBrep other)
		{
			OnBrep o = (OnBrep)other;
			if (o == null) return;
			solid = o.solid;
			foreach (OnBrepFace f in o.m_F) NewFace((OnSurface)o.m_S[f.m_si].Duplicate()).m_bRev = f.m_bRev;
			foreach (OnBrepEdge e in o.m_E) m_E.Add(new OnBrepEdge { m_edge_index = e.m_edge_index, m_curve = e.m_curve == null ? null : e.m_curve.DuplicateCurve() });
			CopyUserStrings(o);
		}

		public static OnBrep Cast(IOnObject o) { return o as OnBrep; }
		public static OnBrep ConstCast(IOnObject o) { return o as OnBrep; }
		/// <summary>
		/// Only handles made by InternalPointer resolve; isConst and doDelete are ignored.
		/// </summary>
		public static OnBrep WrapNativePointer(IntPtr p, bool isConst, bool doDelete) { return NativeHandles.Get(p) as OnBrep; }

		public static OnBrep FromBox(OnBoundingBox b)
		{
			OnBrep brep = new OnBrep();
			On3dPoint lo = b.m_min, hi = b.m_max;
			Action<IOn3dPoint, IOn3dVector, IOn3dVector, double, double> face = (o, x, y, lx, ly) =>
			{
				OnPlaneSurface s = new OnPlaneSurface(new OnPlane(o, x, y));
				s.SetExtents(0, new OnInterval(0, lx), true);
				s.SetExtents(1, new OnInterval(0, ly), true);
				brep.NewFace(s);
			};
			double dx = hi.x - lo.x, dy = hi.y - lo.y, dz = hi.z - lo.z;
			face(lo, new On3dVector(0, 1, 0), new On3dVector(1, 0, 0), dy, dx);
			face(new On3dPoint(lo.x, lo.y, hi.z), new On3dVector(1, 0, 0), new On3dVector(0, 1, 0), dx, dy);
			face(lo, new On3dVector(1, 0, 0), new On3dVector(0, 0, 1), dx, dz);
			face(new On3dPoint(lo.x, hi.y, lo.z), new On3dVector(0, 0, 1), new On3dVector(1, 0, 0), dz, dx);
			face(lo, new On3dVector(0, 0, 1), new On3dVector(0, 1, 0), dz, dy);
			face(new On3dPoint(hi.x, lo.y, lo.z), new On3dVector(0, 1, 0), new On3dVector(0, 0, 1), dy, dz);
			brep.solid = true;
			return brep;
		}

		public override IOn.object_type ObjectType() { return IOn.object_type.brep_object; }
		public bool IsSurface() { return m_F.Count() == 1; }
		/// <summary>
		/// Only FromBox and copies set this flag, unlike OpenNURBS, which decides from the
		/// topology.
		/// </summary>
		public bool IsSolid() { return solid; }
		public override bool HasBrepForm() { return true; }
		public override OnBrep BrepForm() { return (OnBrep)Duplicate(); }

		public OnBrepFace NewFace(IOnSurface surface)
		{
			OnSurface s = (OnSurface)surface;
			m_S.Add(s);
			OnBrepFace f = new OnBrepFace { brep = this, m_si = m_S.Count() - 1, m_face_index = m_F.Count() };
			m_F.Add(f);
			return f;
		}

		public bool Create(IOnSurface surface) { m_S.Clear(); m_F.Clear(); NewFace(surface); return true; }
		public bool Create(OnNurbsSurface surface) { return Create((IOnSurface)surface); }

		public void Flip() { foreach (OnBrepFace f in m_F) f.m_bRev = !f.m_bRev; }

		public override OnGeometry BrepComponent(IOnCOMPONENT_INDEX ci)
		{
			if (ci == null || ci.m_index < 0) return null;
			if (ci.m_type == OnCOMPONENT_INDEX.TYPE.brep_face && ci.m_index < m_F.Count()) return m_S[m_F[ci.m_index].m_si];
			if (ci.m_type == OnCOMPONENT_INDEX.TYPE.brep_edge && ci.m_index < m_E.Count()) return m_E[ci.m_index].m_curve;
			return null;
		}

		/// <summary>One grid mesh per face.</summary>
		public int CreateMesh(IOnMeshParameters mp, ref OnMesh[] meshes)
		{
			// Tolerances and edge lengths are ignored; every face becomes an n by n grid, with n
			// the ceiling of the square root of the minimum count, at least 4, or 16. Example: a
			// count of 1024 gives a 32 by 32 grid.
			int n = mp is OnMeshParameters p && p.m_grid_min_count > 0 ? Math.Max(4, (int)Math.Ceiling(Math.Sqrt(p.m_grid_min_count))) : 16;
			List<OnMesh> list = new List<OnMesh>();
			foreach (OnBrepFace f in m_F)
			{
				OnMesh m = m_S[f.m_si].GridMesh(n, n);
				if (f.m_bRev) m.Flip();
				list.Add(m);
			}
			meshes = list.ToArray();
			return meshes.Length;
		}

		public double GetArea()
		{
			OnMesh[] meshes = null;
			// Area is summed over a grid mesh, so curved faces come out approximate, unlike
			// OpenNURBS, which integrates.
			CreateMesh(new OnMeshParameters { m_grid_min_count = 1024 }, ref meshes);
			double a = 0;
			foreach (OnMesh m in meshes) a += m.Area();
			return a;
		}

		public override OnBoundingBox BoundingBox()
		{
			OnBoundingBox b = new OnBoundingBox();
			foreach (OnSurface s in m_S) b.Union(s.BoundingBox());
			return b;
		}

		public override bool Transform(IOnXform xform) { foreach (OnSurface s in m_S) s.Transform(xform); return true; }

		/// <summary>
		/// The copy keeps faces, orientation and user strings but no edges, unlike the copy
		/// constructor above.
		/// </summary>
		protected override OnGeometry DuplicateGeometry()
		{
			OnBrep b = new OnBrep { solid = solid };
			foreach (OnBrepFace f in m_F)
			{
				OnBrepFace nf = b.NewFace((OnSurface)m_S[f.m_si].Duplicate());
				nf.m_bRev = f.m_bRev;
			}
			b.CopyUserStrings(this);
			return b;
		}

		public OnBrep DuplicateBrep() { return (OnBrep)DuplicateGeometry(); }
		public new OnBrep Duplicate() { return (OnBrep)DuplicateGeometry(); }
	}

	/// <summary>Read access to meshing settings.</summary>
	public interface IOnMeshParameters
	{
	}

	/// <summary>Settings for turning surfaces into meshes.</summary>
	public class OnMeshParameters : IOnMeshParameters
	{
		public bool m_bSimplePlanes;
		public bool m_bRefine = true;
		public bool m_bJaggedSeams;
		public double m_tolerance;
		public double m_relative_tolerance;
		public double m_min_edge_length = 0.0001;
		public double m_max_edge_length;
		public int m_grid_min_count;
		public int m_grid_max_count;
		public double m_grid_aspect_ratio = 6;
		public double m_grid_angle = Math.PI / 9;
		public OnMeshParameters() { }
		public OnMeshParameters(IOnMeshParameters other)
		{
			OnMeshParameters o = (OnMeshParameters)other;
			m_bSimplePlanes = o.m_bSimplePlanes; m_bRefine = o.m_bRefine; m_bJaggedSeams = o.m_bJaggedSeams;
			m_tolerance = o.m_tolerance; m_relative_tolerance = o.m_relative_tolerance; m_min_edge_length = o.m_min_edge_length;
			m_max_edge_length = o.m_max_edge_length; m_grid_min_count = o.m_grid_min_count; m_grid_max_count = o.m_grid_max_count;
			m_grid_aspect_ratio = o.m_grid_aspect_ratio; m_grid_angle = o.m_grid_angle;
		}
	}

	/// <summary>A mesh face: four vertex indices (a triangle repeats the third).</summary>
	public class OnMeshFace
	{
		public int[] vi = new int[4];
		public bool IsTriangle() { return vi[2] == vi[3]; }
		public bool IsQuad() { return vi[2] != vi[3]; }
	}

	/// <summary>Read access to a mesh.</summary>
	public interface IOnMesh : IOnGeometry
	{
		int VertexCount();
		int FaceCount();
		On3dPoint Vertex(int i);
		OnMeshFace Face(int i);
	}

	/// <summary>A mesh: vertices, faces and optional normals.</summary>
	public class OnMesh : OnGeometry, IOnMesh
	{
		public List<On3dPoint> m_V = new List<On3dPoint>();
		public List<OnMeshFace> m_F = new List<OnMeshFace>();
		public List<On3dVector> m_N = new List<On3dVector>();
		public List<On3dVector> m_FN = new List<On3dVector>();

		public OnMesh() { }
		public OnMesh(IOnMesh other)
		{
			OnMesh m = (OnMesh)other;
			foreach (On3dPoint p in m.m_V) m_V.Add(new On3dPoint(p));
			foreach (OnMeshFace f in m.m_F) m_F.Add(new OnMeshFace { vi = (int[])f.vi.Clone() });
			foreach (On3dVector n in m.m_N) m_N.Add(new On3dVector(n));
			foreach (On3dVector n in m.m_FN) m_FN.Add(new On3dVector(n));
		}

		public static OnMesh ConstCast(IOnObject o) { return o as OnMesh; }

		public override IOn.object_type ObjectType() { return IOn.object_type.mesh_object; }
		public int VertexCount() { return m_V.Count; }
		public int FaceCount() { return m_F.Count; }
		public On3dPoint Vertex(int i) { return m_V[i]; }
		public OnMeshFace Face(int i) { return m_F[i]; }
		public bool SetVertex(int i, IOn3dPoint p) { while (m_V.Count <= i) m_V.Add(new On3dPoint()); m_V[i] = new On3dPoint(p); return true; }
		public bool SetTriangle(int i, int a, int b, int c) { return SetQuad(i, a, b, c, c); }
		public bool SetQuad(int i, int a, int b, int c, int d) { while (m_F.Count <= i) m_F.Add(new OnMeshFace()); m_F[i].vi = new[] { a, b, c, d }; return true; }
		/// <summary>
		/// Normals in m_N and m_FN are left as they were, unlike OpenNURBS, which reverses them
		/// too.
		/// </summary>
		public void Flip() { foreach (OnMeshFace f in m_F) { if (f.IsTriangle()) { int t = f.vi[1]; f.vi[1] = f.vi[2]; f.vi[2] = t; f.vi[3] = f.vi[2]; } else { int t = f.vi[1]; f.vi[1] = f.vi[3]; f.vi[3] = t; } } }
		public void FlipFaceOrientation() { Flip(); }
		public void Append(IOnMesh other)
		{
			OnMesh m = (OnMesh)other;
			int off = m_V.Count;
			foreach (On3dPoint p in m.m_V) m_V.Add(new On3dPoint(p));
			foreach (OnMeshFace f in m.m_F) m_F.Add(new OnMeshFace { vi = new[] { f.vi[0] + off, f.vi[1] + off, f.vi[2] + off, f.vi[3] + off } });
		}
		/// <summary>
		/// Always false here, unlike OpenNURBS, which checks the mesh's edges.
		/// </summary>
		public bool IsClosed() { return false; }
		public double Area()
		{
			double a = 0;
			foreach (OnMeshFace f in m_F)
			{
				a += 0.5 * OnUtil.ON_CrossProduct(m_V[f.vi[1]] - m_V[f.vi[0]], m_V[f.vi[2]] - m_V[f.vi[0]]).Length();
				if (f.IsQuad()) a += 0.5 * OnUtil.ON_CrossProduct(m_V[f.vi[2]] - m_V[f.vi[0]], m_V[f.vi[3]] - m_V[f.vi[0]]).Length();
			}
			return a;
		}
		public override OnBoundingBox BoundingBox() { OnBoundingBox b = new OnBoundingBox(); foreach (On3dPoint p in m_V) b.Set(p, true); return b; }
		/// <summary>
		/// Normals are not transformed, unlike OpenNURBS.
		/// </summary>
		public override bool Transform(IOnXform xform) { for (int i = 0; i < m_V.Count; i++) m_V[i] = xform.Apply(m_V[i]); return true; }
		protected override OnGeometry DuplicateGeometry() { return new OnMesh(this); }
		public OnMesh DuplicateMesh() { return new OnMesh(this); }
		public new OnMesh Duplicate() { return new OnMesh(this); }
	}

	/// <summary>Read access to an instance reference (a placed block).</summary>
	public interface IOnInstanceRef : IOnGeometry
	{
		Guid m_instance_definition_uuid { get; }
	}

	/// <summary>An instance reference: a block definition id and its placement.</summary>
	public class OnInstanceRef : OnGeometry, IOnInstanceRef
	{
		public Guid m_instance_definition_uuid { get; set; }
		public OnXform m_xform { get; set; } = new OnXform(1.0);
		public static OnInstanceRef ConstCast(IOnObject o) { return o as OnInstanceRef; }
		public override IOn.object_type ObjectType() { return IOn.object_type.instance_reference; }
		/// <summary>
		/// Always empty here, unlike OpenNURBS, which bounds the placed definition.
		/// </summary>
		public override OnBoundingBox BoundingBox() { return new OnBoundingBox(); }
		public override bool Transform(IOnXform xform) { m_xform = new OnXform(xform) * m_xform; return true; }
		protected override OnGeometry DuplicateGeometry() { return new OnInstanceRef { m_instance_definition_uuid = m_instance_definition_uuid, m_xform = new OnXform(m_xform) }; }
	}

	/// <summary>Keeps managed objects reachable through an IntPtr, standing in for native pointers.</summary>
	internal static class NativeHandles
	{
		private static readonly Dictionary<long, object> objects = new Dictionary<long, object>();
		private static readonly Dictionary<object, long> ids = new Dictionary<object, long>();
		private static long next = 1;

		public static IntPtr Of(object o)
		{
			if (o == null) return IntPtr.Zero;
			lock (objects)
			{
				long id;
				if (!ids.TryGetValue(o, out id)) { id = next++; ids[o] = id; objects[id] = o; }
				return new IntPtr(id);
			}
		}

		public static object Get(IntPtr p)
		{
			lock (objects) { object o; return objects.TryGetValue(p.ToInt64(), out o) ? o : null; }
		}
	}
}
