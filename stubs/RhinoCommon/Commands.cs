// Plain stand-in for the CAD host's SDK (Rhino.Commands, Rhino.PlugIns, Rhino.FileIO,
// Rhino.Runtime, Rhino.UI, Rhino.ApplicationSettings, Rhino.Render, Rhino.Geometry.Intersect),
// written from the plug-in's calls. Registered commands are run by name from the typed command
// line.
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Reflection;
using System.Windows.Forms;
using Rhino.Geometry;
using RMA.OpenNURBS;
using RMA.Rhino;

namespace Rhino.Commands
{
	/// <summary>A command's result.</summary>
	public enum Result { Success = 0, Cancel = 1, Nothing = 2, Failure = 3, UnknownCommand = 4, CancelModelessDialog = 5, ExitRhino = 0x0fffffff }

	/// <summary>How a command was started.</summary>
	public enum RunMode { Interactive = 0, Scripted = 1 }

	/// <summary>Command style flags.</summary>
	[Flags]
	public enum Style { None = 0, Hidden = 1, ScriptRunner = 2, Transparent = 4, DoNotRepeat = 8, NotUndoable = 16 }

	/// <summary>Declares a command's style.</summary>
	[AttributeUsage(AttributeTargets.Class)]
	public sealed class CommandStyleAttribute : Attribute
	{
		public CommandStyleAttribute(Style styles) { Styles = styles; }
		public Style Styles { get; private set; }
	}

	/// <summary>Base of commands; the plug-in registers them and the command line runs them by name.</summary>
	public abstract class Command
	{
		private static readonly List<Command> registered = new List<Command>();
		private static readonly Stack<Guid> running = new Stack<Guid>();

		static Command() { CommandLine.CommandRunner = RunByName; }

		protected Command() { }

		public abstract string EnglishName { get; }
		public virtual Guid Id { get { return GetType().GUID; } }
		protected virtual string CommandContextHelpUrl { get { return ""; } }
		public PlugIns.PlugIn PlugIn { get; internal set; }
		protected abstract Result RunCommand(RhinoDoc doc, RunMode mode);

		/// <summary>The registered commands (the host's command table).</summary>
		public static Command[] GetCommandList() { lock (registered) return registered.ToArray(); }
		/// <summary>Ids of the commands now running, innermost first.</summary>
		public static Guid[] GetCommandStack() { lock (running) return running.ToArray(); }
		public static Guid LookupCommandId(string englishName, bool searchForEnglishName)
		{
			Command c = Find(englishName);
			return c == null ? Guid.Empty : c.Id;
		}

		internal static void Register(Command c)
		{
			lock (registered)
			{
				registered.RemoveAll(r => string.Equals(r.EnglishName, c.EnglishName, StringComparison.OrdinalIgnoreCase));
				registered.Add(c);
			}
		}

		internal static void Unregister(PlugIns.PlugIn plugIn) { lock (registered) registered.RemoveAll(r => r.PlugIn == plugIn); }

		private static Command Find(string name)
		{
			string bare = CommandLine.Bare(name ?? "");
			lock (registered) return registered.Find(r => string.Equals(r.EnglishName, bare, StringComparison.OrdinalIgnoreCase));
		}

		private static bool RunByName(string name)
		{
			Command c = Find(name);
			if (c == null) { CommandLine.Print("Unknown command: " + name + Environment.NewLine); return false; }
			RhinoDoc doc = RhinoDoc.ActiveDoc;
			if (doc == null) { CommandLine.Print("No active document." + Environment.NewLine); return false; }
			Result r = c.Run(doc, RunMode.Scripted);
			return r == Result.Success || r == Result.Nothing;
		}

		/// <summary>Runs the command on the document the way the host does.</summary>
		internal Result Run(RhinoDoc doc, RunMode mode)
		{
			lock (running) running.Push(Id);
			Result r;
			try { r = RunCommand(doc, mode); }
			finally { lock (running) running.Pop(); }
			CommandLine.Print(string.Format("{0}: {1}{2}", EnglishName, r, Environment.NewLine));
			return r;
		}
	}
}

namespace Rhino.PlugIns
{
	/// <summary>Result of loading a plug-in.</summary>
	public enum LoadReturnCode { Success = 1, ErrorShowDialog = 0, ErrorNoDialog = -1 }

