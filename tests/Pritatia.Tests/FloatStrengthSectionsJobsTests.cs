using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using FenleLio.Framework;
using Pritatia.Commands;
using Pritatia.Controls;
using Pritatia.Geometry;
using Pritatia.PlugIn;
using Pritatia.Stability;
using Pritatia.Utilities;
using Rhino;
using Rhino.Commands;
using Rhino.Geometry;
using RMA.OpenNURBS;
using RMA.Rhino;
using RMA.UI;
using Xunit;
using static Pritatia.Tests.PlugInFixture;

namespace Pritatia.Tests
{
	/// <summary>
	/// Float plane, stability simulation, longitudinal strength and real-time bars; sections
	/// recompute, show section and lines drawing. Each command checks its licence module first and
	/// that check refuses here, so these run what the command does past it, on a 10 x 4 x 3 box.
	/// </summary>
	public class FloatStrengthSectionsJobsTests
	{
		/// <summary>As OrcaDefineDesignSimulation's scripted path: design concept of the box, one sinkage, the simulation.</summary>
		private static IStabilitySimulation DefineDesign(Guid box, double sinkage)
		{
			PritatiaPlugInData data = PritatiaPlugInData.Singleton;
			IStabilityConcept concept = data.UpdateStabilityConcept(true, new List<IRhinoObject> { RhUtil.RhinoApp().ActiveDoc().LookupObject(box) }, false);
			var scenario = data.CreateStabilityScenario(true, PritatiaPlugInData.SinkageType.Sinkage, new List<double> { sinkage },
				PritatiaPlugInData.TrimType.Trim, new List<double> { 0 }, PritatiaPlugInData.HeelType.Heel, new List<double> { 0 }, new List<double> { 0 }, false);
			return data.CreateStabilitySimulation(true, false, false, concept, scenario, 0, false, "Box Design", false, new List<double>(), null, false,
				StabilityAnalysis.SimulationType.Hydrostatics);
		}

		private static Pritatia.HullAssistant.Wizard.Commands.SectionList Stations(Guid box, params double[] xs)
		{
			var list = new Pritatia.HullAssistant.Wizard.Commands.SectionList();
			list.GetObjectIds().Add(box);
			foreach (double x in xs)
				Assert.True(list.Add(new Section(SectionType.Station, 0, x, Guid.NewGuid(), true, new OnColor(System.Drawing.Color.Red)), 0.001, 1));
			return list;
		}

		/// <summary>Runs the test on a new 10 x 4 x 3 box whose stations at xs are drawn as the plug-in's section list, then puts the list back.</summary>
		private static void OnDrawnStations(Action<RhinoDoc, Guid, PritatiaPlugInData, MRhinoDoc> test, params double[] xs)
		{
			RhinoDoc doc = PlugInFixture.NewDocument();
			Guid box = PlugInFixture.AddBox(doc, 10, 4, 3);
			PritatiaPlugInData data = PritatiaPlugInData.Singleton;
			var saved = data.SectionList;
			try
			{
				data.SectionList = Stations(box, xs);
				MRhinoDoc mdoc = RhUtil.RhinoApp().ActiveDoc();
				data.SectionList.Draw(mdoc, true);
				test(doc, box, data, mdoc);
			}
			finally
			{
				data.SectionList = saved;
			}
		}

		[Fact]
		public void FloatPlaneFromTwoFreeboardsIsTangentToBothAndTrimmedByTheirDifference()
		{
			// OrcaCreateFloatPlane past its check: the getter on the model extents and tolerance,
			// freeboards of 1 at the stern and 2 at the bow measured from the deck, then the brep added.
			RhinoDoc doc = PlugInFixture.NewDocument();
			PlugInFixture.AddBox(doc, 10, 4, 3);
			Type("0,0,3 1 10,0,3 2 Enter");
			Brep brep;
			Assert.Equal(Result.Success, new CustomGetFloatPlane(doc.Objects.BoundingBox, doc.ModelAbsoluteTolerance).Get(out brep));
			doc.Objects.AddBrep(brep);
			Plane plane;
			Assert.True(brep.Faces[0].TryGetPlane(out plane));
			// Distances 1 and 2 from the two deck points, 10 apart: the normal leans by (2 - 1) / 10.
			Assert.Equal(1, Math.Abs(plane.DistanceTo(new Point3d(0, 0, 3))), 6);
			Assert.Equal(2, Math.Abs(plane.DistanceTo(new Point3d(10, 0, 3))), 6);
			Assert.Equal(0.1, Math.Abs(plane.Normal.X), 6);
			Assert.Equal(0, plane.Normal.Y, 9);
			Assert.Equal(2, doc.Objects.Count());
		}

