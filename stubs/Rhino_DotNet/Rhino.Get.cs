// Plain stand-in for the CAD host's SDK (RMA.Rhino get classes: options, points, objects,
// strings, numbers, colours), written from the plug-in's calls. Every prompt takes its answer
// from the typed command line (see CommandLine).
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Globalization;
using RMA.OpenNURBS;

namespace RMA.Rhino
{
	/// <summary>The english name of a command-line option.</summary>
	public class MRhinoCommandOptionName
	{
		public MRhinoCommandOptionName(string englishName) { EnglishName = englishName; LocalName = englishName; }
		public string EnglishName { get; private set; }
		public string LocalName { get; private set; }
		public static implicit operator MRhinoCommandOptionName(string name) { return new MRhinoCommandOptionName(name); }
		public override string ToString() { return EnglishName; }
	}

	/// <summary>One value of a list or toggle option.</summary>
	public class MRhinoCommandOptionValue
	{
		public MRhinoCommandOptionValue(string englishValue) { EnglishValue = englishValue; LocalValue = englishValue; }
		public string EnglishValue { get; private set; }
		public string LocalValue { get; private set; }
		public static implicit operator MRhinoCommandOptionValue(string value) { return new MRhinoCommandOptionValue(value); }
		public override string ToString() { return EnglishValue; }
	}

	/// <summary>The option the user picked and its new value.</summary>
	public interface IRhinoCommandOption
	{
		int m_option_index { get; }
		string m_english_option_name { get; }
		int m_toggle_option_value { get; }
		int m_list_option_current { get; }
		double m_number_option_value { get; }
	}

	/// <summary>A command-line option as the get classes keep it.</summary>
	public class MRhinoCommandOption : IRhinoCommandOption
	{
		public enum option_type { simple_option = 0, toggle_option = 1, list_option = 2, number_option = 3, color_option = 4, string_option = 5 }

		public int m_option_index { get; internal set; }
		public string m_english_option_name { get; internal set; }
		public string m_local_option_name { get; internal set; }
		public int m_toggle_option_value { get; internal set; }
		public int m_list_option_current { get; internal set; }
		public double m_number_option_value { get; internal set; }
		public bool m_bIntegerNumberValue { get; internal set; }
		public option_type m_type { get; internal set; }
		public string m_string_option_value { get; internal set; }
		public OnColor m_color_option_value { get; internal set; }

		internal string[] values = new string[0];
		internal string prompt;
		internal MRhinoGet.BooleanOption boolTarget;
		internal MRhinoGet.DoubleOption doubleTarget;
		internal MRhinoGet.IntegerOption intTarget;
		internal bool hasLimits;
		internal double lower = double.MinValue, upper = double.MaxValue;

		/// <summary>Applies the typed value (may be null for a bare option name).</summary>
		internal bool Apply(string value)
		{
			switch (m_type)
			{
				case option_type.toggle_option:
					if (value == null) m_toggle_option_value = m_toggle_option_value == 0 ? 1 : 0;
					else
					{
						int i = Array.FindIndex(values, v => string.Equals(CommandLine.Bare(value), v, StringComparison.OrdinalIgnoreCase));
						if (i < 0)
						{
							string b = CommandLine.Bare(value).ToLowerInvariant();
							if (b == "true" || b == "yes" || b == "on") i = 1;
							else if (b == "false" || b == "no" || b == "off") i = 0;
							else return false;
						}
						m_toggle_option_value = i;
					}
					if (boolTarget != null) boolTarget.Value = m_toggle_option_value != 0;
					return true;
				case option_type.list_option:
					if (value == null) return true;
					{
						int i = Array.FindIndex(values, v => string.Equals(CommandLine.Bare(value), v, StringComparison.OrdinalIgnoreCase));
						int n;
						if (i < 0 && int.TryParse(value, out n) && n >= 0 && n < values.Length) i = n;
						if (i < 0) return false;
						m_list_option_current = i;
						return true;
					}
				case option_type.number_option:
					if (value == null) value = CommandLine.Next();
					if (value == null) return false;
					{
						double d;
						if (!CommandLine.TryNumber(value, out d)) return false;
						if (m_bIntegerNumberValue) d = Math.Round(d);
						if (hasLimits && (d < lower || d > upper)) { CommandLine.Print("Value out of range." + Environment.NewLine); return false; }
						m_number_option_value = d;
						if (doubleTarget != null) doubleTarget.Value = d;
						if (intTarget != null) intTarget.Value = (int)d;
						return true;
					}
				case option_type.color_option:
					if (value == null) value = CommandLine.Next();
					{
						Color c;
						if (value == null || !CommandLine.TryColor(value, out c)) return false;
						m_color_option_value = new OnColor(c);
						return true;
					}
				case option_type.string_option:
					if (value != null) m_string_option_value = value;
					return true;
				default:
					return true;
			}
		}
	}