	/// <summary>When the host loads a plug-in.</summary>
	public enum PlugInLoadTime { Disabled = 0, AtStartup = 1, WhenNeeded = 2, WhenNeededIgnoreDockingBars = 6, WhenNeededOrOptionsDialog = 10, WhenNeededOrTabbedDockBar = 18 }

	/// <summary>A plug-in's stored settings (string values by key).</summary>
	public class PersistentSettings
	{
		private readonly Dictionary<string, string> values = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
		public string GetString(string key, string defaultValue) { string v; return values.TryGetValue(key, out v) ? v : defaultValue; }
		public void SetString(string key, string value) { values[key] = value; }
	}

	/// <summary>Base of plug-ins: loading, commands, settings and document data.</summary>
	public abstract class PlugIn
	{
		private readonly List<Commands.Command> commands = new List<Commands.Command>();
		private bool commandsCreated;

		protected PlugIn() { Settings = new PersistentSettings(); }

		public PersistentSettings Settings { get; private set; }
		public Assembly Assembly { get { return GetType().Assembly; } }
		public string Name { get { return Assembly.GetName().Name; } }
		public string Version { get { return Assembly.GetName().Version.ToString(); } }
		public virtual PlugInLoadTime LoadTime { get { return PlugInLoadTime.WhenNeeded; } }
		public Commands.Command[] GetCommands() { return commands.ToArray(); }

		public virtual object GetPlugInObject() { return null; }
		protected virtual LoadReturnCode OnLoad(ref string errorMessage) { return LoadReturnCode.Success; }
		protected virtual void OnShutdown() { }
		/// <summary>As the host does: the plug-in assembly's public command classes not yet registered are created and added.</summary>
		protected virtual void CreateCommands()
		{
			commandsCreated = true;
			foreach (Type t in Assembly.GetTypes())
			{
				if (!t.IsPublic || t.IsAbstract || t.ContainsGenericParameters || !typeof(Commands.Command).IsAssignableFrom(t) || t.GetConstructor(Type.EmptyTypes) == null) continue;
				if (commands.Exists(c => c.GetType() == t)) continue;
				RegisterCommand((Commands.Command)Activator.CreateInstance(t));
			}
		}
		protected virtual bool ShouldCallWriteDocument(FileIO.FileWriteOptions options) { return false; }
		protected virtual void WriteDocument(RhinoDoc doc, FileIO.BinaryArchiveWriter archive, FileIO.FileWriteOptions options) { }
		protected virtual void ReadDocument(RhinoDoc doc, FileIO.BinaryArchiveReader archive, FileIO.FileReadOptions options) { }

		/// <summary>Adds a command to the plug-in's list (the host offers it once the plug-in loads).</summary>
		protected bool RegisterCommand(Commands.Command command)
		{
			if (command == null) return false;
			command.PlugIn = this;
			commands.Add(command);
			return true;
		}

		/// <summary>
		/// Loads the plug-in the way the host does: OnLoad, then, when it succeeds, the plug-in's
		/// commands are created and offered on the command line. Returns the load result and the
		/// message OnLoad gave.
		/// </summary>
		public static LoadReturnCode LoadPlugIn(PlugIn plugIn, out string errorMessage)
		{
			errorMessage = "";
			LoadReturnCode rc = plugIn.OnLoad(ref errorMessage);
			if (rc != LoadReturnCode.Success)
			{
				CommandLine.Print(string.Format("Unable to load {0} plug-in: {1}{2}", plugIn.Name, string.IsNullOrEmpty(errorMessage) ? "initialization failed." : errorMessage, Environment.NewLine));
				return rc;
			}
			plugIn.CreateCommands();
			foreach (Commands.Command c in plugIn.commands) Commands.Command.Register(c);
			CommandLine.Print(string.Format("{0} plug-in loaded: {1} commands.{2}", plugIn.Name, plugIn.commands.Count, Environment.NewLine));
			return rc;
		}

		/// <summary>Shuts the plug-in down and withdraws its commands.</summary>
		public static void UnloadPlugIn(PlugIn plugIn)
		{
			Commands.Command.Unregister(plugIn);
			plugIn.OnShutdown();
		}
	}

