/*
 * Drives the workbench window through typed command lines and checks what they leave in the
 * document, the navigator, dialogs, simulations and graphics views. Bench builds a fresh main
 * window in its own temporary folder, creates study S with concept Boat, and exposes Run, which
 * submits one line at the prompt while a timer answers the modal forms that line opens. Each test
 * makes its own Bench, sends lines in order (a command that prompts takes the following Run lines
 * as its answers) and reads results through the taxonomy, the selection set or private fields
 * fetched by Field. The dialog tests that need no document build the form directly and drive it
 * with OkWithEachText.
 */
using System;
using System.Collections.Generic;
using System.Configuration;
using System.Drawing;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using Aga.Controls.Tree;
using FenleLio.Framework;
using FenleLio.Framework.Business;
using FenleLio.Framework.Client;
using FenleLio.Framework.Client.Winforms.Controls;
using FenleLio.Geometry;
using FenleLio.Graphics3d;
using FenleLio.Math;
using FenleLio.ProductModel.Client.Winforms;
using Xunit;
using TabPage = Crownwood.Magic.Controls.TabPage;

namespace FenleLio.ProductModel.Client.Tests
{
	/// <summary>
	/// The started workbench window (frmMain with the start's App.config) holding a document with study S
	/// and concept Boat, all made by typed commands.
	/// </summary>
	public class Bench : IDisposable
	{
		public readonly frmMain Main;
		/// <summary>
		/// A new GUID per Bench keeps each test's documents, scripts and exports apart; the
		/// constructor creates the folder before any command writes to it.
		/// </summary>
		public readonly string Folder = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString());
		/// <summary>
		/// Root is the document's ProductModel entry point; Study is the taxonomy held by leaf S,
		/// and its Find reaches nested entries such as Boat under Concepts.
		/// </summary>
		public ITaxonomy Root, Study;
		public Concept Boat;

