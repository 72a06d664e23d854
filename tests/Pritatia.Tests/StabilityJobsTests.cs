using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using FenleLio.Framework;
using Microsoft.Reporting.WinForms;
using Pritatia.Commands;
using Pritatia.Forms;
using Pritatia.PlugIn;
using Pritatia.Stability;
using Pritatia.Utilities;
using RMA.Rhino;
using Xunit;
using static Pritatia.Tests.PlugInFixture;

namespace Pritatia.Tests
{
	/// <summary>
	/// Hydrostatics and stability. Each command checks its own licence module first, and that
	/// check refuses here; the tests run what the command does once its check has passed, through
	/// the same 019 classes in the same order, driving the forms it opens as a user would.
	/// </summary>
	public class StabilityJobsTests
	{
		[Fact]
		public void HydrostaticsOfABoxAtOneAndAHalfMetresSinkageGiveItsHandValuesInTheReport()
		{
			Rhino.RhinoDoc doc = PlugInFixture.NewDocument();
			Guid box = PlugInFixture.AddBox(doc, 10, 4, 3);
			PritatiaPlugInData orca = PritatiaPlugInData.Singleton;
			// The dialog with the picked box: model sinkage 1.5 typed, Calculate pressed.
			var form = new HydrostaticsForm();
			form.Initialize(orca.WeightCostStudy, false, null);
			form.AddGeometry(box);
			WhenShown<HydrostaticsForm>(f => { f._chkMirror.Checked = false; f._txtPlaneHeight.Text = "1.5"; Click(f, "_btnCalculate"); });
			Assert.Equal(DialogResult.OK, form.ShowDialog());
			var objects = new List<IRhinoObject> { RhUtil.RhinoApp().ActiveDoc().LookupObject(box) };
			IStabilityConcept concept = orca.UpdateStabilityConcept(false, objects, form._chkMirror.Checked);
			IList<double> sinkage = null, trim = null, heel = null, vcg = null;
			Assert.True(ListParser.TryParseDoubles(form._txtPlaneHeight.Text, ref sinkage) && ListParser.TryParseDoubles(form._txtPlaneTrim.Text, ref trim)
				&& ListParser.TryParseDoubles(form._txtPlaneHeel.Text, ref heel) && ListParser.TryParseDoubles(form._txtVCG.Text, ref vcg));
			var scenario = orca.CreateStabilityScenario(false, PritatiaPlugInData.SinkageType.Sinkage, sinkage, PritatiaPlugInData.TrimType.Trim, trim,
				PritatiaPlugInData.HeelType.Heel, heel, vcg, false);
			IStabilitySimulation simulation = orca.CreateStabilitySimulation(false, false, false, concept, scenario, 0, false,
				HydrostaticsCommand.DefaultSimulationName, false, new List<double>(), null, true, form.SortBy);
			Assert.True(orca.RunStabilitySimulation(simulation, true), simulation.LastError);
			IHydrostatics h = simulation.Results.Single().Results.Single();
			// 10 x 4 box floating at 1.5 m: V = 60, Awp = 40, centres at mid-length, KB = 0.75,
			// BMt = B^2/12T, BMl = L^2/12T, wetted area 40 + 2(15) + 2(6).
			Assert.Equal(60, h.Volume, 6);
			Assert.Equal(OrcaManager.Singleton.Units.ToDisplay("weight", h.FluidDensity * 9.80665 * 60), h.Displacement, 3);
			Assert.Equal(5, h.LCB, 6);
			Assert.Equal(0.75, h.VCB, 6);
			Assert.Equal(40, h.WaterplaneArea, 6);
			Assert.Equal(5, h.LCF, 6);
			Assert.Equal(16.0 / 18, h.BMt, 6);
			Assert.Equal(100.0 / 18, h.BMl, 6);
			Assert.Equal(82, h.WetArea, 6);
			Assert.Equal(1, h.Cb, 6);
			// The report shows that result.
			var sheet = new StabilityResultForm { AnalysisDescription = form._txtDescription.Text };
			sheet.SetDataSource(simulation.Results.Single());
			sheet.Show();
			try
			{
				var viewer = sheet.Controls.OfType<ReportViewer>().Single();
				Assert.Contains(viewer.LocalReport.DataSources, s => s.Value is BindingSource b && b.Cast<object>().Contains(h));
			}
			finally { sheet.Close(); }
		}

