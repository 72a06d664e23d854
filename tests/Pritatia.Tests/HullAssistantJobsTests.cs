using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using Pritatia.Commands;
using Pritatia.Forms;
using Pritatia.HullAssistant;
using Pritatia.PlugIn;
using Rhino;
using Rhino.DocObjects;
using Rhino.Geometry;
using RMA.OpenNURBS;
using RMA.Rhino;
using Xunit;
using static Pritatia.Tests.PlugInFixture;

namespace Pritatia.Tests
{
	/// <summary>
	/// Hull design past each command's own licence check: the prompt values or the driven
	/// form, then the assistant, then the objects added to the document as the command adds them.
	/// </summary>
	public class HullAssistantJobsTests
	{
		/// <summary>Pumps messages while a modeless form is up, as the commands' wait loops do.</summary>
		private static void WhileVisible(Form form)
		{
			DateTime end = DateTime.Now.AddSeconds(60);
			while (form.Visible && DateTime.Now < end) Application.DoEvents();
		}

		/// <summary>Adds the geometry on the current layer, named from its "Name" user string, as the commands do.</summary>
		private static List<MRhinoObject> AddAsTheCommandDoes(IEnumerable<IOnGeometry> geometry)
		{
			MRhinoDoc doc = RhUtil.RhinoApp().ActiveDoc();
			List<MRhinoObject> added = new List<MRhinoObject>();
			foreach (IOnGeometry g in geometry)
			{
				MRhinoObjectAttributes attributes = new MRhinoObjectAttributes();
				attributes.Default();
				attributes.m_layer_index = doc.m_layer_table.CurrentLayerIndex();
				string name = attributes.m_name;
				if (g.GetUserString("Name", ref name)) attributes.m_name = name;
				if (g is IOnSurface) added.Add(doc.AddSurfaceObject((IOnSurface)g, attributes));
				else if (g is IOnBrep) added.Add(doc.AddBrepObject((IOnBrep)g, attributes));
				else if (g is IOnCurve) doc.AddCurveObject((IOnCurve)g, attributes);
			}
			return added;
		}

		private static BoundingBox Box(RhinoDoc doc, Func<string, bool> name)
		{
			BoundingBox box = BoundingBox.Empty;
			foreach (RhinoObject o in doc.Objects.Where(o => name(o.Attributes.Name)))
				box.Union(o.Geometry.GetBoundingBox(true));
			return box;
		}

		[Fact]
		public void HullAssistantLibraryEditsTheSailboatAndItsStarboardHalfLandsInTheDocument()
		{
			RhinoDoc doc = PlugInFixture.NewDocument();
			// As OrcaHullAssistant: the library lists the built-in assistants marked "* "; Edit opens
			// the picked one in its form, whose Create button accepts it.
			List<IHullAssistant> assistants = new List<IHullAssistant>(Pritatia.Utilities.OrcaManager.Instance.GetLibrary(null).HullAssistants);
			foreach (Type type in new[] { typeof(PlaningHullAssistant), typeof(SailboatAssistant), typeof(ShipAssistant) })
			{
				IHullAssistant a = (IHullAssistant)Activator.CreateInstance(type, true);
				a.Description = "* " + a.Description;
				assistants.Add(a);
			}
			HullAssistantLibraryForm library = new HullAssistantLibraryForm(assistants);
			WhenShown<HullAssistantLibraryForm>(f => { Field<ListBox>(f, "_lstAssistants").SelectedIndex = assistants.Count - 2; Field<Button>(f, "_btnEdit").PerformClick(); });
			Assert.Equal(DialogResult.Retry, library.ShowDialog());
			IHullAssistant picked = library.SelectedWizard;
			picked.Description = picked.Description.TrimStart('*', ' ');

			SailboatWizardForm form = new SailboatWizardForm(PritatiaPlugInData.Singleton);
			form.Wizard = picked;
			WhenShown<SailboatWizardForm>(f => { Field<TextBox>(f, "_txtLOD").Text = "12"; Field<ToolStripSplitButton>(f, "_splitBtnCreateHull").PerformButtonClick(); });
			form.Show(RhUtil.RhinoApp().MainWnd());
			WhileVisible(form);
			Assert.Equal(DialogResult.OK, form.DialogResult);
			List<IOnGeometry> geometry = new List<IOnGeometry>();
			Assert.True(form.Wizard.CalcGeometry(geometry, form.GeometryCreationOption));
			AddAsTheCommandDoes(geometry);

			// Starboard hull, deck and transom; the stem's sheer at x = L = 12; the transom raked
			// -10 deg from its keel (z 0.15) to its sheer (z 0.9): x = 0.75 tan(-10 deg).
			Assert.Equal(new[] { "Deck Stbd", "Hull Stbd", "Transom Stbd" }, doc.Objects.Select(o => o.Attributes.Name).OrderBy(n => n));
			BoundingBox box = Box(doc, n => true);
			Assert.Equal(12.0, box.Max.X, 6);
			Assert.Equal(-0.75 * Math.Tan(10 * Math.PI / 180), box.Min.X, 6);
			Assert.Equal(0.0, box.Min.Y, 9);
			Assert.InRange(box.Max.Y, 1.4, 1.6);
		}