		public Bench()
		{
			// xunit's -noappdomain run reads the runner's .config: point the domain at this assembly's
			// copy of the start's App.config and folder (where its ExternalReferences are found) and
			// drop Mono's cached configuration.
			var setup = (AppDomainSetup)typeof(AppDomain).GetProperty("SetupInformationNoCopy", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(AppDomain.CurrentDomain);
			// An assembly's configuration file sits beside it under the assembly path plus
			// ".config", so this is the copy of App.config built with the tests.
			setup.ConfigurationFile = typeof(Bench).Assembly.Location + ".config";
			setup.ApplicationBase = Path.GetDirectoryName(typeof(Bench).Assembly.Location);
			var system = typeof(ConfigurationManager).GetField("configSystem", BindingFlags.Static | BindingFlags.NonPublic);
			// The static configSystem gets a new instance of its own type, created through its
			// non-public constructor, so configuration read from here on starts from the file just
			// set; these steps come before frmMain is constructed.
			system.SetValue(null, Activator.CreateInstance(system.GetValue(null).GetType(), true));
			Directory.CreateDirectory(Folder);
			Main = new frmMain();
			Main.Show();
			// Pumps the messages queued by Show so the window and its docked contents are set up
			// before the first command is typed.
			Application.DoEvents();
			// The order matters: the document must exist before the study, and the study before a
			// concept under Studies/S/Concepts.
			Run("_CreateNewDocument " + File("m.xml"));
			// The words after name S become title Hull, description Trials and organization Yard,
			// as the first test checks.
			Run("_CreateStudy Studies S Hull Trials Yard");
			// Boat gets mass 500, center of mass {0,0,1.5} and Ixx, Iyy, Izz of 100, 200 and 300;
			// the trailing zeros are the remaining inertia terms.
			Run("_CreateConcept Studies/S/Concepts Boat Patrol Me Fast 500 {0,0,1.5} 100 200 300 0 0 0");
			Root = (ITaxonomy)Main.Document.GetEntryPoint("ProductModel");
			Study = (ITaxonomy)((ILeafTaxon)Root.Find("S")).Data;
			// Boat is the concept object itself, so tests see the changes commands make to it
			// without looking it up again.
			Boat = (Concept)Data(Study.Find("Boat"));
		}

		public string File(string name) => Path.Combine(Folder, name);

		/// <summary>Disposes the window and its pages now; Mono's finalizers would touch the closed display at exit.</summary>
		public void Dispose()
		{
			// The pages are copied to a list first so the loop does not run over the tab
			// collection while controls are disposed; pages with no control are skipped.
			foreach (var page in Pages.ToList())
				page.Control?.Dispose();
			Main.Dispose();
		}

		/// <summary>
		/// Throws InvalidCastException when the taxon is not a leaf, so it is only used on entries
		/// that carry data.
		/// </summary>
		public static object Data(ITaxon taxon) => ((ILeafTaxon)taxon).Data;

		/// <summary>Submits each line at the prompt; message boxes get OK, other dialogs get the steps in turn.</summary>
		public List<string> Run(string line, params Action<Form>[] steps)
		{
			// The Commands docked content is the prompt; SubmitInput runs the line on this thread,
			// so Run returns only after the command and any modal forms it shows have finished.
			var prompt = (CommandPrompt)Main.DockingManager.Contents["Commands"].Control;
			var boxes = new List<string>();
			var queue = new Queue<Action<Form>>(steps);
			var timer = new Timer { Interval = 100 };
			// A Windows Forms timer still ticks while a modal form runs its own message loop, so
			// every 100 ms this handler looks at the newest modal form.
			timer.Tick += (s, e) =>
			{
				var box = Application.OpenForms.Cast<Form>().LastOrDefault(x => x.Modal);
				var text = box?.GetType().GetField("msgbox_text", BindingFlags.NonPublic | BindingFlags.Instance);
				// A form with a private msgbox_text field is taken as a message box: its text is
				// recorded and the box closed with OK.
				if (text != null) { boxes.Add((string)text.GetValue(box)); box.DialogResult = DialogResult.OK; }
				else if (box != null && queue.Count > 0) { var step = queue.Dequeue(); box.BeginInvoke(new Action(() => step(box))); }
			};
			timer.Start();
			// The timer is disposed even when the command throws, so no handler keeps answering
			// forms after Run returns; the list holds message texts in the order they appeared.
			try { prompt.SubmitInput(line); } finally { timer.Dispose(); }
			return boxes;
		}

		/// <summary>
		/// Used as a step for commands whose dialog only needs confirming; a form with no
		/// AcceptButton would throw here.
		/// </summary>
		public static void Accept(Form dialog) => dialog.AcceptButton.PerformClick();

		public static T Field<T>(object o, string name)
		{
			// GetField with NonPublic does not return private fields declared on a base class, so
			// each type up the hierarchy is searched in turn; the first match wins, and a wrong T
			// throws on the cast.
			for (var t = o.GetType(); t != null; t = t.BaseType)
			{
				var field = t.GetField(name, BindingFlags.NonPublic | BindingFlags.Instance);
				if (field != null) return (T)field.GetValue(o);
			}
			throw new MissingFieldException(name);
		}

		/// <summary>
		/// New views open as pages of the active leaf, which is why tests find them here by their
		/// tab titles.
		/// </summary>
		public IEnumerable<TabPage> Pages => Main.TabbedGroups.ActiveLeaf.TabPages.Cast<TabPage>();

		/// <summary>
		/// The product's own hull (7 kg, a 2 x 3 x 4 box mesh) and diesel engine (3 kg) under Catalogs, made
		/// by a script run in the console's host as a user would write it.
		/// </summary>
		public void AddHullAndEngine()
		{
			// The hull's mesh is the box from (0,0,0) to (2,3,4), which the graphics test later
			// expects to export as 8 vertices and 6 faces; each part is added to the document
			// before it is appended under Catalogs.
			System.IO.File.WriteAllText(File("parts.py"), string.Join("\n",
				"import clr",
				"clr.AddReference('FenleLio.Framework.Client')",
				"clr.AddReference('FenleLio.Geometry')",
				"from FenleLio.Framework.Client import CommandMgr",
				"from FenleLio.Geometry import MeshFactory, Point3DVal",
				"from Norsavan.ProductModel import Hull, DieselEngine",
				"doc = CommandMgr.Singleton.Context.Document",
				"catalogs = doc.GetEntryPoint('ProductModel').Find('Catalogs')",
				"hull = Hull()",
				"hull.Mass = 7",
				"hull.SetGeometry(MeshFactory.RectangularSolid(Point3DVal(0, 0, 0), Point3DVal(2, 3, 4)))",
				"doc.AddInstance(hull)",
				"catalogs.AppendChildTaxon('Hull', hull)",
				"engine = DieselEngine()",
				"engine.Mass = 3",
				"doc.AddInstance(engine)",
				"catalogs.AppendChildTaxon('Engine', engine)", ""));
			Run("_RunPythonScript " + File("parts.py"));
		}

		/// <summary>A simulation "Run1" of Boat at 1 m/s surge, 0 to 1 s in steps of 0.1 s, under Studies/S/Simulations.</summary>
		public ILeafTaxon AddSimulation(out DynamicSimulation sim)
		{
			// Ten steps of 0.1 s cover 0 to 1 s, so one run records a history of 10 entries, as
			// the simulation form test expects.
			sim = new DynamicSimulation(new EulerDynamicState { U = 1 }.StateVector, Boat, true) { BeginTime = 0, EndTime = 1, TimeStep = 0.1 };
			Main.Document.AddInstance(sim);
			// Study.Find("Simulations") reaches the Simulations taxonomy inside S; the returned
			// leaf is what tests put in the selection set.
			return (ILeafTaxon)((ITaxonomy)Study.Find("Simulations")).AppendChildTaxon("Run1", sim);
		}
	}

	public class ProductModelClientTests
	{
		/// <summary>
		/// Only the direct children are named, in the taxonomy's order, e.g. "Steel,Plate" for the
		/// imported materials.
		/// </summary>
		private static string Names(ITaxonomy taxonomy) => string.Join(",", taxonomy.Cast<ITaxon>().Select(t => t.Name));

