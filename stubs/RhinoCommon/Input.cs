// Plain stand-in for the CAD host's SDK (Rhino.Input and Rhino.Input.Custom), written from the
// plug-in's calls. The get classes take their answers from the typed command line, through the
// older SDK's get classes.
using System;
using System.Collections.Generic;
using System.Drawing;
using Rhino.Commands;
using Rhino.DocObjects;
using Rhino.Geometry;
using RMA.OpenNURBS;
using RMA.Rhino;

namespace Rhino.Input
{
	/// <summary>What a get returned.</summary>
	public enum GetResult { NoResult = 0, Cancel = 1, Nothing = 2, Option = 3, Number = 4, Color = 5, Undo = 6, Miss = 7, Point = 8, Point2d = 9, Line2d = 10, Rectangle2d = 11, Object = 12, String = 13, CustomMessage = 14, Timeout = 15, Circle = 16, Plane = 17, Cylinder = 18, Sphere = 19, Angle = 20, Distance = 21, Direction = 22, Frame = 23, ExitRhino = 0x0fffffff }

	/// <summary>One-call gets.</summary>
	public static partial class RhinoGet
	{
		public static Result GetPoint(string prompt, bool acceptNothing, out Point3d point)
		{
			Custom.GetPoint gp = new Custom.GetPoint();
			gp.SetCommandPrompt(prompt);
			gp.AcceptNothing(acceptNothing);
			GetResult r = gp.Get();
			point = r == GetResult.Point ? gp.Point() : Point3d.Unset;
			return gp.CommandResult();
		}

		public static Result GetString(string prompt, bool acceptNothing, ref string outputString)
		{
			Custom.GetString gs = new Custom.GetString();
			gs.SetCommandPrompt(prompt);
			if (outputString != null) gs.SetDefaultString(outputString);
			gs.AcceptNothing(acceptNothing);
			GetResult r = gs.Get();
			if (r == GetResult.String) outputString = gs.StringResult();
			return gs.CommandResult();
		}

		public static Result GetMultipleObjects(string prompt, bool acceptNothing, ObjectType filter, out ObjRef[] rhObjects)
		{
			Custom.GetObject go = new Custom.GetObject();
			go.SetCommandPrompt(prompt);
			go.GeometryFilter = filter;
			go.AcceptNothing(acceptNothing);
			GetResult r = go.GetMultiple(1, 0);
			rhObjects = r == GetResult.Object ? go.Objects() : null;
			return go.CommandResult();
		}
	}
}

namespace Rhino.Input.Custom
{
	/// <summary>A toggle option's value holder.</summary>
	public class OptionToggle
	{
		public OptionToggle(bool initialValue, string offValue, string onValue) { CurrentValue = initialValue; InitialValue = initialValue; OffValue = offValue; OnValue = onValue; }
		public bool CurrentValue { get; set; }
		public bool InitialValue { get; private set; }
		internal string OffValue, OnValue;
	}

	/// <summary>A number option's value holder.</summary>
	public class OptionDouble
	{
		public OptionDouble(double initialValue) { CurrentValue = initialValue; InitialValue = initialValue; }
		/// <summary>
		/// The limits are dropped, so any typed number is kept, unlike RhinoCommon, which holds the
		/// value within them.
		/// </summary>
		public OptionDouble(double initialValue, double lowerLimit, double upperLimit) : this(initialValue) { }
		public OptionDouble(double initialValue, bool setLowerLimit, double limit) : this(initialValue) { }
		public double CurrentValue { get; set; }
		public double InitialValue { get; private set; }
	}

	/// <summary>The option the user picked.</summary>
	public class CommandLineOption
	{
		internal CommandLineOption(IRhinoCommandOption o) { Index = o.m_option_index; EnglishName = o.m_english_option_name; CurrentListOptionIndex = o.m_list_option_current; }
		public int Index { get; private set; }
		public string EnglishName { get; private set; }
		public int CurrentListOptionIndex { get; private set; }
	}

	/// <summary>Base of the get classes: prompt, options and result, over the older SDK's get.</summary>
	public abstract partial class GetBaseClass : IDisposable
	{
		internal abstract MRhinoGet G { get; }
		private readonly List<KeyValuePair<int, Action<IRhinoCommandOption>>> optionSinks = new List<KeyValuePair<int, Action<IRhinoCommandOption>>>();
		internal GetResult last = GetResult.NoResult;