		[Fact]
		public void PlaningFormKeepsTheVerticalChineOfTheAssistantItOpens()
		{
			// OrcaHullAssistant keeps its planing form: a first edit turns on the hull preview,
			// picks the transverse chine and turns mid deadrise off; the built-in planing
			// assistant (vertical chine) opened next still shows and builds with the vertical chine.
			PlugInFixture.NewDocument();
			var form = new PlaningHullWizardForm(PritatiaPlugInData.Singleton);
			Action<Action<PlaningHullWizardForm>> edit = user =>
			{
				WhenShown<PlaningHullWizardForm>(f => { user(f); f.Hide(); });
				form.Show(RhUtil.RhinoApp().MainWnd());
				WhileVisible(form);
			};
			form.Wizard = new PlaningHullAssistant();
			edit(f =>
			{
				Field<CheckBox>(f, "_chkPreviewHull").Checked = true;
				Field<RadioButton>(f, "_btnChineLkTrans").Checked = true;
				Field<CheckBox>(f, "_chkMidDeadrise").Checked = false;
			});
			form.Wizard = new PlaningHullAssistant();
			bool vertical = false;
			edit(f => vertical = Field<RadioButton>(f, "_btnChineLkVert").Checked);
			form.Dispose();
			Assert.True(vertical);
			Assert.Equal(2, form.Wizard.Parameters["AltChine"]);
		}

		[Fact]
		public void SailboatPromptValuesReachTheAssistantIncludingItsNetSize()
		{
			// As -OrcaCreateSailboat: the fields start from the assistant's defaults, the prompt sets
			// them, then they go back to the assistant through the command's Parameters.
			PlugInFixture.NewDocument();
			SailboatWizardCommand command = new SailboatWizardCommand();
			PropertyInfo parameters = typeof(SailboatWizardCommand).GetProperty("Parameters", BindingFlags.Instance | BindingFlags.NonPublic);
			SailboatAssistant assistant = new SailboatAssistant();
			parameters.SetValue(command, assistant.Parameters);
			foreach (var answer in new Dictionary<string, object> { { "lengthOnDeck", 9.0 }, { "stemRake", 0.0 }, { "transomRake", 0.0 }, { "numberRows", 5 }, { "numberCols", 11 } })
				Set(command, answer.Key, answer.Value);
			assistant.Parameters = (IDictionary<string, object>)parameters.GetValue(command);
			List<IOnGeometry> geometry = new List<IOnGeometry>();
			Assert.True(assistant.CalcGeometry(geometry, ModelingUnits.Meters));
			AddAsTheCommandDoes(geometry);

			string name = null;
			OnNurbsSurface stbd = (OnNurbsSurface)geometry.Single(g => g.GetUserString("Name", ref name) && name == "Hull Stbd");
			OnNurbsSurface port = (OnNurbsSurface)geometry.Single(g => g.GetUserString("Name", ref name) && name == "Hull Port");
			Assert.Equal(11, stbd.CVCount(0));
			Assert.Equal(5, stbd.CVCount(1));
			// Upright ends: from x = 0 to L = 9; the port half mirrors the starboard one.
			OnBoundingBox s = stbd.BoundingBox(), p = port.BoundingBox();
			Assert.Equal(0.0, s.m_min.x, 9); Assert.Equal(9.0, s.m_max.x, 9);
			Assert.Equal(s.m_max.y, -p.m_min.y, 9); Assert.Equal(s.m_min.z, p.m_min.z, 9);
			Assert.Equal(6, RhinoDoc.ActiveDoc.Objects.Count());
		}