	/// <summary>The get classes' shared interface: the result kinds.</summary>
	public interface IRhinoGet
	{
		enum result
		{
			no_result = 0, cancel = 1, nothing = 2, option = 3, number = 4, color = 5, undo = 6, miss = 7, point = 8, point2d = 9,
			line2d = 10, rect2d = 11, @object = 12, @string = 13, custom_message = 14, timeout = 15, circle = 16, plane = 17,
			cylinder = 18, sphere = 19, angle = 20, distance = 21, direction = 22, frame = 23, exit_rhino = 0x0fffffff,
			string_ = @string
		}
	}

	/// <summary>Base of the get classes: prompt, options and the typed answer.</summary>
	public class MRhinoGet : IRhinoGet, IDisposable
	{
		/// <summary>
		/// Empty in this stub; the host's Dispose frees the native getter behind the wrapper.
		/// </summary>
		public void Dispose() { }

		/// <summary>Asks for a string (or an option).</summary>
		public IRhinoGet.result GetString()
		{
			string token;
			if (NextAnswer(out token, true)) { text = token; lastResult = IRhinoGet.result.@string; }
			return lastResult;
		}

		/// <summary>The command result that matches the last answer.</summary>
		public IRhinoCommand.result CommandResult()
		{
			switch (lastResult)
			{
				case IRhinoGet.result.cancel: case IRhinoGet.result.no_result: return IRhinoCommand.result.cancel;
				case IRhinoGet.result.nothing: return IRhinoCommand.result.nothing;
				default: return IRhinoCommand.result.success;
			}
		}

		/// <summary>A toggle option's value holder.</summary>
		public class BooleanOption
		{
			public BooleanOption(bool initialValue) { Value = initialValue; InitialValue = initialValue; }
			public bool Value { get; set; }
			public bool InitialValue { get; private set; }
		}

		/// <summary>A number option's value holder, with optional limits.</summary>
		public class DoubleOption
		{
			public DoubleOption(double initialValue) { Value = initialValue; InitialValue = initialValue; }
			public double Value { get; set; }
			public double InitialValue { get; private set; }
			public double LowerLimit { get; set; } = double.MinValue;
			public double UpperLimit { get; set; } = double.MaxValue;
			internal bool HasLimits;
			public static implicit operator double(DoubleOption o) { return o.Value; }
		}

		/// <summary>An integer option's value holder, with optional limits.</summary>
		public class IntegerOption
		{
			public IntegerOption(int initialValue) { Value = initialValue; InitialValue = initialValue; }
			public int Value { get; set; }
			public int InitialValue { get; private set; }
			public int LowerLimit { get; set; } = int.MinValue;
			public int UpperLimit { get; set; } = int.MaxValue;
			internal bool HasLimits;
		}

		private string prompt = "";
		private string promptDefault;
		private readonly List<MRhinoCommandOption> options = new List<MRhinoCommandOption>();
		private MRhinoCommandOption pickedOption;
		protected bool acceptNothing, acceptNumber, acceptString, acceptPoint, acceptColor, acceptUndo;
		protected IRhinoGet.result lastResult = IRhinoGet.result.no_result;
		protected double number;
		protected string text = "";
		protected On3dPoint point = new On3dPoint();
		protected OnColor color = new OnColor();
		protected double defaultNumber = double.NaN;
		protected string defaultString;

		public MRhinoGet() { }

		public void SetCommandPrompt(string prompt) { this.prompt = prompt ?? ""; }
		public void SetCommandPromptDefault(string defaultValue) { promptDefault = defaultValue; }
		public void AcceptNothing(bool enable) { acceptNothing = enable; }
		public void AcceptNothing() { acceptNothing = true; }
		public void AcceptNumber(bool enable) { acceptNumber = enable; }
		public void AcceptString(bool enable) { acceptString = enable; }
		public void AcceptString() { acceptString = true; }
		public void AcceptPoint(bool enable) { acceptPoint = enable; }
		public void AcceptPoint() { acceptPoint = true; }
		public void AcceptColor(bool enable) { acceptColor = enable; }
		public void SetDefaultNumber(double d) { defaultNumber = d; acceptNothing = true; }
		public void SetDefaultString(string s) { defaultString = s; acceptNothing = true; }
		public void SetDefaultInteger(int i) { defaultNumber = i; acceptNothing = true; acceptNumber = true; }
		public void SetDefaultColor(IOnColor c) { color = new OnColor(c); acceptNothing = true; }
		public void SetDefaultPoint(IOn3dPoint p) { point = new On3dPoint(p); acceptNothing = true; }