		[Fact]
		public void CustomConditionsFilledAgainWarnOnceForARowLeftWithoutAName()
		{
			Rhino.RhinoDoc doc = PlugInFixture.NewDocument();
			Guid box = PlugInFixture.AddBox(doc, 10, 4, 3);
			// The dialog: sinkages 1 and 1.5, Custom ticked, the grid filled again (as Yes to Repopulate
			// does), the first condition's name cleared, then the next row clicked.
			var form = new HydrostaticsForm();
			form.Initialize(PritatiaPlugInData.Singleton.WeightCostStudy, false, null);
			form.AddGeometry(box);
			Drive(form, f =>
			{
				f._txtPlaneHeight.Text = "1, 1.5";
				f._chkCustom.Checked = true;
				var grid = (CustomConditionsControl)Find(f, "_gridConditions");
				grid.RepopulateConditionList(false, "1, 1.5", false, "0", false, "0", "1");
				grid[1, 1].Value = null;
				grid.Selection.Focus(new SourceGrid.Position(1, 1), true);
				lock (PlugInFixture.Messages) PlugInFixture.Messages.Clear();
				grid.Selection.Focus(new SourceGrid.Position(2, 1), true);
				f.Close();
			});
			lock (PlugInFixture.Messages)
				Assert.Single(PlugInFixture.Messages.Cast<string>(), m => m.StartsWith("Custom Condition Definition Error"));
		}

		[Fact]
		public void HydrostaticsPreflightOfTheBoxRunsOnlyTheChecksLeftTicked()
		{
			Rhino.RhinoDoc doc = PlugInFixture.NewDocument();
			Guid box = PlugInFixture.AddBox(doc, 10, 4, 3);
			// Pre-Float from the hydrostatics dialog on the picked box: Sections unticked, Run, Close.
			var form = new HydrostaticsForm();
			form.Initialize(PritatiaPlugInData.Singleton.WeightCostStudy, false, null);
			form.AddGeometry(box);
			var objects = new List<IRhinoObject> { RhUtil.RhinoApp().ActiveDoc().LookupObject(box) };
			var preflight = new HydrostaticsPreflightForm(PritatiaPlugInData.Singleton, form, objects);
			string displacement = null, sections = null;
			WhenShown<HydrostaticsPreflightForm>(f =>
			{
				Field<CheckBox>(f, "_chkSections").Checked = false;
				Click(f, "_btnRun");
				displacement = Field<Label>(f, "_lblDisplacementStatus").Text;
				sections = Field<Label>(f, "_lblSectionStatus").Text;
				Click(f, "_btnClose");
			});
			Assert.Equal(DialogResult.OK, preflight.ShowDialog());
			Assert.Equal("Passed", displacement);
			Assert.Equal(string.Empty, sections);
		}