		[Fact]
		public void ShipHullFillsItsPrincipalDimensionsWithSymmetricHalvesAndBulb()
		{
			// As -OrcaCreateShipHull: the prompt's values through the command's Parameters, then All.
			RhinoDoc doc = PlugInFixture.NewDocument();
			SealiftWizardCommand command = new SealiftWizardCommand();
			ShipAssistant assistant = new ShipAssistant();
			command.Parameters = assistant.Parameters;
			command.Parameters = new Dictionary<string, object>
			{
				{ "LengthOnDeck", 100.0 }, { "BeamOnDeck", 16.0 }, { "BeamAtTransom", 1.0 }, { "BowDepth", 9.0 }, { "TransomDepth", 9.0 },
				{ "TransomHeight", 0.0 }, { "DeckTaperAft", 0.0 }, { "StemRake", 0.0 }, { "TransomRake", 0.0 },
				{ "BulbEnabled", true }, { "BulbLength", 5.0 }, { "BulbWidth", 2.0 }, { "BulbHeight", 3.0 }
			};
			assistant.Parameters = command.Parameters;
			List<IOnGeometry> geometry = new List<IOnGeometry>();
			Assert.True(assistant.CalcGeometry(geometry, GeometryOutputType.All));
			AddAsTheCommandDoes(geometry);

			// Full beam from the transom to the widest station, flat keel at 0, flat deck at 9; the
			// bulb starts 0.3 of its length aft of the stem foot and reaches 0.7 of it forward.
			BoundingBox hull = Box(doc, n => n.StartsWith("Hull"));
			Assert.Equal(0.0, hull.Min.X, 6); Assert.Equal(100.0, hull.Max.X, 6);
			Assert.Equal(-8.0, hull.Min.Y, 6); Assert.Equal(8.0, hull.Max.Y, 6);
			Assert.Equal(0.0, hull.Min.Z, 6); Assert.Equal(9.0, hull.Max.Z, 6);
			Assert.Equal(103.5, Box(doc, n => n.StartsWith("Bulb")).Max.X, 6);
			Assert.Equal(-Box(doc, n => n.EndsWith("Port")).Min.Y, Box(doc, n => n.EndsWith("Stbd")).Max.Y, 9);
			foreach (string part in new[] { "Hull", "Deck", "Transom", "Bulb" })
				Assert.Equal(2, doc.Objects.Count(o => o.Attributes.Name.StartsWith(part)));
			Assert.Equal(3, doc.Objects.Count(o => o.Geometry is Curve));
		}

