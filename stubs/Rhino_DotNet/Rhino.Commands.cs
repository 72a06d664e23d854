// Plain stand-in for the CAD host's SDK (RMA.Rhino commands, command context, undo events and the
// event watcher), written from the plug-in's calls.
using System;
using System.Collections.Generic;
using RMA.OpenNURBS;

namespace RMA.Rhino
{
	/// <summary>A command of the host.</summary>
	public interface IRhinoCommand
	{
		enum result { success = 0, cancel = 1, nothing = 2, failure = 3, unknown_command = 4, cancel_modeless_dialog = 5, exit_rhino = 0x0fffffff }
		string EnglishCommandName();
	}

	/// <summary>What a running command is given: the document, its style and whether it is interactive.</summary>
	public interface IRhinoCommandContext
	{
		enum COMMAND_STYLE { interactive_ui = 0, script_ui = 1, batch_ui = 2 }
		MRhinoDoc m_doc { get; }
		bool IsInteractive();
	}

	/// <summary>Base of the plug-in's commands.</summary>
	public abstract class MRhinoCommand : IRhinoCommand
	{
		protected MRhinoCommand() { }

		public abstract Guid CommandUUID();
		public abstract string EnglishCommandName();
		public abstract IRhinoCommand.result RunCommand(IRhinoCommandContext context);
		public virtual bool ContextHelpURL(ref string url) { return false; }
		/// <summary>The plug-in the command belongs to (the one its assembly holds).</summary>
		public MRhinoPlugIn PlugIn() { return MRhinoPlugIn.Of(GetType().Assembly); }
	}

	/// <summary>A command that may run other commands through scripts.</summary>
	public abstract class MRhinoScriptCommand : MRhinoCommand
	{
		protected MRhinoScriptCommand() { }
	}

	/// <summary>The host's view of a plug-in: the assembly it was loaded from.</summary>
	public class MRhinoPlugIn
	{
		private static readonly Dictionary<System.Reflection.Assembly, MRhinoPlugIn> plugIns = new Dictionary<System.Reflection.Assembly, MRhinoPlugIn>();
		private MRhinoPlugIn(System.Reflection.Assembly assembly) { OwnerAssembly = assembly; }
		public System.Reflection.Assembly OwnerAssembly { get; private set; }

		internal static MRhinoPlugIn Of(System.Reflection.Assembly assembly)
		{
			lock (plugIns)
			{
				MRhinoPlugIn p;
				if (!plugIns.TryGetValue(assembly, out p)) { p = new MRhinoPlugIn(assembly); plugIns[assembly] = p; }
				return p;
			}
		}
	}

	/// <summary>A custom undo step kept by the document.</summary>
	public abstract class MRhinoUndoEventHandler
	{
		protected string m_description = "";
		public string Description { get { return m_description; } }
		public abstract void Undo(IRhinoCommand command, string action_description, bool bCreatedByRedo, uint undo_event_sn);
	}

	/// <summary>The event watcher interface (holds the layer event kinds).</summary>
	public interface IRhinoEventWatcher
	{
		enum layer_event { layer_added = 0, layer_deleted = 1, layer_undeleted = 2, layer_modified = 3, layer_sorted = 4, current_layer = 5 }
	}

	/// <summary>Receives the document's and the application's events once registered and enabled.</summary>
	public class MRhinoEventWatcher : IRhinoEventWatcher
	{
		private static readonly List<MRhinoEventWatcher> registered = new List<MRhinoEventWatcher>();
		private bool enabled;

		public void Register() { lock (registered) { if (!registered.Contains(this)) registered.Add(this); } }
		public void UnRegister() { lock (registered) registered.Remove(this); }
		public void Enable(bool enable) { enabled = enable; }
		public void Enable() { enabled = true; }

		internal static void Raise(Action<MRhinoEventWatcher> call)
		{
			MRhinoEventWatcher[] list;
			lock (registered) list = registered.ToArray();
			foreach (MRhinoEventWatcher w in list)
				if (w.enabled) call(w);
		}

		public virtual void OnInitRhino(ref MRhinoApp app) { }
		public virtual void OnCloseRhino(ref MRhinoApp app) { }
		public virtual void OnNewDocument(ref MRhinoDoc doc) { }
		public virtual void OnCloseDocument(ref MRhinoDoc doc) { }
		public virtual void OnBeginOpenDocument(ref MRhinoDoc doc, string filename, bool bMerge, bool bReference) { }
		public virtual void OnEndOpenDocument(ref MRhinoDoc doc, string filename, bool bMerge, bool bReference) { }
		public virtual void OnAddObject(ref MRhinoDoc doc, ref MRhinoObject rhinoObj) { }
		public virtual void OnDeleteObject(ref MRhinoDoc doc, ref MRhinoObject rhinoObj) { }
		public virtual void OnUnDeleteObject(ref MRhinoDoc doc, ref MRhinoObject rhinoObj) { }
		public virtual void OnReplaceObject(ref MRhinoDoc doc, ref MRhinoObject old_object, ref MRhinoObject new_object) { }
		public virtual void OnModifyObjectAttributes(ref MRhinoDoc doc, ref MRhinoObject rhinoObj, IRhinoObjectAttributes old_attributes) { }
		public virtual void OnSelectObject(ref MRhinoDoc doc, IRhinoObject rhinoObj) { }
		public virtual void OnSelectObjects(ref MRhinoDoc doc, IRhinoObject[] objects) { }
		public virtual void OnDeselectObject(ref MRhinoDoc doc, IRhinoObject rhinoObj) { }
		public virtual void OnDeselectObjects(ref MRhinoDoc doc, IRhinoObject[] objects) { }
		public virtual void OnDeselectAllObjects(ref MRhinoDoc doc, int count) { }
		public virtual void OnEndCommand(IRhinoCommand command, IRhinoCommandContext context, IRhinoCommand.result result) { }
		public virtual void LayerTableEvent(IRhinoEventWatcher.layer_event l_event, IRhinoLayerTable layer_table, int layer_index, IOnLayer old_settings) { }
	}
}
