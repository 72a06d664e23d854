/*
 * Gathers weight, cost, labor-hour and quantity figures from the plug-in's weight/cost study and
 * shows them in a report window as a Rhino command. RunCommand first checks a module
 * authorization. It then reads the report and grouping choices, either from a dialog loop in
 * interactive runs or from command-line options in scripted runs, and stores them in fields that
 * persist between runs of the same command instance. CollectWeightCostComponents reads those
 * fields to filter components and label each row's group. It builds item rows plus one material
 * row per distinct stock material Guid. In interactive runs a progress form raises a cancel event
 * that sets a flag, and the collection loop polls that flag between components.
 */
using System;
using System.Collections.Generic;
using RMA.Rhino;
using System.Windows.Forms;
using Pritatia.WeightAndCost;
using RMA.OpenNURBS;
using FenleLio.Geometry;
using Pritatia.Forms;
using FenleLio.ProductModel;
using FenleLio.ProductModel.Client;
using FenleLio.Framework;
using Rhino.DocObjects;
using Pritatia.Utilities;
using Pritatia.PlugIn;
using System.Globalization;
using System.IO;
using System.Reflection;

namespace Pritatia.Commands
{
    /// <summary>
    /// Generate a weight and cost report.
    /// </summary>
    public class ReportWeightCostCommand : MRhinoCommand
    {
        /// <summary>
        /// Set by OnProgressCancelClicked and polled by the collection loop after
        /// Application.DoEvents has let the click be processed; reset to false at the start of each
        /// interactive collection.
        /// </summary>
        private bool cancelRequested;
        /// <summary>
        /// Index into the Report option list: 0 enabled items, 1 all items, 2 visible objects, 3
        /// selected objects; kept between runs so the dialog and the option list start from the
        /// last choice.
        /// </summary>
        private int currentReportOption;
        /// <summary>
        /// Index into the Group option list: 0 puts every row under "All Items", 1 groups by Rhino
        /// layer, 2 by the object's top-level Rhino group.
        /// </summary>
        private int currentGroupOption;

        /// <summary>
        /// Command id
        /// </summary>
        public override System.Guid CommandUUID()
        {
            // Returns the same Guid on every call, built from the fixed parts below, so Rhino sees
            // one stable identity for this command.
            return new System.Guid(0x5302B27E, 0x51ED, 0x4C34, 0xA2, 0xF3, 0x50, 0xD7, 0x57, 0x94, 0xFE, 0xC1);
        }

        /// <summary>
        /// Command name.
        /// </summary>
        public override string EnglishCommandName()
        {
            return "OrcaReportWeightAndCost";
        }

        /// <summary>
        /// Context help for this command.  Implements context sensitive help.
        /// </summary>
        public override bool ContextHelpURL(ref string sURL)
        {
            // The help file is looked up in a Help folder beside the plug-in assembly, so the
            // assembly's on-disk location is the starting point.
            string location = Pritatia.PlugIn.PritatiaPlugInData.Singleton.OrcaPlugIn.Assembly.Location;
            // The mk:@MSITStore form addresses one page inside a compiled .chm file;
            // GetDirectoryName strips the assembly file name so only its folder is inserted before
            // /Help.
            sURL = string.Format(CultureInfo.InvariantCulture, "mk:@MSITStore:{0}/Help/Misadex.chm::/Orca_WeightCost_Reporting.htm", Path.GetDirectoryName(location));
            return true;
        }