		[Fact]
		public void LiftingStrakeUnderAVBottomHasItsWidthAndMeetsTheHull()
		{
			// As OrcaCreateStrake: a guide line on a 20 deg deadrise bottom, the strake getter's
			// preview (drawn by the host as the pointer moves), then the command's surfaces, joined
			// to the hull.
			RhinoDoc doc = PlugInFixture.NewDocument();
			double tan = Math.Tan(20 * Math.PI / 180), w = 0.2;
			Brep bottom = Brep.CreateEdgeSurface(new Curve[] { new LineCurve(new Point3d(0, 0, 0), new Point3d(10, 0, 0)), new LineCurve(new Point3d(0, 3, 3 * tan), new Point3d(10, 3, 3 * tan)) });
			var hull = new Rhino.DocObjects.ObjRef(doc.Objects.AddBrep(bottom));
			BrepFace face = hull.Face();
			CustomGetLiftingStrake getter = new CustomGetLiftingStrake(face, new LineCurve(new Point3d(1, 1, tan), new Point3d(9, 1, tan))) { Width = w };
			object draw = Activator.CreateInstance(typeof(Rhino.Input.Custom.GetPointDrawEventArgs), BindingFlags.Instance | BindingFlags.NonPublic, null, new object[] { getter, new Point3d(5, 1, tan) }, null);
			Call(getter, "OnDynamicDraw", draw);

			Curve strake = getter.StrakeCurve, corner = getter.CornerCurve, edge = getter.OffsetCurve;
			foreach (Curve c in new[] { strake, corner, edge })
				if (Pritatia.Utilities.OrcaManager.Instance.ToShipPoint(c.PointAtStart).X < Pritatia.Utilities.OrcaManager.Instance.ToShipPoint(c.PointAtEnd).X) c.Reverse();
			List<Brep> breps = new List<Brep> { Brep.CreateEdgeSurface(new[] { edge, corner }), Brep.CreateEdgeSurface(new[] { corner, strake }) };
			double su, sv, eu, ev, tol = doc.ModelAbsoluteTolerance;
			Assert.True(face.ClosestPoint(strake.PointAtStart, out su, out sv));
			Assert.True(face.ClosestPoint(edge.PointAtStart, out eu, out ev));
			Curve end = face.InterpolatedCurveOnSurfaceUV(new[] { new Point2d(su, sv), new Point2d(eu, ev) }, 0.0);
			Brep cap = Brep.CreateEdgeSurface(new[] { end, new LineCurve(strake.PointAtStart, corner.PointAtStart), new LineCurve(corner.PointAtStart, edge.PointAtStart) });
			if (cap != null) breps.Add(cap);
			Brep[] created = Brep.JoinBreps(breps, tol);
			Assert.Single(created);
			Curve[] outline = Curve.JoinCurves(new[] { end, strake, edge });
			Assert.Single(outline);
			Curve footprint = face.Pullback(outline[0], 0.1 * tol);
			footprint.MakeClosed(0.1 * tol);
			Curve position = face.Pushup(footprint, 0.1 * tol);
			double mu, mv;
			Assert.True(face.ClosestPoint(strake.PointAt(strake.Domain.Mid), out mu, out mv));
			Vector3d normal = face.NormalAt(mu, mv);
			Assert.True(normal.Unitize());
			Brep splitter = Surface.CreateExtrusion(position, normal * tol * 4.0).ToBrep();
			splitter.Translate(-normal * tol * 2.0);
			Brep[] right = hull.Brep().Trim(splitter, tol);
			splitter.Flip();
			Brep[] left = hull.Brep().Trim(splitter, tol);
			// The hull cut along the strake's outline: one side its footprint (the outline's area in
			// the bottom's plane, where y runs 1 / cos 20 along it), the other the rest of the bottom.
			Polyline p = ((PolylineCurve)position).ToPolyline();
			double inside = 0;
			for (int i = 0; i + 1 < p.Count; i++) inside += (p[i].X * p[i + 1].Y - p[i + 1].X * p[i].Y) / 2;
			inside = Math.Abs(inside) * Math.Sqrt(1 + tan * tan);
			double[] areas = { right.Sum(b => b.GetArea()), left.Sum(b => b.GetArea()) };
			Assert.Equal(bottom.GetArea(), areas[0] + areas[1], 6);
			Assert.Equal(1, areas.Min() / inside, 2);
			var hullBreps = new List<Brep>(created);
			hullBreps.AddRange(areas[0] > areas[1] ? right : left);
			Brep[] joined = Brep.JoinBreps(hullBreps, tol);
			Assert.Single(joined);
			Assert.True(doc.Objects.Replace(hull.ObjectId, joined[0]));
			Assert.Equal(areas.Max() + created[0].GetArea(), doc.Objects.Find(hull.ObjectId).Geometry is Brep replaced ? replaced.GetArea() : 0, 6);

			// Full width between the tapers: the strake's bottom 0.2 wide at the guide's height, its
			// outer edge up on the hull at (1.2, 1.2 tan 20); at both ends it runs out to the guide.
			BoundingBox box = BoundingBox.Empty;
			foreach (Brep b in breps) box.Union(b.GetBoundingBox(true));
			Assert.Equal(1.0, box.Min.Y, 6); Assert.Equal(1 + w, box.Max.Y, 3);
			Assert.Equal(tan, box.Min.Z, 6); Assert.Equal((1 + w) * tan, box.Max.Z, 3);
			Assert.Equal(1.0, corner.PointAtStart.Y, 6); Assert.Equal(1.0, corner.PointAtEnd.Y, 6);
			Assert.Equal(1, doc.Objects.Count());
		}

