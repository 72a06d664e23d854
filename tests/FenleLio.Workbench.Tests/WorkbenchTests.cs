using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.ExceptionServices;
using System.Threading;
using System.Windows.Forms;
using Crownwood.Magic.Docking;
using FenleLio.Framework;
using FenleLio.Framework.Business;
using FenleLio.Framework.Client;
using FenleLio.Framework.Client.Winforms.Controls;
using FenleLio.Framework.Data;
using FenleLio.Scripting;
using Xunit;

namespace FenleLio.Workbench.Tests
{
	/// <summary>
	/// The window the start runs: one frmMain per process (its menus and toolbars are objects of the
	/// cached App.config section, and CommandMgr is one per process), run by Application.Run on a thread
	/// of its own. Tests run on that thread.
	/// </summary>
	public class Workbench : IDisposable
	{
		private frmMain _main;

		public Workbench()
		{
			using (var shown = new ManualResetEvent(false))
			{
				// The window and its message loop live on this thread. Run and Dispose reach it
				// only through Invoke.
				var thread = new Thread(() =>
				{
					var main = new frmMain();
					main.Shown += (s, e) => shown.Set();
					_main = main;
					Application.Run(main);
				});
				// Background, so a window still open at the end does not keep the test process
				// alive.
				thread.IsBackground = true;
				thread.Start();
				// Waiting for Shown makes sure _main is set and its handle exists before any
				// Invoke. The minute limits how long a start that hangs can block.
				Assert.True(shown.WaitOne(TimeSpan.FromMinutes(1)), "the workbench window did not open");
			}
		}

		public void Run(Action<frmMain> test)
		{
			// An exception thrown on the window thread is captured there and rethrown here with
			// its original stack. A failed assertion then fails the test and does not stop the
			// message loop.
			ExceptionDispatchInfo failure = null;
			_main.Invoke(new Action(() =>
			{
				try { test(_main); }
				catch (Exception e) { failure = ExceptionDispatchInfo.Capture(e); }
			}));
			failure?.Throw();
		}

		/// <summary>
		/// The window is disposed on the thread that created it.
		/// </summary>
		public void Dispose() => _main.Invoke(new Action(_main.Dispose));
	}

	/// <summary>
	/// Drives the workbench window: lines typed at its prompt (a leading _ keeps missing arguments at the
	/// prompt, without it they are asked in the argument dialog) and its menus. Each test leaves the
	/// window with no pending command and no document.
	/// </summary>
	public class WorkbenchTests : IClassFixture<Workbench>, IDisposable
	{
		private static CommandMgr Commands => CommandMgr.Singleton;
		private readonly Workbench _workbench;
		/// <summary>
		/// xUnit builds a new instance for each test, so each test gets its own folder. Databases
		/// go there and are deleted with it.
		/// </summary>
		private readonly string _folder = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString());

		public WorkbenchTests(Workbench workbench)
		{
			_workbench = workbench;
			Directory.CreateDirectory(_folder);
			DatabaseManager.DefaultDatabaseDirectory = _folder;
		}

		public void Dispose() => Directory.Delete(_folder, true);

