using System;
using System.Collections;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using Pritatia.PlugIn;
using Rhino;
using Rhino.Commands;
using Rhino.Geometry;
using Rhino.PlugIns;

// The plug-in data and the host's active document are shared, so test classes run one at a time.
[assembly: Xunit.CollectionBehavior(DisableTestParallelization = true)]

namespace Pritatia.Tests
{
	/// <summary>
	/// Does the host's part for the plug-in tests: a headless document, the load through the host's
	/// load path (which the licence check refuses), and what InitializePlugIn does past that check
	/// (product model, dock bars, event watcher, section handler, command registration as the host
	/// does after a successful load). The licence check itself is left as it is.
	/// </summary>
	internal static class PlugInFixture
	{
		private static readonly object gate = new object();
		private static MisaDexPlugIn plugIn;
		private static LoadReturnCode loadResult;
		private static Timer answerTimer;

		/// <summary>Texts of the message boxes answered so far (title, then the message).</summary>
		public static readonly ArrayList Messages = new ArrayList();

		public static LoadReturnCode LoadResult { get { Start(); return loadResult; } }

		/// <summary>The message boxes the load showed.</summary>
		public static string[] LoadMessages { get { Start(); return loadMessages; } }
		private static string[] loadMessages;

		/// <summary>The plug-in, loaded through the host's path, then set up behind the licence check.</summary>
		public static MisaDexPlugIn Start()
		{
			lock (gate)
			{
				if (plugIn != null) return plugIn;
				AnswerMessageBoxes();
				RhinoDoc.CreateHeadless(null).Activate();
				plugIn = new MisaDexPlugIn();
				string message;
				loadResult = Rhino.PlugIns.PlugIn.LoadPlugIn(plugIn, out message);
				lock (Messages) loadMessages = Messages.Cast<string>().ToArray();
				SetUpBehindCheck(plugIn);
				return plugIn;
			}
		}

		/// <summary>A new empty active document.</summary>
		public static RhinoDoc NewDocument()
		{
			Start();
			RhinoDoc doc = RhinoDoc.CreateHeadless(null);
			doc.Activate();
			return doc;
		}

		/// <summary>Adds a closed box hull from (0, -B/2, 0) to (L, B/2, D) and returns its id.</summary>
		public static Guid AddBox(RhinoDoc doc, double length, double beam, double depth)
		{
			return doc.Objects.AddBrep(Brep.CreateFromBox(new BoundingBox(new Point3d(0, -beam / 2, 0), new Point3d(length, beam / 2, depth))));
		}

		/// <summary>
		/// As OrcaDefineDesignSimulation's scripted path by weight, past its check: the design concept of
		/// the hull, the weight of that volume of the fluid (display unit) at LCG, TCG 0 and VCG, and the
		/// design simulation "Design".
		/// </summary>
		public static Pritatia.Stability.IStabilitySimulation DefineDesignByWeight(RMA.Rhino.IRhinoObject hull, double volume, double lcg, double vcg)
		{
			PritatiaPlugInData data = PritatiaPlugInData.Singleton;
			Pritatia.Utilities.OrcaManager m = Pritatia.Utilities.OrcaManager.Singleton;
			Pritatia.Stability.IStabilityConcept concept = data.UpdateStabilityConcept(true, new System.Collections.Generic.List<RMA.Rhino.IRhinoObject> { hull }, false);
			Xunit.Assert.NotNull(concept);
			var scenario = data.CreateStabilityScenario(true, PritatiaPlugInData.SinkageType.Weight, new[] { m.Units.ToDisplay("weight", volume * m.GetDensity() * m.GravitationalConstant) },
				PritatiaPlugInData.TrimType.Lcg, new[] { lcg }, PritatiaPlugInData.HeelType.Tcg, new[] { 0.0 }, new[] { vcg }, false);
			Xunit.Assert.NotNull(scenario);
			return data.CreateStabilitySimulation(true, false, false, concept, scenario, 0.0, false, "Design", false,
				new System.Collections.Generic.List<double>(), null, false, Pritatia.Stability.StabilityAnalysis.SimulationType.Hydrostatics);
		}

