using System;
using System.Linq;
using System.Windows.Forms;
using Aga.Controls2.Tree;
using Pritatia.Commands;
using Pritatia.Controls;
using Pritatia.Forms;
using Pritatia.PlugIn;
using Pritatia.Utilities;
using RMA.OpenNURBS;
using RMA.Rhino;
using RMA.UI;
using Xunit;
using static Pritatia.Tests.PlugInFixture;

namespace Pritatia.Tests
{
	/// <summary>
	/// Load and shell: the licence and about commands run as typed; the others past their own
	/// licence check, doing what each command does after it (forms driven as a user would).
	/// </summary>
	public class ShellJobsTests
	{
		[Fact]
		public void LicenseDialogShowsTheRefusalAndAScriptedForceUpdateFails()
		{
			PlugInFixture.NewDocument();
			Assert.True(PlugInFixture.Run("OrcaLicense Enter"));
			Assert.False(PlugInFixture.Run("OrcaLicense ForceUpdate"));
			// An interactive run shows the licence dialog.
			string status = null;
			WhenShown<OrcaLicenseForm>(f => { status = Field<TextBox>(f, "_txtStatus").Text; Click(f, "_btnClose"); });
			Assert.Equal(DialogResult.OK, new OrcaLicenseForm().ShowDialog());
			Assert.StartsWith("An error occurred while attempting to authorize MisaDex.", status);
		}

		[Fact]
		public void AboutShowsNameVersionAndNoLicence()
		{
			PlugInFixture.NewDocument();
			string title = null, status = null;
			WhenShown<AboutForm>(f => { title = f._rtbTitle.Text; status = f._rtbLicenseStatus.Text; f.Close(); });
			Assert.True(PlugInFixture.Run("OrcaAbout"));
			Assert.StartsWith(PlugInFixture.Start().Name + " Version ", title);
			Assert.Equal("No MisaDex License found", status);
		}

		[Fact]
		public void PropertiesFormAppliesTitleOwnFluidDensityAndGravity()
		{
			// What OrcaProperties does interactively past its check: the settings form, then on OK
			// the document is regenerated and marked modified.
			Rhino.RhinoDoc doc = PlugInFixture.NewDocument();
			OrcaManager m = OrcaManager.Instance;
			string title = m.ProjectTitle;
			DisplacerFluidType fluid = m.FluidType;
			double g = m.GravitationalConstant;
			try
			{
				WhenShown<OrcaSettingsForm>(f =>
				{
					Field<TextBox>(f, "_txtProjectTitle").Text = "Box barge";
					Field<ComboBox>(f, "_cmbFluid").SelectedItem = DisplacerFluidType.Other;
					Field<TextBox>(f, "_txtDensity").Text = "1010";
					Field<TextBox>(f, "_txtGravity").Text = "9.81";
					Click(f, "_btnOK");
				});
				Assert.Equal(DialogResult.OK, new OrcaSettingsForm().ShowDialog());
				RhUtil.RhinoApp().ActiveDoc().Regen();
				RhUtil.RhinoApp().ActiveDoc().SetModifiedFlag(true);
				Assert.Equal("Box barge", m.ProjectTitle);
				Assert.Equal(DisplacerFluidType.Other, m.FluidType);
				Assert.Equal(1010, m.FluidDensity, 9);
				Assert.Equal(9.81, m.GravitationalConstant, 9);
				Assert.True(doc.Modified);
			}
			finally
			{
				m.ProjectTitle = title; m.FluidType = fluid; m.GravitationalConstant = g;
			}
		}