		public void SetCommandPrompt(string prompt) { G.SetCommandPrompt(prompt); }
		public void AcceptNothing(bool enable) { G.AcceptNothing(enable); }
		/// <summary>
		/// The acceptZero flag is ignored here, unlike RhinoCommon, where it decides whether zero
		/// is accepted.
		/// </summary>
		public void AcceptNumber(bool enable, bool acceptZero) { G.AcceptNumber(enable); }
		public void AcceptString(bool enable) { G.AcceptString(enable); }
		public void SetDefaultString(string s) { G.SetDefaultString(s); }
		public void SetDefaultInteger(int i) { G.SetDefaultInteger(i); }
		public void ClearCommandOptions() { G.ClearCommandOptions(); optionSinks.Clear(); }

		public int AddOption(string englishName) { return G.AddCommandOption(new MRhinoCommandOptionName(englishName)); }
		public int AddOption(string englishName, string englishValue) { return G.AddCommandOption(new MRhinoCommandOptionName(englishName), new MRhinoCommandOptionValue(englishValue)); }
		public int AddOptionList(string englishName, IEnumerable<string> listValues, int listCurrentIndex) { return G.AddCommandOptionList(englishName, new List<string>(listValues).ToArray(), listCurrentIndex); }
		public int AddOptionToggle(string englishName, ref OptionToggle toggleValue)
		{
			OptionToggle t = toggleValue;
			int i = G.AddCommandOptionToggle(new MRhinoCommandOptionName(englishName), new MRhinoCommandOptionValue(t.OffValue), new MRhinoCommandOptionValue(t.OnValue), t.CurrentValue);
			optionSinks.Add(new KeyValuePair<int, Action<IRhinoCommandOption>>(i, o => t.CurrentValue = o.m_toggle_option_value != 0));
			return i;
		}
		public int AddOptionDouble(string englishName, ref OptionDouble numberValue)
		{
			OptionDouble d = numberValue;
			int i = G.AddCommandOptionNumber(new MRhinoCommandOptionName(englishName), d.CurrentValue, null);
			optionSinks.Add(new KeyValuePair<int, Action<IRhinoCommandOption>>(i, o => d.CurrentValue = o.m_number_option_value));
			return i;
		}
		public int AddOptionDouble(string englishName, ref OptionDouble numberValue, string prompt) { return AddOptionDouble(englishName, ref numberValue); }

		public int OptionIndex() { return G.OptionIndex(); }
		public CommandLineOption Option() { IRhinoCommandOption o = G.Option(); return o == null ? null : new CommandLineOption(o); }
		public double Number() { return G.Number(); }
		public string StringResult() { return G.String(); }

		internal GetResult Convert(IRhinoGet.result r)
		{
			if (r == IRhinoGet.result.option)
			{
				IRhinoCommandOption o = G.Option();
				foreach (var s in optionSinks) if (o != null && s.Key == o.m_option_index) s.Value(o);
			}
			last = (GetResult)(int)r;
			return last;
		}

		/// <summary>The command result that matches the get's result.</summary>
		public Rhino.Commands.Result CommandResult()
		{
			switch (last)
			{
				case GetResult.Cancel: case GetResult.NoResult: return Commands.Result.Cancel;
				case GetResult.Nothing: return Commands.Result.Nothing;
				default: return Commands.Result.Success;
			}
		}

		/// <summary>
		/// Frees nothing here, unlike RhinoCommon, which releases the native get.
		/// </summary>
		public void Dispose() { }
	}

	/// <summary>Asks for an option.</summary>
	public class GetOption : GetBaseClass
	{
		private readonly MRhinoGetOption g = new MRhinoGetOption();
		internal override MRhinoGet G { get { return g; } }
		public GetResult Get() { return Convert(g.GetOption()); }
		/// <summary>What the last Get returned.</summary>
		public GetResult Result() { return last; }
	}

	/// <summary>Asks for a string.</summary>
	public class GetString : GetBaseClass
	{
		private readonly MRhinoGetString g = new MRhinoGetString();
		internal override MRhinoGet G { get { return g; } }
		public GetResult Get() { return Convert(g.GetString()); }
	}

	/// <summary>Asks for an integer.</summary>
	public class GetInteger : GetBaseClass
	{
		private readonly MRhinoGetNumber g = new MRhinoGetNumber();
		internal override MRhinoGet G { get { return g; } }
		public void SetLowerLimit(int limit, bool strictlyGreaterThan) { g.SetLowerLimit(limit, strictlyGreaterThan); }
		public void SetUpperLimit(int limit, bool strictlyLessThan) { g.SetUpperLimit(limit, strictlyLessThan); }
		public GetResult Get() { return Convert(g.GetInteger()); }
		public new int Number() { return (int)g.Number(); }
	}