		[Fact]
		public void TheWindowOpensWithItsPanesMenusAndCommands()
		{
			_workbench.Run(main =>
			{
				Assert.Equal("FenleLio Workbench", main.Text);
				Assert.All(new[] { "Navigator", "Properties", "Output", "Commands", "Scripting" }, t => Assert.True(main.DockingManager.Contents[t].Visible));
				Assert.IsType<TaxonomyTreeView>(Pane(main, "Navigator"));
				Assert.Subset(new HashSet<string>(Menu(main).Select(i => i.Text)), new HashSet<string> { "&File", "&Edit", "&View", "&Tools", "&Help" });

				// The second, empty line presses Enter for whatever Help still asks at the prompt.
				Type(main, "_Help", "");
				Assert.Contains("\nRaiseToPower\n", Output(main));
				// The menu command opens a message box. Answering closes it and returns it as
				// "caption: text".
				Assert.Equal("Information: Called and Executed a NoOp Command", Answering(() => Menu(main, "&Tools", "&No Operation").PerformClick()).Single());
				Assert.Equal("Information: Called and Executed a NoOpCompositeCommand", Type(main, "_NoOpComposite").Single());
				Assert.StartsWith("Information: Current user: ", Answering(() => Menu(main, "&Help", "&User Info").PerformClick()).Single());
				Type(main, "_About");
				Assert.Contains("The following assemblies (file version) are loaded:", Output(main));

				// Exit takes the closing path; an Exiting handler may still keep the window (the other tests need it).
				bool exiting = false;
				CancelEventHandler veto = (s, e) => { exiting = true; e.Cancel = true; };
				main.Exiting += veto;
				Type(main, "_Exit");
				// The handler is removed at once, so it cannot cancel any later Exit.
				main.Exiting -= veto;
				Assert.True(exiting);
				Assert.False(main.IsDisposed);
			});
		}

		[Fact]
		public void ASavedDocumentLoadsBackWithWhatItHeld()
		{
			_workbench.Run(main =>
			{
				Type(main, "_CreateNewDocument " + Path.Combine(_folder, "model.xml"));
				var root = (ITaxonomy)main.Document.GetEntryPoint("ProductModel");
				var notes = root.AppendChildTaxonomy("Notes", new TypeRestriction(typeof(INote)));
				notes.AppendChildTaxon("Trim", new TextNote("Trim", "naval", "a note", "level at 2 m draft"));
				string copy = Path.Combine(_folder, "copy.xml");
				Type(main, "_SaveDocumentAs " + copy);
				notes.AppendChildTaxon("Heel", new TextNote("Heel", "naval", "a note", "5 degrees"));
				// After Save As the document saves to copy.xml, which exists. The default Yes
				// answer overwrites it, so the copy now holds Heel as well.
				Assert.Equal("File Exists: File Exists, Overwrite?", Type(main, "_SaveDocument").Single());

				var before = main.Document;
				Type(main, "_LoadDocument " + copy);

				Assert.NotSame(before, main.Document);
				var back = (ITaxonomy)((ITaxonomy)main.Document.GetEntryPoint("ProductModel")).Find("Notes");
				Assert.Equal(new[] { "Trim: level at 2 m draft", "Heel: 5 degrees" }, back.Cast<ILeafTaxon>().Select(l => l.Name + ": " + ((TextNote)l.Data).Body));
				// TreeNames expands the top level, so the children of Notes show after it.
				Assert.Equal(new[] { "Studies", "Catalogs", "Notes", "Trim", "Heel" }, TreeNames(main));

				// A package document loaded as its Save As copy, and opened again after another one: the replaced document let go of its file.
				Document.DefaultDatabaseType = typeof(PackageDB);
				string hull = Path.Combine(_folder, "hull.xml"), trials = Path.Combine(_folder, "trials.xml");
				// None of these open a message box. The first save goes to a file that is not
				// there yet, so nothing asks to overwrite.
				Assert.Empty(Type(main, "_CreateNewDocument " + hull, "_CreateStudy Studies S Hull Trials Yard", "_SaveDocument", "_SaveDocumentAs " + trials));
				// Reset so that later documents get the default database type.
				Document.DefaultDatabaseType = null;
				before = main.Document;
				Assert.Empty(Type(main, "_LoadDocument " + trials));
				Assert.NotSame(before, main.Document);
				Assert.Empty(Type(main, "_LoadDocument " + copy, "_LoadDocument " + hull));
				// A file that is not a document does not load: the user is told and goes on with the open document.
				string wbs = Path.Combine(_folder, "wbs.xml");
				File.WriteAllText(wbs, "<WBS><Account name=\"100\" title=\"Hull\" /></WBS>");
				before = main.Document;
				Assert.Equal(new[] { "Information: The file did not load as a document.", "File Exists: File Exists, Overwrite?" },
					Type(main, "_LoadDocument " + wbs, "_CreateStudy Studies T Hull Trials Yard", "_SaveDocument"));
				Assert.Same(before, main.Document);
				Assert.Empty(Type(main, "_LoadDocument " + hull));
				// Both studies, S saved before and T saved after the failed load, are in hull.
				Assert.Equal(new[] { "S", "T" }, ((ITaxonomy)((ITaxonomy)main.Document.GetEntryPoint("ProductModel")).Find("Studies")).Cast<ITaxon>().Select(t => t.Name));
				// Leaves the window with no document for the next test.
				main.Document = null;
			});
		}

