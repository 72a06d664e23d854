using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using FenleLio.Geometry;
using FenleLio.Math;
using Pritatia.Commands;
using Pritatia.Forms;
using Pritatia.PlugIn;
using RMA.OpenNURBS;
using RMA.Rhino;
using RMA.UI;
using Xunit;
using static Pritatia.Tests.PlugInFixture;

namespace Pritatia.Tests
{
	/// <summary>
	/// Surface editing. Each command checks its Hull Form Modeling licence first, and that check
	/// refuses here; the tests run what the command does once its check has passed, with the same 019
	/// classes in the same order, on a document holding a NURBS surface and on the typed answers the
	/// command's prompts take.
	/// </summary>
	public class SurfaceEditingJobsTests
	{
		/// <summary>
		/// A new active document and a bicubic nu x nv surface in it, CV (i, j) at cv(i, j); answers
		/// that earlier tests left typed on the command line are dropped.
		/// </summary>
		private static MRhinoObject AddSurface(int nu, int nv, Func<int, int, On3dPoint> cv)
		{
			PlugInFixture.NewDocument();
			Type("");
			var surface = new OnNurbsSurface(3, false, 4, 4, nu, nv);
			surface.MakeClampedUniformKnotVector(0, 1.0);
			surface.MakeClampedUniformKnotVector(1, 1.0);
			for (int i = 0; i < nu; i++)
				for (int j = 0; j < nv; j++)
					surface.SetCV(i, j, cv(i, j));
			return RhUtil.RhinoApp().ActiveDoc().AddSurfaceObject(surface);
		}

		private static OnNurbsSurface SurfaceOf(MRhinoObject o)
		{
			return new MRhinoObjRef(o.Attributes().m_uuid).Brep().m_S[0].NurbsSurface();
		}

		[Fact]
		public void RemoveNetDropsThePickedRowKeepsTheEdgesAndStaysNearTheSurface()
		{
			// OrcaRemoveNet past its check: on a 4 x 6 net the user picks the surface at v = 1, on the
			// Greville line of control point row v = 2, and RunCommand removes that row (direction V).
			MRhinoObject ro = AddSurface(4, 6, (i, j) => new On3dPoint(i * 1.5, j * 2.0, 0.3 * Math.Sin(0.7 * i + j)));
			MRhinoDoc doc = RhUtil.RhinoApp().ActiveDoc();
			var objref = new MRhinoObjRef(ro);
			IOnBrep brep = objref.Brep();
			OnNurbsSurface srf = brep.m_S[0].NurbsSurface();
			const int direction = 1;
			Rhino.RhinoApp.SendKeystrokes(srf.PointAt(0.4, 1.0).ToString(), false);
			var getNet = new MRhinoGetControlNet(srf, direction == 1);
			getNet.ConstrainToNet(true);
			getNet.AcceptNothing(true);
			getNet.AcceptPoint(false);
			getNet.AcceptString(false);
			getNet.Constrain(brep, ro.Attributes().m_wire_density, 0, false);
			Assert.Equal(IRhinoGet.result.point, getNet.GetPoint());
			int netIndex = 0;
			Assert.True(getNet.NetIndex(ref netIndex));
			Assert.Equal(2, netIndex);
			var net = new BSplineNp<Vector3d>(2, new[] { srf.Degree(0), srf.Degree(1) }, new[] { srf.get_m_cv_count(0), srf.get_m_cv_count(1) });
			for (int k = 0; k < 2; k++)
			{
				var knots = Enumerable.Range(0, srf.KnotCount(k)).Select(i => srf.Knot(k, i)).ToList();
				knots.Insert(0, knots[0]);
				knots.Add(knots[knots.Count - 1]);
				net.SetKnotVector(k, new KnotVector(srf.Degree(k), knots));
			}
			for (int i = 0; i < srf.get_m_cv_count(0); i++)
				for (int j = 0; j < srf.get_m_cv_count(1); j++)
				{
					var p = new On3dPoint();
					srf.GetCV(i, j, ref p);
					net[net.ComputePackedIndex(new[] { i, j })].SetCanonical(p.x, p.y, p.z);
				}
			net.RemoveNet(direction, netIndex);
			var split = new OnNurbsSurface(3, srf.IsRational(), srf.Order(0), srf.Order(1), net.GetControlPointCount(0), net.GetControlPointCount(1));
			split.ZeroCVs();
			for (int k = 0; k < 2; k++)
			{
				IList<double> lst = net.GetKnotVector(k).CreateKnotList();
				for (int i = 1; i < lst.Count - 1; i++)
					split.SetKnot(k, i - 1, lst[i]);
			}
			for (int i = 0; i < net.GetControlPointCount(0); i++)
				for (int j = 0; j < net.GetControlPointCount(1); j++)
				{
					var q = net[net.ComputePackedIndex(new[] { i, j })];
					split.SetCV(i, j, new On3dPoint(q.X, q.Y, q.Z));
				}
			doc.ReplaceObject(objref, split.BrepForm());

			OnNurbsSurface after = SurfaceOf(doc.LookupObject(objref.m_uuid));
			Assert.Equal(4, after.CVCount(0));
			Assert.Equal(5, after.CVCount(1));
			// The other rows are kept as they were (row 2 gone), so the four edges stay where they were.
			for (int i = 0; i < 4; i++)
				for (int j = 0; j < 5; j++)
					Assert.True(after.CV(i, j).DistanceTo(srf.CV(i, j < netIndex ? j : j + 1)) < 1e-12);
			for (double t = 0; t <= 1.0; t += 0.125)
			{
				Assert.True(after.PointAt(t, 0).DistanceTo(srf.PointAt(t, 0)) < 1e-9);
				Assert.True(after.PointAt(t, 3.0).DistanceTo(srf.PointAt(t, 3.0)) < 1e-9);
			}
			// Inside, every point of the new surface lies within 0.25 (an eighth of a row spacing) of the old one.
			for (double u = 0; u <= 1.0; u += 0.125)
				for (double v = 0; v <= 3.0; v += 0.125)
				{
					On3dPoint p = after.PointAt(u, v);
					double cu = 0, cv = 0;
					srf.GetClosestPoint(p, ref cu, ref cv);
					Assert.True(p.DistanceTo(srf.PointAt(cu, cv)) < 0.25, "moved at " + u + ", " + v);
				}
		}

