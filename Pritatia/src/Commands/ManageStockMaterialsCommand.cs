/*
 * Lets the user edit the stock material library in a modal form, then brings the stock material
 * manager in line with those edits and saves it. The form returns a dictionary of material states
 * keyed by Guid. Each existing material found in the dictionary takes its edited state and its
 * entry is removed. Materials with no entry are deleted. States still left are new and become
 * materials of the type given by their geometry kind. Removing matched entries is what keeps
 * existing materials from being created a second time.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Windows.Forms;
using Pritatia.PlugIn;
using Pritatia.Utilities;
using Pritatia.WeightAndCost;
using RMA.Rhino;
using Rhino.Geometry;

namespace Pritatia.Commands
{
    public class ManageStockMaterialsCommand : MRhinoCommand
	{
		public override Guid CommandUUID()
		{
			return new Guid("{42119930-9239-4694-a8d5-405aff3254eb}");
		}

		public override string EnglishCommandName()
		{
			return "OrcaManageStockMaterials";
		}

		/// <summary>
		/// Points Rhino's help at a page inside the compiled help file beside the plug-in assembly;
		/// invariant culture keeps the formatted path independent of the user's locale.
		/// </summary>
		public override bool ContextHelpURL(ref string url)
		{
			url = string.Format(CultureInfo.InvariantCulture, "mk:@MSITStore:{0}/Help/Misadex.chm::/Orca_Entering_Stock_Materials.htm", Path.GetDirectoryName(PritatiaPlugInData.Singleton.OrcaPlugIn.Assembly.Location));
			return true;
		}

		public override IRhinoCommand.result RunCommand(IRhinoCommandContext context)
		{
            #region Developer lock-out protection

            {
                // Same licence gate as the other commands: the run fails unless the licence value
                // falls one to three above the derived code and the module check matches it.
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
                Forms.StockMaterialManagerForm stockMaterialManagerForm = new Forms.StockMaterialManagerForm();

                // Any result other than OK discards every edit, leaving the manager unchanged and
                // unsaved.
                if (stockMaterialManagerForm.ShowDialog() != DialogResult.OK)
                {
                    return IRhinoCommand.result.cancel;
                }

                List<IOrcaStockMaterial> list = new List<IOrcaStockMaterial>();

                // Deletions are gathered first and removed after this loop, so the loop never
                // changes the collection it is walking.
                foreach (IOrcaStockMaterial material in OrcaStockMaterialManager.Singleton.Materials)
                {
                    IOrcaStockMaterialState value;

                    if (!stockMaterialManagerForm.Materials.TryGetValue(material.Guid, out value))
                    {
                        list.Add(material);
                    }
                    else
                    {
                        material.ApplyState(value);
                        // Removing the entry marks the state as used, so the creation loop below
                        // sees only states with no matching existing material.
                        stockMaterialManagerForm.Materials.Remove(material.Guid);
                    }
                }

                foreach (IOrcaStockMaterial material in list)
                {
                    OrcaStockMaterialManager.Singleton.Remove(material);
                }

                IOrcaStockMaterial orcaStockMaterial = null;

                foreach (IOrcaStockMaterialState state in stockMaterialManagerForm.Materials.Values)
                {
                    // Kind 0 gives a point material, 1 a curve, 2 a surface and 3 a solid; any
                    // other value falls back to a point material, so kind 7 becomes
                    // OrcaPointStockMaterial.
                    switch (state.GetGeometryKind())
                    {
                        case 0:
                            orcaStockMaterial = new OrcaPointStockMaterial();
                            break;
                        case 1:
                            orcaStockMaterial = new OrcaCurveStockMaterial();
                            break;
                        case 2:
                            orcaStockMaterial = new OrcaSurfaceStockMaterial();
                            break;
                        case 3:
                            orcaStockMaterial = new OrcaSolidStockMaterial();
                            break;
                        default:
                            orcaStockMaterial = new OrcaPointStockMaterial();
                            break;
                    }

                    orcaStockMaterial.ApplyState(state);
                    OrcaStockMaterialManager.Singleton.Add(orcaStockMaterial);
                }
                
                // Saved once, after all updates, removals and additions have been applied.
                OrcaStockMaterialManager.Singleton.Save();
                
                return IRhinoCommand.result.success;
            }
			
            // Scripted runs only print a notice, yet still report success.
            RhUtil.RhinoApp().Print(string.Format("The {0} command is under construction\n", EnglishCommandName()));
			return IRhinoCommand.result.success;
		}
	}
}