		[Fact]
		public void StabilityCriteriaOnTheBoxGzCurveGiveTheWallSidedGzAndGm()
		{
			Rhino.RhinoDoc doc = PlugInFixture.NewDocument();
			Guid box = PlugInFixture.AddBox(doc, 10, 4, 3);
			PritatiaPlugInData orca = PritatiaPlugInData.Singleton;
			// The design condition (as OrcaDefineDesignSimulation leaves it): sinkage 1.5, VCG 1.
			var objects = new List<IRhinoObject> { RhUtil.RhinoApp().ActiveDoc().LookupObject(box) };
			IStabilitySimulation design = orca.CreateStabilitySimulation(true, false, false, orca.UpdateStabilityConcept(true, objects, false),
				orca.CreateStabilityScenario(true, PritatiaPlugInData.SinkageType.Sinkage, new List<double> { 1.5 }, PritatiaPlugInData.TrimType.Trim, new List<double> { 0 },
					PritatiaPlugInData.HeelType.Heel, new List<double> { 0 }, new List<double> { 1 }, false),
				0, false, "Design", false, new List<double>(), null, false, StabilityAnalysis.SimulationType.Hydrostatics);
			// StabilityCriteriaCommand past its check: the evaluation dialog with two IMO criteria checked, OK.
			var form = new StabilityEvaluationForm(orca);
			WhenShown<StabilityEvaluationForm>(f =>
			{
				foreach (TreeNode node in ((TreeView)Find(f, "_tree")).Nodes[0].Nodes)
					node.Checked = node.Text == "GZ at 30 deg" || node.Text == "Initial GM";
				Click(f, "_btnOK");
			});
			Assert.Equal(DialogResult.OK, form.ShowDialog());
			// The command's checks: the design condition found in the study, with a VCG; no deck edges,
			// flood points or unit mismatches needed.
			var found = ((FenleLio.ProductModel.IStudy)orca.StabilityStudy).SimulationTaxonomy.Cast<ILeafTaxon>()
				.Select(t => t.GetBoundData() as IStabilitySimulation).First(s => s != null && s.IsDesign);
			Assert.Same(design, found);
			Assert.Contains(found.Scenario.OperationalObjectives.SelectMany(o => ((FenleLio.ProductModel.OperationalObjective)o).Controllers),
				c => c.GetQualifierValue("MassProperty") as string == "VCG" && c.GetQualifierValue("SetPoint") != null);
			Assert.False(form.EvaluationCriteria.DeckEdgesNeeded() || form.EvaluationCriteria.DownfloodPointsNeeded());
			Assert.DoesNotContain(form.EvaluationCriteria.EvaluatorList.SelectMany(e => e.GetOutputIntervalList()),
				i => i.Angle1Units() != OutputInterval.UnitsOf(i.Angle1()) || i.RequirementUnits() != OutputInterval.UnitsOf(i.RequirementValue()));
			orca.UpdateStabilityConcept(true);
			var simulation = new StabilityCriteriaSimulation(design);
			AddForceModels(simulation);
			simulation.SetEvaluationCriteria(form.EvaluationCriteria);
			simulation.SetSelectedEdges(null);
			orca.RunStabilitySimulation(simulation, true);
			Assert.True(simulation.Succeeded, simulation.LastError);
			// Wall-sided box (the deck edge and bilge reach the water at 36.9 deg): GM = KB + BMt - KG
			// = 0.75 + 16/18 - 1, GZ(30) = sin 30 (GM + BMt/2 tan^2 30).
			double gm = 0.75 + 16.0 / 18 - 1, gz30 = 0.5 * (gm + 8.0 / 18 / 3);
			var crits = simulation.StabilityResultsAccessor.SimulationAccessor;
			Assert.Equal(2, crits.Count);
			StabilityLimit gz = crits.Single(c => c.Description.EndsWith("GZ at 30 deg")).GetLimits().Single();
			StabilityLimit initial = crits.Single(c => c.Description.EndsWith("Initial GM")).GetLimits().Single();
			Assert.Equal(gz30, gz.Attained, 3);
			Assert.Equal(gm, initial.Attained, 3);
			Assert.True(gz.Passed && initial.Passed && crits.All(c => c.Passed));
			// The report gets the outcomes.
			var sheet = new StabilityResultForm { ReportStabilityCriteria = true };
			sheet.SetDataSource(simulation.Results);
			sheet.SetDataSource(simulation.StabilityResultsAccessor.SimulationAccessor);
			sheet.Show();
			try
			{
				var viewer = sheet.Controls.OfType<ReportViewer>().Single();
				Assert.Contains(viewer.LocalReport.DataSources, s => s.Value is BindingSource b && b.Cast<object>().Contains(crits[0]));
				// The criteria-result data set carries stability results, with their fields, not the criteria.
				var criteriaResult = (System.ComponentModel.ITypedList)viewer.LocalReport.DataSources["Pritatia_Stability_StabilityCriteriaResult"].Value;
				Assert.NotNull(criteriaResult.GetItemProperties(null).Find("Results", false));
				Assert.DoesNotContain(crits[0], ((System.Collections.IList)criteriaResult).Cast<object>());
			}
			finally { sheet.Close(); }
		}