		/// <summary>Expands the navigator node and lists the names below it, e.g. "Studies(S(...))".</summary>
		private static string Shown(TreeNodeAdv node, int depth)
		{
			// Expanding and pumping messages lets the tree build the child nodes before they are
			// read.
			node.IsExpanded = true;
			Application.DoEvents();
			// Depth 1 lists only names; deeper calls recurse into non-leaf children, so from the
			// root with depth 4 the path Studies, S, Concepts is opened and Boat and Dinghy are
			// listed bare.
			return string.Join(",", node.Children.Select(c => ((ITaxon)c.Tag).Name + (depth > 1 && !c.IsLeaf ? "(" + Shown(c, depth - 1) + ")" : "")));
		}

		[Fact]
		public void ATypedStudyAndConceptsFromPromptAndConceptFormAreEditedRenamedAndShownInTheNavigator()
		{
			using var b = new Bench();
			var study = (IStudy)Bench.Data(b.Root.Find("S"));
			// Author comes from the current user rather than a typed word, and Organization is
			// read by reflection from the study's runtime type.
			Assert.Equal(new[] { "Hull", b.Main.CurrentUserName, "Trials", "Yard" }, new[] { study.Title, study.Author, study.Description, (string)study.GetType().GetProperty("Organization").GetValue(study) });
			Assert.Equal(new[] { 500.0, 100, 200, 300 }, new[] { b.Boat.Mass, b.Boat.Ixx, b.Boat.Iyy, b.Boat.Izz });
			Assert.Equal(1.5, b.Boat.CenterOfMass.Z);

			Form dialog = null;
			// Without the leading underscore this line opens ConceptForm, which the single queued
			// step fills in and confirms.
			b.Run("CreateConcept Studies/S/Concepts", form =>
			{
				dialog = form;
				Bench.Field<TextBox>(form, "_txtName").Text = "Small Skiff";
				Bench.Field<TextBox>(form, "_txtTitle").Text = "Tender";
				// the mass page's bindings start when the user opens the page
				Bench.Field<TabControl>(form, "_tabControl").SelectedIndex = 1;
				Application.DoEvents();
				Bench.Field<TextBox>(form, "_txtMass").Text = "80";
				Bench.Field<TextBox>(form, "_txtIzz").Text = "40";
				Bench.Field<Button>(form, "_btnOK").PerformClick();
			});
			Assert.IsType<ConceptForm>(dialog);
			var skiff = (IConcept)Bench.Data(b.Study.Find("Small Skiff"));
			// 80 and 40 come from the mass page's boxes, typed only after the page was opened.
			Assert.Equal(new object[] { "Tender", 80.0, 40.0 }, new object[] { skiff.Title, skiff.Mass, skiff.Izz });

			// each prompt offers the concept's own value: Enter keeps it, a typed value replaces it
			b.Run("_EditConcept \"Studies/S/Concepts/Small Skiff\" \"Harbour Tender\"");
			// Each empty line answers one prompt with the offered value, so the description stays
			// "Concept Description" from the form.
			b.Run("");
			b.Run("");
			// One line can answer several prompts: mass 650, center of mass {0,0,2} and Ixx 120;
			// the five empty lines after it keep Iyy at 0 and Izz at 40.
			b.Run("650 {0,0,2} 120");
			for (int i = 0; i < 5; i++)
				b.Run("");
			Assert.Equal(new object[] { "Harbour Tender", "Concept Description", 650.0, 2.0, 120.0, 0.0, 40.0 }, new object[] { skiff.Title, skiff.Description, skiff.Mass, skiff.CenterOfMass.Z, skiff.Ixx, skiff.Iyy, skiff.Izz });
			b.Run("_RenameTaxon \"Studies/S/Concepts/Small Skiff\" Dinghy");
			var tree = (TaxonomyTreeView)b.Main.DockingManager.Contents["Navigator"].Control;
			// The navigator shows the rename, with the other study folders listed as the tree
			// holds them.
			Assert.Equal("Studies(S(Requirements,Environments,Concepts(Boat,Dinghy),Force Model Configurations,Scenarios,Simulations)),Catalogs", Shown(tree.Root, 4));
		}

		[Fact]
		public void EditConceptLoadsTheFieldsAgainWhenAnotherConceptIsSelected()
		{
			using var b = new Bench();
			b.Run("_CreateConcept Studies/S/Concepts Skiff Tender Me Small 80 {0,0,0.5} 10 20 30 0 0 0");
			var edit = new EditConceptCommand();
			// The command is driven directly, outside the prompt, so its arguments can be set and
			// validated between selections.
			edit.Initialize(CommandMgr.Singleton.Context);
			edit["Concept Taxonomy"].SetCanonical(b.Study.Find("Boat"), true);
			edit.ValidateArguments();
			// the user picks the other concept before executing: its own values are offered
			edit["Concept Taxonomy"].SetCanonical(b.Study.Find("Skiff"), true);
			edit.ValidateArguments();
			// After the second validation Title and Mass hold Skiff's "Tender" and 80, not Boat's
			// values.
			Assert.Equal(new object[] { "Tender", 80.0 }, new[] { edit["Title"].Value, edit["Mass"].Value });
		}

