using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using Pritatia.Commands;
using Pritatia.Display;
using Pritatia.Forms;
using Pritatia.PlugIn;
using Pritatia.Resistance;
using Pritatia.Stability;
using Pritatia.Utilities;
using RMA.OpenNURBS;
using RMA.Rhino;
using Xunit;
using static Pritatia.Tests.PlugInFixture;

namespace Pritatia.Tests
{
	/// <summary>
	/// Resistance and CFD commands. Each command checks the "Resistance and Powering" (or "Intact
	/// Stability") module first and that check refuses here, so each test runs what the command does
	/// once its check has passed, through the same 019 classes (the CFD rendered view has no check).
	/// </summary>
	public class ResistanceCfdJobsTests
	{
		[Fact]
		public void PlaningAnalysisFollowsSavitskysEquationsAtOneSpeed()
		{
			PlugInFixture.NewDocument();
			MRhinoDoc doc = RhUtil.RhinoApp().ActiveDoc();
			// One side of a 15 deg V bottom: beam 3 m, chine 10 m from the transom at x = 0.
			const double b = 3, beta = 15, mass = 5000, lcg = 3.5, V = 15, rho = 1025.9, nu = 1.18831e-6, g = 9.80665;
			double chine = b / 2 * Math.Tan(beta * Math.PI / 180);
			var bottom = new OnNurbsSurface(3, false, 2, 2, 2, 2);
			bottom.MakeClampedUniformKnotVector(0, 1.0);
			bottom.MakeClampedUniformKnotVector(1, 1.0);
			bottom.SetCV(0, 0, new On3dPoint(0, 0, 0)); bottom.SetCV(1, 0, new On3dPoint(10, 0, 0));
			bottom.SetCV(0, 1, new On3dPoint(0, b / 2, chine)); bottom.SetCV(1, 1, new On3dPoint(10, b / 2, chine));
			IRhinoObject surface = doc.AddSurfaceObject(bottom);

			// OrcaPlaningAnalysis scripted past its check: G and the thrust line at the drag centre
			// (b/4 tan beta above the keel), shaft angle 0, one speed of 15 m/s, no margin.
			UnitsManager units = OrcaManager.Singleton.Units;
			double kg = b / 4 * Math.Tan(beta * Math.PI / 180), speed = units.ToDisplay("speed", V);
			var library = new PlaningPrediction();
			Assert.True(library.SetPlaningHull(surface), library.GetLastError());
			bool outOfRange = false;
			Assert.True(library.SetMassAndGeometry(units.ToDisplay("weight", mass * g), lcg, kg, lcg, kg, 0, 0, speed, speed, 1, ref outOfRange), library.GetLastError());
			PlaningResult results = null;
			Assert.True(library.Calculate(ref results), library.GetLastError());
			PlaningDragRow row = results.Rows.Single();
			Assert.Null(row.Error);

			// Savitsky by hand: C_Lbeta, C_L0, then the wetted length whose centre of pressure lies
			// under G, the trim from the lift equation and D = W tan(tau) + rho V1^2 lambda b^2 Cf / (2 cos beta cos tau).
			double cv = V / Math.Sqrt(g * b), clb = mass * g / (0.5 * rho * V * V * b * b), cl0 = clb;
			for (int i = 0; i < 200; i++) cl0 = clb + 0.0065 * beta * Math.Pow(cl0, 0.6);
			double lo = 0.5, hi = 3.3;
			for (int i = 0; i < 60; i++)
			{
				double mid = (lo + hi) / 2;
				if (mid * (0.75 - 1 / (5.21 * cv * cv / (mid * mid) + 2.39)) < lcg / b) lo = mid; else hi = mid;
			}
			double lambda = lo, tau = Math.Pow(cl0 / (0.012 * Math.Sqrt(lambda) + 0.0055 * Math.Pow(lambda, 2.5) / (cv * cv)), 1 / 1.1);
			double t = tau * Math.PI / 180, cl0d = 0.012 * Math.Sqrt(lambda) * Math.Pow(tau, 1.1);
			double v1 = V * Math.Sqrt(1 - (cl0d - 0.0065 * beta * Math.Pow(cl0d, 0.6)) / (lambda * Math.Cos(t))), re = v1 * lambda * b / nu, cf = 0.002;
			for (int i = 0; i < 200; i++) cf = Math.Pow(0.242 / Math.Log10(re * cf), 2);
			double drag = mass * g * Math.Tan(t) + rho * v1 * v1 * lambda * b * b * cf / (2 * Math.Cos(beta * Math.PI / 180) * Math.Cos(t));

			Assert.Equal(tau, row.Trim, 1);
			Assert.InRange(row.Trim / tau, 0.99, 1.01);
			Assert.InRange(units.FromDisplay("weight", row.Drag) / drag, 0.985, 1.015);
			Assert.Equal(units.FromDisplay("weight", row.Drag) * V / 1000, row.EffectivePower, 6);
			Assert.False(outOfRange);
			var report = new PlaningAnalysisReportForm(0.5);
			report.SetDataSource(results);
			Assert.Equal(1, ((DataGridView)Find(report, "_gridResults")).Rows.Count);
		}