		[Fact]
		public void ManageStabilityCriteriaAddsASetWithAGzLimitThatIsSavedAndReadBack()
		{
			PlugInFixture.NewDocument();
			var manager = CriteriaSetManager.Instance();
			string saved = manager.ToXml();
			try
			{
				// The dialog: New Set... named "My Rules" with a blank criterion, its limit GZ At 20 >= 0.3; OK.
				var form = new ManageCriteriaForm(PritatiaPlugInData.Singleton);
				WhenShown<ManageCriteriaForm>(f =>
				{
					WhenShown<NewCriterionForm>(n =>
					{
						Find(n, "_txt_Source").Text = "My Rules";
						Find(n, "_txt_Description").Text = "GZ at 20 deg";
						Click(n, "_btn_Ok");
					});
					WhenShown<LimitsForm>(l =>
					{
						((ComboBox)Find(l, "_cbHmmtType")).SelectedIndex = (int)HaType.Undefined;
						((ComboBox)Find(l, "_cmbLimitType")).SelectedItem = "GZ";
						((ComboBox)Find(l, "_cmbModifier")).SelectedItem = "At";
						Find(l, "_cmbAngle1").Text = "20";
						((ComboBox)Find(l, "_cmbOperator")).SelectedItem = ">=";
						Find(l, "_cmbReq").Text = "0.3";
						Click(l, "_btnAddLimit");
						Click(l, "_btn_OK");
					});
					Click(f, "_btn_add");
					TreeNode set = ((TreeView)Find(f, "_tree")).Nodes["My Rules"];
					Assert.Equal("GZ At 20 >= 0.3 (meters)", set.Nodes[0].Nodes[0].Text);
					Click(f, "button1");
				});
				Assert.Equal(DialogResult.OK, form.ShowDialog());
				// Saved in the user's file: back to the defaults, then read again.
				manager.Reset();
				Criteria criterion = manager.GetCriticsManager().Single(c => c.Name == "My Rules").CriteriaList.Single();
				Assert.IsType<AcquiredStability>(criterion);
				Limit limit = criterion.Limits.Single();
				Assert.Equal(new object[] { LimitType.GZ, LimitMod.At, "20", ">=", "0.3" }, new object[] { limit.LmtType, limit.LmtModifier, limit.LmtAngle1, limit.LmtOperator, limit.LmtRequirement });
			}
			finally
			{
				manager.SetCriticsManager(manager.GetCriticsManager().Where(c => c.Default).ToList());
				manager.Read(saved, true);
				manager.PersistCriteriaSet(string.Empty);
			}
		}