		[Fact]
		public void ATerrainInANewTaxonomyIsCopiedAndItsTaxonomyMovedIntoACatalogAsAFrozenClone()
		{
			using var b = new Bench();
			// _CreateCatalog works on the selected taxonomy and then prompts for the new catalog's
			// name, answered by "Cat".
			b.Main.SelectionSet.Add(b.Root.Find("Catalogs"));
			b.Run("_CreateCatalog");
			b.Run("Cat");
			var catalog = (Catalog)Bench.Data(b.Root.Find("Cat"));
			b.Run("_CreateTaxonomy Studies/S/Environments Seas");
			// The empty line accepts the offered answer to the taxonomy's next prompt.
			b.Run("");
			b.Run("_CreateFlatTerrain Studies/S/Environments/Seas Calm");
			var terrain = (FlatTerrainEnvironment)Bench.Data(b.Study.Find("Calm"));

			b.Run("_CopyTaxon Studies/S/Environments/Seas/Calm Studies/S/Environments");
			b.Run("_MoveTaxon Studies/S/Environments/Calm Studies/S/Concepts");
			// _Cancel ends the pending move, so Calm must still be absent from Concepts.
			b.Run("_Cancel");
			Assert.Null(((ITaxonomy)b.Study.Find("Concepts")).Find("Calm"));
			b.Run("_MoveTaxon Studies/S/Environments/Seas Catalogs/Cat/Environments");
			var environments = (ITaxonomy)b.Study.Find("Environments");
			Assert.Equal("Calm", Names(environments));
			// The copy in Environments is a new object, not the terrain created in Seas.
			Assert.NotSame(terrain, Bench.Data(environments.Find("Calm")));
			var moved = (ITaxonomy)catalog.Find("Seas");
			Assert.Equal("Environments", moved.Parent.Name);
			Assert.IsType<FlatTerrainEnvironment>(Bench.Data(moved.Find("Calm")));
			Assert.NotSame(terrain, Bench.Data(moved.Find("Calm")));
			// The moved clone is frozen, while the copy left in the study stays editable.
			Assert.True(MutabilityHelpers.IsImmutable((IImmutable)Bench.Data(moved.Find("Calm"))));
			Assert.False(MutabilityHelpers.IsImmutable((IImmutable)Bench.Data(environments.Find("Calm"))));

			// the moved clone is catalogued as an item made in the catalog is, and survives a save and reload
			b.Main.SelectionSet.Add(moved.Find("Calm"));
			b.Main.SelectionSet.Add(environments);
			b.Run("_CreateCatalogInstance");
			b.Run("");
			// Run returns no message boxes when the name Calm1 is accepted.
			Assert.Empty(b.Run("Calm1"));
			Assert.IsType<EnvironmentCatalogInstance>(Bench.Data(environments.Find("Calm1")));
			b.Run("_SaveDocumentAs " + b.File("saved.xml"));
			b.Run("_LoadDocument " + b.File("saved.xml"));
			// The study is looked up again through Main.Document because the loaded document
			// supplies new objects.
			var study = (ITaxonomy)Bench.Data(((ITaxonomy)b.Main.Document.GetEntryPoint("ProductModel")).Find("S"));
			var back = (ITaxonomy)study.Find("Environments");
			Assert.Equal("Calm,Calm1", Names(back));
			// After reload the catalog instance still wraps a flat terrain.
			Assert.IsType<FlatTerrainEnvironment>(((EnvironmentCatalogInstance)Bench.Data(back.Find("Calm1"))).CatalogData);
		}

