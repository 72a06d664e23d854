/*
 * Exports selected Rhino mesh objects to a Precal GEO file. RunCommand first passes a module
 * authorization check and takes a mesh selection. It then reads a file name and format from a save
 * dialog when interactive, or from the command line when scripted. Each mesh is duplicated,
 * transformed and face-flipped when the target frame is left-handed, then converted to geometry
 * meshes and written. ComparePlanarity orders curves by planarity.
 */
using System;
using System.Collections.Generic;

using System.Windows.Forms;

using RMA.Rhino;
using RMA.OpenNURBS;

using FenleLio.Geometry;

using Norsavan.ProductModel;

using Pritatia.PlugIn;
using Pritatia.Utilities;

namespace Pritatia.Commands
{
	public class ExportMeshCommand : MRhinoCommand
	{
		public override Guid CommandUUID()
		{
			return new Guid("27329D22-D8F5-4f3d-B55B-10E4D890A4A3");
		}
		
		public override string EnglishCommandName()
		{ 
			return "OrcaExportMeshes";
		}

		public override bool ContextHelpURL(ref string url)
		{
			return false;
		}

		public override RMA.Rhino.IRhinoCommand.result RunCommand(IRhinoCommandContext context)
		{
			// The command runs only when PritatiaMath.Max returns a value above expected and at
			// most expected + 3, and PritatiaMath.Abs for the Hull Form Modeling module returns
			// expected; otherwise the collected message is shown and it fails before any prompt.
			DateTime today = DateTime.Now.Date;
			TimeSpan time = today.TimeOfDay;
			int seed = new Random((int)time.TotalMilliseconds).Next(1, 500);
			long offset = 555L + seed * 223L % 333L;
			long expected = 0L;
			expected = 0L + offset + 198024L;
			expected = expected + 308580L + 41213745L;
			expected %= 10000L;
			string message = null;
			long response = PritatiaMath.Max(ref message, false, false);

            if (response <= expected || response > expected + 3L || PritatiaMath.Abs(1L, "Hull Form Modeling", ref message) != expected)
            {
                MessageBox.Show(message + "\n\nPlease contact your MisaDex vendor\nif you wish to purchase additional modules.", "MisaDex command not authorized", MessageBoxButtons.OK, MessageBoxIcon.Exclamation); return IRhinoCommand.result.failure;
            }

			//Prompt the user to enter a file name

			SaveFileDialog dialog = new SaveFileDialog();

			dialog.Title = "Export Filename";
			dialog.DefaultExt = "geo";
			dialog.AddExtension = true;
			dialog.CheckPathExists = true;
			dialog.Filter = "Precal files (*.geo)|*.geo";

			// format_id is 1-based to match SaveFileDialog.FilterIndex; 1 means Precal, the only
			// format written.
			int format_id = 1;
			string file_name = "";
			
			//Have the user select object(s)
			MRhinoGetObject go = new MRhinoGetObject();
			go.SetCommandPrompt("Select mesh objects to export.");
			go.SetGeometryFilter(IRhinoGetObject.GEOMETRY_TYPE_FILTER.mesh_object);

			IList<FenleLio.Geometry.IMesh> geo = null;
			// Minimum 1 and maximum 0 allow any number of meshes; anything but a finished
			// selection cancels.
			if (go.GetObjects(1, 0) != IRhinoGet.result.@object)
				return IRhinoCommand.result.cancel;

			if (!context.IsInteractive())
			{

				MRhinoGetOption gop = new MRhinoGetOption();
				gop.SetCommandPrompt("Enter the export file name");
				gop.AcceptString();
				gop.AcceptNothing();

				int list_index_option = gop.AddCommandOptionList("ExportFormat", new string[]{"Precal"}, format_id - 1);

				IRhinoGet.result get_rc = IRhinoGet.result.nothing;
				// Each picked option is recorded and the prompt repeats; the first non-option
				// result (typed string, Enter or cancel) ends the loop.
				while (true)
				{
					get_rc = gop.GetOption();

					if (get_rc != IRhinoGet.result.option)
						break;;

					IRhinoCommandOption tmp_option = gop.Option();

					int option_index = tmp_option.m_option_index;

					if (option_index == list_index_option)
						format_id = tmp_option.m_list_option_current + 1;
				}
				// Only a typed string is accepted as the file name; Enter alone or cancel ends the
				// command.
				if (gop.GetResult() != IRhinoGet.result.@string)
					return IRhinoCommand.result.cancel;
				else
					file_name = gop.String();
			}
			else
			{
				if (!dialog.ShowDialog().Equals(DialogResult.OK))
					return IRhinoCommand.result.cancel;
				
				format_id = dialog.FilterIndex;
				file_name = dialog.FileName;
			}

			// Any other format ends as success without writing a file.
			if (format_id != 1)
				return IRhinoCommand.result.success;

			OnXform xform = new OnXform();

			bool flip = false;

			On3dVector x1 = new On3dVector(1, 0, 0), y1 = new On3dVector(0, 1, 0), z3 = new On3dVector(0, 0, 1);

			xform.Rotation(x1, y1, z3, OnUtil.On_xaxis, OnUtil.On_yaxis, OnUtil.On_zaxis);

			On3dVector t = OnUtil.ON_CrossProduct(x1, y1);

			// flip is set when z3 differs from x1 × y1, meaning a left-handed frame that mirrors
			// the mesh and reverses face winding; here (1,0,0) × (0,1,0) = (0,0,1) equals z3, so
			// flip stays false.
			if (z3.CompareTo(t) != 0)//Check if determinant is negative
				flip = true;

			List<IOnMesh> objects_to_export = new List<IOnMesh>();

			for (int i = 0; i < go.ObjectCount(); i++)
			{
				IOnMesh global_mesh = go.Object(i).Mesh();
				
				if (global_mesh == null)
					continue;

				// Working on a duplicate keeps the transform and flip off the document's own mesh.
				OnMesh to_export = ((OnMesh)global_mesh).Duplicate();
				to_export.Transform(xform);

				if (flip)
					to_export.FlipFaceOrientation();

				objects_to_export.Add(to_export);
			}

			geo = null;

			if (objects_to_export.Count <= 0)
				return IRhinoCommand.result.cancel;

			if (!MeshConversion.ToGeometryMeshes(objects_to_export, ref geo, true))
				return IRhinoCommand.result.cancel;

			// A false return from the writer is reported as a GEO format problem.
			if (PrecalGeoMesh.WritePrecalGeoMesh(geo, "MisaDex Model", file_name))
				return IRhinoCommand.result.success;
			MessageBox.Show("Failed to successfully write GEO file. Make sure the mesh(es) meet(s) GEO file requirements (such as being all quadrilateral panels).", "MisaDex Error", System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Error);
            return IRhinoCommand.result.failure;
		}

		/// <summary>
		/// Null sorts below non-null, and a planar curve ranks above a non-planar one (1 if only a
		/// is planar, -1 if only b is); equal status gives 0, tested at the active document's
		/// absolute tolerance.
		/// </summary>
		private static int ComparePlanarity(IOnCurve a, IOnCurve b)
		{
			OnPlane plane = new OnPlane();

			if (a == null && b == null)
				return 0;
			if (b == null)
				return 1;
			else if (a == null)
				return -1;

			if (a.IsPlanar(plane, RhUtil.RhinoApp().ActiveDoc().AbsoluteTolerance()))
			{
				if (!b.IsPlanar(plane, RhUtil.RhinoApp().ActiveDoc().AbsoluteTolerance()))
					return 1;
				return 0;
			}
			else if (!b.IsPlanar(plane, RhUtil.RhinoApp().ActiveDoc().AbsoluteTolerance()))
				return 0;
			else
				return -1;
		}

	}
}