		[Fact]
		public void PointsOnTurnsOnASurfacesControlPointsAndRefusesAPolysurface()
		{
			// OrcaPointsOn past its check, on a surface and a box (a polysurface) picked together.
			MRhinoObject surface = AddSurface(4, 5, (i, j) => new On3dPoint(i, j, 0.1 * i * j));
			MRhinoDoc doc = RhUtil.RhinoApp().ActiveDoc();
			MRhinoObject box = doc.LookupObject(PlugInFixture.AddBox(Rhino.RhinoDoc.ActiveDoc, 2, 2, 2));
			PritatiaPlugInData data = PritatiaPlugInData.Singleton;
			var planes = new List<IPlane>();
			foreach (Pritatia.Geometry.Section section in data.SectionList.Sections())
			{
				if (!section.Visible) continue;
				On3dPoint frame = MGeometryExt.ToOn3dPoint(section.FrenetFrame);
				planes.Add(new Plane(new Vector3d(frame.x, frame.y, frame.z), section.Position));
			}
			data.RealTimeSectionHandler.SortedPlaneList = new SliceQuadTriMesh().GetSortedPlanes(planes);
			var polysurfaces = new List<MRhinoObject>();
			foreach (MRhinoObject o in new[] { surface, box })
			{
				if (HullObjectNative.IsPointsOn(o.InternalPointer, data.BrepEditCallback) != 0)
					o.Select(false);
				else if (MRhinoBrepObject.ConstCast(o).Brep().m_F.Count() > 1)
					polysurfaces.Add(o);
			}
			data.PritatiaGripsSubscribe(new List<IRhinoObject> { surface, box });

			Assert.Equal(new[] { box }, polysurfaces);
			Assert.Equal(0, box.GripsOn());
			Assert.NotEqual(0, surface.GripsOn());
			Assert.Equal(20, surface.m_grips.GripCount());
			Assert.True(surface.m_grips.NurbsSurfaceGrip(3, 4).GripLocation().DistanceTo(new On3dPoint(3, 4, 1.2)) < 1e-12);
		}