		[Fact]
		public void LiftingStrakeAftPointPastTheGuideEndKeepsTheLastStrake()
		{
			// OrcaCreateStrake's AftPoint with the pointer beyond the guide's end: nothing is left to
			// trim there, so the preview keeps the whole guide as the strake.
			RhinoDoc doc = PlugInFixture.NewDocument();
			double tan = Math.Tan(20 * Math.PI / 180);
			Brep bottom = Brep.CreateEdgeSurface(new Curve[] { new LineCurve(new Point3d(0, 0, 0), new Point3d(10, 0, 0)), new LineCurve(new Point3d(0, 3, 3 * tan), new Point3d(10, 3, 3 * tan)) });
			BrepFace face = new ObjRef(doc.Objects.AddBrep(bottom)).Face();
			CustomGetLiftingStrake getter = new CustomGetLiftingStrake(face, new LineCurve(new Point3d(1, 1, tan), new Point3d(9, 1, tan))) { Mode = CustomGetLiftingStrake.SelectMode.StartPt };
			Type("0,1,0");
			Assert.Equal(Rhino.Input.GetResult.Point, getter.Get());
			Assert.Equal(8, getter.StrakeCurve.GetLength(), 6);
			Assert.NotNull(getter.OffsetCurve);
		}

		[Fact]
		public void DevHullApexTypedOnACommaLocaleIsReadAsTheBoxesShowIt()
		{
			// The hull assistant's apex boxes show and read numbers in the plug-in's (invariant)
			// culture; a user whose Windows locale uses a decimal comma types 2.5 and leaves the box.
			System.Globalization.CultureInfo saved = System.Threading.Thread.CurrentThread.CurrentCulture;
			using (DevHullWizardForm form = new DevHullWizardForm(PritatiaPlugInData.Singleton) { Wizard = new DevHullAssistant() })
				try
				{
					System.Threading.Thread.CurrentThread.CurrentCulture = new System.Globalization.CultureInfo("de-DE");
					Field<TextBox>(form, "_txt_topX").Text = "2.5";
					Call(form, "_txt_topX_Leave", null, EventArgs.Empty);
					Assert.Equal(new Point3d(2.5, -4, 8), (Point3d)form.Parameters["TopApex"]);
					Assert.Equal(new Point3d(5, 6, 0.5), (Point3d)form.Parameters["MidApex"]);
				}
				finally
				{
					System.Threading.Thread.CurrentThread.CurrentCulture = saved;
				}
		}

		[Fact]
		public void PlateFormBuildsTheRectangleOfItsCornersNamedAsTyped()
		{
			// As OrcaCreatePlate: the modeless form's corners and name, OK, then its plate flipped
			// and added under that name.
			RhinoDoc doc = PlugInFixture.NewDocument();
			CreatePlateForm form = new CreatePlateForm();
			WhenShown<CreatePlateForm>(f =>
			{
				Field<TextBox>(f, "_txtName").Text = "Bulkhead";
				TextBox[] a = Field<TextBox[]>(f, "_corner1"), b = Field<TextBox[]>(f, "_corner2");
				a[0].Text = "5"; a[1].Text = "-2"; a[2].Text = "0";
				b[0].Text = "5"; b[1].Text = "2"; b[2].Text = "3";
				Field<Button>(f, "_btnOK").PerformClick();
			});
			form.DialogResult = DialogResult.None;
			form.Show(RhUtil.RhinoApp().MainWnd());
			DateTime end = DateTime.Now.AddSeconds(60);
			while (form.DialogResult != DialogResult.OK && DateTime.Now < end) Application.DoEvents();
			form.Close();
			MRhinoObjectAttributes attributes = new MRhinoObjectAttributes();
			RhUtil.RhinoApp().ActiveDoc().GetDefaultObjectAttributes(ref attributes);
			attributes.m_name = form.PlateName;
			OnBrep brep = form.Plate.BrepForm();
			brep.Flip();
			RhUtil.RhinoApp().ActiveDoc().AddBrepObject(brep, attributes);

			// Upright through both corners: the transverse plane x = 5, 4 wide and 3 high.
			RhinoObject plate = doc.Objects.Single();
			Assert.Equal("Bulkhead", plate.Attributes.Name);
			BoundingBox box = plate.Geometry.GetBoundingBox(true);
			Assert.True(box.Min.DistanceTo(new Point3d(5, -2, 0)) < 1e-9);
			Assert.True(box.Max.DistanceTo(new Point3d(5, 2, 3)) < 1e-9);
		}

