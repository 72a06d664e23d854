using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Norsavan.ProductModel;
using Pritatia.Commands;
using Pritatia.PlugIn;
using Pritatia.Utilities;
using Pritatia.WeightAndCost;
using RMA.OpenNURBS;
using RMA.Rhino;
using Xunit;

namespace Pritatia.Tests
{
	/// <summary>
	/// Each of these commands checks its own licence module first, and that check
	/// refuses here; the other tests run what the command does once its check has passed, through the
	/// same 019 code it calls, on the set-up of <see cref="PlugInFixture"/>.
	/// </summary>
	public class AnalysisDesignCostExportTests
	{
		[Fact]
		public void WigleyHullFollowsTheWigleyFormulaWithinItsExtents()
		{
			// OrcaCreateWigley past its check: the form's defaults L 64, B 16, T 8, D 16, 20 divisions.
			const double L = 64, B = 16, T = 8, D = 16;
			var mesh = PrimitiveGeometryFactory.CreateWigleyHullformMesh(PrimitiveGeometryFactory.WigleyWaterlineType.Quadratic, L, B, T, D, 20);
			var v = mesh.VertexList;
			// Each extent is checked to 9 decimal places: x spans ±L/2 = ±32 and y spans ±B/2 =
			// ±8. z runs from -T = -8 at the keel to D - T = 8 above the waterline at z = 0.
			Assert.Equal(-L / 2, v.Min(p => p.X), 9);
			Assert.Equal(L / 2, v.Max(p => p.X), 9);
			Assert.Equal(B / 2, v.Max(p => p.Y), 9);
			Assert.Equal(-B / 2, v.Min(p => p.Y), 9);
			Assert.Equal(-T, v.Min(p => p.Z), 9);
			Assert.Equal(D - T, v.Max(p => p.Z), 9);
			// Below the waterline each vertex lies on y = B/2 (1 - (2x/L)^2)(1 - (z/T)^2).
			foreach (var p in v.Where(p => p.Z <= 0))
				Assert.Equal(B / 2 * (1 - Math.Pow(2 * p.X / L, 2)) * (1 - Math.Pow(p.Z / T, 2)), Math.Abs(p.Y), 9);
			// Displaced volume of the stations (trapezoidal in z and x) against 4/9 L B T = 3640.9
			// (the chords of the convex offsets fall just inside).
			var stations = v.Where(p => p.Z <= 0 && p.Y >= 0).GroupBy(p => Math.Round(p.X, 9)).OrderBy(g => g.Key)
				.Select(g => new { X = g.Key, Area = 2 * Trapezoid(g.OrderBy(p => p.Z).Select(p => Tuple.Create(p.Z, p.Y)).ToList()) }).ToList();
			double volume = Trapezoid(stations.Select(s => Tuple.Create(s.X, s.Area)).ToList());
			// The exact value is 4/9 · 64 · 16 · 8 = 3640.9, and that is the upper bound. The
			// trapezoid sum may fall up to 0.5 % below it.
			Assert.InRange(volume, 0.995 * 4.0 / 9.0 * L * B * T, 4.0 / 9.0 * L * B * T);
		}

		/// <summary>
		/// The points must be sorted by Item1. Fewer than two points give 0.
		/// </summary>
		private static double Trapezoid(IList<Tuple<double, double>> xy)
		{
			double sum = 0;
			for (int i = 1; i < xy.Count; i++) sum += 0.5 * (xy[i].Item2 + xy[i - 1].Item2) * (xy[i].Item1 - xy[i - 1].Item1);
			return sum;
		}