		[Fact]
		public void PlayingTheDesignSimulationGivesTheBoxHydrostatics()
		{
			RhinoDoc doc = PlugInFixture.NewDocument();
			Guid box = PlugInFixture.AddBox(doc, 10, 4, 3);
			PritatiaPlugInData data = PritatiaPlugInData.Singleton;
			IStabilitySimulation design = DefineDesign(box, 1);
			// OrcaPlayStabilitySimulation past its check: the typed name found in the simulation
			// taxonomy (any case), the concept updated, the simulation run, a result form per result.
			IStabilitySimulation simulation = null;
			foreach (ILeafTaxon taxon in data.StabilityStudy.SimulationTaxonomy)
				if (taxon.Name.ToLower().CompareTo("box design") == 0)
					simulation = taxon.GetBoundData() as IStabilitySimulation;
			Assert.Same(design, simulation);
			data.UpdateStabilityConcept(simulation.IsDesign);
			Assert.True(data.RunStabilitySimulation(simulation, false));
			Assert.True(simulation.Succeeded, simulation.LastError);
			// 10 x 4 box at 1 m draft: V = 40, KB = 0.5, LCB = 5, Awp = 40, BMt = 4/3, Cb = 1.
			IHydrostatics h = simulation.Results[0].Results[0];
			Assert.Equal(40, h.Volume, 6);
			Assert.Equal(0.5, h.VCB, 6);
			Assert.Equal(5, h.LCB, 6);
			Assert.Equal(40, h.WaterplaneArea, 6);
			Assert.Equal(4.0 / 3, h.BMt, 6);
			Assert.Equal(1, h.Cb, 6);
			lock (PlugInFixture.Messages) PlugInFixture.Messages.Clear();
			using (var form = new Pritatia.Forms.StabilityResultForm())
			{
				form.AnalysisDescription = "Box Design";
				form.SetDataSource(simulation.Results[0]);
				form.Show();
				Assert.Same(h, Field<BindingSource>(form, "_hydrostaticsBindingSource")[0]);
			}
			lock (PlugInFixture.Messages) Assert.DoesNotContain(PlugInFixture.Messages.Cast<string>(), m => m.StartsWith("MisaDex Report Error"));
		}

		[Fact]
		public void RealTimeBarsShowTheDesignHydrostaticsAndSectionAreasOfAChangedHull()
		{
			RhinoDoc doc = PlugInFixture.NewDocument();
			Guid box = PlugInFixture.AddBox(doc, 10, 4, 3);
			PritatiaPlugInData data = PritatiaPlugInData.Singleton;
			var saved = data.SectionList;
			OrcaManager m = OrcaManager.Instance;
			try
			{
				data.SectionList = Stations(box, 2, 5, 8);
				DefineDesign(box, 1);
				m.RTHydrostatics = true;
				m.RTSectionAreaCurve = true;
				// What the event watcher does when a command has changed the hull.
				data.RealTimeSectionHandler.ShowDefaultHydrostaticsSimulationResult(new List<Guid> { box });
				Guid hydroId = new Guid("{8D3F0C27-5A1E-4B69-A2C4-71E9D05B3F18}"), sacId = new Guid("{4655C0C8-23E7-49ad-A956-370567695511}");
				Assert.True(MRhinoDockBarManager.IsDockBarVisible(hydroId));
				Assert.True(MRhinoDockBarManager.IsDockBarVisible(sacId));
				var hydro = (RealTimeHydroControl)MRhinoDockBarManager.FindDockBar(hydroId).BarControl;
				Assert.Equal(new[] { "Displacement", "LCB_Lwl", "Cwp", "LCF_Lwl" }, hydro.GetProperties().Select(p => p.Name));
				// Displacement rho g V = 1025 * 9.80665 * 40 N in the display unit; LCB and LCF at half the waterline; Cwp = 1.
				Func<int, double> shown = i => double.Parse(Field<Label>(hydro, "lblControl" + i).Text, System.Globalization.CultureInfo.InvariantCulture);
				Assert.Equal(m.Units.ToDisplay("weight", 1025 * 9.80665 * 40), shown(1), 3);
				Assert.Equal(0.5, shown(2), 3);
				Assert.Equal(1, shown(3), 3);
				Assert.Equal(0.5, shown(4), 3);
				// Values... opens the property list; closing it without OK keeps the values shown.
				WhenShown<Pritatia.Forms.PropertyListForm>(f => f.Close());
				Call(hydro, "_btnRealTimeValues_Click", null, EventArgs.Empty);
				Assert.Equal(new[] { "Displacement", "LCB_Lwl", "Cwp", "LCF_Lwl" }, hydro.GetProperties().Select(p => p.Name));
				var sac = (RealTimeSacControl)MRhinoDockBarManager.FindDockBar(sacId).BarControl;
				var pane = Field<ZedGraph.ZedGraphControl>(sac, "zedGraphControl1").GraphPane;
				var areas = pane.CurveList.First(c => (int)c.Tag == 1).Points;
				Assert.Equal(3, areas.Count);
				for (int i = 0; i < 3; i++)
					Assert.Equal(4, areas[i].Y, 6);
			}
			finally
			{
				m.RTHydrostatics = false;
				m.RTSectionAreaCurve = false;
				data.RealTimeSectionHandler.HideHydrostaticsDockBar();
				data.RealTimeSectionHandler.HideSacDockBar();
				data.SectionList = saved;
			}
		}