		[Fact]
		public void ACriterionDefinedInRadiansIsConvertedOnlyWhenSavedAndThenOnlyOnce()
		{
			PlugInFixture.NewDocument();
			var manager = CriteriaSetManager.Instance();
			string saved = manager.ToXml();
			try
			{
				// A user's set whose limit was defined while angles were in radians: GZ At 0.5 rad >= 0.2 m.
				var set = new CriteriaSet("Radian Rules", false);
				set.CreateCriteria(new AcquiredStability { Description = "GZ at half a radian", Limits = new List<Limit> { new Limit
					{ LmtAngle1 = "0.5", LmtAngleUnit = "rad", LmtOperator = ">=", LmtRequirement = "0.2", LmtPattern = Limit.GetPattern(LimitType.GZ) } } });
				manager.GetCriticsManager().Add(set);
				Func<Limit> stored = () => set.CriteriaList.Single().Limits.Single();
				string[] cancelled = null;
				int prompts = -1;
				// Edit... on the criterion three times: the offered conversion taken, then Cancel; again, OK; again, Cancel.
				Drive(new ManageCriteriaForm(PritatiaPlugInData.Singleton), f =>
				{
					TreeView tree = (TreeView)Find(f, "_tree");
					Action<Action<LimitsForm>> edit = user =>
					{
						tree.SelectedNode = tree.Nodes["Radian Rules"].Nodes[0];
						WhenShown(user);
						Click(f, "_btn_EditCrit");
					};
					edit(l => ClickWhenConverted(l, "_btn_Cancel"));
					cancelled = new[] { stored().LmtAngle1, stored().LmtAngleUnit };
					edit(l => ClickWhenConverted(l, "_btn_OK"));
					lock (PlugInFixture.Messages) PlugInFixture.Messages.Clear();
					edit(l => Click(l, "_btn_Cancel"));
					lock (PlugInFixture.Messages) prompts = PlugInFixture.Messages.Cast<string>().Count(m => m.StartsWith("Units Mismatch"));
					Click(f, "button1");
				});
				Assert.Equal(new[] { "0.5", "rad" }, cancelled);
				Assert.Equal(0.5 * 180 / Math.PI, double.Parse(stored().LmtAngle1, System.Globalization.CultureInfo.InvariantCulture), 6);
				Assert.Equal("deg", stored().LmtAngleUnit);
				Assert.Equal(0, prompts);
			}
			finally
			{
				manager.SetCriticsManager(manager.GetCriticsManager().Where(c => c.Default).ToList());
				manager.Read(saved, true);
				manager.PersistCriteriaSet(string.Empty);
			}
		}

		[Fact]
		public void ManageStabilityCriteriaShowsEachLimitUnderItsOwnCriterionWhenTwoShareADescription()
		{
			PlugInFixture.NewDocument();
			var manager = CriteriaSetManager.Instance();
			string saved = manager.ToXml();
			try
			{
				// A user's set with two criteria both described "GZ", one limit each.
				var set = new CriteriaSet("Twin Rules", false);
				foreach (string angle in new[] { "20", "30" })
					set.CreateCriteria(new AcquiredStability { Description = "GZ", Limits = new List<Limit> { new Limit { LmtAngle1 = angle, LmtOperator = ">=", LmtRequirement = "0.2" } } });
				manager.GetCriticsManager().Add(set);
				int[] limitsShown = null;
				Drive(new ManageCriteriaForm(PritatiaPlugInData.Singleton), f =>
				{
					limitsShown = ((TreeView)Find(f, "_tree")).Nodes["Twin Rules"].Nodes.Cast<TreeNode>().Select(n => n.Nodes.Count).ToArray();
					Click(f, "button1");
				});
				Assert.Equal(new[] { 1, 1 }, limitsShown);
			}
			finally
			{
				manager.SetCriticsManager(manager.GetCriticsManager().Where(c => c.Default).ToList());
				manager.Read(saved, true);
				manager.PersistCriteriaSet(string.Empty);
			}
		}

		[Fact]
		public void OpeningTheSecondRowOfTheHydrostaticsReportShowsThatRow()
		{
			PlugInFixture.NewDocument();
			var result = new StabilityResult("Design");
			var heeled = new Hydrostatics();
			result.Results.Add(new Hydrostatics());
			result.Results.Add(heeled);
			var sheet = new StabilityResultForm();
			sheet.SetDataSource(result);
			sheet.Show();
			try
			{
				// The user double-clicks the second row of the hydrostatics table.
				DoubleClickingTheSecondHydrostaticsRowShows(sheet, heeled);
			}
			finally { sheet.Close(); }
		}

