// Plain stand-in for the CAD host's SDK (more of Rhino.Input: integer prompts, custom object
// filters, constraint options; and Rhino.Runtime.Interop curve copies), written from the
// plug-in's calls. Answers come from the typed command line.
using System;
using Rhino.Commands;
using Rhino.DocObjects;
using Rhino.Geometry;
using RMA.OpenNURBS;
using RMA.Rhino;

namespace Rhino.Input
{
	public static partial class RhinoGet
	{
		/// <summary>Asks for an integer between the limits.</summary>
		public static Result GetInteger(string prompt, bool acceptNothing, ref int outputNumber, int lowerLimit, int upperLimit)
		{
			Custom.GetInteger gi = new Custom.GetInteger();
			gi.SetCommandPrompt(prompt);
			gi.SetDefaultInteger(outputNumber);
			gi.SetLowerLimit(lowerLimit, false);
			gi.SetUpperLimit(upperLimit, false);
			gi.AcceptNothing(acceptNothing);
			GetResult r = gi.Get();
			if (r == GetResult.Number) outputNumber = gi.Number();
			return gi.CommandResult();
		}
	}
}

namespace Rhino.Input.Custom
{
	/// <summary>Decides whether an object (or a piece of it) may be picked.</summary>
	public delegate bool GetObjectGeometryFilter(RhinoObject rhObject, GeometryBase geometry, ComponentIndex componentIndex);

	/// <summary>The older SDK's get-object asking the newer SDK's filter.</summary>
	internal class FilteredGetObject : MRhinoGetObject
	{
		internal GetObjectGeometryFilter Filter;

		public override bool CustomGeometryFilter(IRhinoObject obj, IOnGeometry geometry, OnCOMPONENT_INDEX componentIndex)
		{
			if (Filter == null) return true;
			GeometryBase g = GeometryBase.Wrap(geometry);
			Brep b = g as Brep;
			if (b != null && b.IsSurface) g = b.Faces[0];
			ComponentIndex ci = componentIndex == null ? ComponentIndex.Unset : new ComponentIndex((ComponentIndexType)(int)componentIndex.m_type, componentIndex.m_index);
			return Filter(RhinoObject.Wrap(obj as MRhinoObject), g, ci);
		}
	}

	public abstract partial class GetBaseClass
	{
		/// <summary>A list option offering the enum values (by name).</summary>
		public int AddOptionEnumSelectionList<T>(string englishOptionName, System.Collections.Generic.IEnumerable<T> enumSelection, int listCurrentIndex) where T : struct, IConvertible
		{
			System.Collections.Generic.List<string> names = new System.Collections.Generic.List<string>();
			foreach (T v in enumSelection) names.Add(v.ToString());
			return AddOptionList(englishOptionName, names, listCurrentIndex);
		}

		/// <summary>The value the picked list option chose from the same selection.</summary>
		public T GetSelectedEnumValueFromSelectionList<T>(System.Collections.Generic.IEnumerable<T> enumSelection) where T : struct, IConvertible
		{
			System.Collections.Generic.List<T> list = new System.Collections.Generic.List<T>(enumSelection);
			CommandLineOption o = Option();
			int i = o == null ? -1 : o.CurrentListOptionIndex;
			return i >= 0 && i < list.Count ? list[i] : default(T);
		}
	}

	public partial class GetObject
	{
		/// <summary>Only objects the filter accepts can be picked.</summary>
		public void SetCustomGeometryFilter(GetObjectGeometryFilter filter) { g.Filter = filter; }

		/// <summary>What the last Get returned.</summary>
		public GetResult Result() { return last; }
	}

	public partial class GetPoint
	{
		public void PermitConstraintOptions(bool permit) { }
	}
}

namespace Rhino.Runtime
{
	public static partial class Interop
	{
		/// <summary>A copy of the curve in the older SDK's form.</summary>
		public static object ToOnCurve(Curve source) { return source == null ? null : source.C.DuplicateCurve(); }
	}
}