	/// <summary>Asks for objects by id or name.</summary>
	public partial class GetObject : GetBaseClass
	{
		private readonly FilteredGetObject g = new FilteredGetObject();
		internal override MRhinoGet G { get { return g; } }
		private ObjectType filter = ObjectType.AnyObject;
		public ObjectType GeometryFilter { get { return filter; } set { filter = value; g.SetGeometryFilter((uint)value); } }
		public bool SubObjectSelect { get; set; }
		public bool ReferenceObjectSelect { get; set; } = true;
		/// <summary>
		/// The second flag is ignored here, unlike RhinoCommon.
		/// </summary>
		public void EnablePreSelect(bool enable, bool ignoreUnacceptablePreselectedObjects) { g.EnablePreSelect(enable); }
		public void DisablePreSelect() { g.EnablePreSelect(false); }
		public GetResult Get() { return Convert(g.GetObjects(1, 1)); }
		public GetResult GetMultiple(int minimumNumber, int maximumNumber) { return Convert(g.GetObjects(minimumNumber, maximumNumber)); }
		public int ObjectCount { get { return g.ObjectCount(); } }
		public ObjRef Object(int index) { return new ObjRef(g.Object(index).m_uuid); }
		public ObjRef[] Objects() { ObjRef[] r = new ObjRef[g.ObjectCount()]; for (int i = 0; i < r.Length; i++) r[i] = Object(i); return r; }
	}

	/// <summary>Drawing arguments of a point get (no display here).</summary>
	public class GetPointDrawEventArgs : EventArgs
	{
		internal GetPointDrawEventArgs(GetPoint source, Point3d point) { Source = source; CurrentPoint = point; Display = new Display.DisplayPipeline(); Viewport = new Display.RhinoViewport(); }
		public GetPoint Source { get; private set; }
		public Point3d CurrentPoint { get; private set; }
		public Display.DisplayPipeline Display { get; private set; }
		public Display.RhinoViewport Viewport { get; private set; }
		public RhinoDoc RhinoDoc { get { return RhinoDoc.ActiveDoc; } }
	}

	/// <summary>Mouse arguments of a point get.</summary>
	public class GetPointMouseEventArgs : EventArgs
	{
		internal GetPointMouseEventArgs(GetPoint source, Point3d point) { Source = source; Point = point; Viewport = new Display.RhinoViewport(); }
		public GetPoint Source { get; private set; }
		public Point3d Point { get; private set; }
		public Display.RhinoViewport Viewport { get; private set; }
	}

	/// <summary>Asks for a point ("x,y,z"); the point passes through OnMouseMove and OnDynamicDraw.</summary>
	public partial class GetPoint : GetBaseClass
	{
		private readonly MRhinoGetPoint g = new MRhinoGetPoint();
		internal override MRhinoGet G { get { return g; } }
		private Point3d basePoint = Point3d.Unset;
		public event EventHandler<GetPointDrawEventArgs> DynamicDraw;
		public event EventHandler<GetPointMouseEventArgs> MouseMove;
		public System.Drawing.Color DynamicDrawColor { get; set; } = System.Drawing.Color.White;
		public void SetBasePoint(Point3d point, bool showDistanceInStatusBar) { basePoint = point; }
		public void DrawLineFromPoint(Point3d point, bool showDistanceInStatusBar) { basePoint = point; }
		public bool Constrain(Curve curve, bool allowPickingPointOffObject) { return curve != null && g.Constrain((IOnCurve)curve.On); }
		public bool Constrain(Surface surface, bool allowPickingPointOffObject) { return surface != null && g.Constrain((IOnSurface)surface.On); }
		/// <summary>
		/// Returns true without constraining anything, unlike RhinoCommon.
		/// </summary>
		public bool ConstrainToConstructionPlane(bool throughBasePoint) { return true; }
		public void ClearConstraints() { g.ClearConstraints(); }
		public void AddSnapPoints(Point3d[] points) { }
		public Point3d Point() { On3dPoint p = g.Point(); return new Point3d(p.x, p.y, p.z); }

		public GetResult Get() { return Get(false); }
		public GetResult Get(bool onMouseUp) { return Get(onMouseUp, false); }
		public GetResult Get(bool onMouseUp, bool get2DPoint)
		{
			// Mouse and draw handlers fire once, after a typed point, unlike RhinoCommon, which
			// raises them while the mouse moves during the get.
			GetResult r = Convert(g.GetPoint());
			if (r == GetResult.Point)
			{
				Point3d p = Point();
				GetPointMouseEventArgs m = new GetPointMouseEventArgs(this, p);
				OnMouseMove(m);
				GetPointDrawEventArgs d = new GetPointDrawEventArgs(this, p);
				OnDynamicDraw(d);
			}
			return r;
		}

		protected virtual void OnMouseMove(GetPointMouseEventArgs e) { EventHandler<GetPointMouseEventArgs> h = MouseMove; if (h != null) h(this, e); }
		protected virtual void OnDynamicDraw(GetPointDrawEventArgs e) { EventHandler<GetPointDrawEventArgs> h = DynamicDraw; if (h != null) h(this, e); }
	}
}