		[Fact]
		public void UndoRedoAndDeleteChangeWhatTheLastCommandsDid()
		{
			_workbench.Run(main =>
			{
				// The only test that runs IncrementCounter, whose running total is static.
				Type(main, "_IncrementCounter 10 3");
				// The total is 10 + 3.
				Assert.Equal(13, Commands.Result);
				Answering(() => Menu(main, "&Edit", "&Undo").PerformClick());
				Assert.EndsWith("Initial value: 10\nIncrement value: 3\nCurrent value: 10\n", Output(main));
				Type(main, "_Redo");
				Assert.EndsWith("Current value: 13\n", Output(main));

				var notes = NotesDocument(main);
				// Expands Notes, so its Trim node exists in the tree before it is clicked.
				TreeNames(main);
				// A right click on Trim in the navigator selects it and shows the menu configured for taxa; its Delete asks for the rest.
				var tree = ((TaxonomyTreeView)Pane(main, "Navigator")).Controls.OfType<TreeView>().Single();
				var trim = tree.Nodes.Cast<TreeNode>().Single(n => n.Text == "Notes").Nodes.Cast<TreeNode>().Single(n => n.Text == "Trim");
				// OnNodeMouseClick is protected. The click point lies inside the node's bounds.
				typeof(TreeView).GetMethod("OnNodeMouseClick", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(tree,
					new object[] { new TreeNodeMouseClickEventArgs(trim, MouseButtons.Right, 1, trim.Bounds.X + 2, trim.Bounds.Y + 2) });
				var menu = main.GetContextMenu(notes.Find("Trim"));
				Assert.True(menu.Visible);
				var delete = menu.Items.Cast<ToolStripItem>().Single(i => i.Text == "Delete");
				// Delete first opens a dialog titled "Delete", and its accept button is pressed.
				// The confirmation box that follows is answered Yes.
				Assert.Equal(new[] { "Delete", "Are you sure you wish to delete these items: Trim\n" }, Answering(delete.PerformClick, DialogResult.Yes, d => d.AcceptButton.PerformClick()));
				Assert.Equal(new[] { "Heel" }, notes.Cast<ITaxon>().Select(t => t.Name));
				Assert.Equal(new[] { "Notes", "Heel" }, TreeNames(main));
				main.Document = null;
			});
		}

		[Fact]
		public void WindowCommandsOpenDockListAndCloseWindows()
		{
			_workbench.Run(main =>
			{
				// Without the leading _ the argument dialog opens, and its accept button is
				// pressed.
				Answering(() => Type(main, "NewTreeViewWindow Models"), DialogResult.OK, d => d.AcceptButton.PerformClick());
				Type(main, "NewToolWindow Tools System.Windows.Forms.TextBox System.Windows.Forms");
				Type(main, "NewTabbedPage Notes System.Windows.Forms.TextBox System.Windows.Forms");
				Assert.IsType<TreeView>(Pane(main, "Models"));
				Assert.IsType<TextBox>(Pane(main, "Tools"));
				// The first page titled Notes is shown as "Notes 01".
				Assert.Equal("Notes 01", main.TabbedGroups.ActiveLeaf.TabPages.Cast<Crownwood.Magic.Controls.TabPage>().Single().Title);
				Type(main, "CloseAllWindows");
				Assert.Empty(main.TabbedGroups.ActiveLeaf.TabPages);

				// Both menu levels are opened, as a user would open them, before the items are
				// read.
				Menu(main, "&View").ShowDropDown();
				var windows = Menu(main, "&View", "Tool &Windows");
				windows.ShowDropDown();
				var items = windows.DropDownItems.Cast<ToolStripMenuItem>().ToList();
				// There is one item per docked content, sorted by title. All are checked, because
				// every pane is visible.
				Assert.Equal(main.DockingManager.Contents.Cast<Content>().Select(c => c.Title).OrderBy(t => t), items.Select(i => i.Text));
				Assert.All(items, i => Assert.True(i.Checked));
				var output = items.Single(i => i.Text == "Output");
				// Each click flips the pane's visibility.
				output.PerformClick();
				Assert.False(main.DockingManager.Contents["Output"].Visible);
				output.PerformClick();
				Assert.True(main.DockingManager.Contents["Output"].Visible);
				// The menu is closed, so the next test starts with no drop-down open.
				Menu(main, "&View").HideDropDown();
			});
		}

		[Fact]
		public void APythonScriptRunsInTheHostThatTheConsoleAndPromptShare()
		{
			_workbench.Run(main =>
			{
				string script = Path.Combine(_folder, "answer.py");
				File.WriteAllText(script, "answer = 6 * 7\n");
				// The script runs in the host that the console and the prompt share, so answer
				// stays bound for both.
				Type(main, "_RunPythonScript " + script);

				var console = ((ScriptConsole)Pane(main, "Scripting")).Controls.OfType<ConsoleTextBox>().Single();
				console.AppendText("answer + 1");
				typeof(Control).GetMethod("OnKeyDown", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(console, new object[] { new KeyEventArgs(Keys.Return) });
				Assert.EndsWith(">>> answer + 1\n43\n>>> ", console.Text.Replace("\r\n", "\n"));

				// The backquoted argument is evaluated in that host and gives 42, and 42^2 = 1764.
				Assert.Equal("Information: x=42\ny=2\nx^y=1764", Type(main, "_RaiseToPower `answer` 2").Single());
				Assert.Equal(1764.0, Commands.Result);
			});
		}

		[Fact]
		public void MessageAndSettingCommandsActOnTheLogAndTheThreadCount()
		{
			// The thread count is process-wide, so it is put back after the test.
			int threads = FenleLio.HPC.Parallel.ThreadsCount;
			_workbench.Run(main =>
			{
				Assert.Equal("Information: x=2\ny=10\nx^y=1024", Type(main, "_RaiseToPower 2 10").Single());
				Assert.Equal(1024.0, Commands.Result);
				string log = Path.Combine(_folder, "log.rtf");
				Type(main, "_SaveMessageLog " + log);
				Assert.Contains("x^y=1024", File.ReadAllText(log));
				Type(main, "_ClearMessageLog true");
				// Clearing with true leaves only the log's header line.
				Assert.StartsWith("Message log started: ", Output(main));
				Assert.DoesNotContain("x^y", Output(main));

				Type(main, "_SetParallelThreadCount 3");
				Assert.Equal(3, FenleLio.HPC.Parallel.ThreadsCount);
			});
			FenleLio.HPC.Parallel.ThreadsCount = threads;
		}

		[Fact]
		public void TwoCommandsTypedOnOneLineBothRun()
		{
			_workbench.Run(main =>
			{
				// Both commands on the one line run in order, and Result holds the last one, 3^2.
				Assert.Equal(new[] { "Information: x=2\ny=10\nx^y=1024", "Information: x=3\ny=2\nx^y=9" }, Type(main, "_RaiseToPower 2 10 _RaiseToPower 3 2"));
				Assert.Equal(9.0, Commands.Result);
			});
		}

		[Fact]
		public void AShortCommandAsksForTheRestAndCancelDropsIt()
		{
			int threads = FenleLio.HPC.Parallel.ThreadsCount;
			_workbench.Run(main =>
			{
				var prompt = (CommandPrompt)Pane(main, "Commands");
				// One argument short: the leading _ keeps the prompt asking for the power and
				// shows its default in <>.
				Type(main, "_RaiseToPower 2");
				Assert.Equal("Enter power as integer<1>", prompt.PromptString);
				Type(main, "");
				// The empty line takes the default 1, so the result is 2^1.
				Assert.Equal(2.0, Commands.Result);
				Assert.Contains("Enter power as integer<1> ", prompt.Messages);

				// A count of -1 is refused. The command stays current and asks again, and the
				// thread count is left unchanged.
				Type(main, "_SetParallelThreadCount -1");
				Assert.Equal("SetParallelThreadCount", Commands.CurrentCommand.Name);
				Assert.Equal(threads, FenleLio.HPC.Parallel.ThreadsCount);
				Assert.EndsWith("Thread Count must be greater than zero\n", Output(main));
				Type(main, "_Cancel");
				Assert.Null(Commands.CurrentCommand);
				Assert.Equal("Command: ", prompt.PromptString);
			});
		}

		[Fact]
		public void ARejectedTypedValueIsAskedInTheArgumentDialogWhoseCancelEndsTheCommand()
		{
			_workbench.Run(main =>
			{
				var before = main.Document;
				// Without the leading _, the rejected file is asked for again in the argument
				// dialog. Its Cancel ends the command, and no message box opens.
				var seen = Answering(() => Type(main, "LoadDocument " + Path.Combine(_folder, "missing.xml")), DialogResult.OK,
					d => d.CancelButton.PerformClick());

				Assert.Equal(new[] { "LoadDocument" }, seen);
				Assert.Null(Commands.CurrentCommand);
				Assert.Same(before, main.Document);
				Assert.Equal("Command: ", ((CommandPrompt)Pane(main, "Commands")).PromptString);
			});
		}

		[Fact]
		public void AWindowTitleIsTakenOnceAndWindowsNeedTheFormsPath()
		{
			_workbench.Run(main =>
			{
				Type(main, "NewToolWindow Sketch System.Windows.Forms.TextBox System.Windows.Forms");
				var errors = Type(main, "NewToolWindow Sketch System.Windows.Forms.TreeView System.Windows.Forms");
				// A second window with the same title is refused, and the first window keeps its
				// pane.
				Assert.Equal("Error: Message: Tool Window Sketch already exists\nParameter name: title", errors.Single());
				Assert.IsType<TextBox>(Pane(main, "Sketch"));

				int pages = main.TabbedGroups.ActiveLeaf.TabPages.Count;
				Type(main, "_NewTabbedPage Notes System.Windows.Forms.TextBox System.Windows.Forms");
				// Typed with the leading _, the command only reports this result and adds no page.
				Assert.Equal("New tabbed page is not available in non-windowed applications.", Commands.Result);
				Assert.Equal(pages, main.TabbedGroups.ActiveLeaf.TabPages.Count);
			});
		}

		[Fact]
		public void GeometryArgumentsParseTypedValuesAndReportOneThatFails()
		{
			_workbench.Run(main =>
			{
				var printed = new StringWriter();
				var console = Console.Out;
				// The command prints its values to Console.Out, which is captured here and
				// restored straight after.
				Console.SetOut(printed);
				// {1 2} is the one value rejected, and the command asks for it again. Each later
				// line answers the next question, and the empty lines press Enter.
				var errors = Type(main, "_TestGeometryArguments true hull 2.5 {4,5} {1 2}", "{1,2,3}", "{4,5,6}", "", "", "{1,0,0}", "{0,0,7}", "", "");
				Console.SetOut(console);

				Assert.Equal("Error: Message: Argument cannot be parsed\r\n\t1. Expecting a vector list of 3 numerical values.", errors.Single());
				Assert.Equal(new[] { "Bool: True", "String: hull", "Double: 2.5 m", "DoubleCollection: {4 m, 5 m}", "Vector3DVal: {1,2,3}", "Point3DVal: {4,5,6}",
					"Vector3DValCollection: {{0,0,0}, {0,0,0}}", "Point3DValCollection: {{0,0,0}, {0,0,0}}", "Vector3d: {1,0,0} m", "Point3d: {0,0,7} m",
					"Vector3dCollection: {{1,2,3} m, {4,5,6} m}", "Point3dCollection: {{1,2,3} m, {4,5,6} m}" }, printed.ToString().Trim().Split('\n'));
			});
		}

		private static Control Pane(frmMain main, string title) => main.DockingManager.Contents[title].Control;

		private static string Output(frmMain main) => Pane(main, "Output").Text;

		/// <summary>Types each line at the prompt and presses Enter; returns the message boxes that opened.</summary>
		private static List<string> Type(frmMain main, params string[] lines) =>
			Answering(() => Array.ForEach(lines, ((CommandPrompt)Pane(main, "Commands")).SubmitInput));

		/// <summary>
		/// Runs act while a timer answers the modal windows it opens: a message box gets answer and is
		/// listed as "caption: text"; any other dialog is listed by its title and gets the next step.
		/// </summary>
		private static List<string> Answering(Action act, DialogResult answer = DialogResult.Yes, params Action<Form>[] steps)
		{
			// A WinForms timer ticks on this thread. The modal loop of each box or dialog keeps
			// dispatching its ticks while act is blocked.
			var seen = new List<string>();
			var next = new Queue<Action<Form>>(steps);
			using (var timer = new System.Windows.Forms.Timer { Interval = 100 })
			{
				timer.Tick += (s, e) =>
				{
					// The modal form opened last is the one waiting for an answer.
					var window = Application.OpenForms.Cast<Form>().LastOrDefault(f => f.Modal);
					// Only a message box form has a msgbox_text field. It is read through
					// reflection because the form does not expose it.
					var text = window?.GetType().GetField("msgbox_text", BindingFlags.NonPublic | BindingFlags.Instance);
					if (text != null)
					{
						seen.Add(window.Text + ": " + text.GetValue(window));
						// Setting DialogResult closes the modal form.
						window.DialogResult = answer;
					}
					else if (window != null && next.Count > 0)
					{
						seen.Add(window.Text);
						var step = next.Dequeue();
						// The step runs after this tick returns, inside the dialog's own loop. A
						// dialog that opens when no step is left stays open.
						window.BeginInvoke(new Action(() => step(window)));
					}
				};
				timer.Start();
				act();
			}
			return seen;
		}

		private static IEnumerable<ToolStripMenuItem> Menu(frmMain main) => main.Controls.OfType<MenuStrip>().First().Items.OfType<ToolStripMenuItem>();

		private static ToolStripMenuItem Menu(frmMain main, params string[] path)
		{
			var items = Menu(main);
			ToolStripMenuItem item = null;
			foreach (string text in path)
			{
				// First throws when any step of the path is not in the menu.
				item = items.First(i => i.Text == text);
				items = item.DropDownItems.OfType<ToolStripMenuItem>();
			}
			return item;
		}

		/// <summary>Opens the top level of the navigator tree and lists the names it shows.</summary>
		private static string[] TreeNames(frmMain main)
		{
			var tree = (TaxonomyTreeView)Pane(main, "Navigator");
			foreach (var node in tree.Root.Children)
				node.IsExpanded = true;
			return tree.AllNodes.Select(n => ((ITaxon)n.Tag).Name).ToArray();
		}

		/// <summary>Gives the window a document (built as 007 builds one) holding two notes.</summary>
		private ITaxonomy NotesDocument(frmMain main)
		{
			var root = new RootTaxon<CompositeTaxon, LeafTaxon>();
			var notes = root.AppendChildTaxonomy("Notes", new TypeRestriction(typeof(INote)), false);
			notes.AppendChildTaxon("Trim", new TextNote("Trim", "naval", "a note", "level at 2 m draft"));
			notes.AppendChildTaxon("Heel", new TextNote("Heel", "naval", "a note", "5 degrees"));
			var doc = new Document(Path.Combine(_folder, "notes.xml"));
			doc.AddInstance(root);
			doc.AddEntryPoint("ProductModel", root);
			main.Document = doc;
			return notes;
		}
	}
}