		[Fact]
		public void StraightenPointsPutsTheAutoSelectedControlPointsOnTheReferenceLine()
		{
			// OrcaStraightenPoints past its check: grips (0, 1) and (4, 1) of a 5 x 4 net as the reference
			// line, AutoSelect for the grips between them, closest-point projection (a number typed).
			MRhinoObject ro = AddSurface(5, 4, (i, j) => new On3dPoint(i * 2.0, j, j == 1 ? Math.Sin(i * Math.PI / 4) : 0));
			MRhinoDoc doc = RhUtil.RhinoApp().ActiveDoc();
			var context = new OrcaCommandContext(doc, true);
			var command = new PointsStraightenCommand();
			ro.EnableGrips(true);
			var choice1 = new MRhinoXformObjectList();
			choice1.AddObject(ro.m_grips.NurbsSurfaceGrip(0, 1));
			choice1.AddObject(ro.m_grips.NurbsSurfaceGrip(4, 1));
			On3dPoint[] linePoints = choice1.m_grips.Select(g => g.m_base_point).ToArray();
			int[,] indexList = new int[2, 2];
			Assert.True(GripIndexHelper.GetIndexRange(GripIndexHelper.GetNearIndex(choice1.m_grips[0]), GripIndexHelper.GetNearIndex(choice1.m_grips[1]), ref indexList));
			int stepU = indexList[1, 0] - indexList[0, 0], stepV = indexList[1, 1] - indexList[0, 1], steps = Math.Max(Math.Abs(stepU), Math.Abs(stepV));
			var choiceP1 = new MRhinoXformObjectList();
			for (int j = 1; j < steps; j++)
				choiceP1.AddObject(ro.m_grips.NurbsSurfaceGrip(indexList[0, 0] + j * stepU / steps, indexList[0, 1] + j * stepV / steps));
			var ln = new OnLine(linePoints[0], linePoints[1]);

			Rhino.RhinoApp.SendKeystrokes("0", false);
			object[] args = { context, ln, choiceP1, null, null, false };
			Assert.Equal(IRhinoCommand.result.success, Call(command, "GetSecondPoint", args));
			int counter = 0;
			var moves = choiceP1.m_grips.Select(g => (OnXform)Call(command, "SetXformPoints", g.GripBasePoint(), args[3], ln, args[4], args[5], counter)).ToList();
			MRhinoObject owner = doc.LookupObject(ro.Attributes().m_uuid);
			for (int r = 0; r < moves.Count; r++)
			{
				int[,] cv = GripIndexHelper.GetNearIndex(choiceP1.m_grips[r]);
				owner.m_grips.NurbsSurfaceGrip(cv[0, 0], cv[0, 1]).MoveGrip(moves[r]);
			}
			doc.ReplaceObject(new MRhinoObjRef(owner), owner.m_grips.NewObject());

			// The bent row j = 1 now lies on the line y = 1, z = 0 at its old x; the other rows stay.
			OnNurbsSurface after = SurfaceOf(doc.LookupObject(ro.Attributes().m_uuid));
			for (int i = 0; i < 5; i++)
				for (int j = 0; j < 4; j++)
					Assert.True(after.CV(i, j).DistanceTo(new On3dPoint(i * 2.0, j, 0)) < 1e-9, i + ", " + j);
		}

		[Fact]
		public void WrapCornerMovesTheDiagonalControlPointIntoTheCornerPlane()
		{
			// OrcaWrapCorner past its check: the surface picked by its id, then a point near its corner CV (3, 4).
			MRhinoObject ro = AddSurface(4, 5, (i, j) => new On3dPoint(i * 2.0, j * 1.5, 0.2 * i * i + 0.1 * j * j + 0.3 * i * j));
			MRhinoDoc doc = RhUtil.RhinoApp().ActiveDoc();
			OnNurbsSurface before = SurfaceOf(ro);
			Rhino.RhinoApp.SendKeystrokes(ro.Attributes().m_uuid + " 6.1,5.8,6.9", false);
			var getObject = new MRhinoGetObject();
			getObject.AcceptNothing(true);
			getObject.EnablePreSelect(true);
			getObject.EnableSubObjectSelect(false);
			getObject.SetGeometryFilter(IRhinoGetObject.GEOMETRY_TYPE_FILTER.surface_object);
			Assert.Equal(IRhinoGet.result.@object, getObject.GetObjects(1, 1));
			Assert.Equal(IRhinoCommand.result.success, new RhinoCornerWrap(new OrcaCommandContext(doc, true)).CommandHandler(getObject.Object(0)));

			OnNurbsSurface after = SurfaceOf(doc.LookupObject(ro.Attributes().m_uuid));
			// P(2, 3) = P(2, 4) + P(3, 3) - P(3, 4); every other control point stays.
			On3dPoint expected = before.CV(2, 4) + (before.CV(3, 3) - before.CV(3, 4));
			for (int i = 0; i < 4; i++)
				for (int j = 0; j < 5; j++)
					Assert.True(after.CV(i, j).DistanceTo(i == 2 && j == 3 ? expected : before.CV(i, j)) < 1e-12, i + ", " + j);
		}