		[Fact]
		public void UnitsPreferencesChooseFeetForTheCustomSystem()
		{
			// Units... on the settings form opens the units preferences; the custom system with feet
			// for length is chosen and both forms are closed with OK.
			PlugInFixture.NewDocument();
			UnitsManager units = OrcaManager.Instance.GetUnitsManager();
			try
			{
				WhenShown<OrcaSettingsForm>(f =>
				{
					WhenShown<UnitsPreferencesForm>(u =>
					{
						Field<ComboBox>(u, "_cmbUnits").Text = UnitsManager.CustomSystem;
						var model = (UnitsPreferencesForm.UnitsTreeModel)Field<TreeViewAdv>(u, "_tree").Model;
						model.SelectUnitBasis(units.FindUnit("length", "ft"));
						Click(u, "button4");
					});
					Click(f, "_btnUnits");
					Click(f, "_btnOK");
				});
				Assert.Equal(DialogResult.OK, new OrcaSettingsForm().ShowDialog());
				Assert.Equal(UnitsManager.CustomSystem, units.CurrentSystemName);
				Assert.Equal("ft", units.Label("length"));
				Assert.Equal(10, units.ToDisplay("length", 3.048), 9);
			}
			finally
			{
				units.SetCustomSystemUnits(UnitsManager.CustomSystem, new[] { "length.m" });
				units.CurrentSystemName = UnitsManager.SISystem;
			}
		}

		[Fact]
		public void ShowTreeShowsTheDockBarWithTheLayersAndTheirObjects()
		{
			// What OrcaShowTree does past its check when asked to show the tree.
			Rhino.RhinoDoc doc = PlugInFixture.NewDocument();
			Guid box = PlugInFixture.AddBox(doc, 10, 4, 3);
			PritatiaPlugInData data = PritatiaPlugInData.Singleton;
			Guid id = OrcaTreeDockBar.ID();
			MRhinoDockBarManager.ShowDockBar(id, true, false);
			if (data.TreeTabPagesControl.Pages.Count < 1)
			{
				TabPage page = new TabPage();
				page.Controls.Add(new LayerTreeView(data.TreeTabPagesControl.Size.Width - 6, data) { Dock = DockStyle.Fill });
				data.TreeTabPagesControl.Pages.Add(page);
			}
			Assert.True(MRhinoDockBarManager.IsDockBarVisible(id));
			ITreeModel model = ((LayerTreeView)((TabPage)data.TreeTabPagesControl.Pages[0]).Controls[0]).Model;
			RhinoTreeNode[] layers = model.GetChildren(TreePath.Empty).Cast<RhinoTreeNode>().ToArray();
			Assert.Equal(doc.Layers.Count, layers.Length);
			Assert.Contains(layers.SelectMany(l => model.GetChildren(new TreePath(new object[] { l })).Cast<RhinoTreeNode>()), n => n.Guid == box);
		}

		[Fact]
		public void LayoutCachesTheModelViewsAndRestoresThem()
		{
			// OrcaLayout past its check: Cache copies the model viewports; once the views have changed,
			// Restore closes them and puts the cached ones back.
			PlugInFixture.NewDocument();
			MRhinoDoc doc = RhUtil.RhinoApp().ActiveDoc();
			var command = new OrcaCacheViewportsCommand();
			MRhinoView[] views = null;
			Func<string[]> layout = () => { doc.GetViewList(ref views, true, true); return views.Select(Describe).ToArray(); };
			string[] before = layout();
			Type("Cache");
			Assert.Equal(IRhinoCommand.result.success, Call(command, "CacheOrRestore", new InteractiveContext()));
			Assert.Equal(before.Length, OrcaManager.Instance.CachedViewports().Count);
			doc.CloseRhinoView(views[0]);
			views[1].MainViewport().SetName("Changed");
			Assert.NotEqual(before, layout());
			Type("Restore");
			Assert.Equal(IRhinoCommand.result.success, Call(command, "CacheOrRestore", new InteractiveContext()));
			Assert.Equal(before, layout());
		}

