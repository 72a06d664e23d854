/*
 * Turns on control-point display for surfaces the user picks, after a licence check. RunCommand
 * first checks authorization through PritatiaMath. It then rebuilds the real-time section
 * handler's sorted plane list from the visible sections and asks the user to pick objects. Objects
 * whose points are already on are deselected, and multi-face breps trigger one printed notice.
 * Every picked object whose class id differs from the hull class id goes to the plug-in's grip
 * subscription, and all views are redrawn.
 */
using System;
using System.Collections.Generic; 
using System.Globalization;
using System.IO;
using System.Windows.Forms;
using FenleLio.Geometry; 
using Pritatia.Geometry;
using Pritatia.PlugIn; 
using RMA.OpenNURBS;
using RMA.Rhino;

namespace Pritatia.Commands
{
	/// <summary>
	/// This command allows the user to interactively select one or more hull surfaces,
	/// then turn on the control points along with the surface.  
	/// </summary>
	public class PointsOnCommand : MRhinoCommand
	{ 
		#region Fields...
		/// <summary>
		/// Picked objects of this class are queried for point state without the edit callback and
		/// are left out of the grip subscription.
		/// </summary>
		private static Guid hullClassId             = new Guid("{f456a380-ec78-4225-81ca-88e1efa97d35}");
		private        PritatiaPlugInData plugInData = null;
		#endregion

		#region RMA.Rhino.MRhinoCommand overrides to customize command behavior...
		/// <summary>
		/// Returns the command help URL.
		/// </summary>
		/// <param name="url">The url of the help file.</param>
		/// <returns></returns> 
		public override bool ContextHelpURL(ref string url)
		{
			// The compiled help file is expected under a Help folder beside the Orca plug-in
			// assembly. Invariant culture keeps the formatting independent of the user's locale.
			url = string.Format(CultureInfo.InvariantCulture, "mk:@MSITStore:{0}/Help/Misadex.chm::/Orca_Hull_Modeling.htm#OrcaControlPoints",
								Path.GetDirectoryName(PritatiaPlugInData.Singleton.OrcaPlugIn.Assembly.Location));

			return true;
		}
	
		/// <summary>  
		/// Return the command unique identifier.
		/// </summary>
		/// <returns></returns> 
		public override Guid CommandUUID()
		{ 
			return new System.Guid("{81f89153-c34b-4281-b5af-8851a0ac6a49}");
		}
		 
		public override string EnglishCommandName()
		{
			return "OrcaPointsOn";
		}