		public IRhinoGet.result GetResult() { return lastResult; }
		public double Number() { return number; }
		public string String() { return text; }
		internal OnColor ColorAnswer() { return new OnColor(color); }
		public MRhinoCommandOption Option() { return pickedOption; }
		public int OptionIndex() { return pickedOption == null ? -1 : pickedOption.m_option_index; }
		public MRhinoView View() { return RhUtil.RhinoApp().ActiveView(); }

		// Options -------------------------------------------------------------------------------

		public void ClearCommandOptions() { options.Clear(); }

		private int AddOption(MRhinoCommandOption o, string name)
		{
			o.m_english_option_name = name;
			o.m_local_option_name = name;
			o.m_option_index = options.Count + 1;
			options.Add(o);
			return o.m_option_index;
		}

		public int AddCommandOption(MRhinoCommandOptionName name) { return AddOption(new MRhinoCommandOption { m_type = MRhinoCommandOption.option_type.simple_option }, name.EnglishName); }
		public int AddCommandOption(string name) { return AddCommandOption(new MRhinoCommandOptionName(name)); }
		public int AddCommandOption(MRhinoCommandOptionName name, MRhinoCommandOptionValue value)
		{
			return AddOption(new MRhinoCommandOption { m_type = MRhinoCommandOption.option_type.simple_option, values = new[] { value.EnglishValue } }, name.EnglishName);
		}
		/// <summary>An option showing a text value; picking it takes no answer (the command asks for the text).</summary>
		public int AddCommandOption(string name, string value, bool hidden)
		{
			// hidden is ignored in this stub, so the option is always listed in the prompt; the
			// host leaves a hidden option out.
			return AddOption(new MRhinoCommandOption { m_type = MRhinoCommandOption.option_type.string_option, m_string_option_value = value }, name);
		}

		public int AddCommandOptionToggle(MRhinoCommandOptionName name, MRhinoCommandOptionValue offValue, MRhinoCommandOptionValue onValue, bool currentValue)
		{
			return AddOption(new MRhinoCommandOption { m_type = MRhinoCommandOption.option_type.toggle_option, values = new[] { offValue.EnglishValue, onValue.EnglishValue }, m_toggle_option_value = currentValue ? 1 : 0 }, name.EnglishName);
		}
		public int AddCommandOptionToggle(MRhinoCommandOptionName name, MRhinoCommandOptionValue offValue, MRhinoCommandOptionValue onValue, bool currentValue, BooleanOption value)
		{
			int i = AddCommandOptionToggle(name, offValue, onValue, currentValue);
			options[i - 1].boolTarget = value;
			return i;
		}

		public int AddCommandOptionList(MRhinoCommandOptionName name, MRhinoCommandOptionValue[] values, int currentIndex)
		{
			string[] v = new string[values.Length];
			for (int i = 0; i < v.Length; i++) v[i] = values[i].EnglishValue;
			return AddOption(new MRhinoCommandOption { m_type = MRhinoCommandOption.option_type.list_option, values = v, m_list_option_current = currentIndex }, name.EnglishName);
		}
		public int AddCommandOptionList(string name, string[] values, int currentIndex)
		{
			return AddOption(new MRhinoCommandOption { m_type = MRhinoCommandOption.option_type.list_option, values = (string[])values.Clone(), m_list_option_current = currentIndex }, name);
		}