	/// <summary>File types a file plug-in offers.</summary>
	public class FileTypeList
	{
		private readonly List<KeyValuePair<string, string[]>> types = new List<KeyValuePair<string, string[]>>();
		public FileTypeList() { }
		public int AddFileType(string description, params string[] extensions) { types.Add(new KeyValuePair<string, string[]>(description, extensions)); return types.Count - 1; }
		public int AddFileType(string description, string extension) { return AddFileType(description, new[] { extension }); }
		public int AddFileType(string description, string extension1, string extension2) { return AddFileType(description, new[] { extension1, extension2 }); }
	}

	/// <summary>A plug-in that imports files.</summary>
	public abstract class FileImportPlugIn : PlugIn
	{
		protected abstract FileTypeList AddFileTypes(FileIO.FileReadOptions options);
		protected abstract bool ReadFile(string filename, int index, RhinoDoc doc, FileIO.FileReadOptions options);
	}
}

namespace Rhino.FileIO
{
	/// <summary>How a file is read.</summary>
	public class FileReadOptions
	{
		public bool OpenMode { get; set; }
		public bool ImportMode { get; set; }
		public bool ImportReferenceMode { get; set; }
		public bool InsertMode { get; set; }
	}

	/// <summary>How a file is written.</summary>
	public class FileWriteOptions
	{
		public bool WriteUserData { get; set; } = true;
		public int FileVersion { get; set; } = 6;
	}

	/// <summary>Writes a plug-in's document data.</summary>
	public class BinaryArchiveWriter
	{
		internal readonly OnBinaryArchive archive;
		public int Archive3dmVersion { get { return archive.Archive3dmVersion(); } }
		public void Write3dmChunkVersion(int major, int minor) { archive.Write3dmChunkVersion(major, minor); }
		public void WriteInt(int v) { archive.WriteInt(v); }
		public void WriteDouble(double v) { archive.WriteDouble(v); }
		public void WriteBool(bool v) { archive.WriteBool(v); }
		public void WriteString(string v) { archive.WriteString(v); }
		public void WriteGuid(Guid v) { archive.WriteUuid(v); }
		public bool BeginWrite3dmChunk(uint typecode, long value) { return archive.BeginWrite3dmChunk(typecode, value); }
		public bool EndWrite3dmChunk() { return archive.EndWrite3dmChunk(); }
	}

	/// <summary>Reads a plug-in's document data.</summary>
	public class BinaryArchiveReader
	{
		internal readonly OnBinaryArchive archive;
		public void Read3dmChunkVersion(out int major, out int minor) { major = minor = 0; archive.Read3dmChunkVersion(ref major, ref minor); }
		public int ReadInt() { int v = 0; archive.ReadInt(ref v); return v; }
		public double ReadDouble() { double v = 0; archive.ReadDouble(ref v); return v; }
		public bool ReadBool() { bool v = false; archive.ReadBool(ref v); return v; }
		public string ReadString() { string v = ""; archive.ReadString(ref v); return v; }
		public Guid ReadGuid() { Guid v = Guid.Empty; archive.ReadUuid(ref v); return v; }
		public bool BeginRead3dmChunk(out uint typecode, out long value) { typecode = 0; value = 0; return archive.BeginRead3dmChunk(ref typecode, ref value); }
		public bool EndRead3dmChunk(bool suppressPartiallyReadChunkWarning) { return archive.EndRead3dmChunk(); }
		public bool ReadErrorOccured { get; set; }
	}
}

namespace Rhino.Runtime
{
	/// <summary>Passes objects between the two SDKs.</summary>
	public static partial class Interop
	{
		public static IntPtr NativeRhinoDocPointer(RhinoDoc doc) { return doc == null ? IntPtr.Zero : doc.m.NativePointer(); }
		public static IntPtr RhinoObjectConstPointer(DocObjects.RhinoObject obj) { return obj == null ? IntPtr.Zero : obj.m.InternalPointer; }
		public static Brep FromOnBrep(object source) { OnBrep b = source as OnBrep; return b == null ? null : new Brep(b.DuplicateBrep()); }
		public static Mesh FromOnMesh(object source) { OnMesh m = source as OnMesh; return m == null ? null : new Mesh(m.DuplicateMesh()); }
		public static Surface FromOnSurface(object source) { OnSurface s = source as OnSurface; return s == null ? null : new Surface((OnSurface)s.Duplicate()); }
	}
}