		[Fact]
		public void ViewportsNameTheFourViewsByRoleWithTheShipsPlanes()
		{
			// OrcaViewports past its check: the four-view layout, then each model view takes its role
			// from its projection and plane, with the role's name, projection and plane of the ship's
			// axes (bow +x, port +y, up +z).
			PlugInFixture.NewDocument();
			MRhinoDoc doc = RhUtil.RhinoApp().ActiveDoc();
			MRhinoView[] views = null;
			doc.GetViewList(ref views, true, true);
			doc.CloseRhinoView(views[0]);
			Assert.Equal(IRhinoCommand.result.success, Call(new OrcaViewportsCommand(), "SetUpViews"));
			doc.GetViewList(ref views, true, true);
			Assert.Equal(new[] { "BodyPlan parallel_view 1 0 0", "Perspective perspective_view 0 0 1", "PlanView parallel_view 0 0 1", "Profile parallel_view 0 -1 0" },
				views.Select(Describe).OrderBy(v => v));
		}

		/// <summary>A view's name, projection and construction plane normal.</summary>
		private static string Describe(MRhinoView view)
		{
			MRhinoViewport vp = view.MainViewport();
			var n = vp.ConstructionPlane().m_plane.Normal();
			return string.Join(" ", vp.Name(), vp.Projection(), Math.Round(n.x) + 0.0, Math.Round(n.y) + 0.0, Math.Round(n.z) + 0.0);
		}

		[Fact]
		public void ResetProductModelIdKeepsTheModelAndItsStudies()
		{
			// A scripted OrcaResetProductModelId past its check resets at once: the model's database
			// (and so every moniker) gets a new Guid, the studies and their concepts stay, and the
			// new id is what the model file saves and reads back (the load's initialisation included).
			// It starts from a new model, as after a new file.
			PlugInFixture.Start();
			OrcaManager.Singleton.ResetWithNewDocument();
			OrcaManager m = OrcaManager.Singleton;
			PritatiaPlugInData data = PritatiaPlugInData.Singleton;
			Assert.True(data.InitializeOrcaProductModel());
			Func<FenleLio.Framework.IReferenceable, Guid> db = r => r.Moniker.DatabaseGuid;
			Func<string[]> model = () => data.Studies.SelectMany(s => s.ConceptTaxonomy.GetLeafDescendents()
				.Select(l => (FenleLio.Framework.IReferenceable)l.Data).Prepend((FenleLio.Framework.IReferenceable)s))
				.Select(r => r.GetType().Name + r.Moniker.InstanceGuid + (db(r) == m.Databases[0].Guid)).ToArray();
			MRhinoPointObject point = RhUtil.RhinoApp().ActiveDoc().AddPointObject(new On3dPoint(1, 2, 3));
			var item = new WeightAndCost.OrcaWeightCostComponent(point.ModelObjectId()) { IsPointComponent = true };
			m.AddInstance(item);
			Assert.True(data.WeightCostStudy.AddComponent("Point", item, true));
			point.Attributes().SetUserString("OrcaComponent", item.GetMoniker().MonikerAsString());
			Guid before = db(m.GetEntryPoint("ProductModel"));
			string[] kept = model();
			Assert.Equal(5, kept.Length);
			Assert.Equal(2, kept.Count(s => s.StartsWith("StabilityConcept")));
			m.ResetProductModelId();
			Guid after = db(m.GetEntryPoint("ProductModel"));
			Assert.NotEqual(before, after);
			Assert.Equal(new[] { after }, m.Databases.Select(d => d.Guid));
			Assert.Equal(kept, model());
			string link = null;
			Assert.True(point.Attributes().GetUserString("OrcaComponent", ref link) && link.Contains(after.ToString("D")) && !link.Contains(before.ToString("D")), link);
			System.IO.MemoryStream file = new System.IO.MemoryStream();
			Assert.True(m.Write((MRhinoDoc)null, new OnBinaryArchive(file, true), null));
			Assert.True(m.Read(null, new OnBinaryArchive(new System.IO.MemoryStream(file.ToArray()), false), null, DocumentReadMode.Open));
			Assert.True(data.InitializeOrcaProductModel());
			Assert.Equal(after, db(m.GetEntryPoint("ProductModel")));
			Assert.Equal(kept, model());
		}