		public int AddCommandOptionNumber(MRhinoCommandOptionName name, DoubleOption value)
		{
			return AddOption(new MRhinoCommandOption { m_type = MRhinoCommandOption.option_type.number_option, m_number_option_value = value.Value, doubleTarget = value, hasLimits = value.HasLimits, lower = value.LowerLimit, upper = value.UpperLimit }, name.EnglishName);
		}
		public int AddCommandOptionNumber(MRhinoCommandOptionName name, DoubleOption value, string prompt)
		{
			int i = AddCommandOptionNumber(name, value); options[i - 1].prompt = prompt; return i;
		}
		public int AddCommandOptionNumber(MRhinoCommandOptionName name, DoubleOption value, string prompt, bool bIntegerValue)
		{
			int i = AddCommandOptionNumber(name, value, prompt); options[i - 1].m_bIntegerNumberValue = bIntegerValue; return i;
		}
		/// <summary>A number option with limits; the last argument is the number of decimals shown.</summary>
		public int AddCommandOptionNumber(MRhinoCommandOptionName name, DoubleOption value, string prompt, bool bIntegerValue, double lowerLimit, double upperLimit, int decimals)
		{
			int i = AddCommandOptionNumber(name, value, prompt, bIntegerValue);
			MRhinoCommandOption o = options[i - 1];
			o.hasLimits = true; o.lower = lowerLimit; o.upper = upperLimit;
			return i;
		}
		public int AddCommandOptionNumber(MRhinoCommandOptionName name, double value, string prompt)
		{
			return AddOption(new MRhinoCommandOption { m_type = MRhinoCommandOption.option_type.number_option, m_number_option_value = value, prompt = prompt }, name.EnglishName);
		}
		public int AddCommandOptionNumber(MRhinoCommandOptionName name, double value, string prompt, bool bIntegerValue, double lowerLimit, double upperLimit)
		{
			return AddOption(new MRhinoCommandOption { m_type = MRhinoCommandOption.option_type.number_option, m_number_option_value = value, prompt = prompt, m_bIntegerNumberValue = bIntegerValue, hasLimits = true, lower = lowerLimit, upper = upperLimit }, name.EnglishName);
		}

		public int AddCommandOptionInteger(MRhinoCommandOptionName name, IntegerOption value)
		{
			return AddOption(new MRhinoCommandOption { m_type = MRhinoCommandOption.option_type.number_option, m_bIntegerNumberValue = true, m_number_option_value = value.Value, intTarget = value, hasLimits = value.HasLimits, lower = value.LowerLimit, upper = value.UpperLimit }, name.EnglishName);
		}
		public int AddCommandOptionInteger(MRhinoCommandOptionName name, IntegerOption value, string prompt)
		{
			int i = AddCommandOptionInteger(name, value); options[i - 1].prompt = prompt; return i;
		}

		public int AddCommandOptionColor(MRhinoCommandOptionName name, IOnColor value, string prompt)
		{
			return AddOption(new MRhinoCommandOption { m_type = MRhinoCommandOption.option_type.color_option, m_color_option_value = new OnColor(value), prompt = prompt }, name.EnglishName);
		}
		public int AddCommandOptionColor(string name, OnColor value, string prompt) { return AddCommandOptionColor(new MRhinoCommandOptionName(name), value, prompt); }

		// Answers -------------------------------------------------------------------------------

		/// <summary>Shows the prompt and its options the way the host's command line does.</summary>
		protected void ShowPrompt()
		{
			System.Text.StringBuilder sb = new System.Text.StringBuilder(prompt);
			if (!string.IsNullOrEmpty(promptDefault)) sb.AppendFormat(" <{0}>", promptDefault);
			else if (defaultString != null) sb.AppendFormat(" <{0}>", defaultString);
			else if (!double.IsNaN(defaultNumber)) sb.AppendFormat(CultureInfo.InvariantCulture, " <{0}>", defaultNumber);
			if (options.Count > 0)
			{
				sb.Append(" (");
				for (int i = 0; i < options.Count; i++)
				{
					MRhinoCommandOption o = options[i];
					if (i > 0) sb.Append(' ');
					sb.Append(o.m_english_option_name);
					switch (o.m_type)
					{
						case MRhinoCommandOption.option_type.toggle_option: sb.Append('=').Append(o.values[o.m_toggle_option_value]); break;
						case MRhinoCommandOption.option_type.list_option: if (o.m_list_option_current >= 0 && o.m_list_option_current < o.values.Length) sb.Append('=').Append(o.values[o.m_list_option_current]); break;
						case MRhinoCommandOption.option_type.number_option: sb.Append('=').Append(o.m_number_option_value.ToString(CultureInfo.InvariantCulture)); break;
						case MRhinoCommandOption.option_type.string_option: sb.Append('=').Append(o.m_string_option_value); break;
						case MRhinoCommandOption.option_type.simple_option: if (o.values.Length > 0) sb.Append('=').Append(o.values[0]); break;
					}
				}
				sb.Append(')');
			}
			sb.Append(": ");
			CommandLine.Print(sb.ToString());
		}