		[Fact]
		public void OpeningTheSecondHydrostaticsRowOfAStixConditionShowsThatRow()
		{
			PlugInFixture.NewDocument();
			var upright = new Hydrostatics();
			var heeled = new Hydrostatics { HydrostaticsBaseID = upright.HydrostaticsID, ResultType = StabilityResultType.RightingArm };
			var stix = new STIXResult("STIX Analysis", new List<IHydrostatics> { upright, heeled }, null, 20, 1, 0.5, false);
			var report = new STIXResultForm();
			report.SetDataSource(new List<STIXResult> { stix });
			report.Show();
			try
			{
				// The report renders the condition's STIX detail, then the user double-clicks the
				// second row of its hydrostatics table.
				var detail = new LocalReport();
				detail.SetParameters(new[] { new ReportParameter("BaseID", stix.GetBaseId()) });
				Call(report, "SubReportProcessingEventHandler", null, new SubreportProcessingEventArgs("STIXDetail", detail.GetParameters()));
				DoubleClickingTheSecondHydrostaticsRowShows(report, heeled);
			}
			finally { report.Close(); }
		}

		[Fact]
		public void ManageHeelingArmsAddsABeamWindArmThatHeelsTheBoxByTheWindFormula()
		{
			PlugInFixture.NewDocument();
			var manager = CriteriaSetManager.Instance();
			string saved = manager.ToXml();
			try
			{
				// The dialog: New..., a beam wind of 25 kt on 40 m^2 with a 2 m lever, cos^2 over heel, OK; then OK.
				var form = new Pritatia.PlugIn.Ship.HeelingArmsForm();
				WhenShown<Pritatia.PlugIn.Ship.HeelingArmsForm>(f =>
				{
					WhenShown<NewHeelingArmForm>(n =>
					{
						Find(n, "HmmtName").Text = "Beam wind";
						((RadioButton)Find(n, "_rb_form")).Checked = true;
						((RadioButton)Find(n, "_rb_cos")).Checked = true;
						Find(n, "_txt_wind_sail").Text = "40";
						Find(n, "_txt_wind_la").Text = "2";
						Find(n, "_txt_wind_speed").Text = "25";
						Click(n, "_btn_OK");
					});
					Click(f, "_btnNew");
					Assert.Equal(new[] { "Beam wind (wind)" }, ((ListBox)Find(f, "_lbArms")).Items.Cast<string>());
					Click(f, "_btnOK");
				});
				Assert.Equal(DialogResult.OK, form.ShowDialog());
				var arm = Assert.IsType<wind>(manager.HeelingArms.Single());
				Assert.Equal(HaType.wind, arm.Ht);
				// 0.7238 v^2 A l / W (v in m/s, 25 kt) for W = 1e6 N, falling off as cos^2: at 60 deg a quarter of it.
				double upright = 0.7238 * Math.Pow(25 * 1852.0 / 3600, 2) * 40 * 2 / 1e6;
				Assert.Equal(upright, arm.Arm(0, 1e6), 9);
				Assert.Equal(upright / 4, arm.Arm(60, 1e6), 9);
			}
			finally
			{
				manager.HeelingArms.Clear();
				manager.Read(saved, true);
				manager.PersistCriteriaSet(string.Empty);
			}
		}