		[Fact]
		public void InsertChineCreasesTheHullAlongItsLengthWithoutChangingItsShape()
		{
			// As -OrcaInsertChine on the sailboat's hull: Direction=V at 0.5, a knot of full
			// multiplicity inserted, the object replaced by the creased surface.
			PlugInFixture.NewDocument();
			List<IOnGeometry> geometry = new List<IOnGeometry>();
			new SailboatAssistant().CalcGeometry(geometry, Pritatia.HullAssistant.Wizard.Commands.GeometryCreationOption.CreateStbdHull);
			MRhinoDoc doc = RhUtil.RhinoApp().ActiveDoc();
			MRhinoObjRef objRef = new MRhinoObjRef(AddAsTheCommandDoes(geometry).Single());
			IOnBrep objBrep = objRef.Brep();
			IOnSurface surface = objBrep.m_S[0];
			OnNurbsSurface net = surface.NurbsSurface();
			int direction = 1, degree = surface.Degree(direction);
			net.InsertKnot(direction, 0.5, degree);
			OnBrep brep = new OnBrep();
			brep.Create(net);
			doc.ReplaceObject(objRef, brep);

			OnNurbsSurface creased = doc.LookupObject(objRef.m_uuid).Geometry() is OnBrep b ? b.m_S[0].NurbsSurface() : null;
			Assert.Equal(3, degree);
			Assert.Equal(3, Enumerable.Range(0, creased.KnotCount(1)).Count(i => creased.Knot(1, i) == 0.5));
			double kink = 0;
			Assert.True(creased.GetNextDiscontinuity(1, IOn.continuity.C1_continuity, 0, 1, ref kink));
			Assert.Equal(0.5, kink, 12);
			foreach (double u in new[] { 0.1, 0.5, 0.9 })
				foreach (double v in new[] { 0.2, 0.5, 0.8 })
					Assert.True(surface.PointAt(u, v).DistanceTo(creased.PointAt(u, v)) < 1e-9);
		}

		[Fact]
		public void BoatGeometrySectionsOfTheNewShipAreItsStationsAndWaterline()
		{
			// What OrcaHullAssistant does when the form asks for sections: the form's section list of
			// the created hull, its objects, then the cuts drawn into the document.
			RhinoDoc doc = PlugInFixture.NewDocument();
			PritatiaPlugInData data = PritatiaPlugInData.Singleton;
			ShipWizardForm form = new ShipWizardForm(data);
			WhenShown<ShipWizardForm>(f => { Field<CheckBox>(f, "_chkPreviewSections").Checked = true; Field<ToolStripSplitButton>(f, "_splitBtnCreateHull").PerformButtonClick(); });
			form.Show(RhUtil.RhinoApp().MainWnd());
			WhileVisible(form);
			Assert.Equal(DialogResult.OK, form.DialogResult);
			Assert.True(form.CreateSections);
			List<IOnGeometry> geometry = new List<IOnGeometry>();
			Assert.True(form.Wizard.CalcGeometry(geometry, form.GeometryCreationOption));
			List<MRhinoObject> added = AddAsTheCommandDoes(geometry);
			MRhinoDoc mdoc = RhUtil.RhinoApp().ActiveDoc();
			data.SectionList = form.GetSectionList(geometry);
			data.SectionList.ObjectIds().Clear();
			foreach (MRhinoObject o in added) data.SectionList.ObjectIds().Add(o.Attributes().m_uuid);
			data.DeleteNamedObjsAndEmptyLayers(mdoc, "section", form.DeleteEmptyLayers, false);
			data.SectionList.AddToDocument(mdoc, true);

			// 21 stations from the transom to the bow of the 120 m length, one waterline at 0.
			IList<Pritatia.Geometry.Section> stations = data.SectionList.Sections(Pritatia.Geometry.SectionType.Station);
			Assert.Equal(21, stations.Count);
			Assert.Equal(60.0, stations[10].Coordinate, 2);
			Assert.Equal(120.0, stations[20].Coordinate, 2);
			Assert.Single(data.SectionList.Sections(Pritatia.Geometry.SectionType.Waterline));
			Assert.NotEmpty(stations[10].GeometryReferences());
			Assert.True(doc.Objects.Count() > added.Count + 21);
		}
	}
}
