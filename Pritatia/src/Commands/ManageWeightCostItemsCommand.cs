/*
 * Opens the weight and cost manager form on the plug-in's current study and keeps looping while
 * the form closes with Retry. A Retry close is how the form hands control back to Rhino for work
 * done outside the dialog. On each Retry the form's flags are checked in turn (add item, edit
 * item, enable selected objects), the matching Rhino command or object pick runs, and the same
 * form instance is shown again. Any other close result ends the loop and marks the document
 * modified.
 */
using System;
using System.Globalization;
using System.IO;
using System.Windows.Forms;
using Pritatia.Forms;
using Pritatia.PlugIn;
using Pritatia.WeightAndCost;
using RMA.Rhino;
using Rhino;
using Rhino.Geometry;

namespace Pritatia.Commands
{
    public class ManageWeightCostItemsCommand : MRhinoScriptCommand
    {
		public override Guid CommandUUID()
		{
			return new Guid("{3cd98b39-9765-4c19-ad5b-788bde843c79}");
		}

		public override string EnglishCommandName()
		{
			return "OrcaManageWeightCost";
		}

		public override bool ContextHelpURL(ref string url)
		{
			// The anchor after the page name opens the help section for this command.
			url = string.Format(CultureInfo.InvariantCulture, "mk:@MSITStore:{0}/Help/Misadex.chm::/orca_managing_weight_and_cost_prope.htm#OrcaManageWeightCost", Path.GetDirectoryName(PritatiaPlugInData.Singleton.OrcaPlugIn.Assembly.Location));
			return true;
		}

		public override IRhinoCommand.result RunCommand(IRhinoCommandContext context)
		{
            #region Developer lock-out protection

            {
                // Same licence gate as the other commands; a failed check shows the returned
                // message and ends the command with failure.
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
                // Built once and reshown on every round, so its flags and selected objects persist
                // between rounds.
                WeightCostManagerForm weightCostManagerForm = new WeightCostManagerForm(PritatiaPlugInData.Singleton.WeightCostStudy);

                DialogResult formResult = weightCostManagerForm.ShowDialog();

                while (formResult == DialogResult.Retry)
                {
                    // The flags are tested in this order, so only the first one set takes effect;
                    // if none is set, the form simply reopens.
                    if (weightCostManagerForm.InAddItem)
                    {
                        RhUtil.RhinoApp().RunScript("_OrcaCreateWeightCostPoint");
                    }
                    else if (weightCostManagerForm.InEditItem && weightCostManagerForm.SelectedObjects.Count > 0)
                    {
                        // Clearing the selection and then selecting the form's objects makes
                        // _OrcaAssignWeightCost act on exactly those objects; the count test skips
                        // this when the form has none.
                        RhUtil.RhinoApp().RunScript("_SelNone");

                        foreach (IRhinoObject current in weightCostManagerForm.SelectedObjects)
                        {
                            current.Select(true);
                        }

                        RhUtil.RhinoApp().RunScript("_OrcaAssignWeightCost");
                    }
                    else if (weightCostManagerForm.InEnableSelectedObjects)
                    {
                        // Pre-selection is off so the user must pick afresh, and sub-object
                        // selection is off so whole objects are returned for the component lookup.
                        MRhinoGetObject getObj = new MRhinoGetObject();
                        getObj.AcceptNothing(true);
                        getObj.EnableSubObjectSelect(false);
                        getObj.SetCommandPrompt("Select object(s) with weight/cost properties to enable.");
                        getObj.SetGeometryFilter(IRhinoGetObject.GEOMETRY_TYPE_FILTER.point_object
                                                 | IRhinoGetObject.GEOMETRY_TYPE_FILTER.curve_object
                                                 | IRhinoGetObject.GEOMETRY_TYPE_FILTER.surface_object
                                                 | IRhinoGetObject.GEOMETRY_TYPE_FILTER.polysrf_object
                                                 | IRhinoGetObject.GEOMETRY_TYPE_FILTER.mesh_object);
                        getObj.EnablePreSelect(false);
                        IRhinoGet.result result = getObj.GetObjects(1, 0);
                        // Cancelling or picking nothing here ends the whole command with cancel,
                        // without reopening the form or setting the modified flag.
                        if (result != IRhinoGet.result.@object)
                        {
                            return IRhinoCommand.result.cancel;
                        }

                        for (int i = 0; i < getObj.ObjectCount(); i++)
                        {
                            // Objects that have no weight/cost component are skipped; each one
                            // that has a component is flagged as being edited.
                            IOrcaWeightCostComponent orcaWeightCostComponent = WeightCostStudy.FindComponent(getObj.Object(i).Object());
                            if (orcaWeightCostComponent != null)
                            {
                                orcaWeightCostComponent.InEditingProcess = true;
                            }
                        }
                    }

                    formResult = weightCostManagerForm.ShowDialog();
                }

                // Reached on any non-Retry close, Cancel included, so the document is marked
                // modified whenever the form closes this way.
                RhUtil.RhinoApp().ActiveDoc().SetModifiedFlag(true);
                return IRhinoCommand.result.success;
            }  

            // Scripted runs print a notice and still report success.
            RhUtil.RhinoApp().Print(string.Format("The scriptable version of the {0} command is under construction\n", EnglishCommandName()));
			return IRhinoCommand.result.success;
		}
	}
}