		[Fact]
		public void ManageHeelingArmsEditOfAConstantLiftingArmKeepsItConstant()
		{
			PlugInFixture.NewDocument();
			var manager = CriteriaSetManager.Instance();
			string saved = manager.ToXml();
			try
			{
				// A held lifting arm (10 kN at 3 m reach, boom head 5 m up), constant over heel: Edit..., OK; then OK.
				manager.HeelingArms.Clear();
				manager.HeelingArms.Add(new heavy_lifting { Name = "Crane", Ht = HaType.lifting, Height = 5, Offset = 3, Weight = 10000, LongLoc = 0, Constant = 0 });
				var form = new Pritatia.PlugIn.Ship.HeelingArmsForm();
				WhenShown<Pritatia.PlugIn.Ship.HeelingArmsForm>(f =>
				{
					WhenShown<NewHeelingArmForm>(n => Click(n, "_btn_OK"));
					((ListBox)Find(f, "_lbArms")).SelectedIndex = 0;
					Click(f, "_btnEdit");
					Click(f, "_btnOK");
				});
				Assert.Equal(DialogResult.OK, form.ShowDialog());
				var arm = Assert.IsType<heavy_lifting>(manager.HeelingArms.Single());
				Assert.Equal(0, arm.Constant);
			}
			finally
			{
				manager.HeelingArms.Clear();
				manager.Read(saved, true);
				manager.PersistCriteriaSet(string.Empty);
			}
		}

		[Fact]
		public void StixCriteriaOfTheHalfImmersedBoxGiveItsRightingArmValuesInTheReport()
		{
			Rhino.RhinoDoc doc = PlugInFixture.NewDocument();
			Guid box = PlugInFixture.AddBox(doc, 10, 4, 3);
			PritatiaPlugInData orca = PritatiaPlugInData.Singleton;
			// STIXCriteriaCommand past its check: the six formal STIX limits on the criteria model.
			var model = new StabilityCriteriaProductModel("ISO 12217 STIX");
			var data = new StabilityCriteriaDesignData { Description = "ISO 12217 STIX" };
			data.SetFormalLimits(new List<StabilityCriterion>
			{
				new StabilityCriterion(LimitType.Area, LimitMod.Angle, "GZ0", "", ">", "0"),
				new StabilityCriterion(LimitType.Area, LimitMod.Angle, "Flood", "", ">", "0"),
				new StabilityCriterion(LimitType.Max, LimitMod.Angle, OrcaManager.GetInstance().GetUnitSystem().ToDisplayValue(FenleLio.Framework.DerivedDimension.Angle, Math.PI / 2).ToString(), "", ">", "0"),
				new StabilityCriterion(LimitType.Max, LimitMod.Angle, "Flood", "", ">", "0"),
				new StabilityCriterion(LimitType.Min, LimitMod.GZ, "0", "Flood", ">", "0"),
				new StabilityCriterion(LimitType.Min, LimitMod.GZ, "0", "GZ0", ">", "0"),
			});
			model.SetData(data);
			// The dialog with the picked box: sinkage 1.5, VCG 1, 20 m^2 of sail, Calculate.
			IRhinoObject hull = RhUtil.RhinoApp().ActiveDoc().LookupObject(box);
			var form = new STIXForm();
			form.Initialize(orca.WeightCostStudy, false);
			form.AddGeometry(hull);
			form.UpdateGeometry(new List<IRhinoObject> { hull });
			WhenShown<STIXForm>(f => { f._chkMirror.Checked = false; f._txtPlaneHeight.Text = "1.5"; f._txtVCG.Text = "1"; f._txtSailArea.Text = "20"; Click(f, "_btnCalculate"); });
			Assert.Equal(DialogResult.OK, form.ShowDialog());
			IStabilityConcept concept = orca.UpdateStabilityConcept(false, new List<IRhinoObject> { hull }, form._chkMirror.Checked);
			IList<double> sinkage = null, trim = null, heel = null, vcg = null;
			Assert.True(ValueListParser.TryParse(form._txtPlaneHeight.Text, ref sinkage) && ValueListParser.TryParse(form._txtPlaneTrim.Text, ref trim)
				&& ValueListParser.TryParse(form._txtPlaneHeel.Text, ref heel) && ValueListParser.TryParse(form._txtVCG.Text, ref vcg));
			var scenario = orca.CreateStabilityScenario(false, PritatiaPlugInData.SinkageType.Draft, sinkage, PritatiaPlugInData.TrimType.Trim, trim,
				PritatiaPlugInData.HeelType.Heel, heel, vcg, false);
			var simulation = new StabilityCriteriaSimulation(scenario, concept, model, new RMA.OpenNURBS.OnCurveArray()) { SortBy = form.SortBy };
			AddForceModels(simulation);
			Assert.True(orca.RunStabilitySimulation(simulation, true), simulation.LastError);
			var result = (StabilityCriteriaResult)simulation.Results.Single();
			var stix = new STIXResult("STIX Analysis", result.Results, result.GetCriteriaData().GetValues()[0], form.SailArea, form.CEHeight, form.CLRHeight, form.FloodedBuoyancy);
			// The box half immersed: the waterline passes through the section's centre at every heel, so
			// GZ = GZc + (1.5 - KG) sin(heel) with GZc odd about 90 deg: GZ(90) = 0.5, positive to 180 deg,
			// area to vanishing 0.5 * 2 rad = 57.3 m-deg (the 5 deg trapezoids fall 0.06 % short).
			Assert.Equal(0.5, stix.Gz90, 3);
			Assert.Equal(180, stix.VanishingAngle, 6);
			Assert.Equal(180 / Math.PI, stix.AreaToVanishing, 1);
			Assert.Equal(OrcaManager.Singleton.Units.ToDisplay("weight", 60 * result.Results[0].FluidDensity * 9.80665), stix.Displacement, 3);
			Assert.Equal(new[] { 10.0, 4.0 }, new[] { stix.LWL, stix.BWL });
			Assert.Equal(20, stix.SailArea);
			var report = new STIXResultForm { AnalysisDescription = "STIX Analysis" };
			report.SetDataSource(new List<STIXResult> { stix });
			report.Show();
			try { Assert.Contains(report.Controls.OfType<ReportViewer>().Single().LocalReport.DataSources, s => s.Value is BindingSource b && b.Cast<object>().Contains(stix)); }
			finally { report.Close(); }
		}

