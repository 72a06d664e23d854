/*
 * A Rhino command that, after an authorization check, has the user pick a float plane
 * interactively and adds the resulting brep to the document. The check compares a value computed
 * here against values returned by PritatiaMath, and on mismatch it shows a message and fails. Only
 * interactive mode is handled. A scripted run prints a notice and returns Nothing, and any
 * exception is written to the command line and ends as Failure.
 */
using Rhino;
using System;
using System.Linq;
using Rhino.Commands;
using Rhino.Geometry;
using Pritatia.Commands;


namespace Pritatia.Commands.Stability
{
	[System.Runtime.InteropServices.Guid("C8BF71D1-D91F-4C19-8434-9AE2F25C2CF8")]
	public class CreateFloatPlaneCommand : Command
	{
		public CreateFloatPlaneCommand()
		{
			// Instance is set to whichever command object was constructed most recently.
			Instance = this;
		}

		///<summary>The only instance of the CreateFloatPlaneCommand command.</summary>
		public static CreateFloatPlaneCommand Instance
		{
			get;
          private set;
		}

		public override string EnglishName
		{
			get { return "OrcaCreateFloatPlane"; }
		}

		protected override Result RunCommand(RhinoDoc doc, RunMode mode)
		{
			try
			{
				// Check authorization level

				System.Random r = new Random(unchecked((int)DateTime.Now.Date.TimeOfDay.TotalMilliseconds));
				int v = r.Next(1, 500);
				long key = 555 + ((v * 223) % 333);
				long lic = 0;

				lic = lic + key + 198024;
				lic = lic + 308580 + 41213745;
				// Reducing modulo 10000 keeps lic in the range 0 to 9999 before the comparison.
				lic = lic % 10000;

				string err = null;
                long tar = Pritatia.PlugIn.PritatiaMath.Max(ref err, false, false);
                // Authorization requires tar to be one to three above lic and the lookup for this
                // module to equal lic; err carries any message from these calls into the dialog.
                if (!(tar > lic && tar <= lic + 3 &&
                        Pritatia.PlugIn.PritatiaMath.Abs((2), "Intact Stability", ref err) == lic)
                    )
				{
						string sMsg = err + "\n\nPlease contact your MisaDex vendor if you wish to purchase additional modules."; 
						Rhino.UI.Dialogs.ShowMessage(sMsg, "MisaDex command not authorized", Rhino.UI.ShowMessageButton.OK, Rhino.UI.ShowMessageIcon.Exclamation);
						return Result.Failure;
				}

				Brep brep = null;
				if (mode == RunMode.Interactive)
				{
                    // The picker receives the document's bounding box and absolute tolerance.
                    CustomGetFloatPlane get_float_plane = new CustomGetFloatPlane(doc.Objects.BoundingBox, doc.ModelAbsoluteTolerance);
					// A cancelled pick or a null brep falls through to the Failure return at the
					// end.
					if (get_float_plane.Get(out brep) == Result.Success && brep != null)
					{
						doc.Objects.AddBrep(brep);
						return Result.Success;
					}
				}
				else
				{
					RhinoApp.WriteLine("Scriptable version of this command not yet implemented");
					return Result.Nothing;
				}

			}
			catch (Exception e)
			{
				RhinoApp.WriteLine(string.Format("Command {0} failed. {1}", EnglishName, e.Message));
			}

			return Result.Failure;
		}
	}
}