		[Fact]
		public void CatalogMaterialsComponentsRelationshipsAndAWbsReachTheConcept()
		{
			using var b = new Bench();
			b.Main.SelectionSet.Add(b.Root.Find("Studies"));
			// Catalogs may not be created under Studies; the command reports this in a message
			// box, whose text Run returns.
			Assert.Equal(new[] { "Restrictions on parent taxonomy are incompatable with cataloge" }, b.Run("_CreateCatalog"));
			b.Run("_Cancel");
			b.Main.SelectionSet.Add(b.Root.Find("Catalogs"));
			b.Run("_CreateCatalog");
			b.Run("Cat");
			var catalog = (Catalog)Bench.Data(b.Root.Find("Cat"));
			// densityType "Volume" and "area" each map to a material class, as the asserts on
			// Steel and Plate show.
			System.IO.File.WriteAllText(b.File("mat.xml"), "<Materials><Material name=\"Steel\" densityType=\"Volume\" density=\"7850\" /><Material name=\"Plate\" densityType=\"area\" density=\"40\" /></Materials>");
			b.Main.SelectionSet.Add(catalog.Find("Materials"));
			b.Run("_ImportMaterialCatalog");
			b.Run(b.File("mat.xml"));
			Assert.Equal("Steel,Plate", Names((ITaxonomy)catalog.Find("Materials")));
			Assert.Equal(7850, ((VolumeMaterial)Bench.Data(catalog.Find("Steel"))).Density);
			Assert.IsType<AreaMaterial>(Bench.Data(catalog.Find("Plate")));

			b.AddHullAndEngine();
			// Each line copies a catalog part into Boat's components under the given name; Hull1
			// keeps the mass 7 set by the script.
			b.Run("_AddComponentToConcept Studies/S/Concepts/Boat Catalogs/Hull Hull1");
			b.Run("_AddComponentToConcept Studies/S/Concepts/Boat Catalogs/Engine Motor");
			Assert.Equal("Hull1,Motor", Names(b.Boat.ComponentTaxonomy));
			var hull1 = (IComponent)Bench.Data(b.Boat.ComponentTaxonomy.Find("Hull1"));
			Assert.IsType<Norsavan.ProductModel.Hull>(hull1);
			Assert.Equal(7, hull1.Mass);
			var engine = (Norsavan.ProductModel.DieselEngine)Bench.Data(b.Boat.ComponentTaxonomy.Find("Motor"));

			// Motor is selected before Hull1; the relationship is stored on the engine and points
			// at the hull.
			b.Main.SelectionSet.Add(b.Boat.ComponentTaxonomy.Find("Motor"));
			b.Main.SelectionSet.Add(b.Boat.ComponentTaxonomy.Find("Hull1"));
			b.Run("_CreateComponentRelationship");
			// The two empty lines accept the offered relationship settings, which give PartOf.
			b.Run("");
			b.Run("");
			var relation = (IComponentRelationship)Assert.Single(engine.GetInstanceAttributes(typeof(ComponentRelationshipInstanceAttribute), typeof(ComponentRelationship))).Data;
			Assert.Equal(ComponentRelationshipType.PartOf, relation.RelationshipType);
			Assert.Same(hull1, relation.Component);
			b.Main.SelectionSet.Add(b.Boat.ComponentTaxonomy.Find("Motor"));
			b.Run("_ShowRelatedComponent");
			// _ShowRelatedComponent replaces the selection with the related component alone.
			Assert.Same(hull1, Assert.Single(b.Main.SelectionSet));

			System.IO.File.WriteAllText(b.File("wbs.xml"), "<WBS><Account name=\"100\" title=\"Hull\"><Account name=\"110\" title=\"Plating\" /></Account><Account name=\"200\" title=\"Machinery\" /></WBS>");
			b.Run("_CreateWorkBreakdownStructure Studies/S/Concepts/Boat " + b.File("wbs.xml"));
			// Each account becomes a taxonomy named "name-title", and nested accounts become its
			// children, so 110 appears under 100-Hull.
			Assert.Equal("100-Hull,200-Machinery", Names(b.Boat.WorkBreakdownStructure));
			Assert.Equal("110-Plating", Names((ITaxonomy)b.Boat.WorkBreakdownStructure.Find("100-Hull")));
		}

		[Fact]
		public void ASimulationGetsItsSolverRunsExportsItsHistoryAndIsCleared()
		{
			using var b = new Bench();
			var leaf = b.AddSimulation(out var sim);
			var body = sim.Bodies[0];

			b.Main.SelectionSet.Add(leaf);
			b.Run("_ChangeSolverType");
			b.Run("");
			// The empty line accepts the first prompt; the next line picks the solver by its enum
			// name.
			b.Run("RungeKutta4");
			Assert.Equal(DifferentialEquationSolverType.RungeKutta4, body.SystemOfEquations.SolverType);
			b.Main.SelectionSet.Add(leaf);
			b.Run("_RunAll");
			b.Run("");
			b.Run("");
			// The two empty lines accept the run's prompts; one run leaves exactly one history on
			// the body.
			var history = Assert.Single(body.Histories);

			// The history is selected as a DecomposedPart of the body so the export command finds
			// it.
			b.Main.SelectionSet.Add(new DecomposedPart(body, body.Histories[0], "History"));
			b.Run("_ExportHistory");
			b.Run("");
			b.Run(b.File("h.csv"));
			string[] lines = System.IO.File.ReadAllLines(b.File("h.csv"));
			Assert.Equal(4 + history.Count, lines.Length);
			int u = Array.IndexOf(lines[1].Split(','), "\"u\"");
			Assert.Equal("\"kn\"", lines[3].Split(',')[u]);
			string[] last = lines.Last().Split(',');
			// X = 1 m after 1 s at 1 m/s, u = 1 m/s in knots (1852 m per 3600 s)
			Assert.Equal(new[] { 1.0, 1.0, System.Math.Round(3600 / 1852.0, 9) }, new[] { last[0], last[1], last[u] }.Select(v => System.Math.Round(double.Parse(v, CultureInfo.InvariantCulture), 9)));

			b.Main.SelectionSet.Add(leaf);
			b.Run("_ClearHistories");
			b.Run("");
			// The second prompt's confirmation shows one message box naming Run1, ending with a
			// newline.
			Assert.Equal(new[] { "All histories in simulation Run1" + Environment.NewLine }, b.Run(""));
			Assert.Empty(body.Histories);

			var forces = new ForceModelConfiguration();
			forces.AddForceModel("Load", typeof(Norsavan.ProductModel.WeightForceModel).AssemblyQualifiedName);
			forces.AddDataService("Waves", typeof(Norsavan.ProductModel.EnvironmentDataService).AssemblyQualifiedName);
			b.Main.Document.AddInstance(forces);
			((ITaxonomy)b.Study.Find("Force Model Configurations")).AppendChildTaxon("Forces", forces);
			// ForceModels clears only the force models, leaving the Waves data service; All then
			// clears the data services too.
			b.Run("_ClearForceModelConfiguration Studies/S/Forces ForceModels");
			Assert.Empty(forces.ForceModelNames);
			Assert.Equal("Waves", Assert.Single(forces.DataServiceNames));
			b.Run("_ClearForceModelConfiguration Studies/S/Forces All");
			Assert.Empty(forces.DataServiceNames);
		}