		[Fact]
		public void PlaningAnalysisBalancesTheFrictionalDragMomentOfAHighCentreOfGravity()
		{
			PlugInFixture.NewDocument();
			MRhinoDoc doc = RhUtil.RhinoApp().ActiveDoc();
			// The surface and speed of the test above, with G and the thrust line 1.5 m above the drag centre.
			const double b = 3, beta = 15, mass = 5000, lcg = 3.5, V = 15, rho = 1025.9, nu = 1.18831e-6, g = 9.80665, a = 1.5;
			double chine = b / 2 * Math.Tan(beta * Math.PI / 180);
			var bottom = new OnNurbsSurface(3, false, 2, 2, 2, 2);
			bottom.MakeClampedUniformKnotVector(0, 1.0);
			bottom.MakeClampedUniformKnotVector(1, 1.0);
			bottom.SetCV(0, 0, new On3dPoint(0, 0, 0)); bottom.SetCV(1, 0, new On3dPoint(10, 0, 0));
			bottom.SetCV(0, 1, new On3dPoint(0, b / 2, chine)); bottom.SetCV(1, 1, new On3dPoint(10, b / 2, chine));
			IRhinoObject surface = doc.AddSurfaceObject(bottom);
			UnitsManager units = OrcaManager.Singleton.Units;
			double kg = b / 4 * Math.Tan(beta * Math.PI / 180) + a, speed = units.ToDisplay("speed", V);
			var library = new PlaningPrediction();
			Assert.True(library.SetPlaningHull(surface), library.GetLastError());
			bool outOfRange = false;
			Assert.True(library.SetMassAndGeometry(units.ToDisplay("weight", mass * g), lcg, kg, lcg, kg, 0, 0, speed, speed, 1, ref outOfRange), library.GetLastError());
			PlaningResult results = null;
			Assert.True(library.Calculate(ref results), library.GetLastError());
			PlaningDragRow row = results.Rows.Single();
			Assert.Null(row.Error);

			// Savitsky's Eq. 17 with the thrust through G: W c cos(tau) + Df a = 0, where only the
			// frictional drag Df acts at the lever a; lambda follows from the lift equation at each trim.
			double cv = V / Math.Sqrt(g * b), clb = mass * g / (0.5 * rho * V * V * b * b), cl0 = clb, drag = 0;
			for (int i = 0; i < 200; i++) cl0 = clb + 0.0065 * beta * Math.Pow(cl0, 0.6);
			Func<double, double> moment = tau =>
			{
				double lo = 0.01, hi = 20, t = tau * Math.PI / 180, cf = 0.002;
				for (int i = 0; i < 60; i++)
				{
					double mid = (lo + hi) / 2;
					if (0.0055 * Math.Pow(mid, 2.5) / (cv * cv) + 0.012 * Math.Sqrt(mid) < cl0 / Math.Pow(tau, 1.1)) lo = mid; else hi = mid;
				}
				double c = lcg - (0.75 - 1 / (5.21 * cv * cv / (lo * lo) + 2.39)) * lo * b, cl0d = 0.012 * Math.Sqrt(lo) * Math.Pow(tau, 1.1);
				double v1 = V * Math.Sqrt(1 - (cl0d - 0.0065 * beta * Math.Pow(cl0d, 0.6)) / (lo * Math.Cos(t) * Math.Cos(beta * Math.PI / 180)));
				for (int i = 0; i < 200; i++) cf = Math.Pow(0.242 / Math.Log10(v1 * lo * b / nu * cf), 2);
				double df = rho * v1 * v1 * lo * b * b * cf / (2 * Math.Cos(beta * Math.PI / 180));
				drag = mass * g * Math.Tan(t) + df / Math.Cos(t);
				return mass * g * c * Math.Cos(t) + df * a;
			};
			double tLo = 1, tHi = 10, mLo = moment(tLo);
			for (int i = 0; i < 60; i++)
			{
				double mid = (tLo + tHi) / 2;
				if (Math.Sign(moment(mid)) == Math.Sign(mLo)) tLo = mid; else tHi = mid;
			}
			moment(tLo);

			Assert.InRange(row.Trim / tLo, 0.99, 1.01);
			Assert.InRange(units.FromDisplay("weight", row.Drag) / drag, 0.985, 1.015);
		}

		[Fact]
		public void HoltropAnalysisFormPredictsTheExampleShipOfHoltropAndMennen()
		{
			Rhino.RhinoDoc doc = PlugInFixture.NewDocument();
			IRhinoObject hull = RhUtil.RhinoApp().ActiveDoc().LookupObject(PlugInFixture.AddBox(doc, 10, 4, 3));
			UnitsManager units = OrcaManager.Singleton.Units;
			double g = OrcaManager.Singleton.GravitationalConstant;
			// OrcaHoltropAnalysis past its check: the form on the picked hull, "Manual Override" with
			// the example ship of the 1982 paper (37,500 m3 of the salt water in use), 15 to 25 kn, Calculate.
			var form = new DisplacementAnalysisForm(new Pritatia.HoltropPrediction());
			form.SelectedObjects.Add(hull);
			IList<DisplacementDragResult> drag = null;
			IList<VesselData> vessel = null;
			Drive(form, f =>
			{
				Assert.Equal("Manual Override", ((ComboBox)Find(f, "_cmbSource")).SelectedItem);
				var values = new Dictionary<string, double> { { "_txtDisplacement", units.ToDisplay("weight", 37500 * OrcaManager.Singleton.GetDensity() * g) },
					{ "_txtLwl", 205 }, { "_txtBwl", 32 }, { "_txtDraft", 10 }, { "_txtWetSrf", 7381.45 }, { "_txtAx", 313.6 }, { "_txtAwp", 4920 },
					{ "_txtLCB", -0.75 }, { "_txtHalfEntrance", 12.08 }, { "_txtTransomArea", 16 }, { "_txtCStern", 10 }, { "_txtABulb", 20 },
					{ "_txtZBulb", 4 }, { "_txtMinSpeed", 15 }, { "_txtMaxSpeed", 25 }, { "_txtSpeedIncr", 1 } };
				foreach (var value in values) Find(f, value.Key).Text = value.Value.ToString("R", CultureInfo.InvariantCulture);
				Click(f, "_btnCalculate");
				var report = new System.Collections.ArrayList(Application.OpenForms).OfType<HoltropAnalysisReportForm>().Single();
				drag = (IList<DisplacementDragResult>)Field<BindingSource>(report, "dragSummaryBindingSource").DataSource;
				vessel = (IList<VesselData>)Field<BindingSource>(report, "holtrop_InputDataBindingSource").DataSource;
				report.Close();
				Click(f, "_btnClose");
			});

			// At 25 kn (Fn 0.2868) the paper gives RF 869 kN with 1 + k1 = 1.156, RW 557 kN and, with
			// its 50 m2 of appendages (8.9 kN, none here), RT 1793 kN.
			DisplacementDragResult row = drag.Last();
			Func<double, double> kN = v => units.FromDisplay("weight", v) / 1000;
			double formFactor = vessel.Single(r => r.Name == "Form factor (1+k1)").Value;
			Assert.Equal(0.2868, row.FroudeNumber, 4);
			Assert.InRange(formFactor / 1.156, 0.97, 1.03);
			Assert.InRange(kN(row.Frictional) / formFactor / 869, 0.98, 1.02);
			Assert.InRange(kN(row.Wave) / 557, 0.97, 1.03);
			Assert.InRange((kN(row.Total) + 8.9) / 1793, 0.97, 1.03);
		}