		/// <summary>
		/// Takes the next typed answer. Returns false with lastResult set when the answer is
		/// handled here (cancel, nothing, option, number, string); true with the token when the
		/// caller's own kind of answer should be read from it.
		/// </summary>
		protected bool NextAnswer(out string token, bool ownKindAcceptsText)
		{
			ShowPrompt();
			token = CommandLine.Next();
			if (token == null)
			{
				CommandLine.Print("(no answer: cancel)" + Environment.NewLine);
				lastResult = IRhinoGet.result.cancel;
				return false;
			}
			CommandLine.Print(token + Environment.NewLine);
			pickedOption = null;
			if (CommandLine.IsCancel(token)) { lastResult = IRhinoGet.result.cancel; return false; }
			if (CommandLine.IsEnter(token))
			{
				if (defaultString != null) { text = defaultString; lastResult = acceptNothing ? IRhinoGet.result.nothing : IRhinoGet.result.@string; return false; }
				if (!double.IsNaN(defaultNumber)) { number = defaultNumber; }
				lastResult = acceptNothing ? IRhinoGet.result.nothing : IRhinoGet.result.cancel;
				return false;
			}
			string bare = CommandLine.Bare(token);
			string name = bare, value = null;
			int eq = bare.IndexOf('=');
			if (eq > 0) { name = bare.Substring(0, eq); value = bare.Substring(eq + 1); }
			MRhinoCommandOption option = options.Find(o => string.Equals(o.m_english_option_name, name, StringComparison.OrdinalIgnoreCase));
			if (option != null)
			{
				if (!option.Apply(value)) { CommandLine.Print("Invalid value for " + option.m_english_option_name + "." + Environment.NewLine); lastResult = IRhinoGet.result.cancel; return false; }
				pickedOption = option;
				lastResult = IRhinoGet.result.option;
				return false;
			}
			double d;
			if (acceptNumber && CommandLine.TryNumber(token, out d)) { number = d; lastResult = IRhinoGet.result.number; return false; }
			if (ownKindAcceptsText) return true;
			Color c;
			if (acceptColor && CommandLine.TryColor(token, out c)) { color = new OnColor(c); lastResult = IRhinoGet.result.color; return false; }
			if (acceptPoint)
			{
				double x, y, z;
				if (CommandLine.TryPoint(token, out x, out y, out z)) { point = new On3dPoint(x, y, z); lastResult = IRhinoGet.result.point; return false; }
			}
			if (acceptString) { text = token; lastResult = IRhinoGet.result.@string; return false; }
			return true;
		}

		/// <summary>Asks for an option (or a number or string where accepted).</summary>
		public IRhinoGet.result GetOption()
		{
			string token;
			if (NextAnswer(out token, false))
			{
				CommandLine.Print("Unknown option: " + token + Environment.NewLine);
				lastResult = IRhinoGet.result.cancel;
			}
			return lastResult;
		}
	}

	/// <summary>Asks for one option.</summary>
	public class MRhinoGetOption : MRhinoGet
	{
		public MRhinoGetOption() { }
	}

	/// <summary>Asks for a string.</summary>
	public class MRhinoGetString : MRhinoGet
	{
		public MRhinoGetString() { }
	}

	/// <summary>Asks for a number.</summary>
	public class MRhinoGetNumber : MRhinoGet
	{
		private double lower = double.MinValue, upper = double.MaxValue;
		public MRhinoGetNumber() { acceptNumber = true; }
		/// <summary>
		/// strictlyGreaterThan is ignored, so the limit is always inclusive here; the host rejects
		/// a value equal to a strict limit.
		/// </summary>
		public void SetLowerLimit(double limit, bool strictlyGreaterThan) { lower = limit; }
		/// <summary>
		/// strictlyLessThan is ignored in the same way.
		/// </summary>
		public void SetUpperLimit(double limit, bool strictlyLessThan) { upper = limit; }

		public IRhinoGet.result GetNumber()
		{
			string token;
			if (NextAnswer(out token, false))
			{
				CommandLine.Print("Number expected: " + token + Environment.NewLine);
				lastResult = IRhinoGet.result.cancel;
			}
			if (lastResult == IRhinoGet.result.number && (number < lower || number > upper))
			{
				CommandLine.Print("Number out of range." + Environment.NewLine);
				lastResult = IRhinoGet.result.cancel;
			}
			return lastResult;
		}

		public IRhinoGet.result GetInteger() { IRhinoGet.result r = GetNumber(); number = Math.Round(number); return r; }
	}