		[Fact]
		public void MoveShowsTheMoveBarAndMovesTheSelectedSurfaceByTheTypedOffset()
		{
			// OrcaMove past its check: Enter at its Visibility prompt toggles the hidden bar on.
			MRhinoObject ro = AddSurface(4, 4, (i, j) => new On3dPoint(i, j, 0.5 * i));
			MRhinoDoc doc = RhUtil.RhinoApp().ActiveDoc();
			OnNurbsSurface before = SurfaceOf(ro);
			Guid id = (Guid)typeof(PritatiaPlugInData).Assembly.GetType("Pritatia.PlugIn.MoveObjectBar").GetMethod("BarId").Invoke(null, null);
			MRhinoDockBarManager.ShowDockBar(id, false, false);
			Rhino.RhinoApp.SendKeystrokes("Enter", false);
			object[] args = { false };
			Assert.Equal(IRhinoCommand.result.success, Call(new MoveObjectCommand(), "GetVisibilityOption", args));
			MRhinoDockBarManager.ShowDockBar(id, (bool)args[0], false);
			Assert.True(MRhinoDockBarManager.IsDockBarVisible(id));

			// On the bar: the surface selected, Set picks the handle at (1, 2, 3), then X, Y and Z are typed.
			MoveObjectUserControl move = PritatiaPlugInData.Singleton.MoveObjectControl;
			ro.Select(true);
			Rhino.RhinoApp.SendKeystrokes("1,2,3", false);
			Click(move, "_buttonHandleSelect");
			foreach (var value in new[] { Tuple.Create("_numericUpDownHandleX", 4m), Tuple.Create("_numericUpDownHandleY", 1m), Tuple.Create("_numericUpDownHandleZ", 5m) })
				((NumericUpDown)Find(move, value.Item1)).Value = value.Item2;

			// Moved by (4, 1, 5) - (1, 2, 3) = (3, -1, 2).
			OnNurbsSurface after = SurfaceOf(doc.LookupObject(ro.Attributes().m_uuid));
			for (int i = 0; i < 4; i++)
				for (int j = 0; j < 4; j++)
					Assert.True(after.CV(i, j).DistanceTo(before.CV(i, j) + new On3dVector(3, -1, 2)) < 1e-9, i + ", " + j);
		}

		[Fact]
		public void EnterAtTheMoveBarsHandleOrAnchorPromptKeepsTheHandleAndAnchorAlreadySet()
		{
			// On the Move bar in relative float mode: Set picks the handle at (1, 2, 3), which also
			// becomes the anchor, and Set again is answered with Enter; then in freeze mode the
			// anchor's Set is answered with Enter.
			AddSurface(4, 4, (i, j) => new On3dPoint(i, j, 0));
			MRhinoDockBarManager.ShowDockBar((Guid)typeof(PritatiaPlugInData).Assembly.GetType("Pritatia.PlugIn.MoveObjectBar").GetMethod("BarId").Invoke(null, null), true, false);
			MoveObjectUserControl move = PritatiaPlugInData.Singleton.MoveObjectControl;
			((RadioButton)Find(move, "_radioButtonRelative")).Checked = true;
			((RadioButton)Find(move, "_radioButtonFloat")).Checked = true;
			Rhino.RhinoApp.SendKeystrokes("1,2,3", false);
			Click(move, "_buttonHandleSelect");
			Rhino.RhinoApp.SendKeystrokes("Enter", false);
			Click(move, "_buttonHandleSelect");
			((RadioButton)Find(move, "_radioButtonFreeze")).Checked = true;
			Rhino.RhinoApp.SendKeystrokes("Enter", false);
			Click(move, "_buttonAnchor");

			Assert.Equal(0, new On3dPoint(Field<IOn3dPoint>(move, "handlePoint")).DistanceTo(new On3dPoint(1, 2, 3)));
			Assert.Equal(0, Field<On3dPoint>(move, "anchorPoint").DistanceTo(new On3dPoint(1, 2, 3)));
		}

		[Fact]
		public void NudgeValuesSetAgainWithTextThatIsNotANumberInTheMoveBarsNudgeAngleBoxKeepTheAngleSpinnerStep()
		{
			PlugInFixture.Start();
			var move = new MoveObjectUserControl(PritatiaPlugInData.Singleton);
			Find(move, "_txtNudgeAngle").Text = "abc";
			Call(move, "InitializeNudgeValues");
			Assert.Equal(0.2m, ((NumericUpDown)Find(move, "_numericUpDownHandleAngle")).Increment);
		}
	}
}