		[Fact]
		public void InsertNetAddsARowAndKeepsTheSurfaceShape()
		{
			// OrcaInsertNet past its check: a bicubic 4 x 5 net, a row inserted at u = 0.37.
			var surface = new OnNurbsSurface(3, false, 4, 4, 4, 5);
			// Order 4 with 4 CVs makes one span, so a spacing of 1.0 gives u in [0, 1].
			surface.MakeClampedUniformKnotVector(0, 1.0);
			// Order 4 with 5 CVs makes two spans, so a spacing of 0.5 gives v in [0, 1].
			surface.MakeClampedUniformKnotVector(1, 0.5);
			for (int i = 0; i < 4; i++)
				for (int j = 0; j < 5; j++)
					surface.SetCV(i, j, new On3dPoint(i * 2.0, j * 1.5, Math.Sin(i + 0.7 * j)));
			OnNurbsSurface inserted = ControlNetTools.InsertControlNet(surface, 0, 0.37);
			// The inserted row raises the count in direction 0 from 4 to 5. Direction 1 keeps its
			// 5.
			Assert.Equal(5, inserted.CVCount(0));
			Assert.Equal(5, inserted.CVCount(1));
			// Inserting a knot leaves the surface where it was, checked on a 9 x 5 grid over the
			// whole domain.
			for (double u = 0; u <= 1.0; u += 0.125)
				for (double v = 0; v <= 1.0; v += 0.25)
					Assert.True(surface.PointAt(u, v).DistanceTo(inserted.PointAt(u, v)) < 1e-9, "moved at " + u + ", " + v);
		}

		[Fact]
		public void StockMaterialOnACurveWeighsDensityTimesLengthWithAWeightPointAndItsAssignmentUndoes()
		{
			PlugInFixture.NewDocument();
			MRhinoDoc doc = RhUtil.RhinoApp().ActiveDoc();
			// The line is sqrt(6² + 8²) = 10 m long, with its midpoint at (3, 4, 1).
			MRhinoCurveObject bar = doc.AddCurveObject(new OnLineCurve(new On3dPoint(0, 0, 1), new On3dPoint(6, 8, 1)));
			OrcaStockMaterial flatBar = OrcaStockMaterial.Create(1);
			flatBar.ApplyState(new OrcaStockMaterialState(1, "Flat bar 100x10", 7.85, 2.0, 0.5));

			// OrcaAssignWeightCost past its check: a new component with the material, mass computed.
			var component = new OrcaWeightCostComponent(bar.ModelObjectId());
			component.SetStockMaterial(flatBar);
			component.SetMassComputed(true);
			component.SetCenterOfMassComputed(true);
			OrcaManager.Singleton.AddInstance(component);
			var study = (WeightCostStudy)PritatiaPlugInData.Singleton.WeightCostStudy;
			Assert.True(study.AddComponent("Orca Component", component, false));
			Assert.Same(component, WeightCostStudy.GetWeightCostComponent(bar));
			// 7.85 per metre over 10 m gives 78.5 kg, centred at the midpoint of the line.
			Assert.Equal(7.85 * 10.0, component.Mass, 9);
			Assert.Equal(3.0, component.CenterOfMass.X, 6);
			Assert.Equal(4.0, component.CenterOfMass.Y, 6);
			// The costs are per unit length, as the stock material manager enters them: 2.0 and 0.5 $/m on 10 m.
			Assert.Equal(20.0, component.GetMaterialCost(), 9);
			Assert.Equal(5.0, component.GetLaborCost(), 9);
			// On a polyline the length is the sum of its segments, 10 + 10 sqrt 2 + 2 = 26.1421 m.
			var bent = new OrcaWeightCostComponent(doc.AddCurveObject(new OnPolylineCurve(new[] { new On3dPoint(0, 0, 1), new On3dPoint(6, 8, 1), new On3dPoint(16, 18, 1), new On3dPoint(16, 18, 3) })).ModelObjectId());
			bent.SetStockMaterial(flatBar);
			bent.SetMassComputed(true);
			// bent is never added to the study, so it does not count in the totals below.
			Assert.Equal(7.85 * (12 + 10 * Math.Sqrt(2)), bent.Mass, 9);

			// OrcaCreateWeightCostPoint past its check (scripted: Weight 21.5 kg at 10, 0, 2), then the
			// OrcaReportWeightAndCost totals: 100 kg at x = (78.5*3 + 21.5*10)/100 = 4.505, y = 3.14, z = 1.215.
			MRhinoPointObject point = doc.AddPointObject(new On3dPoint(10, 0, 2));
			var item = new OrcaWeightCostComponent(point.ModelObjectId()) { IsPointComponent = true };
			item.ShowMass(false);
			item.ShowCost(false);
			item.Mass = 21.5;
			OrcaManager.Singleton.AddInstance(item);
			Assert.True(study.AddComponent("Orca Point Component", item, true));
			double weight = 0, material = 0, labor = 0;
			FenleLio.Geometry.IPoint3d cg = null;
			study.GetWeightTotalCenterG(true, ref weight, ref cg, ref material, ref labor);
			double g = OrcaManager.Singleton.GravitationalConstant;
			// The weight is mass times g, so 78.5 + 21.5 = 100 kg gives 100 g. The y value is 78.5
			// · 4 / 100 and the z value is (78.5 + 43) / 100.
			Assert.Equal(100 * g, weight, 6);
			Assert.Equal(4.505, cg.X, 6);
			Assert.Equal(3.14, cg.Y, 6);
			Assert.Equal(1.215, cg.Z, 6);

			// The undo event records the bar going from no component to this one. Undoing it
			// leaves the bar with none, and the point's 21.5 kg remains.
			doc.AddCustomUndoEvent(new UndoAssignStockMaterial(new Dictionary<Guid, IOrcaWeightCostComponent[]> { { bar.Attributes().m_uuid, new IOrcaWeightCostComponent[] { null, component } } }));
			Assert.True(PlugInFixture.Run("Undo"));
			Assert.DoesNotContain(component, study.GetComponentNames().Keys);
			Assert.Null(WeightCostStudy.GetWeightCostComponent(bar));
			study.GetWeightTotalCenterG(true, ref weight, ref cg, ref material, ref labor);
			Assert.Equal(21.5 * g, weight, 6);
		}

