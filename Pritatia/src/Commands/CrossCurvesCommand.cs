/*
 * Runs a cross-curves-of-stability analysis as a Rhino command. It gathers hull objects and
 * loading inputs either from a dialog that persists between runs or from a command-line option
 * loop. It then asks the plug-in data singleton to build a stability concept, a scenario and a
 * simulation, and runs the simulation. Each result is then shown in a modeless report window
 * and/or streamed into one shared CSV file through WriteToCSV. WriteToCSV treats upright or
 * trimmed results as conditions, attaches righting-arm results to them by base ID, and regroups
 * those results by heel angle into cross curves. The nested comparers supply the tolerance-based
 * heel key ordering and the displacement sort used in that last step.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using FenleLio.Framework;
using RMA.Rhino;
using RMA.OpenNURBS;
using RhinoWindows;
using System.Windows.Forms;
using FenleLio.ProductModel;
using Pritatia.Utilities;
using Pritatia.Geometry;
using Pritatia.PlugIn;
using Pritatia.Stability;
using System.IO;

namespace Pritatia.Commands
{
    /// <summary>
    /// Rhino script command whose entry point is RunCommand; WriteToCSV is private and is called
    /// from RunCommand once per result, and the single field keeps the dialog alive between runs.
    /// </summary>
    public class CrossCurvesCommand : MRhinoScriptCommand
    {
        /// <summary>
        /// Orders hydrostatics by heel (List); values within IsZero tolerance compare equal, so
        /// this ordering is not strictly transitive across chains of near values.
        /// </summary>
        public class HydrostaticsByHeelAngleComparer : IComparer<IHydrostatics>
        {
            /// <summary>
            /// Returns 0 for heels within tolerance and otherwise defers to double.CompareTo; for
            /// example List values 10 and 20 give a negative result, so the lower heel sorts first.
            /// </summary>
            public int Compare(IHydrostatics nodeX, IHydrostatics nodeY)
            {
                // The tolerance test runs before the exact comparison, so two heels whose
                // difference IsZero accepts never reach CompareTo.
                if (FenleLio.Math.Utility.IsZero(nodeX.List - nodeY.List)) return 0;
                // double.CompareTo places NaN below every number, so a NaN heel that reaches this
                // line sorts first rather than throwing.
                return nodeX.List.CompareTo(nodeY.List);
            }
        }

        /// <summary>
        /// Orders by displacement with the same tolerance rule; used to sort each cross curve.
        /// </summary>
        public class HydrostaticsByDisplacementComparer : IComparer<IHydrostatics>
        {
            /// <summary>
            /// Displacements 1200 and 800 give a positive result here, so List.Sort puts 800 first
            /// and each cross curve reads upward in displacement.
            /// </summary>
            public int Compare(IHydrostatics nodeX, IHydrostatics nodeY)
            {
                // Equal-within-tolerance displacements compare as 0, and List.Sort is not stable,
                // so such entries may come out in any relative order.
                if (FenleLio.Math.Utility.IsZero(nodeX.Displacement - nodeY.Displacement)) return 0;
                // Exact ordering is used only once the difference is outside tolerance.
                return nodeX.Displacement.CompareTo(nodeY.Displacement);
            }
        }

        /// <summary>
        /// Tolerance-based comparer for heel-angle keys; two angles differing by less than the
        /// IsZero tolerance are treated as the same key.
        /// </summary>
        public class HeelAngleComparer : IComparer<double>
        {
            /// <summary>
            /// Used as the SortedDictionary key comparer, so returning 0 makes the dictionary treat
            /// two angles as one key; ContainsKey is then true for any heel within tolerance of a
            /// stored key.
            /// </summary>
            public int Compare(double nodeX, double nodeY)
            {
                // Example: with 10 already stored, a later 10 plus a difference IsZero accepts
                // finds the existing entry instead of adding a new key.
                if (FenleLio.Math.Utility.IsZero(nodeX - nodeY)) return 0;
                // Outside tolerance, plain double ordering decides, which gives the ascending key
                // order of the cross-curve table.
                return nodeX.CompareTo(nodeY);
            }
        }

        /// <summary>
        /// Created on the first interactive run and reused afterwards; the scripted branch never
        /// reads or writes it, so script inputs do not change what the dialog shows.
        /// </summary>
        private Forms.CrossCurvesForm crossCurvesForm;

        /// <summary>
        /// Rhino tells commands apart by this GUID, so it must stay unique among loaded commands
        /// and unchanged for this command.
        /// </summary>
        public override System.Guid CommandUUID()
        {
            // {CE76BE88-8989-4DD2-9CC0-84F44459F92F}
            return new Guid("{CE76BE88-8989-4DD2-9CC0-84F44459F92F}");
        }

        public override string EnglishCommandName()
        {
            // Name typed at the command line to start this command; scripts start it by the same
            // name and then take the non-interactive branch.
            return "OrcaCrossCurves";
        }

        /// <summary>
        /// Collects geometry and inputs either from the dialog (interactive) or command-line
        /// options (scripted), builds concept, scenario and simulation, then shows reports and/or
        /// writes CSV. Returns failure when the simulation throws; errors surface as message
        /// boxes in interactive mode and on the command line otherwise.
        /// </summary>
        public override IRhinoCommand.result RunCommand(IRhinoCommandContext context)
        {
            // Shared plug-in state: the section list and the methods that build and run the
            // concept, scenario and simulation all come from this singleton.
            PritatiaPlugInData pritatiaPlugInData = PritatiaPlugInData.Singleton;

            // DATA START
            IList<IRhinoObject> selectedObjects = new List<IRhinoObject>();
            // Passed to both UpdateStabilityConcept and CreateStabilitySimulation, so geometry and
            // simulation use the same mirror setting.
            bool bMirror = false;
            // Only the dialog sets this flag; in scripted mode it keeps its false default.
            bool bOverrideInitialHeight = false;
            double initialHeight = 0;
            bool bWriteToCSV = false;
            // Stays true in interactive mode because the dialog branch never assigns it; scripted
            // mode replaces it with the ShowReport toggle, whose default is No.
            bool showReport = true;
            // An empty name turns CSV output off even when bWriteToCSV is true, because the
            // results loop tests both.
            string csvFilename = string.Empty;
            string description = "Cross Curves Of Stability";
            // Holds angles already passed through the plane-angle conversion, filled from the
            // dialog or from the parsed HeelAngles text.
            IList<double> heelAngles = new List<double>();
            // Read as sinkage values or as weights depending on sinkageType.
            IList<double> sinkageParamList = new List<double>();
            // trimParam and heelParam are likewise read as trim or LCG and heel or TCG according
            // to trimType and heelType.
            double trimParam = 0;
            double heelParam = 0;
            double vcg = 0;

            // These defaults select direct sinkage, trim and heel input; either branch below may
            // switch them to the load-based alternative.
            PritatiaPlugInData.HeelType heelType = PritatiaPlugInData.HeelType.Heel;
            PritatiaPlugInData.SinkageType sinkageType = PritatiaPlugInData.SinkageType.Sinkage;
            PritatiaPlugInData.TrimType trimType = PritatiaPlugInData.TrimType.Trim;
            // DATA FINISH

            if (context.IsInteractive())
            {
                // The form is kept across runs so its settings persist between invocations.
                if (null == crossCurvesForm)
                {
                    crossCurvesForm = new Forms.CrossCurvesForm();
                }

                #region Ask for objects to analyze

                // Instance references are accepted along with surfaces, polysurfaces and meshes,
                // so block instances can be analyzed with plain geometry.
                MRhinoGetObject go = new MRhinoGetObject();
                // With AcceptNothing, pressing Enter ends GetObjects with a result other than
                // object, which the check below turns into cancel.
                go.AcceptNothing(true);
                go.SetCommandPrompt("Select surfaces, polysurfaces, and meshes to analyze.");
                go.EnablePreSelect(true, true);
                go.EnableSubObjectSelect(true);
                go.SetGeometryFilter(IRhinoGetObject.GEOMETRY_TYPE_FILTER.surface_object | IRhinoGetObject.GEOMETRY_TYPE_FILTER.polysrf_object | IRhinoGetObject.GEOMETRY_TYPE_FILTER.mesh_object | IRhinoGetObject.GEOMETRY_TYPE_FILTER.instance_reference);

                // GetObjects(1, 0) asks for at least one object with no upper limit.
                if (go.GetObjects(1, 0) != IRhinoGet.result.@object)
                    return IRhinoCommand.result.cancel;

                for (int i = 0; i < go.ObjectCount(); i++)
                {
                    // Object(i) is a selection reference; Object() takes the document object
                    // behind it, which is what the stability concept is built from.
                    selectedObjects.Add(go.Object(i).Object());
                }
                #endregion

                #region Run Cross CURVE form
                //Stores BoundingBox of provided objects.
                OnBoundingBox boundingBox = new OnBoundingBox();
                // Accumulates one bounding box over all selections (the growing flag is true) so
                // the form can offer defaults from the combined extent.
                foreach (IRhinoObject o in selectedObjects)
                {
                    o.GetTightBoundingBox(ref boundingBox, true);
                }
                // The combined box is handed over before ShowDialog so the form's defaults are
                // ready when it opens.
                crossCurvesForm.SetBoundingBox(boundingBox);

                // Modal; any result other than OK, including closing the window, cancels before
                // anything is computed.
                if (crossCurvesForm.ShowDialog() != System.Windows.Forms.DialogResult.OK)
                    return IRhinoCommand.result.cancel;
                #endregion

                // The selection count is checked only after the dialog closes, so an empty
                // selection still shows the form first.
                if (selectedObjects.Count < 1)
                {
                    // Interactive errors appear as message boxes, and this case returns failure
                    // rather than cancel.
                    MessageBox.Show("Failed to create upright hydrostatics stability scenario because no geometry was selected.", "Stability Scenario Failed");
                    return IRhinoCommand.result.failure;
                }

                // Only sections of type Orca count here; sections of other types do not suppress
                // the warning.
                if (pritatiaPlugInData.SectionList.GetSectionsOfType(SectionType.Orca).Count == 0)
                {
                    if (MessageBox.Show("No MisaDex sections are currently defined. Any section-based hydrostatics output (e.g. Cp, Ax, sectional area curve) will not be available. Would you like to define MisaDex sections before continuing?", "MisaDex Hydrostatics Warning", MessageBoxButtons.YesNo, MessageBoxIcon.Warning) == DialogResult.Yes)
                    {
                        // Runs the sections command; whatever the answer, execution then goes on
                        // to read the dialog values and run the analysis.
                        RMA.Rhino.RhUtil.RhinoApp().RunScript("_OrcaSections");
                    }
                }

                // All inputs are copied out of the form into locals, so the code after this branch
                // works the same for both modes.
                bMirror = crossCurvesForm.MirrorGeometry;
                foreach (double angle in crossCurvesForm.HeelAngles)
                {
                    // Angles from the form are converted through the "plane angle" unit before
                    // being passed to the simulation.
                    heelAngles.Add(OrcaManager.Singleton.UnitSystem.ConvertToModelUnit("plane angle", angle));
                }
                bWriteToCSV = crossCurvesForm.WriteToCSV;
                csvFilename = crossCurvesForm.CSVFilename;
                sinkageType = crossCurvesForm.SinkageType;
                trimType = crossCurvesForm.TrimType;
                heelType = crossCurvesForm.HeelType;
                sinkageParamList = crossCurvesForm.SinkageParamList;
                trimParam = crossCurvesForm.TrimParam;
                heelParam = crossCurvesForm.HeelParam;
                vcg = crossCurvesForm.Vcg;
                // The dialog's initial height and override flag are passed on to the simulation
                // together.
                initialHeight = crossCurvesForm.InitialHeight;
                bOverrideInitialHeight = crossCurvesForm.OverrideInitialHeight;
            }
            else
            {
                #region Ask for objects to analyze

                MRhinoGetObject go = new MRhinoGetObject();
                go.AcceptNothing(true);
                go.SetCommandPrompt("Select surfaces, polysurfaces, and meshes to analyze.");
                go.EnablePreSelect(true);
                go.EnableSubObjectSelect(true);
                go.SetGeometryFilter(IRhinoGetObject.GEOMETRY_TYPE_FILTER.surface_object | IRhinoGetObject.GEOMETRY_TYPE_FILTER.polysrf_object | IRhinoGetObject.GEOMETRY_TYPE_FILTER.mesh_object | IRhinoGetObject.GEOMETRY_TYPE_FILTER.instance_reference);

                // Enter or Escape during selection ends here with cancel, as in the interactive
                // branch.
                if (go.GetObjects(1, 0) != IRhinoGet.result.@object)
                    return IRhinoCommand.result.cancel;

                for (int i = 0; i < go.ObjectCount(); i++)
                {
                    selectedObjects.Add(go.Object(i).Object());
                }

                // An empty selection in scripted mode returns nothing rather than failure.
                if (selectedObjects.Count == 0)
                    return IRhinoCommand.result.nothing;
                #endregion

                #region Retrieve saved data
                // These option objects hold the scripted values; the toggle and number options
                // below write into them, and they are read back after the loop.
                MRhinoGet.BooleanOption mirrorOption = new MRhinoGet.BooleanOption(false);
                MRhinoGet.DoubleOption initialHeightOption = new MRhinoGet.DoubleOption(0.0);
                MRhinoGet.DoubleOption vcgOption = new MRhinoGet.DoubleOption(0.0);
                MRhinoGet.BooleanOption writeToCsvOption = new MRhinoGet.BooleanOption(false);
                // ShowReport starts at No, so scripted runs open no report windows unless the
                // option is switched.
                MRhinoGet.BooleanOption showReportOption = new MRhinoGet.BooleanOption(false);
                // noValue is passed as the off label and yesValue as the on label in every toggle
                // below.
                MRhinoCommandOptionValue yesValue = new MRhinoCommandOptionValue("Yes");
                MRhinoCommandOptionValue noValue = new MRhinoCommandOptionValue("No");

                // Default heel list applied when the user does not edit HeelAngles; the parser
                // expands the "..." range notation.
                string strHeelAngles = "0,10,...,90";
                // Stays null until a parse succeeds and is reused as the output list for later
                // HeelAngles edits.
                IList<double> parsedHeelAngles = null;
                // If the default text fails to parse, heelAngles stays empty unless the user
                // enters a list.
                if (StringToGeometry.ParseGeometryArrayString(strHeelAngles, ref parsedHeelAngles))
                {
                    foreach (double angle in parsedHeelAngles)
                    {
                        heelAngles.Add(OrcaManager.Singleton.UnitSystem.ConvertToModelUnit("plane angle", angle));
                    }
                }

                // Each of these strings is the text offered the next time its prompt opens, and it
                // is updated only when an entry is accepted.
                string strSinkage = string.Empty;
                // trimParam and heelParam both start at 0, so both number prompts first offer "0".
                string strTrim = trimParam.ToString();
                string strHeel = heelParam.ToString();

                // Last list choice per option: 0 means a direct value and 1 means load-based
                // input, matching the two prompt texts in each array below.
                int nSinkageIndex = 0;
                int nTrimIndex = 0;
                int nHeelIndex = 0;
                // Prompt texts are indexed by the list choice; each array has two entries, one per
                // list value.
                string[] csInitHtOptions = { "Enter list of model sinkage values", "Enter list of model weight values" };
                string[] csTrimOptions = { "Enter model trim value", "Enter model lcg value" };
                string[] csHeelOptions = { "Enter model heel value", "Enter model tcg value" };

                // One getter serves every pass; its options are cleared and added again at the top
                // of the loop.
                MRhinoGetOption go1 = new MRhinoGetOption();
                go1.SetCommandPrompt("Select hydrostatics option or <Enter> to calculate.");
                go1.AcceptNothing(true);

                // Options are rebuilt on every pass so list and toggle defaults reflect the latest
                // choices. Enter ends the loop and runs the calculation; cancel aborts; any other
                // non-option result re-prompts.
                while (true)
                {
                    go1.ClearCommandOptions();
                    // The returned indexes identify which option was picked; they are taken again
                    // on every pass because the options are added again.
                    int iDescription = go1.AddCommandOption(new MRhinoCommandOptionName("Description"));
                    go1.AddCommandOptionToggle(new MRhinoCommandOptionName("Mirror"), noValue, yesValue, mirrorOption.Value, mirrorOption);
                    // Number options write straight into initialHeightOption and vcgOption, so no
                    // handler for them appears below.
                    go1.AddCommandOptionNumber(new MRhinoCommandOptionName("InitialHeight"), initialHeightOption, "Enter initial plane height for free float iteration");
                    go1.AddCommandOptionNumber(new MRhinoCommandOptionName("VCG"), vcgOption, "Enter VCG (pole height) for cross curve calcs.");
                    // The current heel text is shown as this option's value, so the prompt line
                    // displays the active list.
                    int iHeelAngles = go1.AddCommandOption(new MRhinoCommandOptionName("HeelAngles"), new MRhinoCommandOptionValue(strHeelAngles));
                    // The toggle index is kept so that switching CSV output to Yes can be followed
                    // by the filename prompt.
                    int iCsv = go1.AddCommandOptionToggle(new MRhinoCommandOptionName("WriteToCSV"), noValue, yesValue, writeToCsvOption.Value, writeToCsvOption);
                    go1.AddCommandOptionToggle(new MRhinoCommandOptionName("ShowReport"), noValue, yesValue, showReportOption.Value, showReportOption);
                    int nSinkageOption = go1.AddCommandOptionList(new MRhinoCommandOptionName("SinkageOptions"), new MRhinoCommandOptionValue[] { new MRhinoCommandOptionValue("SpecifySinkage"), new MRhinoCommandOptionValue("SpecifyDisplacement") }, nSinkageIndex);
                    // This list and the next are both seeded with nSinkageIndex, so their
                    // displayed selection follows the sinkage choice rather than nTrimIndex or
                    // nHeelIndex.
                    int nTrimOption = go1.AddCommandOptionList(new MRhinoCommandOptionName("TrimOptions"), new MRhinoCommandOptionValue[] { new MRhinoCommandOptionValue("SpecifyTrim"), new MRhinoCommandOptionValue("SpecifyLCG") }, nSinkageIndex);
                    int nHeelOption = go1.AddCommandOptionList(new MRhinoCommandOptionName("HeelOptions"), new MRhinoCommandOptionValue[] { new MRhinoCommandOptionValue("SpecifyHeel"), new MRhinoCommandOptionValue("SpecifyTCG") }, nSinkageIndex);

                    if (go1.GetOption() != IRhinoGet.result.option)
                    {
                        if (go1.GetResult() == IRhinoGet.result.cancel)
                            return IRhinoCommand.result.cancel;

                        if (go1.GetResult() != IRhinoGet.result.nothing)
                            continue;

                        // Enter leaves the loop; the values collected so far are then copied out
                        // below.
                        break;
                    }

                    #region Retrieve heel angle list
                    if (go1.Option().m_option_index == iHeelAngles)
                    {
                        // Numbers alone are refused, so the whole comma-separated list is read
                        // back as one string.
                        MRhinoGetString gs = new MRhinoGetString();
                        gs.SetCommandPrompt("Enter list of heel angles");
                        gs.AcceptNothing(true);
                        gs.AcceptNumber(false);
                        gs.AcceptString(true);

                        // Loops until text is entered; Escape aborts the command, and Enter leaves
                        // the loop with whatever String() then holds.
                        while (gs.GetString() != IRhinoGet.result.@string)
                        {
                            if (gs.GetResult() == IRhinoGet.result.cancel)
                                return IRhinoCommand.result.cancel;
                            if (gs.GetResult() == IRhinoGet.result.nothing)
                                break;
                        }

                        // A parse failure on non-empty text keeps the previous angles; an empty
                        // entry clears the list.
                        if (StringToGeometry.ParseGeometryArrayString(gs.String(), ref parsedHeelAngles))
                        {
                            heelAngles.Clear();
                            foreach (double angle in parsedHeelAngles)
                            {
                                heelAngles.Add(OrcaManager.Singleton.UnitSystem.ConvertToModelUnit("plane angle", angle));
                            }
                            // The raw text is kept so the HeelAngles option shows what was entered
                            // on the next pass.
                            strHeelAngles = gs.String();
                        }
                        else if (gs.String() == string.Empty)
                        {
                            heelAngles.Clear();
                            strHeelAngles = string.Empty;
                        }
                        // Returns to the option prompt without touching any other setting.
                        continue;
                    }
                    #endregion

                    #region Retrieve sinkages item list
                    if (go1.Option().m_option_index == nSinkageOption)
                    {
                        // The new list choice is stored before prompting, so the prompt text
                        // matches it and the choice is remembered on later passes.
                        nSinkageIndex = go1.Option().m_list_option_current;
                        MRhinoGetString gs1 = new MRhinoGetString();
                        gs1.SetCommandPrompt(csInitHtOptions[nSinkageIndex]);
                        // Offers the last accepted text, which is empty on first use.
                        gs1.SetDefaultString(strSinkage);
                        gs1.AcceptString(true);
                        gs1.AcceptNumber(false);
                        gs1.AcceptNothing(true);

                        while (gs1.GetString() != IRhinoGet.result.@string)
                        {
                            if (gs1.GetResult() == IRhinoGet.result.cancel)
                                return IRhinoCommand.result.cancel;
                            if (gs1.GetResult() == IRhinoGet.result.nothing)
                                break;
                        }

                        IList<double> parsedSinkages = null;
                        if (StringToGeometry.ParseGeometryArrayString(gs1.String(), ref parsedSinkages))
                        {
                            // Replaces the list reference rather than filling it, so a later Clear
                            // acts on the parsed list.
                            sinkageParamList = parsedSinkages;
                            strSinkage = gs1.String();
                        }
                        else if (gs1.String() == string.Empty)
                        {
                            sinkageParamList.Clear();
                            strSinkage = string.Empty;
                        }
                        continue;
                    }
                    #endregion

                    #region Retrieve trim item list
                    if (go1.Option().m_option_index == nTrimOption)
                    {
                        // Trim and heel use number prompts, so each takes one value, unlike the
                        // sinkage list.
                        nTrimIndex = go1.Option().m_list_option_current;
                        MRhinoGetNumber gs1 = new MRhinoGetNumber();
                        gs1.SetCommandPrompt(csTrimOptions[nTrimIndex]);
                        // The default text comes from ToString with the current culture.
                        gs1.SetDefaultString(strTrim);
                        gs1.AcceptString(false);
                        gs1.AcceptNumber(true);
                        gs1.AcceptNothing(true);

                        while (gs1.GetNumber() != IRhinoGet.result.number)
                        {
                            if (gs1.GetResult() == IRhinoGet.result.cancel)
                                return IRhinoCommand.result.cancel;
                            if (gs1.GetResult() == IRhinoGet.result.nothing)
                                break;
                        }

                        // Number() is read however the loop ended and then turned back into the
                        // default text for the next prompt.
                        trimParam = gs1.Number();
                        strTrim = trimParam.ToString();
                        continue;
                    }
                    #endregion

                    #region Retrieve heel item list
                    if (go1.Option().m_option_index == nHeelOption)
                    {
                        // The heel choice is stored the same way as the trim choice above.
                        nHeelIndex = go1.Option().m_list_option_current;
                        MRhinoGetNumber gs1 = new MRhinoGetNumber();
                        gs1.SetCommandPrompt(csHeelOptions[nHeelIndex]);
                        gs1.SetDefaultString(strHeel);
                        gs1.AcceptString(false);
                        gs1.AcceptNumber(true);
                        gs1.AcceptNothing(true);

                        while (gs1.GetNumber() != IRhinoGet.result.number)
                        {
                            if (gs1.GetResult() == IRhinoGet.result.cancel)
                                return IRhinoCommand.result.cancel;
                            if (gs1.GetResult() == IRhinoGet.result.nothing)
                                break;
                        }

                        // The heel value is read back in the same way as trim.
                        heelParam = gs1.Number();
                        strHeel = heelParam.ToString();
                        continue;
                    }
                    #endregion

                    #region Retrieve description
                    if (go1.Option().m_option_index == iDescription)
                    {
                        MRhinoGetString gs = new MRhinoGetString();
                        gs.SetCommandPrompt("Enter Analysis Description");
                        // The description is later passed to CreateStabilitySimulation and to each
                        // report form's AnalysisDescription.
                        gs.SetDefaultString(description);
                        gs.AcceptString(true);
                        gs.AcceptNumber(false);
                        gs.AcceptNothing(true);

                        while (gs.GetString() != IRhinoGet.result.@string)
                        {
                            if (gs.GetResult() == IRhinoGet.result.cancel)
                                return IRhinoCommand.result.cancel;
                            if (gs.GetResult() == IRhinoGet.result.nothing)
                                break;
                        }

                        // Assigned whichever way the prompt ended.
                        description = gs.String();
                        continue;
                    }
                    #endregion

                    #region Get user input for CSV filename
                    // The filename is requested only when the CSV toggle is switched to Yes in
                    // this pass.
                    if (go1.Option().m_option_index == iCsv && go1.Option().m_toggle_option_value == 1)
                    {
                        MRhinoGetString gs = new MRhinoGetString();
                        gs.SetCommandPrompt("Enter CSV filename");
                        // Offers the previous filename, so switching to Yes again keeps the
                        // earlier name unless it is edited.
                        gs.SetDefaultString(csvFilename);
                        gs.AcceptString(true);
                        gs.AcceptNumber(false);
                        gs.AcceptNothing(true);

                        while (gs.GetString() != IRhinoGet.result.@string)
                        {
                            if (gs.GetResult() == IRhinoGet.result.cancel)
                                return IRhinoCommand.result.cancel;
                            if (gs.GetResult() == IRhinoGet.result.nothing)
                                break;
                        }

                        // No continue follows, so control reaches the loop end and the options are
                        // rebuilt as usual.
                        csvFilename = gs.String();
                    }
                    #endregion
                }

                // The getter has already updated the toggle and number objects in place, so their
                // Value holds the user's last choice.
                bMirror = mirrorOption.Value;
                showReport = showReportOption.Value;
                bWriteToCSV = writeToCsvOption.Value;
                initialHeight = initialHeightOption.Value;
                vcg = vcgOption.Value;

                // Index 0 of each option list selects the direct value (sinkage, trim, heel);
                // index 1 selects the load-based input (weight, LCG, TCG).
                sinkageType = (nSinkageIndex == 0) ? PritatiaPlugInData.SinkageType.Sinkage : PritatiaPlugInData.SinkageType.Weight;
                trimType = (nTrimIndex == 0) ? PritatiaPlugInData.TrimType.Trim : PritatiaPlugInData.TrimType.Lcg;
                heelType = (nHeelIndex == 0) ? PritatiaPlugInData.HeelType.Heel : PritatiaPlugInData.HeelType.Tcg;
                #endregion
            }

            #region call command to run stability sim

            try
            {
                #region Create calc
                // A null result from any of the three builders is turned into an exception, so the
                // shared catch reports it and returns failure.
                IStabilityConcept istabilityConcept = pritatiaPlugInData.UpdateStabilityConcept(false, selectedObjects, bMirror);
                if (istabilityConcept == null)
                {
                    throw new Exception("Failed to update stability concept");
                }

                // Trim, heel and VCG are single values wrapped in one-element lists; sinkage may
                // hold several values, one condition each.
                IScenario istabilityScenario = pritatiaPlugInData.CreateStabilityScenario(false, sinkageType, sinkageParamList, trimType, new List<double>() { trimParam }, heelType, new List<double>() { heelParam }, new List<double>() { vcg }, true);
                if (istabilityScenario == null)
                {
                    throw new Exception("Failed to create stability scenario.");
                }

                // heelAngles supplies the heel sweep for the righting-arm results; initialHeight
                // and its override flag set the starting plane for the free-float iteration.
                IStabilitySimulation stabilitySimulation = pritatiaPlugInData.CreateStabilitySimulation(false, false, bMirror, istabilityConcept, istabilityScenario, initialHeight, bOverrideInitialHeight, description, true, heelAngles, null, false, default(AnalysisType));
                if (stabilitySimulation == null)
                {
                    throw new Exception("Failed to create stability simulation.");
                }
                #endregion

                // A failed run still goes on to reporting so partial results can be displayed.
                if (!pritatiaPlugInData.RunStabilitySimulation(stabilitySimulation, context.IsInteractive()))
                {
                    // This warning is not gated on IsInteractive, so it appears in both modes;
                    // LastError supplies the trace text.
                    MessageBox.Show(string.Format(FenleLio.Framework.Globalization.CurrentCulture, "One or more hydrostatics computations failed.\n\nError Trace:\n{0}\n\nIf the error message above indicates a Rhino object could not be found, you may have performed an operation that changes/deletes object IDs like join, explode, delete.\n\nIf the error message above indicates that the equilibrium solver failed to converge and the hydrostatics analysis was based on weight or CG input or if a righting arm calculation was being performed, check to see that the \"Initial Plane Height for Free Float Iteration\" is close to the expected resultant waterplane and that the \"Mirror About Centerplane\" option is correctly set.\n\nAn attempt will be made to display the hydrostatics results.", stabilitySimulation.LastError), "MisaDex Hydrostatics Warning", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                }

                // One writer is shared across all results so they go to the same file in sequence;
                // it is opened lazily on the first result that needs it.
                StreamWriter outputWriter = null;
                // Results are handled one at a time; each may open a report window and add a block
                // to the CSV file.
                foreach (IStabilityResult stabilityResult in stabilitySimulation.Results)
                {
                    #region Show Forms
                    if (showReport)
                    {
                        // A new form is created for each result, so several results open several
                        // windows.
                        Forms.StabilityResultForm stabilityResultForm = new Forms.StabilityResultForm();
                        stabilityResultForm.AnalysisDescription = description;
                        // Righting arms and cross curves are always reported; sections and points
                        // of interest start off and are switched on below only when data exists.
                        stabilityResultForm.ReportRightingArms = true;
                        stabilityResultForm.ReportRightingArmDetails = false;
                        stabilityResultForm.ReportCrossCurves = true;
                        stabilityResultForm.ReportSections = false;
                        stabilityResultForm.ReportPointsOfInterest = false;
                        // Sections and points of interest are shown only when the first
                        // hydrostatics result actually carries them.
                        if (stabilityResult.Results.Count > 0)
                        {
                            if (null != stabilityResult.Results[0].StationData)
                            {
                                if (stabilityResult.Results[0].StationData.Count > 0)
                                {
                                    stabilityResultForm.ReportSections = true;
                                }
                            }
                            if (null != stabilityResult.Results[0].PointsOfInterest)
                            {
                                if (stabilityResult.Results[0].PointsOfInterest.Count > 0)
                                {
                                    stabilityResultForm.ReportPointsOfInterest = true;
                                }
                            }
                        }

                        stabilityResultForm.SetDataSource(stabilityResult);
                        // Show is modeless, so the command does not wait for the window and can
                        // finish while it stays open.
                        stabilityResultForm.Show(RhinoWinApp.MainWindow);
                    }
                    #endregion

                    #region Write output to CSV file
                    // Both the flag and a non-empty filename are needed; otherwise no file is
                    // opened at all.
                    if (bWriteToCSV && !string.IsNullOrEmpty(csvFilename))
                    {
                        if (null == outputWriter)
                        {
                            try
                            {
                                // In scripted mode an existing file is overwritten without asking.
                                // If the user declines, outputWriter stays null and opening is
                                // retried for each later result.
                                if (!File.Exists(csvFilename) || !context.IsInteractive() || MessageBox.Show("The specified output CSV file exists.\nDo you wish to overwrite this file?", "MisaDex Question", MessageBoxButtons.YesNo, MessageBoxIcon.Question) == DialogResult.Yes)
                                {
                                    // File.CreateText creates the file, or truncates an existing
                                    // one, and writes UTF-8 text.
                                    outputWriter = File.CreateText(csvFilename);
                                }
                            }
                            catch (Exception e)
                            {
                                // This box also appears in scripted mode; the writer stays null,
                                // so the next result tries to open the file again.
                                MessageBox.Show("Error occurred trying to create/open specified CSV file.\n\n" + e.Message, "MisaDex Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
                                outputWriter = null;
                            }
                        }

                        // Hydrostatic columns are left out of the stability and cross-curve tables
                        // (writeHydrostatics is false).
                        if (null != outputWriter && !WriteToCSV(outputWriter, stabilityResult, false))
                        {
                            if (context.IsInteractive())
                                MessageBox.Show("Error occurred while writing output to CSV file.", "MisaDex Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
                            // The command-line message is printed in both modes; the message box
                            // is added only in interactive mode.
                            RMA.Rhino.RhUtil.RhinoApp().Print("Error occurred while writing output to CSV file.");
                        }
                    }
                    #endregion
                }

                #region Close output file
                // Not reached when an exception is thrown earlier, in which case the file stays
                // open.
                if (null != outputWriter)
                {
                    // Close flushes buffered text, including any part of a block left behind by a
                    // WriteToCSV call that returned false.
                    outputWriter.Close();
                }
                #endregion
            }
            catch (System.Exception ex)
            {
                // Exceptions from building, running or reporting land here; errors inside
                // WriteToCSV are caught there and do not reach this handler.
                if (context.IsInteractive())
                    MessageBox.Show(ex.Message, "Stability simulation Error");
                else
                    RMA.Rhino.RhUtil.RhinoApp().Print(ex.Message + "\n");
                return IRhinoCommand.result.failure;
            }
            #endregion

            // Also reached when the simulation reported errors or CSV writing failed; only an
            // exception gives failure.
            return IRhinoCommand.result.success;
        }

        /// <summary>
        /// Writes one stability result as sectioned CSV: settings, points of interest, hydrostatics
        /// per condition, sectional areas, righting arms per condition, then cross curves per heel
        /// angle. Returns false on any exception, possibly after a partial write; the writer is
        /// left open for the caller.
        /// </summary>
        private bool WriteToCSV(StreamWriter streamWriter, IStabilityResult stabilityResult, bool writeHydrostatics = false)
        {
            // Set to true only as the last step inside try, so any exception leaves it false.
            bool resultsWereWritten = false;

            try
            {
                #region check out parameters
                // Both checks throw into the local catch, so the caller sees false rather than an
                // exception.
                if (null == streamWriter || null == stabilityResult)
                    throw new ArgumentNullException("Null argument passed into WriteToCSV.");
                if (null == stabilityResult.Results || stabilityResult.Results.Count == 0)
                    throw new InvalidOperationException("No valid hydrostatics for this stability result.");
                #endregion

                #region locate upright result
                // Example: results [Upright, RightingArm, Trimmed] give upright = the first result
                // and conditionCount = 2.
                IHydrostatics upright = null;
                int conditionCount = 0;
                foreach (IHydrostatics result in stabilityResult.Results)
                {
                    // Only upright or trimmed results count as conditions; righting-arm results
                    // are attached to them later through HydrostaticsBaseID. The first match
                    // supplies the settings, units and points of interest for the whole file.
                    if (result.ResultType != StabilityResultType.Upright && result.ResultType != StabilityResultType.Trimmed)
                        continue;

                    if (null == upright)
                        upright = result;

                    conditionCount++;
                }

                // With only righting-arm results there is no condition to anchor them, so nothing
                // is written at all.
                if (null == upright)
                    throw new InvalidOperationException("No upright hydrostatics found for this stability result.");
                #endregion

                // Invariant culture keeps decimal points as '.', so values never collide with the
                // comma separator on locales that use a decimal comma.
                CultureInfo cultureInfo = CultureInfo.InvariantCulture;

                #region Analysis settings
                // Header rows are key/value pairs; text values are written as given, without
                // quoting.
                streamWriter.WriteLine(string.Format(cultureInfo, "Project Title, {0}", upright.ProjectTitle));
                streamWriter.WriteLine(string.Format(cultureInfo, "Company Name, {0}", upright.CompanyName));
                streamWriter.WriteLine(string.Format(cultureInfo, "Description, {0}", upright.AnalysisDescription));
                streamWriter.WriteLine(string.Format(cultureInfo, "Time, {0}", upright.When));
                streamWriter.WriteLine(string.Format(cultureInfo, "Mirror Flag, {0}", upright.MirrorGeometry));
                streamWriter.WriteLine(string.Format(cultureInfo, "Fluid Type, {0}", upright.DisplacerFluidType));
                streamWriter.WriteLine(string.Format(cultureInfo, "Fluid Density, {0}, {1}", upright.FluidDensity, upright.MassDensityUnitSymbol));
                streamWriter.WriteLine(string.Format(cultureInfo, "Mesh Density, {0}", upright.MeshDensity));
                streamWriter.WriteLine(string.Format(cultureInfo, "Mesh Maximum Angle, {0}", upright.MeshMaxAngle));
                streamWriter.WriteLine(string.Format(cultureInfo, "Mesh Maximum Aspect Ratio, {0}", upright.MeshMaxAspectRatio));
                streamWriter.WriteLine(string.Format(cultureInfo, "Mesh Minimum Initial Grid Quads, {0}", upright.MeshMinQuads));
                streamWriter.WriteLine(string.Format(cultureInfo, "Refine Mesh, {0}", upright.MeshRefine));
                streamWriter.WriteLine(string.Format(cultureInfo, "Mesh Minimum Edge Length, {0}", upright.MeshMinEdgeLength));
                streamWriter.WriteLine(string.Format(cultureInfo, "Mesh Maximum Edge Length, {0}", upright.MeshMaxEdgeLength));
                streamWriter.WriteLine(string.Format(cultureInfo, "Mesh Max Edge-Surf Distance, {0}", upright.MeshMaxDistance));
                streamWriter.WriteLine(string.Format(cultureInfo, "Mesh Jagged Seams, {0}", upright.MeshJaggedSeams));
                streamWriter.WriteLine(string.Format(cultureInfo, "Mesh Simple Planes, {0}", upright.MeshSimplePlanes));
                // Directions come from the manager singleton rather than from the result, so they
                // reflect the model setting at write time.
                streamWriter.WriteLine(string.Format(cultureInfo, "Forward Direction, {0}", OrcaManager.Singleton.ForwardDirection()));
                streamWriter.WriteLine(string.Format(cultureInfo, "Up Direction, {0}", OrcaManager.Singleton.UpDirection()));
                // The count row comes before a header row and one row per displacer.
                streamWriter.WriteLine(string.Format(cultureInfo, "Number of Objects, {0}", upright.DisplacerData.Count));
                streamWriter.WriteLine(string.Format(cultureInfo, "ObjectType, ObjectName, ObjectID"));
                foreach (DisplacerObject displacer in upright.DisplacerData)
                    streamWriter.WriteLine(string.Format(cultureInfo, "{0}, {1}, {2}", displacer.ObjectType, displacer.Name, displacer.ID));
                #endregion

                #region Points of Interest
                // Counting first lets the count row come before the point rows; only points with
                // Calculate set are included.
                int pointsOfInterestCount = 0;
                foreach (AnalysisPoint ap in upright.PointsOfInterest)
                {
                    if (ap.Calculate)
                        pointsOfInterestCount++;
                }
                streamWriter.WriteLine(string.Format(cultureInfo, "Number of Points of Interest, {0}", pointsOfInterestCount));

                if (pointsOfInterestCount > 0)
                {
                    // The header is written just before the first included point; the count test
                    // above guarantees at least one such point exists.
                    bool writeHeader = true;
                    foreach (AnalysisPoint ap in upright.PointsOfInterest)
                    {
                        if (!ap.Calculate) continue;

                        if (writeHeader)
                        {
                            streamWriter.WriteLine(string.Format(cultureInfo, "Name, Longitudinal, Transverse, Vertical"));
                            // The leading comma leaves the Name column's unit cell empty; all
                            // three coordinates share the length unit.
                            streamWriter.WriteLine(string.Format(cultureInfo, ", {0}, {0}, {0}", upright.LengthUnitSymbol));
                            writeHeader = false;
                        }

                        // Body coordinates are written here, while the stability section writes
                        // WorldLocation.Z for each heeled result.
                        streamWriter.WriteLine(string.Format(cultureInfo, "{0}, {1}, {2}, {3}", ap.Name, ap.BodyLocation.X, ap.BodyLocation.Y, ap.BodyLocation.Z));
                    }
                }
                #endregion

                #region Hydrostatic Data
                // conditionCount matches the number of table rows below unless a duplicate
                // HydrostaticsID aborts the write.
                streamWriter.WriteLine(string.Format(cultureInfo, "Number of Conditions, {0}", conditionCount));
                streamWriter.WriteLine(string.Format(cultureInfo, "Hydrostatic Data"));
                // 36 columns: condition number, condition name, then the 34 values in the
                // parameters array below, with Heel taken from List.
                streamWriter.WriteLine(string.Format(cultureInfo, "Condition Number, Condition Name, Sinkage, Trim, Heel, Displacement, VCG, Volume, DLRatio, LCB, TCB, VCB, LOA, BOA, Depth, LWL, BWL, Draft, WetArea, WpArea, LCF, TCF, Ax, xAx, BMl, BMt, GMl, GMt, MomToTrim, WtToImmerse, Cb, Cp, Cvp, Cwp, Cws, Cx"));
                // Unit row must line up column-for-column with the header above; DLRatio and the
                // coefficients are dimensionless and take empty cells. Any column added to the
                // header or to the parameters array needs a matching unit slot here.
                streamWriter.WriteLine(string.Format(cultureInfo, " , , {0}, {1}, {1}, {2}, {0}, {3}, , {0}, {0}, {0}, {0}, {0}, {0}, {0}, {0}, {0}, {4}, {4}, {0}, {0}, {4}, {0}, {0}, {0}, {0}, {0}, {5}, {6}",
                            upright.LengthUnitSymbol, upright.PlaneAngleUnitSymbol, upright.WeightUnitSymbol, upright.VolumeUnitSymbol, upright.AreaUnitSymbol, upright.MomentToTrimUnitSymbol, upright.WeightToImmerseUnitSymbol));

                // Numbering starts at 1 and follows the order of the results.
                int conditionNumber = 1;
                // Maps HydrostaticsID to condition name; later sections use it both as a
                // membership test and to group righting-arm results by name.
                IDictionary<string, string> conditionNames = new Dictionary<string, string>();
                foreach (IHydrostatics result in stabilityResult.Results)
                {
                    if (result.ResultType != StabilityResultType.Upright && result.ResultType != StabilityResultType.Trimmed)
                        continue;

                    // Order must match the header columns after Condition Number and Condition
                    // Name. NaN GM values are written as text so the CSV never contains "NaN".
                    object[] parameters = new object[] {
                                result.Sinkage, result.Trim, result.List, result.Displacement, result.VCG, result.Volume, result.DLRatio, result.LCB, result.TCB, result.VCB,
                                result.Loa, result.Boa, result.Depth, result.Lwl, result.Bwl, result.Draft, result.WetArea, result.WaterplaneArea, result.LCF, result.TCF, result.Ax, result.XAx, result.BMl, result.BMt,
                                double.IsNaN(result.LongitudinalGM) ? "None Available" : (object)result.LongitudinalGM, double.IsNaN(result.TransverseGM)? "None Available" : (object)result.TransverseGM,
                                result.MomentToTrim, result.WeightToImmerse, result.Cb, result.Cp, result.Cvp, result.Cwp, result.Cws, result.Cx
                            };

                    // Data rows use bare commas while header rows use comma-space; only the
                    // spacing differs, not the column positions.
                    string outputLine = string.Format(cultureInfo, "{0},{1}", conditionNumber, result.ConditionName);
                    for (int parameterindex = 0; parameterindex < parameters.Length; parameterindex++)
                    {
                        object parameter = parameters[parameterindex];
                        // Numbers go through the invariant culture, so 0.25 is written as 0.25
                        // even where the current culture would write 0,25; the "None Available"
                        // text passes through unchanged.
                        outputLine += string.Format(cultureInfo, ",{0}", parameter);
                    }
                    streamWriter.WriteLine(outputLine);

                    // Dictionary.Add throws on a duplicate HydrostaticsID, which aborts the whole
                    // write through the outer catch.
                    conditionNames.Add(result.HydrostaticsID, result.ConditionName);
                    // Incremented only after a row is written, so condition numbers have no gaps.
                    conditionNumber++;
                }
                #endregion

                #region Section area data
                // Station blocks follow condition order; each opens with the condition name and
                // station count.
                streamWriter.WriteLine(string.Format(cultureInfo, "Sectional Area Data"));
                foreach (IHydrostatics result in stabilityResult.Results)
                {
                    if (result.ResultType != StabilityResultType.Upright && result.ResultType != StabilityResultType.Trimmed)
                        continue;
                    // Only conditions recorded in the hydrostatic table get sectional area data,
                    // keeping both sections aligned on the same condition set.
                    if (!conditionNames.ContainsKey(result.HydrostaticsID))
                        continue;

                    streamWriter.WriteLine(string.Format(cultureInfo, "Condition Name, {0}", result.ConditionName));
                    // StationData is dereferenced directly here, so it must be non-null for every
                    // listed condition.
                    streamWriter.WriteLine(string.Format(cultureInfo, "Number of Stations, {0}", result.StationData.Count));
                    if (result.StationData.Count == 0)
                        continue;

                    streamWriter.WriteLine(string.Format(cultureInfo, "Location, ImmersedArea, ImmersedGirth"));
                    // Location and girth share the length unit and area uses the area unit; the
                    // symbols come from each condition's own result rather than from upright.
                    streamWriter.WriteLine(string.Format(cultureInfo, "{0}, {1}, {0}", result.LengthUnitSymbol, result.AreaUnitSymbol));
                    foreach (IStation station in result.StationData)
                        streamWriter.WriteLine(string.Format(cultureInfo, "{0}, {1}, {2}", station.Location, station.ImmersedArea, station.ImmersedGirth));
                }
                #endregion

                #region Stability & PoI Data
                streamWriter.WriteLine(string.Format(cultureInfo, "Stability Data"));
                //put results in appropriate collections
                IDictionary<string, List<IHydrostatics>> zBuffer = new Dictionary<string, List<IHydrostatics>>();

                // zBuffer maps each condition name to its righting-arm results, kept in the order
                // they appear in Results.
                foreach (IHydrostatics result in stabilityResult.Results)
                {
                    if (result.ResultType != StabilityResultType.RightingArm)
                        continue;
                    // Righting-arm results whose base is not in the table are left out of both the
                    // stability and the cross-curve output.
                    if (!conditionNames.ContainsKey(result.HydrostaticsBaseID))
                        continue;

                    // Righting-arm results are grouped by the condition name of their base
                    // upright/trimmed result, not by ID, so two conditions sharing a name are
                    // merged into one group.
                    string hsBaseID = conditionNames[result.HydrostaticsBaseID];

                    if (!zBuffer.ContainsKey(hsBaseID))
                    {
                        List<IHydrostatics> heeledResults = new List<IHydrostatics>();
                        heeledResults.Add(result);
                        zBuffer.Add(hsBaseID, heeledResults);
                        continue;
                    }

                    zBuffer[hsBaseID].Add(result);
                }

                // Iterates condition names rather than zBuffer keys so stability blocks follow the
                // order conditions were written in the hydrostatic table.
                foreach (string key in conditionNames.Values)
                {
                    // A condition with no righting-arm results is written with zero heel angles.
                    List<IHydrostatics> conditionResults = zBuffer.ContainsKey(key) ? zBuffer[key] : new List<IHydrostatics>();
                    streamWriter.WriteLine(string.Format(cultureInfo, "Condition Name, {0}", key));
                    streamWriter.WriteLine(string.Format(cultureInfo, "Number of Heel Angles, {0}", conditionResults.Count));

                    // A block with no heels ends after its count row, with no header.
                    if (conditionResults.Count == 0)
                        continue;

                    // Header and unit row are built from the group's first result, so columns line
                    // up only if every result in the group lists the same calculated points in the
                    // same order.
                    string outputLine = string.Format(CultureInfo.InvariantCulture, "HeelAngle, TrimAngle, TransverseRightingArm, TransverseRightingMom");
                    string unitline = string.Format(CultureInfo.InvariantCulture, "{0}, {0}, {1}, {2}", conditionResults[0].PlaneAngleUnitSymbol, conditionResults[0].LengthUnitSymbol, conditionResults[0].MomentUnitSymbol);
                    foreach (AnalysisPoint ap in conditionResults[0].PointsOfInterest)
                    {
                        if (!ap.Calculate) continue;

                        outputLine += string.Format(cultureInfo, ", {0} Hght Above WL", ap.Name);
                        unitline += string.Format(cultureInfo, ", {0}", conditionResults[0].LengthUnitSymbol);
                    }

                    // The extra hydrostatic columns leave out Trim and Heel because the first
                    // columns already hold them.
                    if (writeHydrostatics)
                    {
                        outputLine += string.Format(cultureInfo, ", Sinkage, Displacement, VCG, Volume, DLRatio, LCB, TCB, VCB, LOA, BOA, Depth, LWL, BWL, Draft, WetArea, WpArea, LCF, TCF, Ax, xAx, BMl, BMt, GMl, GMt, MomToTrim, WtToImmerse, Cb, Cp, Cvp, Cwp, Cws, Cx");
                        // Base units here come from the group's first result, but the extra units
                        // come from upright.
                        unitline += string.Format(cultureInfo, ", {0}, {2}, {0}, {3}, , {0}, {0}, {0}, {0}, {0}, {0}, {0}, {0}, {0}, {4}, {4}, {0}, {0}, {4}, {0}, {0}, {0}, {0}, {0}, {5}, {6}",
                            upright.LengthUnitSymbol, upright.PlaneAngleUnitSymbol, upright.WeightUnitSymbol, upright.VolumeUnitSymbol, upright.AreaUnitSymbol, upright.MomentToTrimUnitSymbol, upright.WeightToImmerseUnitSymbol);
                    }

                    streamWriter.WriteLine(outputLine);
                    streamWriter.WriteLine(unitline);

                    // Rows are written in Results order and are not sorted by heel in this
                    // section.
                    foreach (IHydrostatics result in conditionResults)
                    {
                        // List is the heel angle; it and Trim fill the two angle columns.
                        outputLine = string.Format(cultureInfo, "{0}, {1}, {2}, {3}", result.List, result.Trim, result.TransverseRightingArm, result.TransverseRightingMoment);
                        foreach (AnalysisPoint ap in result.PointsOfInterest)
                        {
                            if (!ap.Calculate) continue;

                            // The Z of WorldLocation is written under the matching "Hght Above WL"
                            // column.
                            outputLine += string.Format(cultureInfo, ", {0}", ap.WorldLocation.Z);
                        }

                        if (writeHydrostatics)
                        {
                            // 32 values in the same order as the extra header and unit slots
                            // above.
                            object[] parameters = new object[]{ result.Sinkage, result.Displacement, result.VCG, result.Volume, result.DLRatio,
                                result.LCB, result.TCB, result.VCB, result.Loa, result.Boa, result.Depth, result.Lwl,
                                result.Bwl, result.Draft, result.WetArea, result.WaterplaneArea, result.LCF, result.TCF, result.Ax, result.XAx,
                                result.BMl, result.BMt, double.IsNaN(result.LongitudinalGM) ? "None Available" : (object)result.LongitudinalGM, double.IsNaN(result.TransverseGM)? "None Available" : (object)result.TransverseGM,
                                result.MomentToTrim, result.WeightToImmerse, result.Cb, result.Cp, result.Cvp, result.Cwp, result.Cws, result.Cx };

                            for (int parameterindex = 0; parameterindex < parameters.Length; parameterindex++)
                                outputLine += string.Format(cultureInfo, ",{0}", parameters[parameterindex]);
                        }

                        streamWriter.WriteLine(outputLine);
                    }
                }
                #endregion

                #region Retrieve data
                // Cross-curve table keyed by heel angle; HeelAngleComparer makes angles within
                // IsZero tolerance share one key, so nearly equal heels from different conditions
                // fall into the same row group, and the SortedDictionary yields them in ascending
                // angle order.
                IDictionary<double, List<IHydrostatics>> crossCurveData = new SortedDictionary<double, List<IHydrostatics>>(new CrossCurvesCommand.HeelAngleComparer());
                streamWriter.WriteLine(string.Format(cultureInfo, "Cross Curve Data"));
                foreach (string key in conditionNames.Values)
                {
                    if (!zBuffer.ContainsKey(key))
                        continue;
                    // Example: heels 10 and 20 in two conditions give two keys with two results
                    // each, and each key becomes one cross curve.
                    foreach (IHydrostatics result in zBuffer[key])
                    {
                        // The stored key is the first heel seen; later heels within tolerance are
                        // appended under it, and that first value is the one the Heel Angle row
                        // prints.
                        if (!crossCurveData.ContainsKey(result.List))
                        {
                            List<IHydrostatics> newList = new List<IHydrostatics>();
                            newList.Add(result);
                            crossCurveData.Add(result.List, newList);
                            continue;
                        }
                        crossCurveData[result.List].Add(result);
                    }
                }
                #endregion

                #region Build table for writing
                // With no righting-arm results nothing follows the "Cross Curve Data" heading.
                if (0 < crossCurveData.Count)
                {
                    streamWriter.WriteLine(string.Format(cultureInfo, "Number of Heel Angles, {0}", crossCurveData.Count));

                    foreach (double heelAngle in crossCurveData.Keys)
                    {
                        streamWriter.WriteLine(string.Format(cultureInfo, "Heel Angle, {0}", heelAngle));
                        // Counts all results filed under this heel across conditions; each becomes
                        // one point on the curve.
                        streamWriter.WriteLine(string.Format(cultureInfo, "Number of Displacements, {0}", crossCurveData[heelAngle].Count));

                        string outputLine = string.Format(CultureInfo.InvariantCulture, "Displacement, VCG, Draft, TrimAngle, TransverseRightingArm, TransverseRightingMom");
                        // Units come from upright for every heel block.
                        string unitline = string.Format(CultureInfo.InvariantCulture, "{0}, {1}, {2}, {3}, {4}, {5}", upright.WeightUnitSymbol, upright.LengthUnitSymbol, upright.LengthUnitSymbol, upright.PlaneAngleUnitSymbol, upright.LengthUnitSymbol, upright.MomentUnitSymbol);

                        if (writeHydrostatics)
                        {
                            // The extras leave out Displacement, VCG, Draft and Trim, which are
                            // already in the base columns, which leaves 29 values.
                            outputLine += string.Format(cultureInfo, ", Sinkage, Volume, DLRatio, LCB, TCB, VCB, LOA, BOA, Depth, LWL, BWL, WetArea, WpArea, LCF, TCF, Ax, xAx, BMl, BMt, GMl, GMt, MomToTrim, WtToImmerse, Cb, Cp, Cvp, Cwp, Cws, Cx");
                            unitline += string.Format(cultureInfo, ", {0}, {3}, , {0}, {0}, {0}, {0}, {0}, {0}, {0}, {0}, {4}, {4}, {0}, {0}, {4}, {0}, {0}, {0}, {0}, {0}, {5}, {6}",
                                upright.LengthUnitSymbol, upright.PlaneAngleUnitSymbol, upright.WeightUnitSymbol, upright.VolumeUnitSymbol, upright.AreaUnitSymbol, upright.MomentToTrimUnitSymbol, upright.WeightToImmerseUnitSymbol);
                        }

                        streamWriter.WriteLine(outputLine);
                        streamWriter.WriteLine(unitline);

                        // Sorts each heel-angle group by displacement so each cross curve reads in
                        // ascending displacement.
                        crossCurveData[heelAngle].Sort(new CrossCurvesCommand.HydrostaticsByDisplacementComparer());
                        foreach (IHydrostatics hdt in crossCurveData[heelAngle])
                        {
                            // The six base columns line up with the header and unit row above.
                            outputLine = string.Format(cultureInfo, "{0}, {1}, {2}, {3}, {4}, {5}", hdt.Displacement, hdt.VCG, hdt.Draft, hdt.Trim, hdt.TransverseRightingArm, hdt.TransverseRightingMoment);

                            if (writeHydrostatics)
                            {
                                // 29 values in the same order as the extra header and unit slots.
                                object[] parameters = new object[]{ hdt.Sinkage, hdt.Volume, hdt.DLRatio,
                                    hdt.LCB, hdt.TCB, hdt.VCB, hdt.Loa, hdt.Boa, hdt.Depth, hdt.Lwl,
                                    hdt.Bwl, hdt.WetArea, hdt.WaterplaneArea, hdt.LCF, hdt.TCF, hdt.Ax, hdt.XAx,
                                    hdt.BMl, hdt.BMt, double.IsNaN(hdt.LongitudinalGM) ? "None Available" : (object)hdt.LongitudinalGM, double.IsNaN(hdt.TransverseGM)? "None Available" : (object)hdt.TransverseGM,
                                    hdt.MomentToTrim, hdt.WeightToImmerse, hdt.Cb, hdt.Cp, hdt.Cvp, hdt.Cwp, hdt.Cws, hdt.Cx };

                                for (int parameterindex = 0; parameterindex < parameters.Length; parameterindex++)
                                    outputLine += string.Format(cultureInfo, ",{0}", parameters[parameterindex]);
                            }

                            streamWriter.WriteLine(outputLine);
                        }
                    }
                }
                #endregion

                // Reached only when every section was written without an exception.
                resultsWereWritten = true;
            }
            catch (Exception)
            {
            }

            // False on any exception; the caller reports it and keeps the writer for later
            // results.
            return resultsWereWritten;
        }
    }
}