		/// <summary>Clicks the limits dialog's button once the dialog shows the first angle converted to the current units.</summary>
		/// <summary>Double-clicks the second row of the report's hydrostatics table and checks that the page it opens shows that row.</summary>
		private static void DoubleClickingTheSecondHydrostaticsRowShows(Form report, Hydrostatics row)
		{
			TabControl pages = report.Controls.OfType<ReportViewer>().Single().Controls.OfType<TabControl>().Single();
			Func<string, DataGridView> table = title => pages.TabPages.Cast<TabPage>().Single(p => p.Text == title).Controls.OfType<DataGridView>().Single();
			pages.SelectedTab = (TabPage)table("Pritatia_Stability_Hydrostatics").Parent;
			Call(table("Pritatia_Stability_Hydrostatics"), "OnCellDoubleClick", new DataGridViewCellEventArgs(0, 1));
			Assert.Same(row, ((System.Collections.IList)table("Pritatia_Stability_Hydrostatics #2").DataSource)[0]);
		}

		private static void ClickWhenConverted(LimitsForm form, string button)
		{
			var timer = new Timer { Interval = 100 };
			timer.Tick += (s, e) =>
			{
				if (Find(form, "_cmbAngle1").Text == "") return;
				timer.Stop();
				timer.Dispose();
				Click(form, button);
			};
			timer.Start();
		}

		/// <summary>As the criteria commands do: each body without force models gets its self-weight and buoyancy.</summary>
		private static void AddForceModels(StabilityCriteriaSimulation simulation)
		{
			foreach (FenleLio.ProductModel.IRigidBody body in simulation.Bodies)
				if (body.ForceModelTaxonomy.Count == 0)
				{
					body.ForceModelTaxonomy.AppendChildTaxon("Self-Weight", new Norsavan.ProductModel.WeightForceModel());
					body.ForceModelTaxonomy.AppendChildTaxon("Buoyancy", new Norsavan.ProductModel.HydrostaticForceModel());
				}
		}
	}
}