		[Fact]
		public void SectionAreaBarTakesShowCentersTwiceBeforeAnyResult()
		{
			PlugInFixture.NewDocument();
			// The bar before a result reached it: Show Centers from its context menu (off), then again (on).
			var sac = new RealTimeSacControl();
			var zed = Field<ZedGraph.ZedGraphControl>(sac, "zedGraphControl1");
			for (int i = 0; i < 2; i++)
			{
				var menu = new ContextMenuStrip();
				Call(sac, "zedGraphControl1_ContextMenuBuilder", zed, menu, System.Drawing.Point.Empty, ZedGraph.ZedGraphControl.ContextMenuObjectState.Background);
				menu.Items["_tstripShowCenters"].PerformClick();
			}
			Assert.DoesNotContain(zed.GraphPane.CurveList, c => c.Tag is int t && (t == 3 || t == 4));
		}

		[Fact]
		public void LongitudinalStrengthOfABoxLoadedAmidshipsGivesTheHandShearAndBending()
		{
			RhinoDoc doc = PlugInFixture.NewDocument();
			Guid box = PlugInFixture.AddBox(doc, 12, 5, 4);
			// 123 t (W = 1.206 MN) floats the 12 x 5 box at 2 m in sea water and at 2.05 m in a fluid of
			// 1000 kg/m3. It is typed in t/m, spread evenly over 2.94 to 9.06 m (a = 6.12 m, ends between
			// the form's 0.12 m stations) against a buoyancy of W / 12 per metre (100,518 N/m): the shear
			// at x is W x / 12 up to 2.94, nil amidships, and the bending moment amidships W (L - a) / 8.
			const double W = 123 * 1000 * 9.80665, a = 6.12;
			OrcaManager m = OrcaManager.Singleton;
			DisplacerFluidType fluid = m.FluidType;
			// OrcaLongitudinalStrength past its check: the picked hull into the form, the dialog shown;
			// there Weight Distribution... (one segment typed, OK), then Compute; then again after
			// OrcaProperties sets a fluid of 1000 kg/m3; then in sea water with two segments, 0 to 6 m
			// at 12 t/m and 6 to 12 m at 8.5 t/m.
			var form = new Pritatia.Forms.LongitudinalStrengthForm();
			form.SelectedObjects = new List<IRhinoObject> { RhUtil.RhinoApp().ActiveDoc().LookupObject(box) };
			Dictionary<string, string[]> rows = null, two = null;
			string fresh = null, unit = null;
			Func<string[][], Dictionary<string, string[]>> compute = segments =>
			{
				WhenShown<Pritatia.Forms.WeightDistributionForm>(w =>
				{
					var grid = (SourceGrid.Grid)Find(w, "_gridDistributions");
					while (grid.RowsCount <= segments.Length)
						Click(w, "_btnAdd");
					unit = (string)grid[0, 2].Value;
					for (int row = 1; row <= segments.Length; row++)
						for (int column = 1; column <= 4; column++)
						{
							grid.Selection.Focus(new SourceGrid.Position(row, column), true);
							((SourceGrid.Cells.Cell)grid[row, column]).Editor.Control.Text = segments[row - 1][column - 1];
							grid.Selection.Focus(new SourceGrid.Position(row, 0), true);
						}
					Click(w, "_btnOK");
				});
				Field<Button>(form, "_btnWeight").PerformClick();
				Field<Button>(form, "_btnCompute").PerformClick();
				var read = new Dictionary<string, string[]>();
				foreach (DataGridViewRow row in Field<DataGridView>(form, "_grid").Rows)
					read[(string)row.Cells[0].Value] = row.Cells.Cast<DataGridViewCell>().Select(c => (string)c.Value).ToArray();
				read["summary"] = new[] { Field<Label>(form, "_lblSummary").Text };
				return read;
			};
			try
			{
				Drive(form, f =>
				{
					string density = (123 / a).ToString("R", System.Globalization.CultureInfo.CurrentCulture);
					rows = compute(new[] { new[] { "2.94", density, "9.06", density } });
					m.FluidDensity = 1000;
					Field<Button>(form, "_btnCompute").PerformClick();
					fresh = Field<Label>(form, "_lblSummary").Text;
					m.FluidType = fluid;
					two = compute(new[] { new[] { "0", "12", "6", "12" }, new[] { "6", "8.5", "12", "8.5" } });
					form.Close();
				});
			}
			finally
			{
				m.FluidType = fluid;
			}
			Assert.Equal("Weight Density Start (t/m)", unit);
			Assert.True(rows.ContainsKey("6"), rows.ContainsKey("summary") ? rows["summary"][0] : "no rows");
			Assert.StartsWith("Weight 1.2062E+06 N, LCG 6 m; floated at sinkage 2 m, trim 0 deg.", rows["summary"][0]);
			Assert.StartsWith("Weight 1.2062E+06 N, LCG 6 m; floated at sinkage 2.05 m, trim 0 deg.", fresh);
			// Columns: x, buoyancy, weight, shear, bending.
			Func<Dictionary<string, string[]>, string, int, double> at = (r, x, column) => double.Parse(r[x][column], System.Globalization.CultureInfo.CurrentCulture);
			Assert.Equal(1, at(rows, "6", 1) / (W / 12), 4);
			Assert.Equal(1, at(rows, "2.4", 3) / (W * 2.4 / 12), 4);
			Assert.Equal(1, at(rows, "6", 4) / (W * (12 - a) / 8), 3);
			Assert.Equal(0, at(rows, "6", 3) / W, 6);
			Assert.Equal(0, at(rows, "12", 3) / W, 6);
			Assert.Equal(0, at(rows, "12", 4) / W, 6);
			// Two segments: the same 123 t, its LCG at 675 / 123 m, buoyancy balanced about it along the
			// hull: drafts 2 +- 6 tan(trim) at the ends with 6 tan(trim) = 6 - LCG (4.879 deg), so
			// 126,261 N/m aft falling to 74,776 N/m at the bow; moments 19,307 N-m at 3 m, nil
			// amidships, -19,307 N-m at 9 m and nil at the free bow end, to within the 100 N-m
			// the form's trapezoidal sums over 0.12 m leave.
			Assert.Matches(@"^Weight 1\.2062E\+06 N, LCG 5\.4878 m; floated at sinkage \S+ m, trim -?4\.879 deg\.", two["summary"][0]);
			Assert.Equal(126261, at(two, "0", 1), 0);
			Assert.Equal(74776, at(two, "12", 1), 0);
			Assert.Equal(0, at(two, "12", 3), 0);
			Assert.Equal(19307, at(two, "3", 4), 100.0);
			Assert.Equal(0, at(two, "6", 4), 100.0);
			Assert.Equal(-19307, at(two, "9", 4), 100.0);
			Assert.Equal(0, at(two, "12", 4), 100.0);
		}