		[Fact]
		public void TheSimulationFormsRunPlayAndListTheSelectedSimulation()
		{
			using var b = new Bench();
			var leaf = b.AddSimulation(out var sim);
			b.Main.SelectionSet.Add(leaf);
			// Accept confirms the dialog that sets up the interactive run, which opens as page
			// "Run All View: 01".
			b.Run("RunAllInteractive", Bench.Accept);
			var run = (RunInteractiveForm)b.Pages.Single(p => p.Title == "Run All View: 01").Control;
			Bench.Field<Button>(run, "_btnStart").PerformClick();
			var log = Bench.Field<RichTextBox>(run, "_txtBox");
			// The run finishes on other threads, so messages are pumped for up to 30 s until the
			// log reports it.
			for (var until = DateTime.Now.AddSeconds(30); DateTime.Now < until && !log.Text.Contains("Finished 1 Simulations");)
				Application.DoEvents();
			Assert.Contains("Finished 1 Simulations", log.Text);
			Assert.Equal(10, Assert.Single(sim.Bodies[0].Histories).Count);

			b.Run("PlaySimulation Studies/S/Run1");
			// Playing the simulation adds a second history and leaves the simulation Ready.
			Assert.Equal(2, sim.Bodies[0].Histories.Count);
			Assert.Equal(SimulationStatus.Ready, sim.CurrentStatus);

			b.Main.SelectionSet.Add(leaf);
			b.Run("CreateDynamicSimulationView", Bench.Accept);
			var view = (DynamicSimulationView)b.Pages.Single(p => p.Title == "Simulation View: 01").Control;
			Assert.Same(leaf, Assert.Single(view.Presenter.Simulations));
			b.Run("CreateTaxonByIDView Simulations");
			var ids = Bench.Field<DataGridView>(b.Pages.Single(p => p.Title == "Simulation Taxons").Control, "_taxons");
			Assert.Equal("Run1", Assert.Single(ids.Rows.Cast<DataGridViewRow>()).Cells["_fullName"].Value);

			// two parallel threads and a second click while running record each of two simulations once
			var sim2 = new DynamicSimulation(new EulerDynamicState { U = 1 }.StateVector, b.Boat, true) { BeginTime = 0, EndTime = 1, TimeStep = 0.1 };
			b.Main.Document.AddInstance(sim2);
			run.SimulationTaxons.Add((ILeafTaxon)((ITaxonomy)b.Study.Find("Simulations")).AppendChildTaxon("Run2", sim2));
			// With two parallel simulations and Run2 added, the next start runs Run1 and Run2
			// together.
			b.Main.Preferences["ParallelSims"] = "2";
			b.Pages.Single(p => p.Control == run).Selected = true;
			Bench.Field<Button>(run, "_btnStart").PerformClick();
			// The second click comes while the runs are active and must start nothing more.
			Bench.Field<Button>(run, "_btnStart").PerformClick();
			var threads = Bench.Field<List<System.Threading.Thread>>(run, "_threads");
			for (var until = DateTime.Now.AddSeconds(30); DateTime.Now < until && threads.Any(t => t.IsAlive);)
				Application.DoEvents();
			// Three starts: one from the first run plus one each for Run1 and Run2; Run1's three
			// histories are that run, the play and this one.
			Assert.Equal(3, System.Text.RegularExpressions.Regex.Matches(log.Text, "Starting Simulation").Count);
			Assert.Equal(3, sim.Bodies[0].Histories.Count);
			Assert.Equal(10, Assert.Single(sim2.Bodies[0].Histories).Count);
		}