	/// <summary>Asks for a colour ("r,g,b" or a colour name).</summary>
	public class MRhinoGetColor : MRhinoGet
	{
		public MRhinoGetColor() { acceptColor = true; }
		public OnColor Color() { return ColorAnswer(); }
		public IRhinoGet.result GetColor()
		{
			string token;
			if (NextAnswer(out token, false)) { CommandLine.Print("Colour expected: " + token + Environment.NewLine); lastResult = IRhinoGet.result.cancel; }
			return lastResult;
		}
	}

	/// <summary>Asks for a point ("x,y,z"); dynamic drawing has no display here.</summary>
	public class MRhinoGetPoint : MRhinoGet
	{
		protected On3dPoint basePoint;
		protected bool constrainToCPlane;
		public MRhinoGetPoint() { acceptPoint = true; }

		public void SetBasePoint(IOn3dPoint p) { basePoint = new On3dPoint(p); }
		/// <summary>The colour dynamic drawing uses (packed as the host packs colours).</summary>
		public void SetDynamicDrawColor(uint color) { dynamicDrawColor = color; }
		protected uint dynamicDrawColor;
		public void PermitObjectSnap(bool permit) { }
		/// <summary>
		/// Only sets a flag in this stub. Typed points are not moved onto the construction plane as
		/// the host moves them.
		/// </summary>
		public bool ConstrainToConstructionPlane(bool throughBasePoint) { constrainToCPlane = true; return true; }
		/// <summary>Typed points are moved onto the constraint (plane, line, curve or surface).</summary>
		private Func<On3dPoint, On3dPoint> constraint;
		private IOnSurface constraintSurface;
		public bool Constrain(IOnCurve curve) { OnCurve c = (OnCurve)curve; constraint = q => { double t = 0; c.GetClosestPoint(q, ref t); return c.PointAt(t); }; constraintSurface = null; return true; }
		public bool Constrain(IOnSurface surface)
		{
			constraintSurface = surface;
			constraint = q => { double u = 0, v = 0; surface.GetClosestPoint(q, ref u, ref v); return surface.PointAt(u, v); };
			return true;
		}
		/// <summary>
		/// wireDensity and allowPickingPointOffObject are ignored in this stub.
		/// </summary>
		public bool Constrain(IOnBrep brep, int wireDensity, int faceIndex, bool allowPickingPointOffObject)
		{
			if (brep == null || brep.m_F.Count() == 0) return false;
			int f = faceIndex >= 0 && faceIndex < brep.m_F.Count() ? faceIndex : 0;
			return Constrain(brep.m_F[f].SurfaceOf());
		}
		internal void ClearConstraints() { constraint = null; constraintSurface = null; }

		/// <summary>The surface the last point lies on (a surface constraint) and its parameters there; null otherwise.</summary>
		public OnSurface PointOnSurface(ref double u, ref double v)
		{
			if (constraintSurface == null || lastResult != IRhinoGet.result.point) return null;
			constraintSurface.GetClosestPoint(point, ref u, ref v);
			return (OnSurface)constraintSurface;
		}
		public On3dPoint Point() { return new On3dPoint(point); }

		/// <summary>Takes a point answer; the point goes through OnMouseMove and DynamicDraw as the host would.</summary>
		public IRhinoGet.result GetPoint()
		{
			string token;
			if (NextAnswer(out token, true))
			{
				double x, y, z;
				if (CommandLine.TryPoint(token, out x, out y, out z))
				{
					point = new On3dPoint(x, y, z);
					if (constraint != null) point = constraint(point);
					MRhinoViewport vp = RhUtil.RhinoApp().ActiveView() != null ? RhUtil.RhinoApp().ActiveView().ActiveViewport() : new MRhinoViewport();
					OnMouseMove(vp, 0, point, System.Drawing.Point.Empty);
					DynamicDraw(IntPtr.Zero, vp, point);
					OnMouseDown(vp, 0, point, System.Drawing.Point.Empty);
					lastResult = IRhinoGet.result.point;
				}
				else if (acceptString) { text = token; lastResult = IRhinoGet.result.@string; }
				else
				{
					CommandLine.Print("Point expected (x,y,z): " + token + Environment.NewLine);
					lastResult = IRhinoGet.result.cancel;
				}
			}
			return lastResult;
		}

		public virtual void OnMouseMove(MRhinoViewport viewport, uint nFlags, IOn3dPoint point, Point view_wnd_point) { }
		public virtual void OnMouseDown(MRhinoViewport viewport, uint nFlags, IOn3dPoint point, Point view_wnd_point) { }
		public virtual void DynamicDraw(IntPtr hdc, MRhinoViewport viewport, IOn3dPoint point) { }
	}

