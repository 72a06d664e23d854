/*
 * Implements a Rhino command that replaces the current selection with objects picked by their
 * weight and cost data. RunCommand first passes a module authorization check. It then asks which
 * kind of objects to select, clears the selection, and selects the matches. Case 0 scans every
 * active model-space object; the other cases walk the component-to-object pairs returned by the
 * plug-in's weight and cost study. The chosen option, material type and material name are kept in
 * fields, so a later run of the same command instance offers the previous choices as defaults.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Windows.Forms;
using Pritatia.PlugIn;
using Pritatia.Utilities;
using Pritatia.WeightAndCost;
using RMA.OpenNURBS;
using RMA.Rhino;

namespace Pritatia.Commands
{
    public class SelectWeightCostItemsCommand : MRhinoCommand
    {
        #region Data
        /// <summary>
        /// Last material name entered; it becomes the default text of the name prompt on the next
        /// run.
        /// </summary>
        private string _materialName = string.Empty;
        /// <summary>
        /// Index into the SelectType list (Point, Curve, Surface, Solid, None), compared directly
        /// with GetRank() of a stock material's dimension.
        /// </summary>
        private int _selectType = 0;
        /// <summary>
        /// Index into the SelectObjects list; it chooses the branch of the switch in RunCommand and
        /// is the preselected entry the next time the prompt is shown.
        /// </summary>
        private int _selectWhat = 0;
        #endregion

        public override bool ContextHelpURL(ref string url)
        {
            // Builds a compiled-help URL into the help file in the Help folder beside the plug-in
            // assembly, anchored at this command's topic.
            url = string.Format(CultureInfo.InvariantCulture,
                                "mk:@MSITStore:{0}/Help/Misadex.chm::/Orca_Managing_Weight_and_Cost_Prope.htm#OrcaSelWeightCost",
                                Path.GetDirectoryName(PritatiaPlugInData.Singleton.OrcaPlugIn.Assembly.Location));
            return true;
        }

        public override Guid CommandUUID()
        {
            // {e155dfe2-df18-4fbb-8394-7a64aac8e165}
            Guid guid = new Guid(0xe155dfe2, 0xdf18, 0x4fbb, 0x83, 0x94, 0x7a, 0x64, 0xaa, 0xc8, 0xe1, 0x65);
            return guid;
        }

        public override string EnglishCommandName()
        {
            // Name typed at the Rhino command line to start this command.
            return "OrcaSelWeightCost";
        }

        public override IRhinoCommand.result RunCommand(IRhinoCommandContext context)
        {
            // Check that the weight and cost module is authorized
            DateTime today = DateTime.Now.Date;
            // The authorization check derives an expected value from a seeded Random and fixed
            // arithmetic, then compares it with values returned by PritatiaMath; on any mismatch
            // the else branch shows licenseMessage and fails.
            TimeSpan timeOfDay = today.TimeOfDay;
            int seed = new Random((int)timeOfDay.TotalMilliseconds).Next(1, 500);
            long offset = 555L + seed * 223L % 333L;
            long expectedKey = 0L;
            expectedKey = 0L + offset + 198024L;
            expectedKey = expectedKey + 308580L + 41213745L;
            // The sum is positive, so the remainder keeps the expected value in the range 0 to
            // 9999.
            expectedKey %= 10000L;
            string licenseMessage = null;
            long licenseKey = PritatiaMath.Max(ref licenseMessage, false, false);

            // Passes only when licenseKey is one of the three values expectedKey + 1 to
            // expectedKey + 3 and the "Weight and Cost" module check returns exactly expectedKey.
            if (licenseKey > expectedKey && licenseKey <= expectedKey + 3L &&
                PritatiaMath.Abs(3L, "Weight and Cost", ref licenseMessage) == expectedKey)
            {
                PritatiaPlugInData pritatiaPlugInData = PritatiaPlugInData.Singleton;

                // OrcaManager.GetInstance is called here before any work; its result is not used.
                OrcaManager.GetInstance();

                // Get what to select
                MRhinoGetOption selWhatOption = new MRhinoGetOption();
                selWhatOption.SetCommandPrompt("Choose weight/cost selection option");
                // AcceptNothing lets Enter end the prompt with result nothing, which is the only
                // way out of the loop below that lets the command continue.
                selWhatOption.AcceptNothing(true);

                IRhinoGet.result selWhatResult;
                // Loop for case where users want to select an option and then reenter the selection type
                while (true)
                {
                    // Options are rebuilt on each pass so the list shows the value just picked as
                    // current; picking an option only records it and prompts again.
                    selWhatOption.ClearCommandOptions();
                    selWhatOption.AddCommandOptionList("SelectObjects", new string[] { "WithoutWeightCostProperty", "WithWeightCostProperty", "ByMaterialType", "ByMaterialName" }, this._selectWhat);
                    selWhatResult = selWhatOption.GetOption();
                    if (selWhatResult == IRhinoGet.result.nothing)
                        break;
                    if (selWhatResult == IRhinoGet.result.cancel)
                        return IRhinoCommand.result.cancel;
                    if (selWhatResult != IRhinoGet.result.option)
                        return IRhinoCommand.result.failure;
                    this._selectWhat = selWhatOption.Option().m_list_option_current;
                }
                // The loop exits only by break on nothing, so this guard fails the command if
                // GetResult reports anything else.
                if (selWhatOption.GetResult() != IRhinoGet.result.nothing)
                    return IRhinoCommand.result.failure;

                // Unselect objects here
                context.m_doc.UnselectAll();

                // Each branch adds objects with Select(true, true, true, true, false, false) to
                // the now-empty selection; an index outside 0 to 3 fails the command after the
                // selection has already been cleared.
                switch (this._selectWhat)
                {
                    case 0:  // ItemsWithoutProperty
                        // Case 0 scans normal, active objects in model space and selects each one
                        // for which the study finds no weight and cost component; unlike cases 1
                        // to 3 it makes no IsLocked test.
                        MRhinoObjectIterator rhinoObjectIterator = new MRhinoObjectIterator(IRhinoObjectIterator.object_state.normal_objects, IRhinoObjectIterator.object_category.active_objects);
                        rhinoObjectIterator.SetSpaceFilter(true, IOn.active_space.model_space, true);
                        foreach (MRhinoObject rhinoObject in rhinoObjectIterator)
                        {
                            if (WeightCostStudy.FindComponent(rhinoObject) == null)
                                rhinoObject.Select(true, true, true, true, false, false);
                        }
                        break;
                    case 1:  // ItemsWithProperty
                        // Cases 1 to 3 walk the study's component/object pairs, skipping any pair
                        // with a null side; locked objects are never selected.
                        foreach (KeyValuePair<IOrcaWeightCostComponent, IRhinoObject> kvPair in pritatiaPlugInData.WeightCostStudy.GetWeightCostComponentsWithItemAssociations(false))
                        {
                            IOrcaWeightCostComponent orcaWeightCostComponent = kvPair.Key;
                            IRhinoObject rhinoObject = kvPair.Value;
                            if (orcaWeightCostComponent == null)
                                continue;
                            if (rhinoObject == null)
                                continue;
                            if (!rhinoObject.IsLocked())
                                rhinoObject.Select(true, true, true, true, false, false);
                        }
                        break;
                    case 2:  // ItemsWithMaterialType
                        // Get material type
                        MRhinoGetOption selTypeOption = new MRhinoGetOption();
                        selTypeOption.SetCommandPrompt("Choose material type to select");
                        // Same prompt pattern as the SelectObjects loop: choosing an option
                        // records it and re-prompts, and Enter accepts the current type.
                        selTypeOption.AcceptNothing(true);

                        IRhinoGet.result selTypeResult;
                        // Loop for case where users want to select an option and then reenter the selection type
                        while (true)
                        {
                            selTypeOption.ClearCommandOptions();
                            // The index must stay in step with what GetRank() returns for a material
                            // type. Index 4 ("None") is handled specially below.
                            selTypeOption.AddCommandOptionList("SelectType", new string[] { "Point", "Curve", "Surface", "Solid", "None" }, this._selectType);
                            selTypeResult = selTypeOption.GetOption();
                            if (selTypeResult == IRhinoGet.result.nothing)
                                break;
                            if (selTypeResult == IRhinoGet.result.cancel)
                                return IRhinoCommand.result.cancel;
                            if (selTypeResult != IRhinoGet.result.option)
                                return IRhinoCommand.result.failure;
                            this._selectType = selTypeOption.Option().m_list_option_current;
                        }

                        // For a type index t, a pair is selected when t is 4 and the component has
                        // no stock material, or when the stock material's dimension rank equals t;
                        // for example, t = 1 selects objects whose material dimension has rank 1.
                        foreach (KeyValuePair<IOrcaWeightCostComponent, IRhinoObject> kvPair in pritatiaPlugInData.WeightCostStudy.GetWeightCostComponentsWithItemAssociations(false))
                        {
                            IOrcaWeightCostComponent  orcaWeightCostComponent = kvPair.Key;
                            IRhinoObject rhinoObject = kvPair.Value;
                            if (orcaWeightCostComponent == null)
                                continue;
                            if (rhinoObject == null)
                                continue;
                            if (rhinoObject.IsLocked())
                                continue;
                            // "None" also selects items without a material
                            if (this._selectType == 4 && orcaWeightCostComponent.GetStockMaterial() == null)
                            {
                                rhinoObject.Select(true, true, true, true, false, false);
                                continue;
                            }
                            // Components without stock material reach this line only when the type
                            // is not None, and are skipped.
                            if (orcaWeightCostComponent.GetStockMaterial() == null)
                                continue;
                            if (orcaWeightCostComponent.GetStockMaterial().GetDimension().GetRank() != this._selectType)
                                continue;
                            rhinoObject.Select(true, true, true, true, false, false);
                        }
                        break;
                    case 3:  // ItemsWithMatchingMaterialName
                        // Get material name
                        MRhinoGetString materialNameOption = new MRhinoGetString();
                        materialNameOption.SetCommandPrompt("Enter name of material to select (case-sensitive)");
                        // The previous name is offered as the default text.
                        materialNameOption.AcceptNothing(true);
                        materialNameOption.SetDefaultString(this._materialName);
                        // Any result other than a string, such as a cancelled prompt, ends the
                        // command as cancelled, with the selection already cleared.
                        if (materialNameOption.GetString() != IRhinoGet.result.@string)
                            return IRhinoCommand.result.cancel;
                        // Stored so the next run offers this name as its default.
                        this._materialName = materialNameOption.String();

                        foreach (KeyValuePair<IOrcaWeightCostComponent, IRhinoObject> kvPair in pritatiaPlugInData.WeightCostStudy.GetWeightCostComponentsWithItemAssociations(false))
                        {
                            IOrcaWeightCostComponent  orcaWeightCostComponent = kvPair.Key;
                            IRhinoObject rhinoObject = kvPair.Value;
                            if (orcaWeightCostComponent == null)
                                continue;
                            if (rhinoObject == null)
                                continue;
                            if (rhinoObject.IsLocked())
                                continue;
                            if (orcaWeightCostComponent.GetStockMaterial() == null)
                                continue;
                            // Ordinal, case-sensitive match against the material name GetName(), as the
                            // prompt says.
                            if (string.Compare(this._materialName, orcaWeightCostComponent.GetStockMaterial().GetName()) != 0)
                                continue;
                            rhinoObject.Select(true, true, true, true, false, false);
                        }
                        break;
                    default:
                        return IRhinoCommand.result.failure;
                }

                // Redraw doc
                context.m_doc.Redraw();

                // Success is returned even when no object matched.
                return IRhinoCommand.result.success;
            }
            else
            {
                // licenseMessage holds whatever the PritatiaMath calls wrote to it and is shown
                // ahead of the vendor contact text.
                MessageBox.Show(licenseMessage + "\n\nPlease contact your MisaDex vendor\nif you wish to purchase additional modules.",
                                "MisaDex command not authorized", MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
                return IRhinoCommand.result.failure;
            }
        }
    }
}