		/// <summary>Presses the dialog's OK with each text in its box, checking that the dialog stays open each time,
		/// and gives the titles of the message boxes it showed, each answered with OK.</summary>
		static List<string> OkWithEachText(Form form, string textBox, string okButton, params string[] texts)
		{
			var boxes = new List<string>();
			using var timer = new Timer { Interval = 100 };
			// Every modal form is closed with OK and its title recorded, e.g. two "View
			// Properties" boxes for "" and "thick".
			timer.Tick += (s, e) => { var box = Application.OpenForms.Cast<Form>().LastOrDefault(x => x.Modal); if (box != null) { boxes.Add(box.Text); box.DialogResult = DialogResult.OK; } };
			timer.Start();
			foreach (string text in texts)
			{
				Bench.Field<TextBox>(form, textBox).Text = text;
				Bench.Field<Button>(form, okButton).PerformClick();
				// DialogResult still None means OK did not close the form after rejecting the
				// text.
				Assert.Equal(DialogResult.None, form.DialogResult);
			}
			return boxes;
		}

		[Fact]
		public void TheViewPropertiesDialogStaysOpenAndChangesNothingForAWeightThatIsNotANumber()
		{
			var properties = new ViewProperties();
			RenderingType flags = properties.RenderOptions;
			using var form = new FenleLio.Framework.Client.Winforms.ViewPropertiesForm { ViewProperties = properties };
			form.Show();
			// Toggling the Solid box gives the form a change that would show in RenderOptions if
			// the rejected OK applied it.
			Bench.Field<CheckBox>(form, "cbSolid").Checked ^= true;
			Assert.Equal(new[] { "View Properties", "View Properties" }, OkWithEachText(form, "txLineWeight", "bOk", "", "thick"));
			Assert.Equal(flags, properties.RenderOptions);
			// LineWeight stays at its starting value of 3.
			Assert.Equal(3f, properties.LineWeight);
		}

		[Fact]
		public void TheCuttingPlaneDialogStaysOpenAndChangesNothingForADistanceThatIsNotANumber()
		{
			using var form = new FenleLio.Framework.Client.Winforms.CuttingPlaneForm { Normal = new Vector3d(0, 0, -1), Distance = 2 };
			form.Show();
			// Choosing station gives the form a change that would alter Normal if a rejected OK
			// applied it.
			Bench.Field<RadioButton>(form, "_rbStation").Checked = true;
			Assert.Equal(new[] { "Cutting Plane Definition", "Cutting Plane Definition" }, OkWithEachText(form, "_txDistance", "_btnOK", "", "deep"));
			Assert.Equal(new[] { 0d, 0d, -1d }, new[] { form.Normal.X, form.Normal.Y, form.Normal.Z });
			Assert.Equal(2, form.Distance);
		}

		[Fact]
		public void TheCuttingPlaneDialogKeepsAnOffAxisNormalAcceptedOnItsOwnSide()
		{
			// 0.6² + 0.8² = 1, so the normal is already unit length and OK returns it unchanged.
			using var form = new FenleLio.Framework.Client.Winforms.CuttingPlaneForm { Normal = new Vector3d(0, -0.6, -0.8), Distance = 1 };
			form.Show();
			Bench.Field<Button>(form, "_btnOK").PerformClick();
			Assert.Equal(new[] { 0d, -0.6, -0.8 }, new[] { form.Normal.X, form.Normal.Y, form.Normal.Z });
		}