		[Fact]
		public void DefineDesignSimulationMakesTheDesignConditionOfTheSelectedHull()
		{
			Guid id = PlugInFixture.AddBox(PlugInFixture.NewDocument(), 10, 4, 3);
			IRhinoObject box = RhUtil.RhinoApp().ActiveDoc().LookupObject(id);
			PritatiaPlugInData data = PritatiaPlugInData.Singleton;
			// OrcaDefineDesignSimulation scripted past its check: the selected box, Weight of 60 m3
			// of water (display unit), LCG 4, TCG 0, VCG 3.
			IStabilitySimulation simulation = DefineDesignByWeight(box, 60, 4, 3);
			Assert.NotNull(simulation);
			Assert.Same(simulation, ((FenleLio.ProductModel.IStudy)data.StabilityStudy).Simulations.Cast<IStabilitySimulation>().First(s => s.IsDesign));

			simulation.PlaySynchronously();
			var hydrostatics = simulation.Results[0].Results[0];
			// It floats trimmed by the head with its 60 m3, the centre of buoyancy on the vertical
			// through the high centre of gravity (both in the result's x-aft frame).
			Assert.Equal(60, hydrostatics.Volume, 4);
			Assert.True(Math.Abs(hydrostatics.Trim) > 1, "trim " + hydrostatics.Trim);
			Assert.Equal(hydrostatics.Placement.TransformPoint(new FenleLio.Geometry.Point3DVal(-4, 0, 3)).X,
				hydrostatics.Placement.TransformPoint(hydrostatics.CenterOfBuoyancy).X, 3);
		}

		[Fact]
		public void DesignConditionOfTheWigleyMeshFloatsItAtItsDraft()
		{
			// OrcaCreateWigley past its check: L 100, B 10, T 6.25, D 10 with 24 divisions, the
			// mesh added as the command adds it.
			Rhino.RhinoDoc doc = PlugInFixture.NewDocument();
			FenleLio.Geometry.Mesh wigley = Norsavan.ProductModel.PrimitiveGeometryFactory.CreateWigleyHullformMesh(
				Norsavan.ProductModel.PrimitiveGeometryFactory.WigleyWaterlineType.Quadratic, 100, 10, 6.25, 10, 24);
			var hull = new Rhino.Geometry.Mesh();
			foreach (var v in wigley.VertexList) hull.Vertices.Add(v.X, v.Y, v.Z);
			foreach (var f in wigley.FaceList) hull.Faces.AddFace(f[0], f[1], f[2], f[f.Count - 1]);
			IRhinoObject mesh = RhUtil.RhinoApp().ActiveDoc().LookupObject(doc.Objects.AddMesh(hull));

			// OrcaDefineDesignSimulation past its check: the weight of its 4/9 L B T of sea water,
			// G at midship (x = 0) and VCG 0.
			PritatiaPlugInData data = PritatiaPlugInData.Singleton;
			double rho = OrcaManager.Singleton.GetDensity(), g = OrcaManager.Singleton.GravitationalConstant, volume = 4.0 / 9 * 100 * 10 * 6.25;
			IStabilitySimulation simulation = DefineDesignByWeight(mesh, volume, 0, 0);
			simulation.PlaySynchronously();
			Assert.True(simulation.Succeeded, ((Pritatia.Stability.StabilitySimulation)simulation).LastError);
			var hydrostatics = simulation.Results[0].Results[0];
			Assert.Equal(volume, hydrostatics.Volume, 1);
			Assert.Equal(6.25, hydrostatics.Draft, 2);
			Assert.Equal(10, hydrostatics.Bwl, 2);
			Assert.Equal(100, hydrostatics.Lwl, 2);

			// OrcaHoltropAnalysis past its check on the mesh: the form opens on the design condition,
			// with no stations the midship area and the rest derived from the hull: 2/3 B T, the
			// waterline's slope 2 B / L at the bow (a little less on the mesh), no transom, no bulb.
			var form = new DisplacementAnalysisForm(new Pritatia.HoltropPrediction()) { SelectedCondition = simulation, StabilityStudy = data.StabilityStudy };
			form.SelectedObjects.Add(mesh);
			form.Show();
			Func<string, double> value = name => double.Parse(Find(form, name).Text, CultureInfo.InvariantCulture);
			Assert.Equal(hydrostatics.Draft.ToString("F3", CultureInfo.InvariantCulture), Find(form, "_txtDraft").Text);
			Assert.Equal(hydrostatics.Bwl.ToString("F3", CultureInfo.InvariantCulture), Find(form, "_txtBwl").Text);
			Assert.Equal(OrcaManager.Singleton.Units.ToDisplay("weight", volume * rho * g), value("_txtDisplacement"), 1);
			Assert.InRange(value("_txtAx") / (2.0 / 3 * 10 * 6.25), 0.99, 1.01);
			Assert.InRange(value("_txtHalfEntrance"), 10, Math.Atan(0.2) * 180 / Math.PI);
			Assert.Equal(0, value("_txtTransomArea"), 3);
			Assert.Equal(0, value("_txtABulb"), 3);
			Assert.Equal(0, value("_txtCStern"), 3);

			// Calculate from 10 to 15 kn: the prediction takes that area and angle.
			Find(form, "_txtMinSpeed").Text = "10";
			Find(form, "_txtMaxSpeed").Text = "15";
			Click(form, "_btnCalculate");
			var report = new System.Collections.ArrayList(Application.OpenForms).OfType<HoltropAnalysisReportForm>().Single();
			var drag = (IList<DisplacementDragResult>)Field<BindingSource>(report, "dragSummaryBindingSource").DataSource;
			var vessel = (IList<VesselData>)Field<BindingSource>(report, "holtrop_InputDataBindingSource").DataSource;
			report.Close();
			Assert.Equal(value("_txtHalfEntrance"), vessel.Single(r => r.Name == "Half entrance angle").Value, 6);
			Assert.Equal(value("_txtAx") / (value("_txtBwl") * value("_txtDraft")), vessel.Single(r => r.Name == "Midship coefficient").Value, 6);
			Assert.Equal(volume / (value("_txtAx") * value("_txtLwl")), vessel.Single(r => r.Name == "Prismatic coefficient").Value, 4);
			Assert.Equal(6, drag.Count);
			Assert.All(drag, row => Assert.True(row.Wave > 0 && row.Total > row.Frictional + row.Wave));
			form.Close();
		}