		[Fact]
		public void LinesDrawingDrawsEachStationInThePlanProfileAndBodyViews()
		{
			OnDrawnStations((doc, box, data, mdoc) =>
			{
				// Beside the stations, a buttock 1 m off the centreline.
				Assert.True(data.SectionList.Add(new Section(SectionType.Buttock, 0, 1, Guid.NewGuid(), true, new OnColor(System.Drawing.Color.Blue)), 0.001, 1));
				data.DeleteNamedObjsAndEmptyLayers(mdoc, "section", true, false);
				data.SectionList.Draw(mdoc, true);
				// OrcaCreateLinesDrawing past its check, with no design condition: the form (OK on the
				// MisaDex sections, midship at 5), the drawing's layers, page and views, then each curve
				// into the views and the section labels.
				var command = new CreateLinesDrawing();
				var form = new Pritatia.Forms.LinesDrawingForm(false, data);
				Assert.Equal(DialogResult.OK, Drive(form, f => { Find(f, "_txtMidshipLocation").Text = "5"; Click(f, "_btnOK"); }));
				Assert.Equal(4, form.CurvesToDraw.Count);
				Set(command, "plugInData", data);
				Set(command, "commandContext", new InteractiveContext());
				Set(command, "orcaManager", OrcaManager.Instance);
				Set(command, "linesDrawingForm", form);
				string charac = "Lines Drawing - test";
				Call(command, "setDrawingLayers", mdoc.m_layer_table, charac);
				Set(command, "drawingTextHeight", form.TextHeight);
				Set(command, "pageUnitScale", OnUtil.UnitScale(form.UnitSystem, mdoc.PageUnits().m_unit_system));
				object[] page = { charac, 1.0, null };
				Call(command, "UpdateLayoutAndScale", page);
				var faceTo = (OnXform[])Call(command, "Translate", page[1]);
				Call(command, "CreateSheetFurniture", page[1]);
				Call(command, "CreateOutlineLines", new object[] { faceTo });
				Call(command, "CreateChineLines", new object[] { faceTo });
				for (int p = 0; p < 3; p++)
					if (form.AxesChecked) Call(command, "Insert2dViewPortLayout", faceTo[p], p);
				int stationLayer = -1;
				var stationObjects = new List<int[]>();
				foreach (MRhinoObject station in form.CurvesToDraw)
				{
					int first = doc.Objects.Count();
					Call(command, "setCurveLayer", station, charac);
					OnNurbsCurve nurbs = OnCurve.ConstCast(station.Geometry()).NurbsCurve();
					OnPlane curvePlane = new OnPlane();
					Assert.True(nurbs.IsPlanar(curvePlane, mdoc.AbsoluteTolerance()));
					// Classified by its plane; a station is drawn with the section curves (not as a diagonal).
					foreach (string flag in new[] { "isStation", "isButtock", "isWaterline", "isDiagonal" }) Set(command, flag, false);
					Call(command, "Plot3DTitle", station, curvePlane);
					Assert.True((Field<bool>(command, "isStation") || Field<bool>(command, "isButtock") || Field<bool>(command, "isWaterline")) && !Field<bool>(command, "isDiagonal"));
					bool isStation = Field<bool>(command, "isStation");
					if (isStation) stationLayer = Field<int>(command, "curveLayerIndex");
					for (int view = 0; view < 3; view++)
					{
						object[] a = { nurbs.Duplicate(), new OnCurveArray() };
						Call(command, "SplitAtMidship", a);
						object[] b = { a[1], new OnCurveArray(), new OnCurveArray() };
						Call(command, "SeparateByMidship", b);
						// The buttock, 0 to 10 long, is split where it crosses midship into pieces aft and forward of it.
						if (!isStation)
						{
							var sides = new[] { (OnCurveArray)b[1], (OnCurveArray)b[2] };
							Assert.True(sides[0].Count() > 0 && sides[1].Count() > 0);
							foreach (OnCurve piece in sides[0].Concat(sides[1]))
								Assert.True(piece.BoundingBox().Max().x < 5 + 1e-6 || piece.BoundingBox().Min().x > 5 - 1e-6);
							Assert.Equal(26, sides[0].Concat(sides[1]).Sum(piece => { double l = 0; piece.GetLength(ref l); return l; }), 6);
						}
						object[] c = { view, a[0], b[1], b[2], curvePlane, faceTo };
						Call(command, "TranslateCurve", c);
						Call(command, "AddSectionLeader", c[1], view);
						Call(command, "AddSectionCurves", station, c[2], c[3], view);
					}
					if (isStation) stationObjects.Add(new[] { first, doc.Objects.Count() });
				}
				Call(command, "CreateLabelDimensions");
				// Each section labelled where it crosses its view's label line: the stations in the body
				// view, the buttock in the profile.
				var labels = new[] { "oppositeStationLeaders", "alignedStationLeaders", "buttockLeaders", "waterlineLeaders", "diagonalLeaders" }
					.SelectMany(f => Field<List<Leader>>(command, f)).Select(l => l.PlainText).OrderBy(t => t);
				Assert.Equal(new[] { "1 m Btk", "1 m Sta", "5 m Sta", "9 m Sta" }, labels);
				Assert.Equal(4, doc.Objects.Count(o => o.Attributes.LayerIndex == Field<int>(command, "sectionLabelsLayerIndex")));
				// Three stations, each drawn in plan, profile and body view on the curves' layer, inside
				// the views' boxes: in plan a line of the beam, in profile one of the depth, 4 m apart
				// (bow to the left), and in the body view the whole 4 x 3 section, all at the page scale.
				double sc = (double)page[1];
				var lower = Field<On2dPoint[]>(command, "viewBoxLowerLeft");
				var upper = Field<On2dPoint[]>(command, "viewBoxUpperRight");
				BoundingBox[] drawn = stationObjects.SelectMany(r => doc.Objects.Skip(r[0]).Take(r[1] - r[0]))
					.Where(o => o.Attributes.LayerIndex == stationLayer).Select(o => o.Geometry.GetBoundingBox(true)).ToArray();
				Assert.Equal(9, drawn.Length);
				double[,] size = { { 0, 4 }, { 0, 3 }, { 4, 3 } };
				for (int i = 0; i < 9; i++)
				{
					int view = i % 3;
					Assert.Equal(size[view, 0] * sc, drawn[i].Max.X - drawn[i].Min.X, 9);
					Assert.Equal(size[view, 1] * sc, drawn[i].Max.Y - drawn[i].Min.Y, 9);
					Assert.True(drawn[i].Min.X > lower[view].x - 1e-9 && drawn[i].Max.X < upper[view].x + 1e-9
						&& drawn[i].Min.Y > lower[view].y - 1e-9 && drawn[i].Max.Y < upper[view].y + 1e-9, "outside view " + view);
					if (i >= 3 && view < 2)
						Assert.Equal(-4 * sc, drawn[i].Min.X - drawn[i - 3].Min.X, 9);
				}
			}, 1, 5, 9);
		}