namespace Rhino.UI
{
	/// <summary>Buttons of a message box.</summary>
	public enum ShowMessageButton { OK = 0, OKCancel = 1, AbortRetryIgnore = 2, YesNoCancel = 3, YesNo = 4, RetryCancel = 5 }

	/// <summary>Icon of a message box.</summary>
	public enum ShowMessageIcon { None = 0, Error = 16, Hand = 16, Stop = 16, Question = 32, Exclamation = 48, Warning = 48, Information = 64, Asterisk = 64 }

	/// <summary>Result of a message box.</summary>
	public enum ShowMessageResult { None = 0, OK = 1, Cancel = 2, Abort = 3, Retry = 4, Ignore = 5, Yes = 6, No = 7 }

	/// <summary>The host's dialogs. Without a window they write to the command line.</summary>
	public static class Dialogs
	{
		public static ShowMessageResult ShowMessage(string message, string title, ShowMessageButton buttons, ShowMessageIcon icon)
		{
			CommandLine.Print(string.Format("{0}: {1}{2}", title, message, Environment.NewLine));
			return buttons == ShowMessageButton.YesNo || buttons == ShowMessageButton.YesNoCancel ? ShowMessageResult.Yes : ShowMessageResult.OK;
		}

		public static bool ShowEditBox(string title, string message, string defaultText, bool multiline, out string text)
		{
			CommandLine.Print(string.Format("{0}: {1}{2}", title, message, Environment.NewLine));
			string t = CommandLine.Next();
			text = t ?? defaultText;
			return t != null;
		}

		public static bool ShowColorDialog(ref Color color)
		{
			string t = CommandLine.Next();
			Color c;
			if (t == null || !CommandLine.TryColor(t, out c)) return false;
			color = c;
			return true;
		}

		public static bool ShowColorDialog(ref Color color, bool includeButtonColors, string dialogTitle) { return ShowColorDialog(ref color); }
	}
}

namespace Rhino.ApplicationSettings
{
	/// <summary>Colours of the host's display.</summary>
	public static partial class AppearanceSettings
	{
		public static Color TrackingColor { get; set; } = Color.White;
		public static Color FeedbackColor { get; set; } = Color.Black;
		public static Color SelectedObjectColor { get; set; } = Color.Yellow;
	}
}

namespace Rhino.Render
{
	/// <summary>The document's ground plane switch.</summary>
	public partial class GroundPlane
	{
		public bool Enabled { get; set; }
		public double Altitude { get; set; }
		public bool ShowUnderside { get; set; }
	}

	/// <summary>The document's sky light switch.</summary>
	public class Skylight
	{
		public bool Enabled { get; set; }
	}

	/// <summary>A render material (name and colour).</summary>
	public partial class RenderMaterial : RenderContent
	{
		public string Name { get; set; } = "";
		public Guid Id { get; } = Guid.NewGuid();
		public Color DiffuseColor { get; set; } = Color.White;
	}

	/// <summary>The document's render materials.</summary>
	public class RenderMaterialTable : IEnumerable<RenderMaterial>
	{
		private readonly List<RenderMaterial> materials = new List<RenderMaterial>();
		public bool Add(RenderMaterial material) { if (material == null || materials.Contains(material)) return false; materials.Add(material); return true; }
		public IEnumerator<RenderMaterial> GetEnumerator() { return materials.GetEnumerator(); }
		System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator() { return GetEnumerator(); }
	}
}

namespace Rhino.DocObjects
{
}

namespace Rhino.Geometry.Intersect
{
	/// <summary>Intersections.</summary>
	public static partial class Intersection
	{
		/// <summary>Where the infinite line meets the plane (as a line parameter).</summary>
		public static bool LinePlane(Line line, Plane plane, out double lineParameter)
		{
			double d0 = plane.DistanceTo(line.From), d1 = plane.DistanceTo(line.To);
			if (Math.Abs(d0 - d1) <= RhinoMath.ZeroTolerance) { lineParameter = 0; return false; }
			lineParameter = d0 / (d0 - d1);
			return true;
		}
	}
}

namespace Rhino.Collections
{
}