		[Fact]
		public void HoltropAnalysisDerivesTheTransomAndSquareBowOfABox()
		{
			// OrcaHoltropAnalysis past its check on a 12 x 5 box floating level at 1.4 m (84 m3, G over
			// B): its midship section and its transom are both 5 x 1.4 m, its bow meets the water square on.
			Guid id = PlugInFixture.AddBox(PlugInFixture.NewDocument(), 12, 5, 4);
			IRhinoObject box = RhUtil.RhinoApp().ActiveDoc().LookupObject(id);
			IStabilitySimulation simulation = DefineDesignByWeight(box, 84, 6, 1.2);
			var form = new DisplacementAnalysisForm(new Pritatia.HoltropPrediction()) { SelectedCondition = simulation, StabilityStudy = PritatiaPlugInData.Singleton.StabilityStudy };
			form.SelectedObjects.Add(box);
			form.Show();
			Func<string, double> value = name => double.Parse(Find(form, name).Text, CultureInfo.InvariantCulture);
			Assert.Equal(1.4, value("_txtDraft"), 3);
			Assert.Equal(7, value("_txtAx"), 3);
			Assert.Equal(7, value("_txtTransomArea"), 3);
			Assert.Equal(90, value("_txtHalfEntrance"), 3);
			Assert.Equal(0, value("_txtABulb"), 3);
			form.Close();
		}

		[Fact]
		public void CfdReportAveragesTheLastRowsOfEachResultTable()
		{
			PlugInFixture.Start();
			string folder = Path.Combine(Path.GetTempPath(), "p3-cfd-" + Guid.NewGuid().ToString("N"));
			Directory.CreateDirectory(folder);
			string run1 = Path.Combine(folder, "Run 1.csv"), run2 = Path.Combine(folder, "Run 2.csv"), reports = Path.Combine(folder, "Reports");
			File.WriteAllLines(run1, new[] { "Time,Drag,Lift", "1,100,5", "2,10,6", "3,20,7", "4,30,8" });
			File.WriteAllLines(run2, new[] { "Time,Drag", "1,7", "2,9" });
			try
			{
				// OrcaCreateCfdReport past its check: the form filled (both tables, the last 3 rows,
				// a new report folder) and OK pressed; the folder is made and the report written.
				var form = new CfdReportForm(OrcaManager.Instance.ProjectTitle, "CFD Project", "CFD Project Description", 10);
				Assert.Equal(DialogResult.OK, Drive(form, f =>
				{
					((ListBox)Find(f, "_lstResultsFiles")).Items.AddRange(new object[] { run1, run2 });
					((NumericUpDown)Find(f, "_numAveragingRows")).Value = 3;
					Find(f, "_txtResultsFolder").Text = reports;
					Click(f, "_btnOK");
				}));
				OrcaManager.Instance.EnsureFolderExists(form.ResultsFolder);
				var report = new CfdReportGenerator(form.ReportParameters);
				report.CreateExcelReport(form.ResultsFiles);
				Assert.Equal(Path.Combine(reports, "CFD Project CFD Report.csv"), report.ReportFile);
				string[] lines = File.ReadAllLines(report.ReportFile);
				Assert.Equal("Run,\"Time\",\"Drag\",\"Lift\"", lines[5]);
				Assert.Equal("\"Run 1\",3,20,7", lines[6]);
				Assert.Equal("\"Run 2\",1.5,8,", lines[7]);
			}
			finally { Directory.Delete(folder, true); }
		}