	/// <summary>Asks for a direction: two points.</summary>
	public class MRhinoGetDirection : MRhinoGetPoint
	{
		public MRhinoGetDirection() { }
		public On3dVector Direction() { return basePoint == null ? new On3dVector(point) : point - basePoint; }
		public IRhinoGet.result GetDirection()
		{
			IRhinoGet.result r = GetPoint();
			if (r != IRhinoGet.result.point) return r;
			if (basePoint == null)
			{
				basePoint = Point();
				r = GetPoint();
				if (r != IRhinoGet.result.point) return r;
			}
			lastResult = IRhinoGet.result.direction;
			return lastResult;
		}
	}

	/// <summary>Kinds of object the get-object class accepts.</summary>
	public interface IRhinoGetObject
	{
		[Flags]
		enum GEOMETRY_TYPE_FILTER : uint
		{
			undefined_object = 0, point_object = 1, pointset_object = 2, curve_object = 4, surface_object = 8, polysrf_object = 0x10,
			mesh_object = 0x20, annotation_object = 0x200, light_object = 0x400, instance_reference = 0x1000, text_dot = 0x2000,
			grip_object = 0x4000, meshvertex_object = 0x20000, meshedge_object = 0x40000, meshface_object = 0x80000,
			edge_object = 0x100000, polyedge_filter = 0x200000, surface = surface_object, polysrf = polysrf_object,
			polysrf_filter = polysrf_object, mesh = mesh_object, any_object = 0xFFFFFFFF
		}
	}

	/// <summary>
	/// Asks for objects: each answer is an object's id or name (or "All"); pre-selected objects
	/// are taken without asking when pre-selection is on.
	/// </summary>
	public class MRhinoGetObject : MRhinoGet, IRhinoGetObject
	{
		private IRhinoGetObject.GEOMETRY_TYPE_FILTER filter = IRhinoGetObject.GEOMETRY_TYPE_FILTER.any_object;
		private bool preSelect = true, postSelect = true, subObjects, groupSelect, referenceSelect = true, clearOnEntry = true, deselectAllBeforePostSelect = true;
		private readonly List<MRhinoObjRef> picked = new List<MRhinoObjRef>();

		public MRhinoGetObject() { }

		public void SetGeometryFilter(IRhinoGetObject.GEOMETRY_TYPE_FILTER f) { filter = f; }
		public void SetGeometryFilter(uint f) { filter = (IRhinoGetObject.GEOMETRY_TYPE_FILTER)f; }
		public void EnablePreSelect(bool enable) { preSelect = enable; }
		public void EnablePreSelect(bool enable, bool ignoreUnacceptablePreselectedObjects) { preSelect = enable; }
		public void EnablePostSelect(bool enable) { postSelect = enable; }
		public void EnableSubObjectSelect(bool enable) { subObjects = enable; }
		/// <summary>
		/// Stored only: picking a grouped object adds just that object, where the host adds the
		/// whole group when this is on.
		/// </summary>
		public void EnableGroupSelect(bool enable) { groupSelect = enable; }
		public void EnableReferenceObjectSelect(bool enable) { referenceSelect = enable; }
		public void EnableOneByOnePostSelect(bool enable) { }
		public void EnableClearObjectsOnEntry(bool enable) { clearOnEntry = enable; }
		/// <summary>
		/// Stored only: objects stay selected when post-selection starts, where the host deselects
		/// them first when this is on.
		/// </summary>
		public void EnableDeselectAllBeforePostSelect(bool enable) { deselectAllBeforePostSelect = enable; }
		public void ClearObjects() { picked.Clear(); }
		public int ObjectCount() { return picked.Count; }
		private bool preSelected;
		public bool ObjectsWerePreSelected() { return preSelected; }
		public MRhinoObjRef Object(int index) { return picked[index]; }

		/// <summary>Whether the object passes the geometry filter; derived getters may narrow it.</summary>
		public virtual bool CustomGeometryFilter(IRhinoObject obj, IOnGeometry geometry, OnCOMPONENT_INDEX componentIndex) { return true; }

		protected bool Passes(MRhinoObject o)
		{
			if (o == null || o.IsDeleted()) return false;
			if (filter != IRhinoGetObject.GEOMETRY_TYPE_FILTER.any_object && filter != 0)
			{
				IRhinoGetObject.GEOMETRY_TYPE_FILTER kind = KindOf(o);
				if ((kind & filter) == 0) return false;
			}
			return CustomGeometryFilter(o, o.Geometry(), new OnCOMPONENT_INDEX());
		}