		[Fact]
		public void ExportedStockMaterialLibraryMergesByIdAndIsSaved()
		{
			string folder = Path.Combine(Path.GetTempPath(), "p7-" + Guid.NewGuid().ToString("N"));
			OrcaStockMaterialManager user = OrcaStockMaterialManager.Singleton;
			try
			{
				// OrcaExportStockMaterialLibrary on one library, then OrcaMergeStockMaterialLibrary into an
				// older copy of it: the plate (same id) takes the new values, the bar is added, the library saved.
				var source = new OrcaStockMaterialManager(null);
				OrcaStockMaterial plate = Material(source, 2, "Plate 8 mm", 62.8), bar = Material(source, 1, "Flat bar", 7.85);
				string export = Path.Combine(folder, "export.xml"), library = Path.Combine(folder, "library.xml");
				Directory.CreateDirectory(folder);
				// The export and the merge both act on whatever OrcaStockMaterialManager.Singleton
				// is when they run. The finally block puts the user's manager back.
				OrcaStockMaterialManager.Singleton = source;
				StockMaterialLibrary.Singleton.ExportToXML(export);
				// The library starts as an exact copy, then loses the bar and gets older plate
				// values.
				File.Copy(export, library);
				var target = new OrcaStockMaterialManager(library);
				target.Remove(target.Find(bar.Guid));
				IOrcaStockMaterial oldPlate = target.Find(plate.Guid);
				oldPlate.Modify(new OrcaStockMaterialState(2, "Plate 6 mm", 47.1, 1.5, 0.25));
				OrcaStockMaterialManager.Singleton = target;
				OrcaStockMaterialLibraryDocument.Singleton.OpenAndMergeDocument(export);

				Assert.Equal(2, target.Materials.Count);
				Assert.Equal("Plate 8 mm", oldPlate.Name);
				Assert.Equal(62.8, oldPlate.State.MassConstant);
				Assert.Equal(7.85, target.Find(bar.Guid).State.MassConstant);
				// Reading the file again shows that the merge was saved.
				Assert.Equal(2, new OrcaStockMaterialManager(library).Materials.Count);
			}
			finally
			{
				OrcaStockMaterialManager.Singleton = user;
				if (Directory.Exists(folder)) Directory.Delete(folder, true);
			}
		}