		[Fact]
		public void AGraphicsWindowShowsTheConceptProjectsCutsCapturesAndTheComponentMeshExports()
		{
			using var b = new Bench();
			b.AddHullAndEngine();
			b.Run("_AddComponentToConcept Studies/S/Concepts/Boat Catalogs/Hull Hull");

			// The words are the window name, the view type and its assembly; the page title is the
			// name with a counter, "Hull 01".
			b.Run("NewGraphicsWindow Hull FenleLio.Graphics3d.Winforms.TaxonGeometryView FenleLio.Graphics3d.Winforms");
			var view = (IGraphic3dMVPView)b.Pages.Single(p => p.Title == "Hull 01").Control;
			b.Main.SelectionSet.Add(b.Study.Find("Boat"));
			b.Run("SetViewpart", Bench.Accept);
			// The Boat taxon selected before SetViewpart becomes the view's only view part.
			Assert.Same(b.Study.Find("Boat"), Assert.Single((IEnumerable<object>)((ITaxonGeometryPresenter)view.Presenter).ViewPart));
			b.Run("FitScene");
			b.Run("SetGraphicProjection Parallel");
			Assert.Equal(Camera.Projection.Parallel, view.Presenter.CameraTransform.ProjectionType);
			b.Run("ShowNormals true");
			Assert.True(view.Presenter.RootNode.Attributes.Primitive.Value.HasFlag(PrimitiveType.Normals));
			b.Run("InsertCuttingPlane {0,0,1} 1");
			// Inserting a plane adds one clipping plane to the presenter; disabling removes it.
			Assert.Single(Bench.Field<System.Collections.ICollection>(view.Presenter, "_clippingPlanes"));
			b.Run("DisableCuttingPlane");
			Assert.Empty(Bench.Field<System.Collections.ICollection>(view.Presenter, "_clippingPlanes"));
			b.Run("CopyCaptureToClipboard");
			Assert.True(Clipboard.ContainsImage());
			// The capture becomes the command result as a bitmap as wide as the view's client
			// area.
			Assert.Equal(((System.Windows.Forms.Control)view).ClientSize.Width, ((Bitmap)CommandMgr.Singleton.Result).Width);

			// the chosen rendering type reaches the view: the hull's mesh inks fewer pixels than its solid
			var inked = new Dictionary<string, int>();
			foreach (string type in new[] { "Mesh", "Solid" })
			{
				b.Run("_SetRenderingProperties " + type + " 1 1");
				b.Run("CopyCaptureToClipboard");
				var capture = (Bitmap)CommandMgr.Singleton.Result;
				// The top-left pixel is taken as background, and every pixel of another colour
				// counts as inked.
				inked[type] = Enumerable.Range(0, capture.Width * capture.Height).Count(i => capture.GetPixel(i % capture.Width, i / capture.Width) != capture.GetPixel(0, 0));
			}
			// Solid was set last, so the root node draws triangles.
			Assert.Equal(PrimitiveType.Triangles, view.Presenter.RootNode.Attributes.Primitive.Value);
			Assert.InRange(inked["Mesh"], 1, inked["Solid"] - 1);

			// the turntable's frames end as a movie file through the encoder App.config names
			Assert.Empty(b.Run("ExportMovie", form =>
			{
				Bench.Field<TextBox>(form, "_filenameTextBox").Text = b.File("turn.avi");
				var export = Bench.Field<Button>(form, "_exportButton");
				export.PerformClick();
				// Export runs while the button is disabled; messages are pumped for up to 60 s
				// until it is enabled again, then the form is closed.
				for (var until = DateTime.Now.AddSeconds(60); DateTime.Now < until && !export.Enabled;)
					Application.DoEvents();
				form.Close();
			}));
			Assert.True(new FileInfo(b.File("turn.avi")).Length > 0);

			// The component Hull, copied from the script's hull, is the one whose mesh is
			// exported.
			b.Main.SelectionSet.Add(b.Boat.ComponentTaxonomy.Find("Hull"));
			b.Run("_ExportComponentMesh");
			b.Run(b.File("box.ply"));
			string[] ply = System.IO.File.ReadAllLines(b.File("box.ply"));
			Assert.Equal(new[] { "element vertex 8", "element face 6" }, new[] { ply[3], ply[7] });
			// The box's corners (2,3,4) and (0,0,0) appear among the vertex lines that follow the
			// header.
			Assert.Equal(new[] { "2 3 4", "0 0 0" }, new[] { ply[10], ply[16] });
		}

		[Fact]
		public void ACuttingPlaneAlongANegativeNormalLiesAtTheTypedDistance()
		{
			using var b = new Bench();
			var view = new FenleLio.Graphics3d.Winforms.TaxonGeometryView();
			// The view is added straight to the active leaf, so InsertCuttingPlane acts on it.
			b.Main.TabbedGroups.ActiveLeaf.TabPages.Add(new TabPage("Cut", view));
			b.Run("InsertCuttingPlane {-1,0,0} 5");

			var plane = Assert.Single(Bench.Field<List<Plane>>(view.Presenter, "_clippingPlanes"));
			// With normal {-1,0,0} and distance 5 the plane passes through (-5,0,0), so that
			// point's distance is 0 to 9 places.
			Assert.Equal(0, plane.DistanceTo(new Point3DVal(-5, 0, 0)), 9);
		}

		[Fact]
		public void TestGeometryArgumentsPrintsEachTypedGeometryArgument()
		{
			using var b = new Bench();
			var output = new StringWriter();
			var console = Console.Out;
			// The command prints to the console, so Console.Out is redirected for the run and
			// restored in finally.
			Console.SetOut(output);
			try
			{
				b.Run("_TestGeometryArguments true word 2.5 {4,5} {1,0,0} {0,1,0}");
				// The six arguments on the first line fill the scalar and single-vector prompts;
				// each following line answers one more prompt, and "{0,0,1} {1,1,1}" answers two.
				foreach (string line in new[] { "{{1,2,3},{4,5,6}}", "{{7,8,9}}", "{0,0,1} {1,1,1}", "{{1,0,0}}", "{{2,2,2},{3,3,3}}" })
					b.Run(line);
			}
			finally { Console.SetOut(console); }
			// Doubles and the Vector3d and Point3d types print with " m", while the Val types
			// print without a unit.
			Assert.Equal(new[] { "Bool: True", "String: word", "Double: 2.5 m", "DoubleCollection: {4 m, 5 m}", "Vector3DVal: {1,0,0}", "Point3DVal: {0,1,0}",
				"Vector3DValCollection: {{1,2,3}, {4,5,6}}", "Point3DValCollection: {{7,8,9}}", "Vector3d: {0,0,1} m", "Point3d: {1,1,1} m",
				"Vector3dCollection: {{1,0,0} m}", "Point3dCollection: {{2,2,2} m, {3,3,3} m}" },
				output.ToString().Split(new[] { Environment.NewLine }, StringSplitOptions.RemoveEmptyEntries));
		}
	}
}