		[Fact]
		public void SectionsRecomputeRedrawsTheStationOfAWidenedHull()
		{
			OnDrawnStations((doc, box, data, mdoc) =>
			{
				// The hull is widened to a beam of 6 in place; then OrcaSectionsRecompute past its check,
				// with section visibility Show.
				doc.Objects.Replace(box, Brep.CreateFromBox(new BoundingBox(new Point3d(0, -3, 0), new Point3d(10, 3, 3))));
				bool shown = data.IsVisible(PritatiaPlugInData.Visible.Section);
				data.AddVisibility(PritatiaPlugInData.Visible.Section);
				try
				{
					data.DeleteNamedObjsAndEmptyLayers(mdoc, "section", true, false);
					data.SectionList.Draw(mdoc, data.IsVisible(PritatiaPlugInData.Visible.Section));
				}
				finally
				{
					if (!shown) data.RemoveVisibility(PritatiaPlugInData.Visible.Section);
				}
				var curves = doc.Objects.Where(o => o.Geometry is Curve).ToArray();
				Assert.Single(curves);
				Assert.Equal(2 * (6 + 3), ((Curve)curves[0].Geometry).GetLength(), 6);
				Assert.False(mdoc.LookupObject(curves[0].Id).IsHidden());
			}, 5);
		}

