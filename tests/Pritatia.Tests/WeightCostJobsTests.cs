/*
 * Drives the weight and cost workflow on a fresh document from PlugInFixture. Weight points are
 * added through AddPoint, which mirrors the create command. The point dialog, manager form, report
 * form and stock material form are then run through the fixture's Drive, Find and Click helpers.
 * The stock material tests swap OrcaStockMaterialManager.Singleton for a test library and restore
 * it in finally, so later tests see the previous library. ManageStockMaterials writes a form's
 * result back to the singleton and saves it, so it belongs after the form has closed with OK.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using Pritatia.Forms;
using Pritatia.PlugIn;
using Pritatia.Utilities;
using Pritatia.WeightAndCost;
using RMA.OpenNURBS;
using RMA.Rhino;
using SourceGrid;
using Xunit;
using static Pritatia.Tests.PlugInFixture;

namespace Pritatia.Tests
{
	/// <summary>
	/// Weight and cost commands. Each checks the "Weight and Cost" licence module first, and that
	/// check refuses here; these tests run what the command does once its check has passed, through
	/// the same 019 classes and the forms it opens (driven as a user would), on the set-up of
	/// <see cref="PlugInFixture"/>. Weights are shown in the SI display unit t (1000 kg force).
	/// </summary>
	public class WeightCostJobsTests
	{
		[Fact]
		public void CreateWeightCostPointFromItsDialogPlacesAndWeighsTheItem()
		{
			PlugInFixture.NewDocument();
			var dialog = new PointComponentForm();
			// The coordinates are set through the dialog's properties, while the name, weight and
			// costs are typed into its text boxes. Clicking OK must close the dialog with
			// DialogResult.OK.
			Assert.Equal(DialogResult.OK, Drive(dialog, f =>
			{
				Find(f, "_txtName").Text = "Engine";
				dialog.LCG = 12;
				dialog.TCG = 0.5;
				dialog.VCG = 1.5;
				Find(f, "_txtWeight").Text = "2";
				Find(f, "_txtMaterialCost").Text = "1500";
				Find(f, "_txtLaborCost").Text = "300";
				Click(f, "_btnOK");
			}));
			// No material was picked, so the item stays a plain weight point with no stock
			// material.
			Assert.Null(dialog.Material);
			// The dialog's values feed AddPoint just as the command would use them after OK.
			OrcaWeightCostComponent item = AddPoint(dialog.GeometryName, dialog.LCG, dialog.TCG, dialog.VCG, dialog.Weight, dialog.MaterialCost, dialog.LaborCost);

			// 2 t is a mass of 2000 kg at (12, 0.5, 1.5), linked to its point object by name and moniker.
			MRhinoObject point = item.LookupObject();
			Assert.Equal("Engine", point.Attributes().m_name);
			Assert.Same(item, WeightCostStudy.GetOrcaWeightCostComponentFromRhinoBlockInstance(point));
			Assert.Equal("Engine", PritatiaPlugInData.Singleton.WeightCostStudy.GetComponentNames()[item]);
			Assert.Equal(2000, item.Mass, 9);
			Assert.Equal(new[] { 12, 0.5, 1.5 }, new[] { item.CenterOfMass.X, item.CenterOfMass.Y, item.CenterOfMass.Z });
			// The item keeps material 1500 and labour 300, so their sum is 1800.
			Assert.Equal(1800, item.MaterialCost + item.LaborCost, 9);
		}

		[Fact]
		public void ManageWeightCostShowsTotalsAndDisablingAnItemTakesItOut()
		{
			PlugInFixture.NewDocument();
			OrcaWeightCostComponent engine = AddPoint("Engine", 12, 0.5, 1.5, 2, 1500, 300);
			OrcaWeightCostComponent tank = AddPoint("Tank", 2, -1, 4, 3, 500, 100);
			string[] before = null, after = null;
			var manager = new WeightCostManagerForm(PritatiaPlugInData.Singleton.WeightCostStudy);
			// OrcaManageWeightCost past its check: the manager on the study; the tank's row disabled, then Close.
			Assert.Equal(DialogResult.Cancel, Drive(manager, f =>
			{
				before = Totals(f);
				var grid = (Grid)Find(f, "_gridWeightCostItems");
				// Row 0 is the grid header, so only rows 1 to RowsCount-1 are searched. Each row's
				// Tag holds its component. Single fails if the tank is shown in no row or in more
				// than one.
				int row = Enumerable.Range(1, grid.RowsCount - 1).Single(r => grid.Rows[r].Tag == tank);
				// Focusing a cell in the tank's row selects that row, so Disable acts on the tank.
				grid.Selection.Focus(new Position(row, 1), true);
				Click(f, "_btnDisable");
				after = Totals(f);
				Click(f, "_btnClose");
			}));
			RhUtil.RhinoApp().ActiveDoc().SetModifiedFlag(true);

			// 5 t at x = (2*12 + 3*2)/5 = 6, y = (1 - 3)/5, z = (3 + 12)/5; then the engine alone.
			Assert.Equal(new[] { "5.000", "6.000", "-0.400", "3.000", "2000.00", "400.00", "2400.00" }, before);
			// With the tank disabled, cost is 1500 + 300 = 1800, and the centre is the engine's
			// own point.
			Assert.Equal(new[] { "2.000", "12.000", "0.500", "1.500", "1500.00", "300.00", "1800.00" }, after);
			Assert.False(tank.IsEnabled());
			Assert.True(engine.IsEnabled());
		}

		[Fact]
		public void SelWeightCostSelectsTheObjectsOfTheChosenItems()
		{
			PlugInFixture.NewDocument();
			MRhinoDoc doc = RhUtil.RhinoApp().ActiveDoc();
			MRhinoCurveObject bar = doc.AddCurveObject(new OnLineCurve(new On3dPoint(0, 0, 0), new On3dPoint(5, 0, 0)));
			MRhinoCurveObject plain = doc.AddCurveObject(new OnLineCurve(new On3dPoint(0, 1, 0), new On3dPoint(5, 1, 0)));
			OrcaStockMaterial flatBar = OrcaStockMaterial.Create(1);
			flatBar.ApplyState(new OrcaStockMaterialState(1, "Flat bar", 7.85, 2.0, 0.5));
			var barItem = new OrcaWeightCostComponent(bar.ModelObjectId());
			barItem.SetStockMaterial(flatBar);
			Assert.True(PritatiaPlugInData.Singleton.WeightCostStudy.AddComponent("Bar", barItem, false));
			MRhinoObject point = AddPoint("Engine", 12, 0, 1, 2, 0, 0).LookupObject();

			// OrcaSelWeightCost past its check, SelectObjects=ByMaterialName "Flat bar": only the bar.
			doc.UnselectAll();
			// Pairs are skipped when the key or object is null, the object is locked, or the item
			// has no stock material. Names are matched case-sensitively. The engine point has no
			// stock material and the plain curve has no item, so only the bar qualifies.
			foreach (KeyValuePair<IOrcaWeightCostComponent, IRhinoObject> pair in PritatiaPlugInData.Singleton.WeightCostStudy.GetWeightCostComponentsWithItemAssociations(false))
				if (pair.Key != null && pair.Value != null && !pair.Value.IsLocked() && pair.Key.GetStockMaterial() != null && string.Compare("Flat bar", pair.Key.GetStockMaterial().GetName()) == 0)
					pair.Value.Select(true, true, true, true, false, false);
			Assert.Equal(new[] { 1, 0, 0 }, new[] { bar.IsSelected(), plain.IsSelected(), point.IsSelected() });

			// SelectObjects=WithoutWeightCostProperty: only the plain curve.
			doc.UnselectAll();
			// Only normal, active objects in model space are visited. FindComponent returns null
			// for an object with no weight and cost item. The bar and the point both have items,
			// so only the plain curve is selected.
			var objects = new MRhinoObjectIterator(IRhinoObjectIterator.object_state.normal_objects, IRhinoObjectIterator.object_category.active_objects);
			objects.SetSpaceFilter(true, IOn.active_space.model_space, true);
			foreach (MRhinoObject o in objects)
				if (WeightCostStudy.FindComponent(o) == null)
					o.Select(true, true, true, true, false, false);
			Assert.Equal(new[] { 0, 1, 0 }, new[] { bar.IsSelected(), plain.IsSelected(), point.IsSelected() });
		}

		[Fact]
		public void ReportWeightAndCostTotalsOfTwoWeightPoints()
		{
			PlugInFixture.NewDocument();
			AddPoint("Engine", 12, 0.5, 1.5, 2, 1500, 300);
			AddPoint("Tank", 2, -1, 4, 3, 500, 100);

			// OrcaReportWeightAndCost past its check (Report=EnabledItems, Group=None): one row per item
			// as its collection makes them, shown in the report form.
			var rows = new List<WeightCostItemRow>();
			// Disabled items are skipped. GetReportData fills weight, centre, costs and quantity
			// through its ref arguments.
			foreach (KeyValuePair<IOrcaWeightCostComponent, IRhinoObject> pair in PritatiaPlugInData.Singleton.WeightCostStudy.GetWeightCostComponentsWithItemAssociations(false))
			{
				IOrcaWeightCostComponent c = pair.Key;
				if (!c.GetEnabled()) continue;
				double weight = 0, cost = 0, labor = 0, quantity = 0;
				FenleLio.Geometry.IPoint3d cg = null;
				c.GetReportData(ref weight, ref cg, ref cost, ref labor, ref quantity);
				rows.Add(new WeightCostItemRow(pair.Value.Attributes().m_name, "None", quantity, 0, weight, c.IsMassComputed(), cg, c.IsCenterOfMassComputed(), cost, c.IsMaterialCostComputed(), labor, c.IsLaborCostComputed(), "All Items"));
			}
			var report = new WeightAndCostReportForm();
			// No stock materials are used, so the material rows are an empty collection.
			report.SetDataSource(rows, new Dictionary<Guid, WeightCostMaterialRow>().Values);
			report.GroupItems = true;
			// Clearing the shared messages under its lock before Show means the Assert.Empty at
			// 143 catches only messages raised while the report renders.
			lock (PlugInFixture.Messages) PlugInFixture.Messages.Clear();
			report.Show();
			Application.DoEvents();
			var viewer = (Microsoft.Reporting.WinForms.ReportViewer)Find(report, "_rptViewer");
			// GroupItems is passed to the report as the "Group" parameter, as the string "True".
			Assert.Equal("True", viewer.LocalReport.GetParameters()["Group"].Values[0]);
			report.Close();
			lock (PlugInFixture.Messages) Assert.Empty(PlugInFixture.Messages);

			// The report's totals: 5 t at (6, -0.4, 3), costing 2000 + 400.
			double total = rows.Sum(r => r.Weight);
			Assert.Equal(5, total, 9);
			// (2*12 + 3*2)/5 = 30/5 = 6.
			Assert.Equal(6, rows.Sum(r => r.Weight * r.LCG) / total, 9);
			// (2*0.5 + 3*(-1))/5 = (1 - 3)/5 = -0.4.
			Assert.Equal(-0.4, rows.Sum(r => r.Weight * r.TCG) / total, 9);
			// (2*1.5 + 3*4)/5 = 15/5 = 3.
			Assert.Equal(3, rows.Sum(r => r.Weight * r.VCG) / total, 9);
			// (1500 + 300) + (500 + 100) = 2400.
			Assert.Equal(2400, rows.Sum(r => r.TotalCost), 9);
			Assert.All(rows, r => Assert.Equal("t", r.WeightUnits));
		}

		[Fact]
		public void ManageStockMaterialsAddsEditsAndDeletesThenSavesTheLibrary()
		{
			// A unique temp file keeps runs apart, and the finally block deletes it.
			string file = Path.Combine(Path.GetTempPath(), "p7-stock-" + Guid.NewGuid().ToString("N") + ".xml");
			// The current library is kept so the finally block can put it back.
			OrcaStockMaterialManager user = OrcaStockMaterialManager.Singleton;
			try
			{
				var library = new OrcaStockMaterialManager(file);
				OrcaStockMaterialManager.Singleton = library;
				// The flat bar is created with kind 1 and listed under curve materials. The anchor
				// is created with kind 0 and listed under point materials. Each state's first
				// argument matches its material's kind.
				OrcaStockMaterial flatBar = OrcaStockMaterial.Create(1), anchor = OrcaStockMaterial.Create(0);
				flatBar.ApplyState(new OrcaStockMaterialState(1, "Flat bar", 7.85, 2.0, 0.5));
				anchor.ApplyState(new OrcaStockMaterialState(0, "Anchor", 100, 10, 1));
				library.Add(flatBar);
				library.Add(anchor);

				// The form: the anchor's mass set to 250 kg, a new point material "Winch" of 80 kg and
				// 900 $, the flat bar (curve materials) deleted, then OK.
				var form = new StockMaterialManagerForm();
				Assert.Equal(DialogResult.OK, Drive(form, f =>
				{
					var grid = (Grid)Find(f, "_gridMaterials");
					// The point list is shown first, so row 1 column 1 is the anchor's mass. Add
					// appends row 2, which holds the new material.
					Edit(grid, 1, 1, "250");
					Click(f, "_btnAdd");
					Edit(grid, 2, 0, "Winch");
					Edit(grid, 2, 1, "80");
					Edit(grid, 2, 2, "900");
					// Row 1 is focused, then the curve list is shown, and row 1 is focused again.
					// That row now holds the flat bar, which is what Delete removes.
					grid.Selection.Focus(new Position(1, 0), true);
					((RadioButton)Find(f, "_radCurve")).Checked = true;
					grid.Selection.Focus(new Position(1, 0), true);
					Click(f, "_btnDelete");
					Click(f, "_btnOK");
				}));
				// Applies the form's result to the library and saves it to the file.
				ManageStockMaterials(form);

				// Both the in-memory library and a fresh one read back from the file are checked,
				// which shows that Save wrote every change.
				foreach (OrcaStockMaterialManager read in new[] { library, new OrcaStockMaterialManager(file) })
				{
					Assert.Equal(new[] { "Anchor", "Winch" }, read.Materials.Select(m => m.Name).OrderBy(n => n));
					Assert.Equal(250, read.Find(anchor.Guid).State.MassConstant, 9);
					IOrcaStockMaterialState winch = read.Materials.Single(m => m.Name == "Winch").State;
					// Winch is a point material (kind 0) with mass 80, cost 900 and the default
					// labour of 0.
					Assert.Equal(new[] { 0.0, 80, 900, 0 }, new[] { winch.GetGeometryKind(), winch.MassConstant, winch.CostPerUnitMass, winch.LaborCost });
				}
			}
			finally
			{
				OrcaStockMaterialManager.Singleton = user;
				File.Delete(file);
			}
		}

		[Fact]
		public void DeletingAfterAClickOnOneStockMaterialCellRemovesThatMaterialAlone()
		{
			OrcaStockMaterialManager user = OrcaStockMaterialManager.Singleton;
			try
			{
				// With a null path there is no file. ManageStockMaterials is not called, so
				// nothing is saved.
				var library = new OrcaStockMaterialManager(null);
				OrcaStockMaterialManager.Singleton = library;
				foreach (string name in new[] { "Anchor", "Winch" })
				{
					OrcaStockMaterial material = OrcaStockMaterial.Create(0);
					material.ApplyState(new OrcaStockMaterialState(0, name, 100, 10, 1));
					library.Add(material);
				}

				// Both are point materials, so both are shown; the first row's name cell is clicked.
				var form = new StockMaterialManagerForm();
				IOrcaStockMaterialState clicked = null;
				Assert.Equal(DialogResult.OK, Drive(form, f =>
				{
					var grid = (Grid)Find(f, "_gridMaterials");
					grid.Selection.Focus(new Position(1, 0), true);
					// The row's Tag holds its state, which records which material was actually
					// deleted.
					clicked = (IOrcaStockMaterialState)grid.Rows[1].Tag;
					Click(f, "_btnDelete");
					Click(f, "_btnOK");
				}));
				// Comparing against the original order minus the clicked name fails if both
				// materials, or the wrong one, were removed.
				Assert.Equal(new[] { "Anchor", "Winch" }.Where(n => n != clicked.Name), form.Materials.Values.Select(m => m.Name));
			}
			finally
			{
				OrcaStockMaterialManager.Singleton = user;
			}
		}

		// What OrcaManageStockMaterials does with the form's result, past its check.
		private static void ManageStockMaterials(StockMaterialManagerForm form)
		{
			// Materials missing from the form's result are collected here and removed in a second
			// loop, so Materials is not changed while it is being enumerated.
			var removed = new List<IOrcaStockMaterial>();
			foreach (IOrcaStockMaterial material in OrcaStockMaterialManager.Singleton.Materials)
			{
				IOrcaStockMaterialState value;
				if (!form.Materials.TryGetValue(material.Guid, out value))
					removed.Add(material);
				else
				{
					material.ApplyState(value);
					// Each matched entry is removed from form.Materials, leaving only new
					// materials for the last loop. This empties the form's dictionary of the
					// existing materials.
					form.Materials.Remove(material.Guid);
				}
			}
			foreach (IOrcaStockMaterial material in removed)
				OrcaStockMaterialManager.Singleton.Remove(material);
			foreach (IOrcaStockMaterialState state in form.Materials.Values)
			{
				// Each new material is built for its state's geometry kind before the state is
				// applied.
				OrcaStockMaterial material = OrcaStockMaterial.Create(state.GetGeometryKind());
				material.ApplyState(state);
				OrcaStockMaterialManager.Singleton.Add(material);
			}
			OrcaStockMaterialManager.Singleton.Save();
		}

		// What OrcaCreateWeightCostPoint does with its answers (dialog or command line), past its check.
		private static OrcaWeightCostComponent AddPoint(string name, double lcg, double tcg, double vcg, double weight, double materialCost, double laborCost)
		{
			OrcaManager m = OrcaManager.Singleton;
			// The given coordinates pass through GetMoldCoordinates before the point is placed.
			MRhinoPointObject point = RhUtil.RhinoApp().ActiveDoc().AddPointObject(new On3dPoint(m.GetMoldCoordinates(lcg, tcg, vcg)));
			var item = new OrcaWeightCostComponent(point.ModelObjectId()) { IsPointComponent = true };
			item.ShowMass(false);
			item.ReadOnly = false;
			item.ShowCost(false);
			item.MaterialCost = materialCost;
			item.LaborCost = laborCost;
			// The weight is converted to a unit value in study units and divided by the
			// gravitational constant to give a mass. For example, 2 t gives a mass of 2000, as the
			// first test asserts.
			item.Mass = m.GetStudyUnits().CreateUnitValue("weight", weight) / m.GravitationalConstant;
			// The item is registered with OrcaManager before it is added to the study.
			m.AddInstance(item);
			Assert.True(PritatiaPlugInData.Singleton.WeightCostStudy.AddComponent(name, item, true));
			var attributes = new MRhinoObjectAttributes(point.Attributes());
			attributes.m_name = name;
			// The "OrcaComponent" user string stores the item's moniker. This is what lets the
			// point be resolved back to this item.
			attributes.SetUserString("OrcaComponent", item.GetMoniker().MonikerAsString());
			// The edited copy of the attributes is written back to the point object.
			point.ModifyAttributes(attributes, true, true);
			return item;
		}

		/// <summary>Types a value into a grid cell: focus opens its editor, moving on commits it.</summary>
		private static void Edit(Grid grid, int row, int column, string text)
		{
			// Focusing the cell opens its editor.
			grid.Selection.Focus(new Position(row, column), true);
			((SourceGrid.Cells.Cell)grid[row, column]).Editor.Control.Text = text;
			// Moving focus to another column in the same row commits the typed text. The focus
			// goes to column 1 when editing column 0, and to column 0 otherwise.
			grid.Selection.Focus(new Position(row, column == 0 ? 1 : 0), true);
		}

		private static string[] Totals(Form form)
		{
			// The seven total boxes are read in the order used by the expected arrays in the
			// tests.
			return new[] { "Weight", "LCG", "TCG", "VCG", "MatCost", "LaborCost", "Cost" }.Select(n => Find(form, "_txtTotal" + n).Text).ToArray();
		}
	}
}