		private static OrcaStockMaterial Material(OrcaStockMaterialManager library, int kind, string name, double mass)
		{
			OrcaStockMaterial material = OrcaStockMaterial.Create(kind);
			material.ApplyState(new OrcaStockMaterialState(kind, name, mass, 1.5, 0.25));
			library.Add(material);
			return material;
		}

		[Fact]
		public void ExportCurvesWritesEachCurveAsAPolylineInMillimetres()
		{
			PlugInFixture.NewDocument();
			MRhinoDoc doc = RhUtil.RhinoApp().ActiveDoc();
			var curve = doc.AddCurveObject(new OnLineCurve(new On3dPoint(0, 0, 0), new On3dPoint(10, 0, 2)));
			string file = Path.Combine(Path.GetTempPath(), "p8-" + Guid.NewGuid().ToString("N") + ".idf");
			var options = new CurveExporter.ExportOptions(4, 1, 0, 0, 0, 0.001, 0, 0, -1, -1, "Hull", false, true, 0, 0, 0);
			try
			{
				Assert.Equal(IRhinoCommand.result.success, CurveExporter.exportSingleIdf(new List<IRhinoObjRef> { new MRhinoObjRef(curve) }, file, "MisaDex", "1", options));
				// The new document's model is in metres, so the 10 m line is written as 10000 mm.
				Assert.Equal(new[] { "IDF", "PROGRAM MisaDex 1", "PART Hull", "UNITS MM", "POLYLINES 1", "5",
					"0 0 0", "2500 0 500", "5000 0 1000", "7500 0 1500", "10000 0 2000" }, File.ReadAllLines(file));
				// In a millimetre model a 6000 mm line is written as 6000 mm, or 19.685 ft.
				PlugInFixture.NewDocument();
				doc = RhUtil.RhinoApp().ActiveDoc();
				doc.Properties().ModelUnitsAndTolerances().m_unit_system = IOn.unit_system.millimeters;
				curve = doc.AddCurveObject(new OnLineCurve(new On3dPoint(0, 0, 0), new On3dPoint(6000, 0, 0)));
				foreach (bool mm in new[] { true, false })
				{
					options = new CurveExporter.ExportOptions(1, 1, 0, 0, 0, 0.001, 0, 0, -1, -1, "Hull", false, mm, 0, 0, 0);
					Assert.Equal(IRhinoCommand.result.success, CurveExporter.exportSingleIdf(new List<IRhinoObjRef> { new MRhinoObjRef(curve) }, file, "MisaDex", "1", options));
					// The three header lines are skipped. 6000 mm / 304.8 gives 19.685039 ft.
					Assert.Equal(mm ? new[] { "UNITS MM", "POLYLINES 1", "2", "0 0 0", "6000 0 0" } : new[] { "UNITS FT", "POLYLINES 1", "2", "0 0 0", "19.685039 0 0" }, File.ReadAllLines(file).Skip(3));
				}
			}
			finally { File.Delete(file); }
		}