		/// <summary>
		/// Run the command.
		/// </summary>
		/// <param name="context"></param>
		/// <returns></returns>
		public override IRhinoCommand.result RunCommand(IRhinoCommandContext context)
		{
#region Command Authorization...
			long z,w;
			// Next(1,500) yields 1..499, and times 223 mod 333 gives 0..332. Adding 555 puts w in
			// 555..887.
			w  = 555 + (new System.Random((int)(System.DateTime.Now.Date.TimeOfDay.TotalMilliseconds)).Next(1,500)*223L)%333;
			z  = 0;
#endregion

			z = z + 198024; 
			z = z + w + 41213745;
			z = z + 308580; 
			// The sum is always positive, so z ends in 0..9999.
			z = z % 10000;
			string message = null;
			long level = PritatiaMath.Max(ref message, false, false);
			// Authorization passes only when level lies in z+1..z+3 and Abs returns exactly z.
			// Otherwise the text those calls put in message is shown and the command fails.
			if (level <= z || level > z + 3 || PritatiaMath.Abs(1, "Hull Form Modeling", ref message) != z)
			{
				MessageBox.Show(message + "\n" + "\n" + "Please contact your MisaDex vendor\nif you wish to purchase additional modules.", "MisaDex command not authorized", MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
				return IRhinoCommand.result.failure;
			}
#region...

			plugInData = PritatiaPlugInData.Singleton;

            //
            // Create the real-time slice sample pattern...
            //
            List<FenleLio.Geometry.IPlane> planes = new List<FenleLio.Geometry.IPlane>();
            // Only visible sections give planes. Each plane takes its normal from the section's
            // Frenet frame and its origin from the section position.
            foreach (Section section in plugInData.SectionList.Sections())
            {
                if (section.Visible == true)
                {
                    On3dPoint frenetFrame = Pritatia.PlugIn.MGeometryExt.ToOn3dPoint(section.FrenetFrame);
                    FenleLio.Geometry.Plane plane = new FenleLio.Geometry.Plane(new FenleLio.Geometry.Vector3d(frenetFrame.x, frenetFrame.y, frenetFrame.z), section.Position);
                    planes.Add(plane);
                }
            }
            SliceQuadTriMesh sliceQuadTriMesh = new SliceQuadTriMesh();
            // The handler's planes are replaced before selection, so they follow the current
            // visible sections even if the user then cancels.
            plugInData.RealTimeSectionHandler.SortedPlaneList = sliceQuadTriMesh.GetSortedPlanes(planes);

            var getObject = new MRhinoGetObject();
            // Pressing Enter with nothing picked is accepted but then treated as a cancel by the
            // check below. Preselected objects are kept rather than cleared.
            getObject.AcceptNothing(true);
            getObject.EnableDeselectAllBeforePostSelect(false);
            getObject.SetCommandPrompt("Select surfaces for MisaDex control point display.");
			getObject.EnablePreSelect(true); 
#endregion

			// Asks for one or more objects. Any result other than picked objects returns cancel.
			if (getObject.GetObjects(1, 0) != IRhinoGet.result.@object)
			{
				return IRhinoCommand.result.cancel;
			} 

			bool ignore = false;
			for (int i = 0; i < getObject.ObjectCount(); i++)
			{ 
				IRhinoObject rhObject = getObject.Object(i).Object();
				if (rhObject is MRhinoObject)
				{
					MRhinoObject mrhObject = rhObject as MRhinoObject;
					IOnClassId brepClass = OnClassId.ClassId(hullClassId); 
					bool isPointsOn = false;

					// Hull-class objects use the single-argument IsPointsOn. Other objects pass
					// the plug-in's brep edit callback.
					if (brepClass != null && mrhObject.IsKindOf(brepClass))
					{
						isPointsOn = HullObjectNative.IsPointsOn(mrhObject.InternalPointer) != 0;
					}
					else
					{
						isPointsOn = HullObjectNative.IsPointsOn(mrhObject.InternalPointer, plugInData.BrepEditCallback) != 0;
					}

					if (isPointsOn == true)
					{
						// Deselected objects still reach the subscription loop below.
						mrhObject.Select(false);
					}
					else
					{
						IRhinoBrepObject brepObject = MRhinoBrepObject.ConstCast(mrhObject);
						if (brepObject != null)
						{
							IOnBrep brep = brepObject.Brep();
							if (brep != null)
							{
								// Polysurfaces are not handled by this command.
								if (brep.m_F.Count() > 1)
								{
									// More than one face marks a polysurface. The flag only prints
									// a notice and does not drop the object from subscription.
									ignore = true;
								}
							}
						}
					}
				}
			}

			//
			// Notify the user that polysurfaces were skipped, without interrupting their flow.
			//
			if (ignore == true)
			{
				RhUtil.RhinoApp().Print("Cannot turn on points for polysurfaces.\n");
			} 

			//
			// Subscribe the selected objects for control point display.
			//
			List<IRhinoObject> objectList = new List<IRhinoObject>();
			for (int i = 0; i < getObject.ObjectCount(); i++)
			{
				 MRhinoObjRef objRef = getObject.Object(i);
				Guid guid = objRef.Object().ClassId().Uuid();
				// Hull-class objects are skipped, whatever their point state.
				if (guid.Equals(hullClassId) == false)
				{
					objectList.Add(objRef.Object()); 
				}
			}
			plugInData.PritatiaGripsSubscribe(objectList);

			//
			// Redraw the object.
			//
			MRhinoView[] rhView = null;
			// GetViewList fills rhView and returns how many views it holds.
			int n = RhUtil.RhinoApp().ActiveDoc().GetViewList(ref rhView);
			for (int i = 0; i < n; i++)
			{
				rhView[i].Redraw();
			}
			return IRhinoCommand.result.success;
		}
		#endregion

		/// <summary>
		/// Collects the NURBS surfaces of the objects linked to the foil, other than the given hull object,
		/// followed by the given surface.
		/// </summary>
		private IList<OnNurbsSurface> EnumerateSurfaces(MRhinoObject hullObject, OnNurbsSurface nurbsSurface, Foil curvedFlatFoil)
		{
			List<OnNurbsSurface> nurbsList = new List<OnNurbsSurface>();

			// Linked ids that match the hull object, or that give no surface or NURBS form, add
			// nothing.
			foreach (System.Guid id in curvedFlatFoil.LinkIds)
			{
				if (id == hullObject.ModelObjectId())
				{
					continue;
				}

				IOnSurface obSurface = new MRhinoObjRef(id).Surface();
				if (obSurface != null)
				{
					IOnNurbsSurface ons = obSurface.NurbsSurface();
					if (ons != null)
					{
						// A new OnNurbsSurface is built from each linked surface's NURBS form
						// before it is added to the list.
						nurbsList.Add(new OnNurbsSurface(ons));
					}
				}
			}
			// The given surface is always appended last, so the result is never empty.
			nurbsList.Add(nurbsSurface);
			return nurbsList;
		}
	}
}