        /// <summary>
        /// Invoke the command.
        /// </summary>
        public override IRhinoCommand.result RunCommand(IRhinoCommandContext context)
        {
            try
            {
                // Builds a check value from a seeded random number and fixed constants, then
                // reduces it modulo 10000 so it lies in 0 to 9999; the authorization calls below
                // must agree with it.
                System.DateTime today = DateTime.Now;
                today = today.Date;
                TimeSpan ts = today.TimeOfDay;
                int randomNumber = (new Random((int)ts.TotalMilliseconds)).Next(1,500);
                long checkSum = 555 + (randomNumber * 223L) % 333;
                long calculatedChecksum = 0;
                calculatedChecksum = 0 + checkSum + 198024;
                calculatedChecksum = calculatedChecksum + 308580 + 41213745;
                calculatedChecksum = calculatedChecksum % 10000;
                string permissionName = null;
                // permissionName starts null and is passed by reference so these calls can supply
                // the text shown in the warning if authorization fails.
                long authorization = PritatiaMath.Max(ref permissionName, false, false);

                // The command continues only when the returned authorization is strictly above the
                // check value and at most 3 above it, and the second call for this module returns
                // exactly the check value; otherwise it warns and fails before touching the
                // document.
                if (authorization <= calculatedChecksum ||
                    authorization > calculatedChecksum + 3 ||
                    PritatiaMath.Abs(3L, "Weight and Cost", ref permissionName) != calculatedChecksum)
                {
                    MessageBox.Show
                        (permissionName + "\n\nPlease contact your MisaDex vendor\nif you wish to purchase additional modules.",
                        "MisaDex command not authorized",
                        MessageBoxButtons.OK, MessageBoxIcon.Warning);
                    return IRhinoCommand.result.failure;
                }
                // The document is passed on to the collection step, which reads its layer and
                // group tables for row labels.
                var mrhinoDoc = context.m_doc;
                bool interactiveMode = context.IsInteractive();
                // Interactive runs use a modal dialog and a cancellable progress form; scripted
                // runs use command-line options and collect without progress.
                if (interactiveMode)
                {
                    // Interactive loop.  Keep going until done or cancelled.
                    List<WeightCostItemRow> weightCostComponents = null;
                    Dictionary<System.Guid, WeightCostMaterialRow> shipDictionary = null;
                    // The dialog opens with the options chosen in the previous run of this
                    // command.
                    ReportWeightCostForm form = new ReportWeightCostForm();
                    form.ReportOption = this.currentReportOption;
                    form.GroupOption = this.currentGroupOption;
                    DialogResult dialogResult = DialogResult.None;
                    // Retry means the user asked to pick objects; after picking, the dialog is
                    // shown again, and any other result ends the loop.
                    while (true)
                    {
                        dialogResult = form.ShowDialog();
                        if (dialogResult != DialogResult.Retry)
                        {
                            break;
                        }
                        // Retry button clicked.
                        MRhinoGetObject getObject = new MRhinoGetObject();
                        getObject.SetCommandPrompt("Select objects to include in weight/cost report.");
                        // Pre-selection is off and post-selection on so the user picks objects
                        // while the dialog is closed; group select lets one click pick a whole
                        // Rhino group.
                        getObject.AcceptNothing(false);
                        getObject.EnablePreSelect(false);
                        getObject.EnablePostSelect(true);
                        getObject.EnableGroupSelect(true);
                        // Points, curves, surfaces, meshes and polysurfaces can be picked.
                        getObject.SetGeometryFilter(
                            IRhinoGetObject.GEOMETRY_TYPE_FILTER.point_object |
                            IRhinoGetObject.GEOMETRY_TYPE_FILTER.curve_object |
                            IRhinoGetObject.GEOMETRY_TYPE_FILTER.surface_object |
                            IRhinoGetObject.GEOMETRY_TYPE_FILTER.mesh_object |
                            IRhinoGetObject.GEOMETRY_TYPE_FILTER.polysrf_filter);
                        // GetObjects(1, 0) asks for at least one object with no upper limit; if
                        // the pick does not end with objects, the dialog is simply shown again.
                        if (getObject.GetObjects(1, 0) == IRhinoGet.result.@object)
                        {
                            // Keep the picked objects selected so the report can use them.
                            for (int i = 0; i < getObject.ObjectCount(); i++)
                            {
                                // Picked objects are selected because the Select report option
                                // later tests IsSelected on each object.
                                getObject.Object(i).Object().Select(true, true, true);
                            }
                        }
                    }
                    // Only OK continues; the options are copied back to the fields only after OK,
                    // so a cancelled dialog leaves the previous choices intact.
                    if (DialogResult.OK != dialogResult)
                    {
                        return IRhinoCommand.result.cancel;
                    }
                    this.currentReportOption = form.ReportOption;
                    this.currentGroupOption = form.GroupOption;
                    // Passing true shows the progress form; any non-success result, whether a user
                    // cancel or a swallowed exception, ends the command as cancelled.
                    if (this.CollectWeightCostComponents(true, mrhinoDoc, out weightCostComponents, out shipDictionary) == IRhinoCommand.result.success)
                    {
                        WeightAndCostReportForm reportForm = new WeightAndCostReportForm();
                        // The material dictionary's values give one material row per distinct
                        // stock material.
                        reportForm.SetDataSource(weightCostComponents, shipDictionary.Values);
                        reportForm.GroupItems = true;
                        // MUST use the RhinoWinApp.
                        reportForm.Show(RhinoWindows.RhinoWinApp.MainWindow);
                        // The report window is modeless, so the command returns success while the
                        // window stays open.
                        return IRhinoCommand.result.success;
                    }
                    return IRhinoCommand.result.cancel;
                }
                else
                {
                    List<WeightCostItemRow> weightCostComponents = null;
                    Dictionary<System.Guid, WeightCostMaterialRow> shipDictionary = null;
                    MRhinoGetOption go = new MRhinoGetOption();
                    go.SetCommandPrompt("Specify what Rhino objects to incorporate into weight/cost report");
                    // AcceptNothing(true) lets pressing Enter accept the options as they stand.
                    go.AcceptNothing(true);
                    // The returned indices identify which option was clicked; the list order must
                    // match the numeric report and group values tested in
                    // CollectWeightCostComponents.
                    int selectOption = go.AddCommandOptionList("Report", new string[] { "EnabledItems", "All", "Visible", "Select" }, this.currentReportOption);
                    int groupOption = go.AddCommandOptionList("Group", new string[] { "None", "RhinoLayer", "RhinoGroup" }, this.currentGroupOption);
                    // Each option click stores the new list index and prompts again; the loop ends
                    // on Enter, cancel or any other non-option result.
                    while (go.GetOption() == IRhinoGet.result.option)
                    {
                        if (go.Option().m_option_index == selectOption)
                        {
                            this.currentReportOption = go.Option().m_list_option_current;
                        }
                        else if (go.Option().m_option_index == groupOption)
                        {
                            this.currentGroupOption = go.Option().m_list_option_current;
                        }
                    }
                    // Only cancel aborts; pressing Enter proceeds with the current options.
                    if (go.GetResult() == IRhinoGet.result.cancel)
                    {
                        return IRhinoCommand.result.cancel;
                    }
                    // User wants to select objects.
                    if (this.currentReportOption == 3)
                    {
                        // Rows for the Select option are chosen later by IsSelected, so this
                        // prompt contributes to the report through the objects left selected.
                        MRhinoGetObject getObject = new MRhinoGetObject();
                        getObject.SetCommandPrompt("Select objects to include in weight/cost report.");
                        getObject.AcceptNothing(false);
                        // Enable pre-selection, including from layers.
                        getObject.EnablePreSelect(true, true);
                        getObject.SetGeometryFilter(
                            IRhinoGetObject.GEOMETRY_TYPE_FILTER.point_object |
                            IRhinoGetObject.GEOMETRY_TYPE_FILTER.curve_object |
                            IRhinoGetObject.GEOMETRY_TYPE_FILTER.surface_object |
                            IRhinoGetObject.GEOMETRY_TYPE_FILTER.mesh_object |
                            IRhinoGetObject.GEOMETRY_TYPE_FILTER.polysrf_filter);
                        // Have user select objects, looking for both preselected objects and new selections.
                        getObject.GetObjects(1, 0);
                    }
                    // Passing false skips the progress form and cancel polling; any non-success
                    // here is reported to Rhino as failure.
                    if (this.CollectWeightCostComponents(false, mrhinoDoc, out weightCostComponents, out shipDictionary) == IRhinoCommand.result.success)
                    {
                        WeightAndCostReportForm reportForm = new WeightAndCostReportForm();
                        reportForm.SetDataSource(weightCostComponents, shipDictionary.Values);
                        reportForm.GroupItems = true;
                        // Shown without an owner window, unlike the interactive path.
                        reportForm.Show();
                        return IRhinoCommand.result.success;
                    }
                    return IRhinoCommand.result.failure;
                }
            }
            catch (Exception ex)
            {
                // Any exception from authorization, prompts or report display is shown by message
                // and the command fails.
                MessageBox.Show(ex.Message, "MisaDex Report Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
            return IRhinoCommand.result.failure;
        }

        /// <summary>
        /// Fills the two output collections from the weight/cost study, keeping only components
        /// that pass the current report option, and returns success, or cancel on a user cancel or
        /// any exception.
        /// </summary>
        private IRhinoCommand.result CollectWeightCostComponents(bool showProgress, MRhinoDoc doc, out List<WeightCostItemRow> weightCostComponents, out Dictionary<Guid, WeightCostMaterialRow> shipsDictionary)
        {
            FenleLio.ProductModel.Client.Winforms.ProgressForm progressForm = null;
            // Outputs are assigned before the try so callers always receive non-null collections,
            // even on cancel or exception.
            weightCostComponents = new List<WeightCostItemRow>();
            shipsDictionary = new Dictionary<Guid, WeightCostMaterialRow>();
            try
            {
                // Block definitions already expanded, with their sequence number.
                Dictionary<Guid, int> blockDefinitions = new Dictionary<Guid, int>();
                // Progress and cancellation are set up only in interactive runs.
                if (showProgress)
                {
                    // Clearing the flag stops a cancel from an earlier run from ending this one at
                    // once.
                    this.cancelRequested = false;
                    progressForm = new FenleLio.ProductModel.Client.Winforms.ProgressForm();
                    Application.UseWaitCursor = true;
                    progressForm.Text = "Progress";
                    // The handler is detached again in the finally block.
                    progressForm.CancelClicked += new EventHandler<EventArgs>(this.OnProgressCancelClicked);
                    progressForm.Show(RhUtil.RhinoApp().MainWnd());
                }
                // Each entry pairs a weight/cost component with the Rhino object it is associated
                // with.
                IDictionary<IOrcaWeightCostComponent, IRhinoObject> components = PritatiaPlugInData.Singleton.WeightCostStudy.GetWeightCostComponentsWithItemAssociations(false);
                int count = components.Count;
                // Clamped to 1 so the percentage division below can never divide by zero.
                if (count < 1) count = 1;
                int progressIndex = 1;
                int blockNumber = 1;
                using (IEnumerator<KeyValuePair<IOrcaWeightCostComponent, IRhinoObject>> enumerator = components.GetEnumerator())
                {
                    while (enumerator.MoveNext())
                    {
                        KeyValuePair<IOrcaWeightCostComponent, IRhinoObject> keyValuePair = enumerator.Current;
                        if (showProgress)
                        {
                            // Pumps pending window messages so the cancel click and progress
                            // repaints are handled during this long loop.
                            Application.DoEvents();
                            if (this.cancelRequested)
                            {
                                // Rows gathered so far stay in the outputs, but callers only use
                                // them on success.
                                return IRhinoCommand.result.cancel;
                            }
                            // Update progress form.
                            if (progressForm != null && progressForm.Visible)
                            {
                                // With 4 components the percentage goes 25, 50, 75, 100;
                                // progressIndex only advances while the form is visible.
                                progressForm.ProgressPercentage = (100 * progressIndex++) / count;
                                progressForm.Update();
                            }
                        }
                        IOrcaWeightCostComponent component = keyValuePair.Key;
                        IRhinoObject rhinoObject = keyValuePair.Value;
                        // Entries missing either side are skipped and produce no row.
                        if (component == null || rhinoObject == null)
                        {
                            continue;
                        }
                        // Option 0 needs the component's enabled flag, 1 takes everything, 2 needs
                        // a visible object and 3 a selected one; for example, a disabled but
                        // visible object is included under option 2 and excluded under option 0.
                        bool include =
                            (this.currentReportOption == 0 && component.GetEnabled()) ||
                            this.currentReportOption == 1 ||
                            (this.currentReportOption == 2 && rhinoObject.IsVisible()) ||
                            (this.currentReportOption == 3 && rhinoObject.IsSelected() != 0);
                        if (!include)
                        {
                            continue;
                        }
                        double weight = 0;
                        IPoint3d centerOfGravity = null;
                        double cost = 0;
                        double laborHours = 0;
                        double quantity = 0;
                        // Weight, center of gravity, cost, labor hours and quantity all come back
                        // through these ref parameters.
                        component.GetReportData(ref weight, ref centerOfGravity, ref cost, ref laborHours, ref quantity);
                        string name = rhinoObject.Attributes().m_name;
                        // Unnamed objects fall back to Rhino's short description of their type.
                        if (name == string.Empty)
                        {
                            name = rhinoObject.ShortDescription(false);
                        }
                        // Components without stock material get "None" as material and 0 as units.
                        string shipName = "None";
                        if (component.GetStockMaterial() != null)
                        {
                            shipName = component.GetStockMaterial().GetName();
                        }
                        int units = 0;
                        if (component.GetStockMaterial() != null)
                        {
                            // Units is the rank of the stock material's dimension.
                            units = component.GetStockMaterial().GetDimension().GetRank();
                        }
                        // Only add in ship if not already added.
                        if (component.GetStockMaterial() != null && !shipsDictionary.ContainsKey(component.GetStockMaterial().Guid))
                        {
                            // Keyed by material Guid so a material shared by many components
                            // yields one material row.
                            shipsDictionary.Add(component.GetStockMaterial().Guid, new WeightCostMaterialRow(component.GetStockMaterial()));
                        }
                        // Block instances have their part items expanded into separate rows, once
                        // per block definition.
                        if (component.IsBlockInstance() && rhinoObject.ObjectType() == IOn.object_type.instance_reference)
                        {
                            // The instance is looked up again in the active document by its id to
                            // reach its InstanceDefinition.
                            InstanceObject instanceObject = Rhino.RhinoDoc.ActiveDoc.Objects.FindId(rhinoObject.ModelObjectId()) as InstanceObject;
                            if (instanceObject != null && instanceObject.InstanceDefinition != null)
                            {
                                // Only the first instance found for a definition adds child rows;
                                // later instances of the same definition add only their own row.
                                if (!blockDefinitions.ContainsKey(instanceObject.InstanceDefinition.Id))
                                {
                                    // Add all child components.
                                    IOrcaWeightCostComponent[] children = component.GetPartItems();
                                    for (int i = 0; i < children.Length; i++)
                                    {
                                        IOrcaWeightCostComponent child = children[i];
                                        double childWeight = 0;
                                        IPoint3d childCenterOfGravity = null;
                                        double childCost = 0;
                                        double childLaborHours = 0;
                                        double childQuantity = 0;
                                        child.GetReportData(ref childWeight, ref childCenterOfGravity, ref childCost, ref childLaborHours, ref childQuantity);
                                        // Each child's Rhino object is found by id in the same
                                        // document to get its name or description.
                                        MRhinoObject childObject = rhinoObject.Document().LookupObject(child.RhinoObjectId());
                                        string childName = childObject.Attributes().m_name;
                                        if (childName == string.Empty)
                                        {
                                            childName = childObject.ShortDescription(false);
                                        }
                                        string childShipName = "None";
                                        if (child.GetStockMaterial() != null)
                                        {
                                            childShipName = child.GetStockMaterial().GetName();
                                        }
                                        int childUnits = 0;
                                        if (child.GetStockMaterial() != null)
                                        {
                                            childUnits = child.GetStockMaterial().GetDimension().GetRank();
                                        }
                                        // Child rows carry the block sequence number and
                                        // definition name instead of a group label.
                                        weightCostComponents.Add
                                            (new WeightCostItemRow(childName, childShipName, childQuantity, childUnits,
                                            childWeight, child.IsMassComputed(), childCenterOfGravity, child.IsCenterOfMassComputed(), childCost,
                                            child.IsMaterialCostComputed(), childLaborHours, child.IsLaborCostComputed(), blockNumber,
                                            instanceObject.InstanceDefinition.Name));
                                        if (child.GetStockMaterial() != null && !shipsDictionary.ContainsKey(child.GetStockMaterial().Guid))
                                        {
                                            shipsDictionary.Add(child.GetStockMaterial().Guid, new WeightCostMaterialRow(child.GetStockMaterial()));
                                        }
                                    }
                                    // Records the definition with its number and advances the
                                    // counter, so the first expanded definition is block 1 and the
                                    // next is block 2.
                                    blockDefinitions.Add(instanceObject.InstanceDefinition.Id, blockNumber++);
                                }
                                // Every instance row, repeats included, shows "**" plus the
                                // definition name in the material column.
                                shipName = "**" + instanceObject.InstanceDefinition.Name;
                            }
                        }
                        // Rows default to one "All Items" group when no grouping is chosen.
                        string group = "All Items";
                        if (this.currentGroupOption == 1)
                        {
                            // The layer is found through the object's layer index in the
                            // document's layer table.
                            group = "Layer: " + doc.m_layer_table[rhinoObject.Attributes().m_layer_index].LayerName();
                        }
                        else if (this.currentGroupOption == 2)
                        {
                            // TopGroup returns -1 for objects in no group, which are gathered
                            // under "Ungrouped Objects".
                            if (rhinoObject.Attributes().TopGroup() != -1)
                            {
                                group = "Group: " + doc.m_group_table[rhinoObject.Attributes().TopGroup()].GroupName();
                            }
                            else
                            {
                                group = "Ungrouped Objects";
                            }
                        }
                        // The component's own row comes after any child rows its block expansion
                        // added.
                        weightCostComponents.Add
                            (new WeightCostItemRow(name, shipName, quantity, units,
                            weight, component.IsMassComputed(), centerOfGravity, component.IsCenterOfMassComputed(), cost,
                            component.IsMaterialCostComputed(), laborHours, component.IsLaborCostComputed(), group));
                    }
                }
                return IRhinoCommand.result.success;
            }
            catch
            {
                // The exception is swallowed and turned into a cancel result, so no error message
                // reaches the user.
                return IRhinoCommand.result.cancel;
            }
            finally
            {
                // Runs on success, cancel and exception alike, so the progress form and wait
                // cursor are always cleaned up.
                if (showProgress)
                {
                    // The form is closed only if still visible, and the cancel handler is detached
                    // first.
                    if (progressForm != null && progressForm.Visible)
                    {
                        progressForm.CancelClicked -= new EventHandler<EventArgs>(this.OnProgressCancelClicked);
                        progressForm.Hide();
                        progressForm.Close();
                    }
                    Application.UseWaitCursor = false;
                }
            }
        }

        /// <summary>
        /// Handles the progress form's cancel event; the loop sees the flag after its next DoEvents
        /// call.
        /// </summary>
        private void OnProgressCancelClicked(object sender, EventArgs e)
        {
            // Indicate that the collection should stop.
            this.cancelRequested = true;
        }
    }
}