		internal static IRhinoGetObject.GEOMETRY_TYPE_FILTER KindOf(MRhinoObject o)
		{
			if (o is MRhinoGripObject) return IRhinoGetObject.GEOMETRY_TYPE_FILTER.grip_object;
			if (o is MRhinoTextDot) return IRhinoGetObject.GEOMETRY_TYPE_FILTER.text_dot;
			switch (o.ObjectType())
			{
				case IOn.object_type.point_object: return IRhinoGetObject.GEOMETRY_TYPE_FILTER.point_object;
				case IOn.object_type.curve_object: return IRhinoGetObject.GEOMETRY_TYPE_FILTER.curve_object;
				case IOn.object_type.surface_object: return IRhinoGetObject.GEOMETRY_TYPE_FILTER.surface_object;
				case IOn.object_type.brep_object:
					{
						OnBrep b = o.Geometry() as OnBrep;
						return b != null && b.IsSurface() ? IRhinoGetObject.GEOMETRY_TYPE_FILTER.surface_object | IRhinoGetObject.GEOMETRY_TYPE_FILTER.polysrf_object : IRhinoGetObject.GEOMETRY_TYPE_FILTER.polysrf_object;
					}
				case IOn.object_type.mesh_object: return IRhinoGetObject.GEOMETRY_TYPE_FILTER.mesh_object;
				case IOn.object_type.instance_reference: return IRhinoGetObject.GEOMETRY_TYPE_FILTER.instance_reference;
				default: return IRhinoGetObject.GEOMETRY_TYPE_FILTER.annotation_object;
			}
		}

		/// <summary>Gets one object.</summary>
		public IRhinoGet.result GetObjects() { return GetObjects(1, 1); }

		/// <summary>Gets between minimum and maximum objects (maximum 0: any number, ended by Enter).</summary>
		public IRhinoGet.result GetObjects(int minimumNumber, int maximumNumber)
		{
			if (clearOnEntry) picked.Clear();
			preSelected = false;
			MRhinoDoc doc = RhUtil.RhinoApp().ActiveDoc();
			if (doc == null) { lastResult = IRhinoGet.result.cancel; return lastResult; }

			if (preSelect)
			{
				foreach (MRhinoObject o in doc.SelectedObjectList())
					if (Passes(o) && (maximumNumber <= 0 || picked.Count < maximumNumber)) picked.Add(new MRhinoObjRef(o));
				if (picked.Count >= Math.Max(1, minimumNumber)) { preSelected = true; lastResult = IRhinoGet.result.@object; return lastResult; }
			}
			if (!postSelect) { lastResult = picked.Count > 0 ? IRhinoGet.result.@object : IRhinoGet.result.cancel; return lastResult; }

			while (maximumNumber <= 0 || picked.Count < maximumNumber)
			{
				string token;
				bool own = NextAnswer(out token, true);
				if (!own)
				{
					if ((lastResult == IRhinoGet.result.nothing || (token != null && CommandLine.IsEnter(token))) && picked.Count >= Math.Max(1, minimumNumber)) { lastResult = IRhinoGet.result.@object; return lastResult; }
					if (lastResult == IRhinoGet.result.nothing && picked.Count > 0) continue;
					if (lastResult == IRhinoGet.result.option || lastResult == IRhinoGet.result.number || lastResult == IRhinoGet.result.@string)
					{
						if (picked.Count > 0) { /* options leave the picks in place */ }
					}
					return lastResult;
				}
				List<MRhinoObject> found = doc.FindByIdOrName(token);
				int before = picked.Count;
				foreach (MRhinoObject o in found)
				{
					if (!Passes(o)) continue;
					if (picked.Exists(r => r.m_uuid == o.Attributes().m_uuid)) continue;
					picked.Add(new MRhinoObjRef(o));
					o.Select(true, true);
					if (maximumNumber > 0 && picked.Count >= maximumNumber) break;
				}
				if (picked.Count == before)
				{
					CommandLine.Print("No acceptable object: " + token + Environment.NewLine);
					if (acceptString) { text = token; lastResult = IRhinoGet.result.@string; return lastResult; }
					lastResult = IRhinoGet.result.cancel;
					return lastResult;
				}
				if (maximumNumber == 1 || (maximumNumber > 0 && picked.Count >= maximumNumber)) break;
			}
			lastResult = picked.Count >= Math.Max(1, minimumNumber) ? IRhinoGet.result.@object : IRhinoGet.result.cancel;
			return lastResult;
		}
	}
}