		[Fact]
		public void ExportMeshesWritesQuadPanelsAndRefusesTriangles()
		{
			// OrcaExportMeshes past its check: two meshes picked by their typed ids and Enter, converted
			// and written as GEO panels.
			var quad = new OnMesh();
			quad.SetVertex(0, new On3dPoint(0, 0, 0)); quad.SetVertex(1, new On3dPoint(2, 0, 0));
			quad.SetVertex(2, new On3dPoint(2, 1, 0)); quad.SetVertex(3, new On3dPoint(0, 1, -0.5));
			quad.SetQuad(0, 0, 1, 2, 3);
			var moved = new OnMesh(quad);
			var up = new OnXform();
			up.Translation(0, 0, 1);
			moved.Transform(up);
			PlugInFixture.NewDocument();
			MRhinoDoc doc = RhUtil.RhinoApp().ActiveDoc();
			Guid first = doc.AddMeshObject(quad).Attributes().m_uuid, second = doc.AddMeshObject(moved).Attributes().m_uuid;
			string file = Path.Combine(Path.GetTempPath(), "p8-" + Guid.NewGuid().ToString("N") + ".geo");
			try
			{
				// The ids are queued as keystrokes before GetObjects, so the selection reads them
				// as if they were typed.
				Rhino.RhinoApp.SendKeystrokes(first + " " + second + " Enter", false);
				var go = new MRhinoGetObject();
				go.SetGeometryFilter(IRhinoGetObject.GEOMETRY_TYPE_FILTER.mesh_object);
				Assert.Equal(IRhinoGet.result.@object, go.GetObjects(1, 0));
				var picked = new List<IOnMesh>();
				for (int i = 0; i < go.ObjectCount(); i++) picked.Add(go.Object(i).Mesh());
				IList<FenleLio.Geometry.IMesh> geo = null;
				Assert.True(MeshConversion.ToGeometryMeshes(picked, ref geo, true));
				Assert.True(PrecalGeoMesh.WritePrecalGeoMesh(geo, "MisaDex Model", file));
				// The file holds the title, the panel count, then four vertices per panel. The
				// second panel is the first one raised 1 in z.
				Assert.Equal(new[] { "MisaDex Model", "2", "0 0 0", "2 0 0", "2 1 0", "0 1 -0.5", "0 0 1", "2 0 1", "2 1 1", "0 1 0.5" }, File.ReadAllLines(file));

				var triangle = new OnMesh(quad);
				triangle.SetTriangle(0, 0, 1, 2);
				// The file is deleted first, so the check below is on this write alone.
				File.Delete(file);
				Assert.True(MeshConversion.ToGeometryMeshes(new List<IOnMesh> { triangle }, ref geo, false));
				// A triangle is refused, and no file is left behind.
				Assert.False(PrecalGeoMesh.WritePrecalGeoMesh(geo, "MisaDex Model", file));
				Assert.False(File.Exists(file));
			}
			finally { File.Delete(file); }
		}

		[Fact]
		public void HoltropAnalysisOfAHullWithinTheMethodsRange()
		{
			PlugInFixture.Start();
			// OrcaHoltropAnalysis past its check, scripted: L 100, B 16, T 6 m, volume 6000 m3, Ax 0.98 B T.
			const double L = 100, B = 16, T = 6;
			double g = OrcaManager.Singleton.GravitationalConstant, rho = OrcaManager.Singleton.GetDensity(), ax = 0.98 * B * T;
			var resistance = new Pritatia.HoltropPrediction();
			// The displacement is passed as a force: 6000 m³ · rho · g.
			Assert.True(resistance.SetupLibraryWithParameters(6000 * rho * g, L, B, T, 0, ax, 0.8 * L * B, -1.0, 0, 0, 0, 0, 0, 10, 10, 16, 2, null), resistance.GetErrorMessage());
			Pritatia.HoltropResult results = null;
			Assert.True(resistance.Calculate(ref results), resistance.GetErrorMessage());

			// The block coefficient is 6000 / (100 · 16 · 6) = 0.625.
			Assert.Equal(0.625, results.Vessel.Single(r => r.Name == "Block coefficient").Value, 6);
			Assert.Equal(6000 / (ax * L), results.Vessel.Single(r => r.Name == "Prismatic coefficient").Value, 6);
			Assert.Empty(results.CheckNotes);
			Assert.Equal(4, results.Drag.Count);
			var units = OrcaManager.Singleton.Units;
			foreach (var row in results.Drag)
			{
				double v = units.FromDisplay("speed", row.Speed);
				// The speed is converted from display units, so the Froude number v / sqrt(gL) is
				// in SI units.
				Assert.Equal(v / Math.Sqrt(g * L), row.FroudeNumber, 9);
				Assert.Equal(row.Frictional + row.Appendage + row.Wave + row.Bulb + row.Transom + row.Correlation, row.Total, 6);
				Assert.Equal(1.10 * row.Total, row.TotalWithMargin, 6);
				// Resistance in newtons times speed in m/s gives watts, and dividing by 1000 gives
				// kW.
				Assert.Equal(units.FromDisplay("weight", row.TotalWithMargin) * v / 1000.0, row.EffectivePower, 6);
			}
			// The resistance at the last speed is higher than at the first.
			Assert.True(results.Drag[3].Total > results.Drag[0].Total);
		}
	}
}
