/*
 * Removes one interior row or column of control points from a picked NURBS surface and puts the
 * result in place of the original object. RunCommand first passes a key check, then gets a surface
 * and a net row or column from the user. It copies the control points into two BSplineNp nets, one
 * for coordinates and one for weights, with matching knot vectors. It removes the same net index
 * from both and rebuilds an OpenNURBS surface from them. Grips and the crease-splitting setting
 * are changed for the duration of the edit and set back afterwards.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;

using ON = RMA.OpenNURBS;
using RH = RMA.Rhino;

using Pritatia.PlugIn;
using FenleLio.Math;
using FenleLio.Geometry;

namespace Pritatia.Commands
{
	public class RemoveNetCommand : RH.MRhinoCommand
	{
		public override System.Guid CommandUUID()
		{
			return new Guid("{70775A88-947D-4492-A214-F627D14CFF92}");
		}

		/// <summary>
		/// Picked direction, 0 or 1. It starts at 1 and is updated by the picker's toggle option.
		/// It is an instance field, so the last choice carries over to the next run on this command
		/// object.
		/// </summary>
		protected int _direction = 1;

		public RemoveNetCommand()
		{}

		public override string EnglishCommandName()
		{
			return "OrcaRemoveNet";
		}
		
		public override RH.IRhinoCommand.result RunCommand(RH.IRhinoCommandContext context)
		{
			DateTime today = DateTime.Now.Date;
			int seed = new Random((int)today.TimeOfDay.TotalMilliseconds).Next(1, 500);
			long offset = 555L + seed * 223L % 333L;
			long key = 0L + offset + 198024L;
			key = key + 308580L + 41213745L;
			key %= 10000L;

			string msg = null;
			long answer = PritatiaMath.Max(ref msg, false, false);

			// The command runs only if answer lies in key+1 to key+3 and the Abs call returns key.
			// Otherwise the message filled in by these calls is shown.
			if (answer <= key || answer > key + 3L || PritatiaMath.Abs(1L, "Hull Form Modeling", ref msg) != key)
			{
				MessageBox.Show(msg + "\n\nPlease contact your MisaDex vendor" + "\nif you wish to purchase additional modules.", "MisaDex command not authorized",MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
				return RH.IRhinoCommand.result.failure;
			}

			// Scripted runs report success without changing anything.
			if (context.IsInteractive() == false)
			{
				RH.RhUtil.RhinoApp().Print(string.Format("The scriptable version of the {0} command is under construction\n", EnglishCommandName()));
				return RH.IRhinoCommand.result.success;

			}

			RH.MRhinoGetObject get_srf_object = new RH.MRhinoGetObject();
			get_srf_object.AcceptNothing(true);
			get_srf_object.SetCommandPrompt("Select surface for removing control net row/column.");
			get_srf_object.EnablePreSelect(true);
			get_srf_object.EnableSubObjectSelect(false);

			get_srf_object.SetGeometryFilter(RH.IRhinoGetObject.GEOMETRY_TYPE_FILTER.surface_object);

			if (get_srf_object.GetObjects(1, 1) != RH.IRhinoGet.result.@object)
				return RH.IRhinoCommand.result.cancel;
			
			RH.MRhinoObjRef objref = get_srf_object.Object(0);
			ON.IOnBrep brep = objref.Brep();
			RH.MRhinoObject ro;
			bool gripson;

			if (brep == null)
				return RH.IRhinoCommand.result.cancel;

			// Only the brep's first surface is edited. Any trim is lost, which is why the user is
			// asked below.
			ON.IOnSurface surface = brep.m_S[0];

			if (surface == null)
				return RH.IRhinoCommand.result.cancel;

			if (brep.IsSurface() == false)
			{
				if (MessageBox.Show("You selected a trimmed surface. Removing a net row/column from a trimmed surface will cause it to become untrimmed. Are you sure you wish to remove a net row/column in this surface?","MisaDex Information",MessageBoxButtons.YesNo,MessageBoxIcon.Question) == DialogResult.No)
					return RH.IRhinoCommand.result.cancel;
			}

			ON.OnNurbsSurface srf = surface.NurbsSurface();

			if (srf == null)
			{
				MessageBox.Show("Could not retrieve Nurbs surface from selected object.", "Net Removal Failed",
				                MessageBoxButtons.OK, MessageBoxIcon.Hand);
				return RH.IRhinoCommand.result.failure;
			}

			// Grips are turned on so the control net can be picked. They are switched off again
			// after the edit if they were off before.
			ro = context.m_doc.LookupObject(objref.m_uuid);
			gripson = ro.GripsOn() != 0;

			if (gripson == false)
			{
				ro.EnableGrips(true);
				context.m_doc.Regen();
			}

			bool failed = false;

			MRhinoGetControlNet get_cvnet = new MRhinoGetControlNet(srf, _direction == 1);

			get_cvnet.ConstrainToNet(true);
			get_cvnet.AcceptNothing(true);
			get_cvnet.AcceptPoint(false);
			get_cvnet.AcceptString(false);
			get_cvnet.SetCommandPrompt("Select the net row/column to remove.");
			get_cvnet.Constrain(brep, objref.Object().Attributes().m_wire_density, 0, false);
			get_cvnet.PermitObjectSnap(false);

			// Option clicks re-prompt. Option index 1 switches the direction until a point or
			// another result ends the loop.
			while (get_cvnet.GetPoint() == RH.IRhinoGet.result.option)
			{
				if (get_cvnet.Option().m_option_index == 1)
					_direction = get_cvnet.Option().m_toggle_option_value;
			}

			if (get_cvnet.GetResult() != RH.IRhinoGet.result.point)
				return RH.IRhinoCommand.result.cancel;

			int net_index = 0;

			if (get_cvnet.NetIndex(ref net_index))
			{
				if (srf.SpanCount(_direction) < 2)
				{
					MessageBox.Show("You cannot remove a net row/column because the surface has a single interval in the specified direction.","MisaDex Warning",MessageBoxButtons.OK,MessageBoxIcon.Warning);
					failed = true;
				}
				else if (net_index < 1 || net_index > srf.CVCount(_direction) - 2)
				{
					MessageBox.Show("You selected a control point row/column along a surface edge. You cannot remove a net row/column at an edge.","MisaDex Warning",MessageBoxButtons.OK,MessageBoxIcon.Warning);
					failed = true;
				}

				if (failed == false)
				{
					RH.MRhinoAppGeneralSettings settings = new RH.MRhinoAppGeneralSettings(RH.RhUtil.RhinoApp().AppSettings().GeneralSettings());

					// Crease splitting is switched off while the new surface is made and replaced.
					// It is restored further down from the saved copy.
					if (settings.m_bSplitCreasedSurfaces == true)
					{
						RH.MRhinoAppGeneralSettings new_settings = new RH.MRhinoAppGeneralSettings(settings);
						
						new_settings.m_bSplitCreasedSurfaces = false;
						RH.RhUtil.RhinoApp().AppSettings().SetGeneralSettings(new_settings);
					}

					int[] dim = new int[2] {srf.Degree(0), srf.Degree(1)};
					
					int[] cvcount = new int[2] {srf.get_m_cv_count(0), srf.get_m_cv_count(1)};

					// net holds each CV's x, y, z and wnet holds its w in X. Both get equal knot
					// vectors, so RemoveNet changes both in the same way.
					BSplineNp<Vector3d> net = new BSplineNp<Vector3d>(2, dim, cvcount);
					BSplineNp<Vector3d> wnet = new BSplineNp<Vector3d>(2, dim, cvcount);

					int i, j, k;
					
					for (k = 0; k < 2; k++)
					{
						List<double> lst = new List<double>();
						
						int count = srf.KnotCount(k);
						
						for (i = 0; i < count; i++)
							lst.Add(srf.Knot(k,i));
						
						// OpenNURBS knot lists omit one end knot on each side, so both ends are
						// duplicated to get a full vector. For degree 3 with 4 CVs, 0,0,0,1,1,1
						// becomes 0,0,0,0,1,1,1,1.
						lst.Insert(0, lst[0]);
						lst.Add(lst[lst.Count-1]);

						KnotVector kv = new KnotVector(srf.Degree(k), lst);
						net.SetKnotVector(k, kv);
						wnet.SetKnotVector(k, new KnotVector(srf.Degree(k), new List<double>(lst)));
					}
					
					for (i = 0; i < srf.get_m_cv_count(0); i++)
					{
						for (j = 0; j < srf.get_m_cv_count(1); j++)
						{
							int index = net.ComputePackedIndex(new int[2] {i, j});
							ON.On4dPoint p = new ON.On4dPoint();
							
							// The four components GetCV returns are stored unchanged and written
							// back the same way, so the weights travel with the points.
							srf.GetCV(i, j, ref p);
							net[index].SetCanonical(p.x, p.y, p.z);
							wnet[index].SetCanonical(p.w, 0.0, 0.0);
						}
					}

					// The face's reversed flag is read before the surface is rebuilt and reapplied
					// to the new brep.
					bool flip = brep.m_F[0].m_bRev;

					net.RemoveNet(_direction, net_index);
					wnet.RemoveNet(_direction, net_index);
					ON.OnNurbsSurface srf_split = new ON.OnNurbsSurface(3, srf.IsRational(), srf.Order(0), srf.Order(1), net.GetControlPointCount(0), net.GetControlPointCount(1));
					srf_split.ZeroCVs();

					for (k = 0; k < 2; k++)
					{
						IList<double> lst = net.GetKnotVector(k).CreateKnotList();
						
						// The first and last knots are skipped here, undoing the padding added
						// when the knot vectors were built.
						for (i = 1; i < lst.Count-1; i++)
							srf_split.SetKnot(k, i-1, lst[i]);
					}
					
					for (i = 0; i < net.GetControlPointCount(0); i++)
					{
						for (j = 0; j < net.GetControlPointCount(1); j++)
						{
							int index = net.ComputePackedIndex(new int[2] {i, j});
							srf_split.SetCV(i, j, new ON.On4dPoint(net[index].X, net[index].Y, net[index].Z, wnet[index].X));
						}
					}

					ON.OnBrep new_brep = srf_split.BrepForm();

					if (flip == true)
						new_brep.Flip();

					context.m_doc.ReplaceObject(objref, new_brep);

					if (RH.RhUtil.RhinoApp().AppSettings().GeneralSettings().m_bSplitCreasedSurfaces != settings.m_bSplitCreasedSurfaces)
						RH.RhUtil.RhinoApp().AppSettings().SetGeneralSettings(settings);

					context.m_doc.Redraw();
				}
			}
			
			if (gripson == false)
			{
				// The object is looked up again by id because ReplaceObject put a new object in
				// the document.
				ro = context.m_doc.LookupObject(objref.m_uuid);
				ro.EnableGrips(false);
				context.m_doc.Regen();
			}

			// Warnings about edge picks or single-span surfaces end as a cancel, not a failure.
			if (failed)
				return RH.IRhinoCommand.result.cancel;

			return RH.IRhinoCommand.result.success;
		}
	}
}