		[Fact]
		public void NavCadAnalysisFloatsTheBoxByItsWeightAndWritesTheHullAndScript()
		{
			Rhino.RhinoDoc doc = PlugInFixture.NewDocument();
			var bodies = new List<Rhino.DocObjects.RhinoObject> { doc.Objects.Find(PlugInFixture.AddBox(doc, 10, 4, 3)) };
			string folder = Path.Combine(Path.GetTempPath(), "p3-navcad-" + Guid.NewGuid().ToString("N"));
			Directory.CreateDirectory(folder);
			double g = OrcaManager.Singleton.GravitationalConstant, weight = 60 * OrcaManager.Singleton.GetDensity() * g;
			try
			{
				// OrcaNavCadAnalysis past its check: the parameters with a project, two speeds, then the
				// form's weight entries and Float (weight of 60 m3 of water, G at 5, 0, 1).
				var command = new NavCadAnalysisCommand();
				var parameters = new SimericsParameters();
				parameters.SetAnalysisName("Box");
				parameters.SetOutputDirectory(folder);
				parameters.SetSpeeds(new double[] { 5, 10 });
				parameters.SetDesignSpeed(10.0);
				typeof(NavCadAnalysisCommand).GetField("plugInData", BindingFlags.Instance | BindingFlags.NonPublic).SetValue(command, PritatiaPlugInData.Singleton);
				var form = (NavCadAnalysisForm)typeof(NavCadAnalysisCommand).GetField("m_NavCadAnalysisForm", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(command);
				form.Initialize(null, parameters, null);
				Assert.Equal(DialogResult.Retry, Drive(form, f =>
				{
					form._txtWeight.Text = OrcaManager.Singleton.Units.ToDisplay("weight", weight).ToString("R", CultureInfo.InvariantCulture);
					form._txtLCG.Text = "5";
					form._txtTCG.Text = "0";
					form._txtVCG.Text = "1";
					((Button)typeof(NavCadAnalysisForm).GetField("_btnFloatBody", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(form)).PerformClick();
				}));
				Assert.Equal(NavCadAnalysisCommand.NavCadAnalysisState.FloatBody, form.AnalysisState);
				Assert.Equal(60 * OrcaManager.Singleton.GetDensity(), parameters.GetMass(), 6);

				Func<string, object[], object> call = (name, args) => typeof(NavCadAnalysisCommand).GetMethod(name, BindingFlags.Instance | BindingFlags.NonPublic).Invoke(command, args);
				call("FloatBodyByWeight", new object[] { bodies, parameters.GetMass() * g, new Rhino.Geometry.Vector3d(parameters.GetLCG(), parameters.GetTCG(), parameters.GetVCG()) });
				Func<string, double> field = name => (double)typeof(NavCadAnalysisCommand).GetField(name, BindingFlags.Instance | BindingFlags.NonPublic).GetValue(command);
				Assert.Equal(1.5, field("m_dDraft"), 4);
				Assert.Equal(0, field("m_dTrim"), 4);
				Assert.Equal(5, field("m_dLCB"), 4);
				Assert.Equal(1, field("m_dDisplacement") / weight, 5);

				// Create Files: the box as one STL in NavCad's axes (X forward, Y up, Z across) and the
				// script with both speeds.
				Assert.True((bool)call("CreateScriptFiles", new object[] { bodies, folder, "Box.txt", new List<double>(parameters.GetSpeeds()), new Rhino.Geometry.Point3d(5, 0, 1), parameters }));
				var vertices = File.ReadAllLines(Path.Combine(folder, "unknown.stl")).Where(l => l.Contains("vertex"))
					.Select(l => l.Trim().Split(' ').Skip(1).Select(v => double.Parse(v, CultureInfo.InvariantCulture)).ToArray()).ToList();
				Assert.Equal(0, vertices.Count % 3);
				for (int i = 0; i < 3; i++)
					Assert.Equal(new[] { 10.0, 3, 4 }[i], vertices.Max(v => v[i]) - vertices.Min(v => v[i]), 9);
				Assert.Equal(-1.5, vertices.Min(v => v[1]), 3);
				string script = File.ReadAllText(Path.Combine(folder, "Box.txt"));
				Assert.Contains("SpeedPerformance.Count 2", script);
				string[] speeds = script.Split('\n').Single(l => l.Contains("SpeedPerformance.Speed ")).Trim().Split(' ');
				UnitsManager units = OrcaManager.Singleton.Units;
				Assert.Equal(new[] { 5.0, 10.0 }, speeds.Skip(1).Take(2).Select(v => units.FromDisplay("speed", double.Parse(v, CultureInfo.InvariantCulture))).Select(v => Math.Round(v, 3)));
				Assert.Equal(units.Label("speed"), speeds[3]);
				Assert.Contains("SpeedPerformance.DesignSpeedIndex 1", script);
				Assert.Contains("\"unknown.stl\"", script);
			}
			finally { Directory.Delete(folder, true); }
		}

		[Fact]
		public void SimericsAnalysisFormWritesTheCfdProjectOfTheBox()
		{
			Rhino.RhinoDoc doc = PlugInFixture.NewDocument();
			var bodies = new List<Rhino.DocObjects.RhinoObject> { doc.Objects.Find(PlugInFixture.AddBox(doc, 12, 5, 4)) };
			string folder = Path.Combine(Path.GetTempPath(), "p3-cfd-" + Guid.NewGuid().ToString("N")), water = null;
			try
			{
				// OrcaSimericsAnalysis past its check: the form on the study's parameters; project, speeds
				// and G entered, Float, a refinement zone and a propulsor (its centre picked) added, then
				// Create Files; each Retry is one step.
				ICfdStudy study = PritatiaPlugInData.Singleton.CfdStudy;
				SimericsParameters parameters = study.GetParameters();
				parameters.AnalyzeType = SimericsParameters.AnalysisType.Nominal;
				Rhino.Geometry.BoundingBox box = bodies[0].Geometry.GetBoundingBox(true);
				var form = new SimericsAnalysisForm();
				form.Initialize(box, null, parameters, study.GetPropulsors());
				Func<string, object> control = name => Field<object>(form, name);
				MethodInfo doStep = typeof(SimericsAnalysisCommand).GetMethod("DoStep", BindingFlags.Static | BindingFlags.NonPublic);
				Action<SimericsAnalysisCommand.SimericsAnalysisState, Action> step = (state, act) =>
				{
					Assert.Equal(DialogResult.Retry, Drive(form, f => act()));
					Assert.Equal(state, form.AnalysisState);
					doStep.Invoke(null, new object[] { form.AnalysisState, parameters, study.GetPropulsors(), bodies, box, form });
				};
				step(SimericsAnalysisCommand.SimericsAnalysisState.FloatBody, () =>
				{
					((TextBox)control("_txtProjectName")).Text = "Box";
					((TextBox)control("_txtSproFile")).Text = folder;
					((TextBox)control("_txtSpeedsList")).Text = "5, 10";
					((RadioButton)control("_radWeightCG")).Checked = true;
					((TextBox)control("_txtWeight")).Text = "86.1";
					((TextBox)control("_txtLCG")).Text = "5.5";
					((TextBox)control("_txtTCG")).Text = "0";
					((TextBox)control("_txtVCG")).Text = "1.2";
					((Button)control("_btnFloatBody")).PerformClick();
				});
				// By hand: 86.1 t of sea water over 60 m2 is 1.4 m; G 0.5 m aft of B trims the wall-sided
				// box by tan(t) (GML + BML tan2(t) / 2) = 0.5, BML = L2 / 12 T, by the stern (-3.54 deg).
				double draft = 86100 / OrcaManager.Singleton.GetDensity() / 60, bml = 144 / (12 * draft), tan = 0;
				for (int i = 0; i < 50; i++) tan = 0.5 / (draft / 2 + bml - 1.2 + bml * tan * tan / 2);
				double trim = -Math.Atan(tan);
				step(SimericsAnalysisCommand.SimericsAnalysisState.DefineRefinementZones, () =>
				{
					Assert.Equal(trim * 180 / Math.PI, double.Parse(((TextBox)control("_txtPlaneTrim")).Text, CultureInfo.InvariantCulture), 3);
					Assert.Equal("5.000", ((TextBox)control("_txtBwl")).Text);
					((ToolStripButton)control("_tsbtnAddRefinementZone")).PerformClick();
				});
				step(SimericsAnalysisCommand.SimericsAnalysisState.GetPropulsorGeometry, () =>
				{
					((TabControl)control("_tbSimericsAnalysis")).SelectedTab = (TabPage)control("_tabPropulsors");
					((ToolStripButton)control("_tsbtnAddPropulsor")).PerformClick();
					Type("-0.5,0,0.8");
					((Button)control("_btnGeometry")).PerformClick();
				});
				step(SimericsAnalysisCommand.SimericsAnalysisState.CreateFiles, () =>
				{
					((CheckBox)control("_chkCreateFilesOnly")).Checked = true;
					((Button)control("_btnCreateFiles")).PerformClick();
				});

				// The zone reaches a quarter of the box beyond it on each side; the project gives its
				// corners, the propulsor's centre and the attitude in radians.
				SimericsRefinementZone zone = parameters.ModeledAreas.Single();
				Assert.Equal(new Rhino.Geometry.Point3d(-3, -3.75, -1), zone.BoundingBox.Min);
				Assert.Equal(new Rhino.Geometry.Point3d(15, 3.75, 5), zone.BoundingBox.Max);
				string project = Path.Combine(folder, "Box.spro");
				var xml = new System.Xml.XmlDocument();
				xml.Load(project);
				Func<string, string> corner = path => string.Join(" ", new[] { "x", "y", "z" }.Select(a => ((System.Xml.XmlElement)xml.SelectSingleNode(path)).GetAttribute(a)));
				Assert.Equal("-3 -3.75 -1", corner("/CfdProject/RefinementZone/Min"));
				Assert.Equal("15 3.75 5", corner("/CfdProject/RefinementZone/Max"));
				Assert.Equal("-0.5 0 0.8", corner("/CfdProject/Propulsor/Center"));
				CfdReportGenerator.SimulationInfo info = null;
				string message = null;
				Assert.True(CfdReportGenerator.GetSimulationInfo(xml, ref info, ref message), message);
				Assert.Equal(new Rhino.Geometry.Point3d(5.5, 0, 1.2), info.BodyCG);
				Assert.Equal(trim, info.Expressions["trim"], 4);
				Assert.Equal(0, info.Expressions["heel"], 6);
				Assert.Equal(new Rhino.Geometry.Vector3d(0, 0, 1), info.UpDirection);
				Assert.Equal(new Rhino.Geometry.Vector3d(1, 0, 0), info.ForwardDirection);
				Assert.Equal(OrcaManager.Singleton.Units.FromDisplay("weight", 86.1) / OrcaManager.Singleton.GravitationalConstant, info.Expressions["mass"], 6);
				var vertices = File.ReadAllLines(Path.Combine(folder, "Box_body1.stl")).Where(l => l.StartsWith("vertex"))
					.Select(l => l.Split(' ').Skip(1).Select(v => double.Parse(v, CultureInfo.InvariantCulture)).ToArray()).ToList();
				for (int i = 0; i < 3; i++)
					Assert.Equal(new[] { 12.0, 5, 4 }[i], vertices.Max(v => v[i]) - vertices.Min(v => v[i]), 6);

				// OrcaCreateCFDRender, hydrostatic case, on the box and that project: the hull's copy
				// floats upright at the floated waterline, 1.4 m deep at midships, its stern keel lowest.
				water = InstallWaterMaterial();
				Assert.True(PlugInFixture.Run("OrcaCreateCFDRender 0 " + bodies[0].Id + " Enter \"" + project + "\""));
				var copy = doc.Objects.Single(o => o.Attributes.LayerIndex == doc.Layers.FindName("Hull").Index).Geometry.GetBoundingBox(true);
				Assert.Equal(-draft * Math.Cos(trim) + 6 * Math.Sin(trim), copy.Min.Z, 3);
				Assert.Equal((4 - draft) * Math.Cos(trim) - 6 * Math.Sin(trim), copy.Max.Z, 3);
			}
			finally
			{
				if (Directory.Exists(folder)) Directory.Delete(folder, true);
				if (water != null) File.Delete(water);
			}
		}

		[Fact]
		public void SimericsPropulsorPanelTakesItsLocationAndGivesBackItsAngles()
		{
			// OrcaSimericsAnalysis past its check, in a culture with a comma decimal, for a nominal
			// analysis: a propulsor is added, the first value of its shown location and its shaft
			// angles are typed over, and Geometry stores the panel; the location is taken and, shown
			// again, the panel gives back the angles typed.
			PlugInFixture.NewDocument();
			CultureInfo culture = FenleLio.Framework.Globalization.CurrentCulture;
			try
			{
				FenleLio.Framework.Globalization.CurrentCulture = new CultureInfo("de-DE");
				var form = new SimericsAnalysisForm();
				var propulsors = new List<ISimericsPropulsorModel>();
				form.Initialize(new Rhino.Geometry.BoundingBox(0, -2, 0, 10, 2, 3), null,
					new SimericsParameters { AnalyzeType = SimericsParameters.AnalysisType.Nominal }, propulsors);
				string baseline = null, centreline = null;
				Assert.Equal(DialogResult.Retry, Drive(form, f =>
				{
					((TabControl)Field<object>(f, "_tbSimericsAnalysis")).SelectedTab = Field<TabPage>(f, "_tabPropulsors");
					Field<ToolStripButton>(f, "_tsbtnAddPropulsor").PerformClick();
					TextBox location = Field<TextBox>(f, "_txtPropLocation");
					location.Text = "1,5" + location.Text.Substring("0,000".Length);
					Field<TextBox>(f, "_txtPropAngleBaseline").Text = "5";
					Field<TextBox>(f, "_txtPropAngleCL").Text = "2";
					Field<Button>(f, "_btnGeometry").PerformClick();
				}));
				Drive(form, f =>
				{
					ListViewItem item = Field<ListView>(f, "_lvPropulsors").Items[0];
					item.Selected = false;
					item.Selected = true;
					baseline = Field<TextBox>(f, "_txtPropAngleBaseline").Text;
					centreline = Field<TextBox>(f, "_txtPropAngleCL").Text;
					f.Close();
				});
				Assert.Equal(1.5, propulsors.Single().Placement.Origin.X, 9);
				Assert.Equal("5,000", baseline);
				Assert.Equal("2,000", centreline);
			}
			finally
			{
				FenleLio.Framework.Globalization.CurrentCulture = culture;
			}
		}

		[Fact]
		public void PreviewMeshFlagsTheFacesPastTheCutoffTheFormSets()
		{
			Rhino.RhinoDoc doc = PlugInFixture.NewDocument();
			var body = doc.Objects.Find(PlugInFixture.AddBox(doc, 10, 4, 3));
			// The mesh preview of OrcaHydrostatics: the conduit on the picked box, the form wired to
			// the command's handlers; the user picks Area and types cutoffs.
			var command = new HydrostaticsCommand();
			var conduit = new PreviewMeshConduit(new List<Rhino.DocObjects.RhinoObject> { body });
			Set(command, "_conduit", conduit);
			var form = new PreviewMeshForm { MeshParameters = OrcaManager.GetInstance().GetMeshParameters() };
			form.DisplayVariableChanged += (EventHandler<EventArgs>)Delegate.CreateDelegate(typeof(EventHandler<EventArgs>), command, "hydrostaticsForm_DisplayVariableChanged");
			conduit.MeshParameters = form.MeshParameters;
			conduit.UpdateMeshes(true);
			var meshes = Field<List<Tuple<Guid, Rhino.Geometry.Mesh, List<int>>>>(conduit, "_objectMeshes");
			int faces = meshes.Sum(m => m.Item2.Faces.Count);
			Assert.True(faces > 0);
			Assert.Equal(10 * 4 * 2 + 10 * 3 * 2 + 4 * 3 * 2, meshes.Sum(m => Enumerable.Range(0, m.Item2.Faces.Count).Sum(f => TriangleArea(m.Item2, f))), 6);

			Func<string, Control> control = name => Field<Control>(form, name);
			var list = (ComboBox)control("_cmbDisplayVariable");
			list.SelectedItem = PreviewMeshConduit.DisplayVariableType.Area;
			Call(list, "OnSelectionChangeCommitted", EventArgs.Empty);
			Assert.Equal(PreviewMeshConduit.DisplayVariableType.Area, conduit.DisplayVariable);
			// Every triangle is flagged below a cutoff larger than all, none below zero, and at a
			// cutoff between the sizes only those no larger.
			control("_txtDisplayObjective").Text = "1000";
			Assert.Equal(faces, meshes.Sum(m => m.Item3.Distinct().Count()));
			control("_txtDisplayObjective").Text = "0";
			Assert.Equal(0, meshes.Sum(m => m.Item3.Count));
			double cutoff = meshes.SelectMany(m => Enumerable.Range(0, m.Item2.Faces.Count).Select(f => TriangleArea(m.Item2, f))).Average();
			control("_txtDisplayObjective").Text = cutoff.ToString("R", CultureInfo.InvariantCulture);
			Assert.Equal(meshes.Sum(m => Enumerable.Range(0, m.Item2.Faces.Count).Count(f => TriangleArea(m.Item2, f) <= cutoff)), meshes.Sum(m => m.Item3.Distinct().Count()));
			form.Dispose();
		}

		[Fact]
		public void CfdRenderedViewAddsTheWaterOnceAndSinksAndTrimsTheHullByTheProject()
		{
			string water = InstallWaterMaterial(), project = Path.Combine(Path.GetTempPath(), "p3-" + Guid.NewGuid().ToString("N") + ".spro");
			File.WriteAllText(project, "<CfdProject><UpDirection x=\"0\" y=\"0\" z=\"1\" /><ForwardDirection x=\"1\" y=\"0\" z=\"0\" />" +
				"<Expression name=\"sinkage\" value=\"0.25\" /><Expression name=\"trim\" value=\"0.05\" /></CfdProject>");
			try
			{
				// OrcaCreateCFDRender, hydrostatic case, on a 10 x 4 x 3 box; then again over the first
				// render, on the box still selected.
				Rhino.RhinoDoc doc = PlugInFixture.NewDocument();
				Guid box = PlugInFixture.AddBox(doc, 10, 4, 3);
				Assert.True(PlugInFixture.Run("OrcaCreateCFDRender 0 " + box + " Enter \"" + project + "\""));
				Assert.True(PlugInFixture.Run("OrcaCreateCFDRender 0 \"" + project + "\""));
				var material = doc.RenderMaterials.Single();
				Assert.Equal("OrcaWater", material.Name);
				// The free surface layer takes the file's diffuse 0.1, 0.35, 0.55 to the nearest byte.
				Assert.Equal(System.Drawing.Color.FromArgb(26, 89, 140).ToArgb(), doc.Layers.FindName("Free Surface").Color.ToArgb());
				Assert.True(doc.GroundPlane.Enabled);
				Assert.Equal(0, doc.GroundPlane.Altitude);
				Assert.Equal(material.Id, doc.GroundPlane.MaterialInstanceId);

				// The hull's copy on the Hull layer: trimmed 0.05 rad about y (up x forward, by the head),
				// then down 0.25 m.
				int hull = doc.Layers.FindName("Hull").Index;
				var copy = doc.Objects.Single(o => o.Attributes.LayerIndex == hull).Geometry.GetBoundingBox(true);
				double c = Math.Cos(0.05), s = Math.Sin(0.05);
				Assert.True(copy.Min.DistanceTo(new Rhino.Geometry.Point3d(0, -2, -10 * s - 0.25)) < 1e-9, copy.Min.ToString());
				Assert.True(copy.Max.DistanceTo(new Rhino.Geometry.Point3d(10 * c + 3 * s, 2, 3 * c - 0.25)) < 1e-9, copy.Max.ToString());
				Assert.Equal(new Rhino.Geometry.Point3d(10, 2, 3), doc.Objects.Find(box).Geometry.GetBoundingBox(true).Max);
			}
			finally
			{
				File.Delete(project);
				if (water != null) File.Delete(water);
			}
		}

		[Fact]
		public void CfdRenderedViewOfASimulationOnACommaDecimalMachineRaisesTheHullByTheHeaveOfTheIntegralsFile()
		{
			string water = InstallWaterMaterial(), folder = Path.Combine(Path.GetTempPath(), "p3-" + Guid.NewGuid().ToString("N"));
			string project = Path.Combine(folder, "Box.spro"), surface = Path.Combine(folder, "Box.stl");
			Directory.CreateDirectory(folder);
			File.WriteAllText(project, "<CfdProject><UpDirection x=\"0\" y=\"0\" z=\"1\" /><ForwardDirection x=\"1\" y=\"0\" z=\"0\" />" +
				"<Expression name=\"sinkage\" value=\"0\" /><Expression name=\"trim\" value=\"0\" /></CfdProject>");
			File.WriteAllText(Path.Combine(folder, "Box_integrals.txt"), "time\tresHeave\tresPitch\n0\t0\t0\n10\t0.25\t0\n");
			File.WriteAllText(surface, "solid surface\nendsolid surface\n");
			CultureInfo culture = System.Threading.Thread.CurrentThread.CurrentCulture;
			try
			{
				// OrcaCreateCFDRender, simulation case, on a 10 x 4 x 3 box, in a culture with a comma
				// decimal: the solver's last row lifts the hull's copy 0.25 m.
				System.Threading.Thread.CurrentThread.CurrentCulture = new CultureInfo("de-DE");
				Rhino.RhinoDoc doc = PlugInFixture.NewDocument();
				Guid box = PlugInFixture.AddBox(doc, 10, 4, 3);
				Assert.True(PlugInFixture.Run("OrcaCreateCFDRender 1 " + box + " Enter \"" + project + "\" \"" + surface + "\""));
				int hull = doc.Layers.FindName("Hull").Index;
				Assert.Equal(0.25, doc.Objects.Single(o => o.Attributes.LayerIndex == hull).Geometry.GetBoundingBox(true).Min.Z, 9);
			}
			finally
			{
				// The host stand-in has no Import command and leaves the answers of the free surface's
				// import line waiting; they are taken here so that no later prompt reads them.
				string left;
				while (Rhino.UI.Dialogs.ShowEditBox("", "", "", false, out left)) { }
				System.Threading.Thread.CurrentThread.CurrentCulture = culture;
				Directory.Delete(folder, true);
				if (water != null) File.Delete(water);
			}
		}

		/// <summary>
		/// Puts the water material shipped with 019 where the installer puts it; returns the file to
		/// remove afterwards, or null when it was there already.
		/// </summary>
		private static string InstallWaterMaterial()
		{
			string materials = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData), "MisaDex", "Resources", "Materials");
			string water = Path.Combine(materials, "OrcaWater.rmtl");
			bool installed = File.Exists(water);
			Directory.CreateDirectory(materials);
			File.Copy(Path.Combine(Path.GetDirectoryName(typeof(ResistanceCfdJobsTests).Assembly.Location), "Resources", "Materials", "OrcaWater.rmtl"), water, true);
			return installed ? null : water;
		}

		private static double TriangleArea(Rhino.Geometry.Mesh mesh, int face)
		{
			var f = mesh.Faces[face];
			Rhino.Geometry.Point3d a = mesh.Vertices[f.A], b = mesh.Vertices[f.B], c = mesh.Vertices[f.C];
			return 0.5 * Rhino.Geometry.Vector3d.CrossProduct(b - a, c - a).Length;
		}
	}
}