		[Fact]
		public void PointsOfInterestFormAddsAPickedPoint()
		{
			// What OrcaPointsOfInterest does interactively past its check: Place closes the form with
			// Retry, the picked point is added, the form shows again and OK replaces the stored list.
			PlugInFixture.NewDocument();
			PritatiaPlugInData data = PritatiaPlugInData.Singleton;
			var saved = data.PointsOfInterest.ToList();
			try
			{
				PointsOfInterestForm form = new PointsOfInterestForm(data.PointsOfInterest);
				WhenShown<PointsOfInterestForm>(f => Click(f, "_btnPlace"));
				Assert.Equal(DialogResult.Retry, form.ShowDialog());
				Assert.True(form.InAddPoints);
				form.AddPoint(new On3dPoint(1, 2, 3));
				WhenShown<PointsOfInterestForm>(f => Click(f, "_btnOK"));
				Assert.Equal(DialogResult.OK, form.ShowDialog());
				data.PointsOfInterest.Clear();
				foreach (var poi in form.PointsOfInterest)
					data.PointsOfInterest.Add(poi);

				var added = data.PointsOfInterest.Last();
				Assert.Equal(saved.Count + 1, data.PointsOfInterest.Count);
				Assert.Equal("New POI", added.Name);
				Assert.True(added.Calculate);
				Assert.Equal(new[] { 1.0, 2, 3 }, new[] { added.BodyLocation.X, added.BodyLocation.Y, added.BodyLocation.Z });
			}
			finally
			{
				data.PointsOfInterest.Clear();
				foreach (var poi in saved) data.PointsOfInterest.Add(poi);
			}
		}

		[Fact]
		public void PointsOfInterestFormCancelKeepsTheStoredCoordinates()
		{
			// OrcaPointsOfInterest interactively: X of a stored point is edited in the grid, then
			// Cancel; the command keeps the stored list, which must still hold the point as it was.
			PlugInFixture.NewDocument();
			PritatiaPlugInData data = PritatiaPlugInData.Singleton;
			var saved = data.PointsOfInterest.ToList();
			try
			{
				data.PointsOfInterest.Clear();
				data.PointsOfInterest.Add(new PointOfInterest("Bow", new FenleLio.Geometry.Point3d(1, 2, 3), true, false));
				PointsOfInterestForm form = new PointsOfInterestForm(data.PointsOfInterest);
				Assert.Equal(DialogResult.Cancel, Drive(form, f =>
				{
					var grid = (SourceGrid.Grid)Find(f, "_gridPOI");
					grid.Selection.Focus(new SourceGrid.Position(1, 3), true);
					Field<SourceGrid.Cells.Editors.EditorBase>(f, "doubleEditor").Control.Text = "7";
					grid.Selection.Focus(new SourceGrid.Position(1, 1), true);
					Click(f, "_btnCancel");
				}));
				Assert.Equal(7.0, form.PointsOfInterest.Single().BodyLocation.X);
				Assert.Equal(1.0, data.PointsOfInterest.Single().BodyLocation.X);
			}
			finally
			{
				data.PointsOfInterest.Clear();
				foreach (var poi in saved) data.PointsOfInterest.Add(poi);
			}
		}

		[Fact]
		public void ScriptingObjectGivesTheShipAxes()
		{
			OrcaScriptData script = (OrcaScriptData)PlugInFixture.Start().GetPlugInObject();
			// Bow along +x, up +z: starboard is -y.
			Func<object, double[]> xyz = v => new[] { ((On3dVector)v).x, ((On3dVector)v).y, ((On3dVector)v).z };
			Assert.Equal(new[] { 1.0, 0, 0 }, xyz(script.ForwardVector()));
			Assert.Equal(new[] { 0.0, 0, 1 }, xyz(script.UpVector()));
			Assert.Equal(new[] { 0.0, -1, 0 }, xyz(script.StarboardVector()));
		}
	}
}