		/// <summary>Runs a typed command line as the host's prompt does.</summary>
		public static bool Run(string line)
		{
			Start();
			return RhinoApp.RunScript(line, true);
		}

		/// <summary>A field of the object by name, private or public, declared on its type or a base type.</summary>
		internal static T Field<T>(object target, string name)
		{
			return (T)FieldOf(target, name).GetValue(target);
		}

		/// <summary>Sets a field of the object by name, as <see cref="Field{T}"/> finds it.</summary>
		internal static void Set(object target, string name, object value)
		{
			FieldOf(target, name).SetValue(target, value);
		}

		private static FieldInfo FieldOf(object target, string name)
		{
			for (Type t = target.GetType(); t != null; t = t.BaseType)
			{
				FieldInfo f = t.GetField(name, BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public | BindingFlags.DeclaredOnly);
				if (f != null) return f;
			}
			throw new MissingFieldException(target.GetType().Name, name);
		}

		/// <summary>Calls a private instance method by name; ref and out values come back in args.</summary>
		internal static object Call(object target, string method, params object[] args)
		{
			return target.GetType().GetMethod(method, BindingFlags.Instance | BindingFlags.NonPublic).Invoke(target, args);
		}

		/// <summary>The control of that name anywhere on the form.</summary>
		internal static Control Find(Control form, string name)
		{
			return form.Controls.Find(name, true).Single();
		}

		/// <summary>Clicks the button of that name on the form.</summary>
		internal static void Click(Control form, string button)
		{
			((Button)Find(form, button)).PerformClick();
		}

		/// <summary>Once a form of type T is up (the first visible one), does the user's part on it, from a WinForms timer.</summary>
		internal static void WhenShown<T>(Action<T> user) where T : Form
		{
			var timer = new Timer { Interval = 100 };
			timer.Tick += (s, e) =>
			{
				T form = new ArrayList(Application.OpenForms).OfType<T>().FirstOrDefault(f => f.Visible);
				if (form == null) return;
				timer.Stop();
				timer.Dispose();
				KeepFromFinalizer(form);
				user(form);
			};
			timer.Start();
		}

		/// <summary>
		/// Shows the form modally and, once it is up, does the user's part on it (which must close it);
		/// a failure there closes the form and is thrown here.
		/// </summary>
		internal static DialogResult Drive<T>(T form, Action<T> user) where T : Form
		{
			Exception failed = null;
			var timer = new Timer { Interval = 100 };
			timer.Tick += (s, e) =>
			{
				if (!form.Visible) return;
				timer.Stop();
				try { user(form); }
				catch (Exception ex) { failed = ex; form.Close(); }
			};
			timer.Start();
			// As on Windows, each showing starts with no result (Mono keeps the last one).
			form.DialogResult = DialogResult.None;
			try { return form.ShowDialog(); }
			finally
			{
				timer.Dispose();
				if (failed != null) throw new Exception("Driving " + form.Name + " failed", failed);
			}
		}

		/// <summary>
		/// Types answers for the next prompts on the host's command line, after dropping any still queued
		/// there (a refused command leaves its own unread); "" only drops them.
		/// </summary>
		internal static void Type(string answers)
		{
			typeof(RMA.Rhino.MRhinoDoc).Assembly.GetType("RMA.Rhino.CommandLine").GetMethod("Clear", BindingFlags.Static | BindingFlags.NonPublic).Invoke(null, null);
			RhinoApp.SendKeystrokes(answers, false);
		}