		[Fact]
		public void ShowSectionTogglesOnEnterAndTakesTheTypedChoice()
		{
			PlugInFixture.NewDocument();
			PritatiaPlugInData data = PritatiaPlugInData.Singleton;
			var command = new OrcaShowSectionCommand();
			Func<string, bool> run = typed =>
			{
				// OrcaShowSection past its check: the option prompt, then the visibility set.
				Type(typed);
				object[] args = { data.IsVisible(PritatiaPlugInData.Visible.Section) };
				Call(command, "AddOption", args);
				if ((bool)args[0]) data.AddVisibility(PritatiaPlugInData.Visible.Section);
				else data.RemoveVisibility(PritatiaPlugInData.Visible.Section);
				return data.IsVisible(PritatiaPlugInData.Visible.Section);
			};
			bool before = data.IsVisible(PritatiaPlugInData.Visible.Section);
			try
			{
				Assert.Equal(!before, run("Enter"));
				Assert.Equal(before, run("Enter"));
				Assert.False(run("Section=Hide Enter"));
				Assert.True(run("Section=Show Enter"));
			}
			finally
			{
				if (before) data.AddVisibility(PritatiaPlugInData.Visible.Section);
				else data.RemoveVisibility(PritatiaPlugInData.Visible.Section);
			}
		}
	}
}
