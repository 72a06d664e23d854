/*
 * Registers a Rhino command that checks the weight and cost licence, lets the user pick surfaces,
 * polysurfaces, meshes or block instances, and opens a modal strength dialog on them. The dialog
 * is kept in a field, so it lives as long as the command object, and each interactive run replaces
 * its SelectedObjects list before showing it again. Scripted runs only print a notice.
 */
using System;
using System.Windows.Forms;
using RMA.Rhino;
using System.Collections.Generic;
using Rhino.Geometry;

namespace Pritatia.Commands
{
	public class LongitudinalStrengthCommand : MRhinoCommand
	{
        /// <summary>
        /// Created once with the command and reused on every run, so any state the form keeps
        /// between showings carries over to the next run.
        /// </summary>
        Forms.LongitudinalStrengthForm longitudinalStrengthForm = new Forms.LongitudinalStrengthForm();

        public override System.Guid CommandUUID()
		{
			return new System.Guid("{4b7cc849-0080-46b5-9843-d1ac026fbd7e}");
		}

		public override string EnglishCommandName()
		{
			return "OrcaLongitudinalStrength";
		}

		public override IRhinoCommand.result RunCommand(IRhinoCommandContext context)
		{
            #region Developer lock-out protection

            {
                // The gate builds an expected code from the current date plus fixed offsets,
                // reduced modulo 10000 so it lies between 0 and 9999, and compares it with values
                // returned by PritatiaMath.
                DateTime now = DateTime.Now;
                now = now.Date;

                TimeSpan time_of_day = now.TimeOfDay;
                int random = new Random((int)time_of_day.TotalMilliseconds).Next(1, 500);// seed

                long key1 = 555 + ((random * 223) % 333);

                long productCode = 0;

                productCode = productCode + key1;

                productCode = productCode + 198024;
                productCode = productCode + 308580;
                productCode = productCode + 41213745;

                productCode %= 10000;

                string message = null;

                long licenseCode = Pritatia.PlugIn.PritatiaMath.Max(ref message, false, false);

                // Passes only if the licence value is one to three above the expected code and the
                // "Weight and Cost" module check returns exactly that code; otherwise the message
                // filled in by those calls is shown and the command fails.
                if (licenseCode <= productCode ||
                    licenseCode > productCode + 3 ||
                    Pritatia.PlugIn.PritatiaMath.Abs(3, "Weight and Cost", ref message) != productCode)
                {
                    MessageBox.Show(message + "\n\nPlease contact your MisaDex vendor\nif you wish to purchase additional modules.",
                                    "MisaDex command not authorized",
                                    MessageBoxButtons.OK,
                                    MessageBoxIcon.Warning);

                    return IRhinoCommand.result.failure;
                }
            }

            #endregion

            if (context.IsInteractive())
			{
                List<IRhinoObject> list = new List<IRhinoObject>();
                MRhinoGetObject pickSurfGetObj = new MRhinoGetObject();
                // Letting the user press Enter with nothing picked yields a non-object result,
                // which cancels the command below.
                pickSurfGetObj.AcceptNothing(true);
                pickSurfGetObj.SetCommandPrompt("Select surfaces, polysurfaces, and meshes to use in the buoyancy calculation.");

                pickSurfGetObj.EnablePreSelect(true);
                // Sub-object and group picks are allowed, but the list below stores the owning
                // object of each picked reference.
                pickSurfGetObj.EnableSubObjectSelect(true);
                pickSurfGetObj.EnableGroupSelect(true);
                pickSurfGetObj.SetGeometryFilter(IRhinoGetObject.GEOMETRY_TYPE_FILTER.surface_object
                                                 | IRhinoGetObject.GEOMETRY_TYPE_FILTER.polysrf_object
                                                 | IRhinoGetObject.GEOMETRY_TYPE_FILTER.mesh_object
                                                 | IRhinoGetObject.GEOMETRY_TYPE_FILTER.instance_reference);

                // Requires at least one object and sets no upper limit.
                IRhinoGet.result objResult = pickSurfGetObj.GetObjects(1, 0);

                if (objResult != IRhinoGet.result.@object)
                {
                    return IRhinoCommand.result.cancel;
                }
                else
                {
                    for (int i = 0; i < pickSurfGetObj.ObjectCount(); i++)
                    {
                        list.Add(pickSurfGetObj.Object(i).Object());
                    }

                    // Success is returned whatever button closes the dialog.
                    longitudinalStrengthForm.SelectedObjects = list;
                    longitudinalStrengthForm.ShowDialog();
                    return IRhinoCommand.result.success;
                }
			}

            // Only non-interactive runs get here, and they report nothing rather than success or
            // failure.
            RhUtil.RhinoApp().Print(string.Format("The scriptable version of the {0} command is under construction\n", EnglishCommandName()));
            return IRhinoCommand.result.nothing;
            
        }
    }
}