		// What InitializePlugIn does once the licence check has passed, in the same order.
		private static void SetUpBehindCheck(MisaDexPlugIn p)
		{
			PritatiaPlugInData data = PritatiaPlugInData.Singleton;
			Set(data, "orcaPlugIn", p);
			FenleLio.Framework.Globalization.CurrentCulture = System.Globalization.CultureInfo.InvariantCulture;
			if (!data.InitializeOrcaProductModel()) throw new InvalidOperationException("The product model did not initialise.");
			data.SetRealtimeHydroProperties(null);
			RMA.UI.MRhinoDockBarManager.DisableHideOnDeactivate(true);

			var move = new Pritatia.Forms.MoveObjectUserControl(data);
			Guid moveId = (Guid)typeof(PritatiaPlugInData).Assembly.GetType("Pritatia.PlugIn.MoveObjectBar").GetMethod("BarId").Invoke(null, null);
			var moveBar = new RMA.UI.MRhinoUiDockBar(moveId, "MisaDex Move", move);
			Set(data, "moveObjectControl", move);
			Set(data, "moveDockBar", moveBar);
			RMA.UI.MRhinoDockBarManager.CreateRhinoDockBar(p, moveBar, false, RMA.UI.MRhinoUiDockBar.DockLocation.floating,
				RMA.UI.MRhinoUiDockBar.DockStyle.left | RMA.UI.MRhinoUiDockBar.DockStyle.right, System.Drawing.Point.Empty);

			var pages = new Pritatia.Controls.OrcaTreeTabPages(data);
			var tree = new Pritatia.Controls.OrcaTreeDockBar(Pritatia.Controls.OrcaTreeDockBar.ID(), "MisaDex Tree", pages);
			Set(data, "treeTabPages", pages);
			Set(data, "treeDockBar", tree);
			RMA.UI.MRhinoDockBarManager.CreateRhinoDockBar(p, tree, false, RMA.UI.MRhinoUiDockBar.DockLocation.floating,
				RMA.UI.MRhinoUiDockBar.DockStyle.left | RMA.UI.MRhinoUiDockBar.DockStyle.right, System.Drawing.Point.Empty);

			Set(data, "eventWatch", new PritatiaEventWatch(data));
			Set(data, "realTimeSectionHandler", new RealTimeSectionHandler(data));

			var m = Pritatia.Utilities.OrcaManager.Instance;
			HostGlue.SetSectionColors(m.GetUColor(), m.GetVColor(), m.GetChineColor(), m.GetOrcaDynamicAnalysisPolylineType());
			m.AddSettingsChangedHandler((EventHandler)Delegate.CreateDelegate(typeof(EventHandler), data, "Refresh"));

			// The host then creates the plug-in's commands and offers them on the command line.
			Call(p, "CreateCommands");
			MethodInfo register = typeof(Command).GetMethod("Register", BindingFlags.Static | BindingFlags.NonPublic);
			foreach (Command c in p.GetCommands()) register.Invoke(null, new object[] { c });
		}

		/// <summary>Message boxes are noted and answered with their first button, as the host example does.</summary>
		private static void AnswerMessageBoxes()
		{
			answerTimer = new Timer { Interval = 200 };
			answerTimer.Tick += (s, e) =>
			{
				foreach (Form form in new ArrayList(Application.OpenForms))
				{
					if (!form.GetType().Name.Contains("MessageBox")) continue;
					string text = form.Text;
					foreach (Control c in form.Controls)
						if (!(c is Button) && !string.IsNullOrEmpty(c.Text)) text += "\n" + c.Text;
					// Mono's message box draws its text itself, from this field.
					FieldInfo body = form.GetType().GetField("msgbox_text", BindingFlags.Instance | BindingFlags.NonPublic);
					if (body != null) text += "\n" + body.GetValue(form);
					lock (Messages) Messages.Add(text);
					KeepFromFinalizer(form);
					form.Close();
				}
			};
			answerTimer.Start();
		}

		/// <summary>
		/// Leaves a dialog shown over another form, and that form, out of finalization: the program does
		/// not dispose such dialogs, and Mono's finalizer would lay the owner out after its fonts are
		/// gone, which ends the run with an error after every test has passed.
		/// </summary>
		private static void KeepFromFinalizer(Form form)
		{
			if (form.Owner == null) return;
			GC.SuppressFinalize(form);
			GC.SuppressFinalize(form.Owner);
		}
	}

	/// <summary>An interactive command context on the host's active document, as the host hands a command.</summary>
	internal class InteractiveContext : RMA.Rhino.IRhinoCommandContext
	{
		public RMA.Rhino.MRhinoDoc m_doc { get { return RMA.Rhino.RhUtil.RhinoApp().ActiveDoc(); } }
		public RMA.Rhino.IRhinoCommandContext.COMMAND_STYLE m_style { get { return RMA.Rhino.IRhinoCommandContext.COMMAND_STYLE.interactive_ui; } }
		public bool IsInteractive() { return true; }
	}
}
