/*
 * Exports the user's selected curves and surface edges to IDF, PIAS, ORC off or Precal files
 * through CurveExporter, after a licence check that can end the command first. In an interactive
 * run, the save dialog's file type picks the format. A matching form is prefilled from the stored
 * exportOps, and the confirmed fields are parsed into a new ExportOptions that replaces exportOps
 * and goes to the exporter, whose result is returned. A scripted run instead loops on command-line
 * options: a FileType list with per-format sub-prompts for file names, part name, units and
 * freeboard stations, and a Meshing prompt whose bound option objects hold the edited values.
 * Pressing Enter ends that loop, the options are rebuilt from those objects and the chosen writer
 * runs. ORC and Precal first group the curves by station with CurveExporter.MapCurvesToStations.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using System.Windows.Forms;
using RMA.Rhino;
using RMA.OpenNURBS;
using FenleLio.Framework;
using Pritatia.Utilities;
using Pritatia.Forms;
using Pritatia.PlugIn;

namespace Pritatia.Commands
{
    /// <summary>
    /// Rhino command whose instance keeps exportOps between runs, so each run starts from the
    /// settings that the last confirmed form or command-line pass produced.
    /// </summary>
    public class ExportCommand : RMA.Rhino.MRhinoCommand
    {
        #region Fields

        /// <summary>
        /// Settings shared by both paths of RunCommand. They are read to prefill every form and
        /// command-line option, then replaced by a new ExportOptions built from what the user
        /// confirmed before it is handed to CurveExporter. MaxAngle is held in base units and
        /// converted only for display.
        /// </summary>
        private CurveExporter.ExportOptions exportOps;

        #endregion

        #region Commands

        /// <summary>
        /// Command UUID method.
        /// </summary>
        /// <returns>Command UUID.</returns>
        public override Guid CommandUUID()
        {
            // Fixed identity Rhino uses for this command; it has to stay constant, since a
            // different value makes Rhino treat it as a different command.
            return new Guid("{7E640060-EC4B-49b1-8BF1-BE526FE4DFC1}");
        }

        /// <summary>
        /// English command name method.
        /// </summary>
        /// <returns>The English command name.</returns>
        public override string EnglishCommandName()
        {
            // Name typed at the Rhino command line to start the export.
            return "OrcaExportCurves";
        }

        /// <summary>
        /// Builds a compiled-help URL into the Help folder beside the plug-in assembly; the
        /// invariant culture keeps the path text independent of the user's locale, and returning
        /// true tells Rhino a URL was supplied.
        /// </summary>
        public override bool ContextHelpURL(ref string pHelpUrl)
        {
            pHelpUrl = string.Format(System.Globalization.CultureInfo.InvariantCulture,
                "mk:@MSITStore:{0}/Help/Misadex.chm::/orca_exporting_curves.htm",
                System.IO.Path.GetDirectoryName(PritatiaPlugInData.Singleton.OrcaPlugIn.Assembly.Location));
            return true;
        }

        /// <summary>
        /// Run command method.
        /// </summary>
        /// <param name="context">The context for the command.</param>
        /// <returns>Success or failure or cancel.</returns>
        public override RMA.Rhino.IRhinoCommand.result RunCommand(RMA.Rhino.IRhinoCommandContext context)
        {
            #region Setup

            // The licence check computes an expected code and accepts only when the code from
            // PritatiaMath.Max lies in the range expectedCode + 1 to expectedCode + 3 and the "Hull
            // Form Modeling" lookup returns exactly expectedCode. Any other result shows the
            // message filled into msg and fails the command before curve selection starts.
            System.DateTime t0 = System.DateTime.Now;
            t0 = t0.Date;
            TimeSpan t1 = t0.TimeOfDay;
            int randomValue = new Random((int)t1.TotalMilliseconds).Next(1, 500);
            long offset = 555 + randomValue * 223L % 333;
            long expectedCode = 0;
            expectedCode += offset + 198024;
            expectedCode +=  308580 + 41213745;
            expectedCode %= 10000;
            string msg = null;
            // msg is passed by reference so the licence calls can supply the text shown if
            // authorisation fails.
            long licenseCode = PritatiaMath.Max(ref msg, false, false);
            if (licenseCode <= expectedCode || licenseCode > expectedCode + 3
                || PritatiaMath.Abs(1L, "Hull Form Modeling", ref msg) != expectedCode)
            {
                // The user sees the licence text plus a purchase note, and the command ends as a
                // failure before any selection prompt.
                System.Windows.Forms.MessageBox.Show(msg + "\n\nPlease contact your MisaDex vendor\nif you wish to purchase additional modules.", "MisaDex command not authorized",
                    System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Warning);
                return IRhinoCommand.result.failure;
            }

            #endregion

            #region Select curves

            // get objects
            IList<IRhinoObjRef> curveList = new List<IRhinoObjRef>();
            // Selection runs before the interactive split, so both the dialog path and the
            // command-line path share curveList.
            MRhinoGetObject go = new MRhinoGetObject();
            go.SetCommandPrompt("Select curve objects to export as polylines.");
            // Accepts free curves and also edges of surfaces or polysurfaces, so hull edges can be
            // exported without extracting them first.
            go.SetGeometryFilter(RMA.Rhino.IRhinoGetObject.GEOMETRY_TYPE_FILTER.curve_object | RMA.Rhino.IRhinoGetObject.GEOMETRY_TYPE_FILTER.edge_object);
            // Curves already selected before the command starts are taken without prompting.
            go.EnablePreSelect(true);
            // Asks for at least one object with a maximum of 0, which Rhino treats as no upper
            // limit. outcome is checked only in the interactive branch; the command-line branch
            // relies on curveList being empty instead.
            IRhinoGet.result outcome = go.GetObjects(1, 0);
            // figure out how many objects were returned and add them to the curve array
            for (int i = 0; i < go.ObjectCount(); i++)
            {
                curveList.Add(go.Object(i));
            }

            #endregion

            #region Export dialogs

            // Every branch of this block returns, either the exporter's result, cancel or success,
            // so the command-line section below is reached only in a scripted run.
            if (context.IsInteractive())
            {
                // The dialog is configured before the selection check, but it is shown only if
                // objects were picked.
                SaveFileDialog fileChooser = new SaveFileDialog();
                fileChooser.Title = "Export Filename";
                fileChooser.DefaultExt = "idf";
                fileChooser.AddExtension = true;
                fileChooser.CheckPathExists = true;
                // The filter order defines FilterIndex below: 1 IDF, 2 PIAS, 3 ORC off, 4 Precal.
                fileChooser.Filter = "IDF files (*.idf)|*.idf|PIAS files (*.ias)|*.ias|ORC Off Files (*.off)|*.off|Precal files (*.hul)|*.hul";

                // A cancelled or empty selection ends the command as success, with no file
                // written.
                if (outcome != IRhinoGet.result.@object)
                {
                    return IRhinoCommand.result.success;
                }
                // Dismissing the file dialog also returns success, whereas dismissing a format
                // form later returns cancel.
                if (fileChooser.ShowDialog() != System.Windows.Forms.DialogResult.OK)
                {
                    return IRhinoCommand.result.success;
                }

                // FilterIndex is one-based; index 1 and any unexpected value fall through to the
                // IDF default.
                switch (fileChooser.FilterIndex)
                {
                    #region PIAS

                    case 2:
                        ExportPIASForm piasForm = new ExportPIASForm();
                        // Forms are filled with FormatValue, which uses the same provider that
                        // ParseInteger and ParseDouble read with, so an untouched field parses
                        // back to the value it was filled from.
                        piasForm._txtSegmentCount.Text = FormatValue(exportOps.SegmentCount);
                        piasForm._txtSubsegmentCount.Text = FormatValue(exportOps.SubsegmentCount);
                        // The maximum angle is converted from base units to display units for
                        // editing, and ToBaseAngle converts it back when the options are rebuilt.
                        piasForm._txtMaxAngle.Text = FormatValue(ToDisplayAngle(exportOps.MaxAngle));
                        piasForm._txtChordHeight.Text = FormatValue(exportOps.ChordHeight);
                        piasForm._txtMaxAspectRatio.Text = FormatValue(exportOps.MaxAspectRatio);
                        piasForm._txtTolerance.Text = FormatValue(exportOps.Tolerance);
                        piasForm._txtMinSegmentLength.Text = FormatValue(exportOps.MinSegmentLength);
                        piasForm._txtMaxSegmentLength.Text = FormatValue(exportOps.MaxSegmentLength);
                        if (piasForm.ShowDialog() != System.Windows.Forms.DialogResult.OK)
                        {
                            return IRhinoCommand.result.cancel;
                        }
                        // Constructor order: segment and subsegment counts, angle, chord height,
                        // aspect ratio, tolerance, min and max segment length, forward and aft
                        // freeboard, part name, join flag, millimetre flag, then Lpp, Bmax and
                        // FPLoc. PIAS passes -1 freeboard, a fixed part name, no join, millimetres
                        // and zero dimensions. Text that does not parse throws out of RunCommand.
                        exportOps = new CurveExporter.ExportOptions(
                            ParseInteger(piasForm._txtSegmentCount.Text),
                            ParseInteger(piasForm._txtSubsegmentCount.Text),
                            ToBaseAngle(ParseDouble(piasForm._txtMaxAngle.Text)),
                            ParseDouble(piasForm._txtChordHeight.Text),
                            ParseDouble(piasForm._txtMaxAspectRatio.Text),
                            ParseDouble(piasForm._txtTolerance.Text),
                            ParseDouble(piasForm._txtMinSegmentLength.Text),
                            ParseDouble(piasForm._txtMaxSegmentLength.Text),
                            -1, -1, "MisaDex Curve Export", false, true, 0.0, 0.0, 0.0);
                        // The PIAS exporter receives the raw selection, and its result becomes the
                        // command result.
                        return CurveExporter.exportPIASCurves(curveList, fileChooser.FileName, exportOps);

                    #endregion

                    #region ORC

                    case 3:
                        // Curves are grouped by station before the form opens because the form
                        // lists the stations. The SortedDictionary keeps keys in ascending X, so
                        // list index 0 is the smallest station.
                        SortedDictionary<double, IList<IOnCurve>> newDict = new SortedDictionary<double, IList<IOnCurve>>();
                        CurveExporter.MapCurvesToStations(curveList, newDict);
                        ExportORCForm orcForm = new ExportORCForm();
                        orcForm._txtSegmentCount.Text = FormatValue(exportOps.SegmentCount);
                        orcForm._txtSubsegmentCount.Text = FormatValue(exportOps.SubsegmentCount);
                        orcForm._txtMaxAngle.Text = FormatValue(ToDisplayAngle(exportOps.MaxAngle));
                        orcForm._txtChordHeight.Text = FormatValue(exportOps.ChordHeight);
                        orcForm._txtMaxAspectRatio.Text = FormatValue(exportOps.MaxAspectRatio);
                        orcForm._txtTolerance.Text = FormatValue(exportOps.Tolerance);
                        orcForm._txtMinSegmentLength.Text = FormatValue(exportOps.MinSegmentLength);
                        orcForm._txtMaxSegmentLength.Text = FormatValue(exportOps.MaxSegmentLength);
                        orcForm._chkJoinCurves.Checked = exportOps.JoinCurves;
                        // Both radio buttons mirror one flag: Millimeters true checks millimetres,
                        // false checks feet.
                        orcForm._radMillimeters.Checked = exportOps.Millimeters;
                        orcForm._radFeet.Checked = !exportOps.Millimeters;
                        foreach (double station in newDict.Keys)
                        {
                            // Items are added unchecked and in dictionary order, so a checked
                            // index identifies one station; station.ToString formats with the
                            // current culture.
                            orcForm._stationList.Items.Add("X = " + station.ToString(), false);
                        }
                        if (orcForm.ShowDialog() != System.Windows.Forms.DialogResult.OK)
                        {
                            return IRhinoCommand.result.cancel;
                        }
                        // Freeboard indices come from the first and second checked stations.
                        // CheckedIndices is in ascending order, so forward always gets the lower
                        // index. Example: checking items 4 and 1 gives FreeboardFwd 1 and
                        // FreeboardAft 4, while checking only one item leaves FreeboardAft at -1.
                        exportOps = new CurveExporter.ExportOptions(
                            ParseInteger(orcForm._txtSegmentCount.Text),
                            ParseInteger(orcForm._txtSubsegmentCount.Text),
                            ToBaseAngle(ParseDouble(orcForm._txtMaxAngle.Text)),
                            ParseDouble(orcForm._txtChordHeight.Text),
                            ParseDouble(orcForm._txtMaxAspectRatio.Text),
                            ParseDouble(orcForm._txtTolerance.Text),
                            ParseDouble(orcForm._txtMinSegmentLength.Text),
                            ParseDouble(orcForm._txtMaxSegmentLength.Text),
                            orcForm._stationList.CheckedIndices.Count > 0 ? orcForm._stationList.CheckedIndices[0] : -1,
                            orcForm._stationList.CheckedIndices.Count > 1 ? orcForm._stationList.CheckedIndices[1] : -1,
                            "MisaDex Curve Export", orcForm._chkJoinCurves.Checked, orcForm._radMillimeters.Checked, 0.0, 0.0, 0.0);
                        // Fewer than two checked stations leaves a -1 in one of these fields, and
                        // the command returns failure without writing a file.
                        if (exportOps.FreeboardFwd == -1)
                        {
                            return IRhinoCommand.result.failure;
                        }
                        if (exportOps.FreeboardAft == -1)
                        {
                            return IRhinoCommand.result.failure;
                        }
                        // The ORC writer takes the station map built above, not the raw selection.
                        return CurveExporter.WriteOrcFile(newDict, fileChooser.FileName, exportOps);

                    #endregion

                    #region Precal

                    case 4:
                        ExportPrecalForm precalForm = new ExportPrecalForm();
                        precalForm.Text = "Precal Export Options";
                        // Besides the meshing fields, Precal edits Lpp, Bmax and FPLoc, which no
                        // other format uses.
                        precalForm._txtLpp.Text = FormatValue(exportOps.Lpp);
                        precalForm._txtBmax.Text = FormatValue(exportOps.Bmax);
                        precalForm._txtFPLoc.Text = FormatValue(exportOps.FPLoc);
                        precalForm._txtSegmentCount.Text = FormatValue(exportOps.SegmentCount);
                        precalForm._txtSubsegmentCount.Text = FormatValue(exportOps.SubsegmentCount);
                        precalForm._txtMaxAngle.Text = FormatValue(ToDisplayAngle(exportOps.MaxAngle));
                        precalForm._txtChordHeight.Text = FormatValue(exportOps.ChordHeight);
                        precalForm._txtMaxAspectRatio.Text = FormatValue(exportOps.MaxAspectRatio);
                        precalForm._txtTolerance.Text = FormatValue(exportOps.Tolerance);
                        precalForm._txtMinSegmentLength.Text = FormatValue(exportOps.MinSegmentLength);
                        precalForm._txtMaxSegmentLength.Text = FormatValue(exportOps.MaxSegmentLength);
                        if (precalForm.ShowDialog() != System.Windows.Forms.DialogResult.OK)
                        {
                            return IRhinoCommand.result.cancel;
                        }
                        // Unlike ORC, the station map is built only after the form is confirmed,
                        // since this form shows no station list.
                        SortedDictionary<double, IList<IOnCurve>> stationDictionary = new SortedDictionary<double, IList<IOnCurve>>();
                        CurveExporter.MapCurvesToStations(curveList, stationDictionary);
                        // Precal always writes with the project name as part name, joined curves
                        // and millimetres, and passes Lpp, Bmax and FPLoc as the last three
                        // arguments; both freeboard indices stay -1.
                        exportOps = new CurveExporter.ExportOptions(
                            ParseInteger(precalForm._txtSegmentCount.Text),
                            ParseInteger(precalForm._txtSubsegmentCount.Text),
                            ToBaseAngle(ParseDouble(precalForm._txtMaxAngle.Text)),
                            ParseDouble(precalForm._txtChordHeight.Text),
                            ParseDouble(precalForm._txtMaxAspectRatio.Text),
                            ParseDouble(precalForm._txtTolerance.Text),
                            ParseDouble(precalForm._txtMinSegmentLength.Text),
                            ParseDouble(precalForm._txtMaxSegmentLength.Text),
                            -1, -1, OrcaManager.Instance.ProjectName, true, true,
                            ParseDouble(precalForm._txtLpp.Text),
                            ParseDouble(precalForm._txtBmax.Text),
                            ParseDouble(precalForm._txtFPLoc.Text));
                        return CurveExporter.exportPrecalCurves(stationDictionary, fileChooser.FileName, exportOps);

                    #endregion

                    #region IDF

                    default:
                        ExportIDFForm idfForm = new ExportIDFForm();
                        // Partname is plain text, so it is copied without culture formatting.
                        idfForm._txtPartname.Text = exportOps.Partname;
                        idfForm._txtSegmentCount.Text = FormatValue(exportOps.SegmentCount);
                        idfForm._txtSubsegmentCount.Text = FormatValue(exportOps.SubsegmentCount);
                        idfForm._txtMaxAngle.Text = FormatValue(ToDisplayAngle(exportOps.MaxAngle));
                        idfForm._txtChordHeight.Text = FormatValue(exportOps.ChordHeight);
                        idfForm._txtMaxAspectRatio.Text = FormatValue(exportOps.MaxAspectRatio);
                        idfForm._txtTolerance.Text = FormatValue(exportOps.Tolerance);
                        idfForm._txtMinSegmentLength.Text = FormatValue(exportOps.MinSegmentLength);
                        idfForm._txtMaxSegmentLength.Text = FormatValue(exportOps.MaxSegmentLength);
                        idfForm._chkJoinCurves.Checked = exportOps.JoinCurves;
                        if (idfForm.ShowDialog() != System.Windows.Forms.DialogResult.OK)
                        {
                            return IRhinoCommand.result.cancel;
                        }
                        // IDF keeps the user's part name and join choice, always writes
                        // millimetres, and passes no freeboard or hull dimensions.
                        exportOps = new CurveExporter.ExportOptions(
                            ParseInteger(idfForm._txtSegmentCount.Text),
                            ParseInteger(idfForm._txtSubsegmentCount.Text),
                            ToBaseAngle(ParseDouble(idfForm._txtMaxAngle.Text)),
                            ParseDouble(idfForm._txtChordHeight.Text),
                            ParseDouble(idfForm._txtMaxAspectRatio.Text),
                            ParseDouble(idfForm._txtTolerance.Text),
                            ParseDouble(idfForm._txtMinSegmentLength.Text),
                            ParseDouble(idfForm._txtMaxSegmentLength.Text),
                            -1, -1, idfForm._txtPartname.Text, idfForm._chkJoinCurves.Checked, true, 0.0, 0.0, 0.0);
                        // The plug-in's name and version are passed to the IDF writer alongside
                        // the options.
                        return CurveExporter.exportSingleIdf(curveList, fileChooser.FileName,
                            PritatiaPlugInData.Singleton.OrcaPlugIn.Name, PritatiaPlugInData.Singleton.OrcaPlugIn.Version, exportOps);

                    #endregion
                }
            }

            #endregion

            #region Command line options

            // A scripted run with no picked curves stops here with nothing, before any option
            // prompt.
            if (curveList.Count == 0)
            {
                return IRhinoCommand.result.nothing;
            }

            // Created once and reused each time the Meshing option is chosen from the main prompt.
            RMA.Rhino.MRhinoGetOption getMeshingOption = new RMA.Rhino.MRhinoGetOption();

            // define meshing options
            RMA.Rhino.MRhinoGet.DoubleOption maximumAngle = new RMA.Rhino.MRhinoGet.DoubleOption(ToDisplayAngle(exportOps.MaxAngle));
            // These option objects are bound to the prompts below, which update their Value in
            // place. The final ExportOptions is read from them, so edits survive leaving and
            // reopening a sub-prompt. The angle again starts in display units.
            RMA.Rhino.MRhinoGet.DoubleOption chordHeightTolerance = new RMA.Rhino.MRhinoGet.DoubleOption(exportOps.ChordHeight);
            RMA.Rhino.MRhinoGet.DoubleOption maximumAspectRatio = new RMA.Rhino.MRhinoGet.DoubleOption(exportOps.MaxAspectRatio);
            RMA.Rhino.MRhinoGet.DoubleOption oTolerance = new RMA.Rhino.MRhinoGet.DoubleOption(exportOps.Tolerance);
            RMA.Rhino.MRhinoGet.IntegerOption segmentCount = new RMA.Rhino.MRhinoGet.IntegerOption(exportOps.SegmentCount);
            RMA.Rhino.MRhinoGet.IntegerOption subsegmentCount = new RMA.Rhino.MRhinoGet.IntegerOption(exportOps.SubsegmentCount);
            RMA.Rhino.MRhinoGet.DoubleOption minimumSegmentLength = new RMA.Rhino.MRhinoGet.DoubleOption(exportOps.MinSegmentLength);
            RMA.Rhino.MRhinoGet.DoubleOption maximumSegmentLength = new RMA.Rhino.MRhinoGet.DoubleOption(exportOps.MaxSegmentLength);
            RMA.Rhino.MRhinoGet.BooleanOption joinCurves = new RMA.Rhino.MRhinoGet.BooleanOption(exportOps.JoinCurves);
            // List order gives currentOptionV: 0 IDF, 1 PIAS, 2 ORC; Precal is not offered on the
            // command line.
            RMA.Rhino.MRhinoCommandOptionValue[] optionFileTypeValue = new RMA.Rhino.MRhinoCommandOptionValue[] { 
                new RMA.Rhino.MRhinoCommandOptionValue("IDF"), 
                new RMA.Rhino.MRhinoCommandOptionValue("PIAS"),
                new RMA.Rhino.MRhinoCommandOptionValue("ORC") };
            // Index 0 means millimetres and index 1 means feet, matching how currentOptionU is
            // read and set below.
            RMA.Rhino.MRhinoCommandOptionValue[] optionUnitValue = new RMA.Rhino.MRhinoCommandOptionValue[] { 
                new RMA.Rhino.MRhinoCommandOptionValue("Millimeters"),
                new RMA.Rhino.MRhinoCommandOptionValue("Feet") };
            // Freeboard indices start from the stored options and are editable only under the ORC
            // file type.
            RMA.Rhino.MRhinoGet.IntegerOption freeboardFwd = new RMA.Rhino.MRhinoGet.IntegerOption(exportOps.FreeboardFwd);
            RMA.Rhino.MRhinoGet.IntegerOption freeboardAft = new RMA.Rhino.MRhinoGet.IntegerOption(exportOps.FreeboardAft);

            // define command parameters
            int currentOptionV = 0; // default to IDF
            // Each format keeps its own file name, so switching FileType does not lose a name
            // already entered; names are passed to the exporters as given.
            string filename = "MisaDex Curves.idf";
            string filenamePias = "MisaDex Curves.ias";
            string filenameOrc = "MisaDex Curves.off";
            // partname and currentOptionU are working copies; exportOps is not replaced until the
            // loop ends.
            string partname = exportOps.Partname;
            bool currentOptionU = exportOps.Millimeters;

            RMA.Rhino.MRhinoGetOption exportCurveOptions = new RMA.Rhino.MRhinoGetOption();
            exportCurveOptions.SetCommandPrompt("Select curve export option or <Enter> to create file.");
            // Pressing Enter without an option gives the nothing result, which ends the loop and
            // starts the export.
            exportCurveOptions.AcceptNothing(true);

            while (true)
            {
                // Options are cleared and re-added on each pass so the FileType list shows the
                // latest choice; the returned option indices are valid only for this pass.
                exportCurveOptions.ClearCommandOptions();
                int currentListOptionV = exportCurveOptions.AddCommandOptionList(new MRhinoCommandOptionName("FileType"), optionFileTypeValue, currentOptionV);
                int meshingOption = exportCurveOptions.AddCommandOption(new MRhinoCommandOptionName("Meshing"));

                if (exportCurveOptions.GetOption() == IRhinoGet.result.option)
                {
                    if (exportCurveOptions.Option().m_option_index == currentListOptionV)
                    {
                        // Choosing a file type both records it and opens that type's sub-prompt
                        // immediately.
                        currentOptionV = exportCurveOptions.Option().m_list_option_current;
                        switch (currentOptionV)
                        {
                            #region IDF

                            case 0:
                                RMA.Rhino.MRhinoGetOption idfGetOption = new RMA.Rhino.MRhinoGetOption();
                                idfGetOption.SetCommandPrompt("Select IDF export option");
                                idfGetOption.AcceptNothing(true);
                                // Filename and Partname show their current values beside the
                                // option names.
                                int idfFileOption = idfGetOption.AddCommandOption("Filename", filename, false);
                                int idfPartOption = idfGetOption.AddCommandOption("Partname", partname, false);
                                while (true)
                                {
                                    if (idfGetOption.GetOption() == IRhinoGet.result.option)
                                    {
                                        if (idfGetOption.Option().m_option_index == idfFileOption)
                                        {
                                            // PromptForString leaves the name unchanged when Enter
                                            // is pressed and returns false only on cancel, which
                                            // cancels the whole command.
                                            if (!PromptForString("Enter IDF Filename", filename, ref filename))
                                            {
                                                return IRhinoCommand.result.cancel;
                                            }
                                        }
                                        else if (idfGetOption.Option().m_option_index == idfPartOption)
                                        {
                                            // The default offered is the stored part name from
                                            // exportOps, not a name typed earlier in this run.
                                            if (!PromptForString("Enter IDF Partname", exportOps.Partname, ref partname))
                                            {
                                                return IRhinoCommand.result.cancel;
                                            }
                                        }
                                    }
                                    else if (idfGetOption.GetResult() == IRhinoGet.result.cancel)
                                    {
                                        return IRhinoCommand.result.cancel;
                                    }
                                    else if (idfGetOption.GetResult() == IRhinoGet.result.nothing)
                                    {
                                        // Enter leaves the IDF sub-prompt and returns to the main
                                        // option loop.
                                        break;
                                    }
                                }
                                break;

                            #endregion

                            #region ORC

                            case 2:
                                RMA.Rhino.MRhinoGetOption orcGetOption = new RMA.Rhino.MRhinoGetOption();
                                orcGetOption.SetCommandPrompt("Select ORC export option");
                                orcGetOption.AcceptNothing(true);
                                int orcFileOption = orcGetOption.AddCommandOption("Filename", filenameOrc, false);
                                // The unit list starts at index 0 (millimetres) when
                                // currentOptionU is true, and at index 1 (feet) otherwise.
                                int currentListOptionU = orcGetOption.AddCommandOptionList(new MRhinoCommandOptionName("OutputUnits"), optionUnitValue, currentOptionU ? 0 : 1);
                                // Freeboard values are written straight into the bound
                                // IntegerOptions, so no branch below handles them; picking one
                                // just prompts again.
                                orcGetOption.AddCommandOptionInteger(new MRhinoCommandOptionName("FreeboardForward"), freeboardFwd, "Enter index of forward freeboard station");
                                orcGetOption.AddCommandOptionInteger(new MRhinoCommandOptionName("FreeboardAft"), freeboardAft, "Enter index of aft freeboard station");
                                while (true)
                                {
                                    if (orcGetOption.GetOption() == IRhinoGet.result.option)
                                    {
                                        if (orcGetOption.Option().m_option_index == currentListOptionU)
                                        {
                                            // List index 0 sets true (millimetres) and index 1
                                            // sets false (feet).
                                            currentOptionU = orcGetOption.Option().m_list_option_current == 0;
                                        }
                                        else if (orcGetOption.Option().m_option_index == orcFileOption)
                                        {
                                            if (!PromptForString("Enter ORC Filename", filenameOrc, ref filenameOrc))
                                            {
                                                return IRhinoCommand.result.cancel;
                                            }
                                        }
                                    }
                                    else if (orcGetOption.GetResult() == IRhinoGet.result.cancel)
                                    {
                                        return IRhinoCommand.result.cancel;
                                    }
                                    else if (orcGetOption.GetResult() == IRhinoGet.result.nothing)
                                    {
                                        break;
                                    }
                                }
                                break;

                            #endregion

                            #region PIAS

                            // Reached for index 1, PIAS, the only remaining list entry.
                            default:
                                RMA.Rhino.MRhinoGetOption piasGetOption = new RMA.Rhino.MRhinoGetOption();
                                piasGetOption.SetCommandPrompt("Select PIAS export option");
                                piasGetOption.AcceptNothing(true);
                                int piasFileOption = piasGetOption.AddCommandOption("Filename", filenamePias, false);
                                while (true)
                                {
                                    if (piasGetOption.GetOption() == IRhinoGet.result.option)
                                    {
                                        if (piasGetOption.Option().m_option_index == piasFileOption)
                                        {
                                            if (!PromptForString("Enter PIAS Filename", filenamePias, ref filenamePias))
                                            {
                                                return IRhinoCommand.result.cancel;
                                            }
                                        }
                                    }
                                    else if (piasGetOption.GetResult() == IRhinoGet.result.cancel)
                                    {
                                        return IRhinoCommand.result.cancel;
                                    }
                                    else if (piasGetOption.GetResult() == IRhinoGet.result.nothing)
                                    {
                                        break;
                                    }
                                }
                                break;

                            #endregion
                        }
                    }
                    else if (exportCurveOptions.Option().m_option_index == meshingOption)
                    {
                        #region Meshing options

                        getMeshingOption.SetCommandPrompt("Select meshing option");
                        getMeshingOption.AcceptNothing(true);
                        // Each number and integer option edits its bound object directly; the
                        // JoinCurves toggle labels false No and true Yes, and starts on
                        // joinCurves.Value.
                        getMeshingOption.AddCommandOptionNumber(new MRhinoCommandOptionName("MaximumAngle"), maximumAngle, "Enter maximum angle for meshing");
                        getMeshingOption.AddCommandOptionNumber(new MRhinoCommandOptionName("ChordHeight"), chordHeightTolerance, "Enter chord height for meshing");
                        getMeshingOption.AddCommandOptionNumber(new MRhinoCommandOptionName("MaximumAspectRatio"), maximumAspectRatio, "Enter maximum aspect ratio for meshing");
                        getMeshingOption.AddCommandOptionNumber(new MRhinoCommandOptionName("Tolerance"), oTolerance, "Enter tolerance for meshing");
                        getMeshingOption.AddCommandOptionInteger(new MRhinoCommandOptionName("SegmentCount"), segmentCount, "Enter segment count for meshing");
                        getMeshingOption.AddCommandOptionInteger(new MRhinoCommandOptionName("SubsegmentCount"), subsegmentCount, "Enter subsegment count for meshing");
                        getMeshingOption.AddCommandOptionNumber(new MRhinoCommandOptionName("MinimumSegmentLength"), minimumSegmentLength, "Enter minimum segment length for meshing");
                        getMeshingOption.AddCommandOptionNumber(new MRhinoCommandOptionName("MaximumSegmentLength"), maximumSegmentLength, "Enter maximum segment length for meshing");
                        getMeshingOption.AddCommandOptionToggle(new MRhinoCommandOptionName("JoinCurves"), new MRhinoCommandOptionValue("No"), new RMA.Rhino.MRhinoCommandOptionValue("Yes"),
                            joinCurves.Value, joinCurves);

                        while (true)
                        {
                            // An option pick has already updated its bound value, so the loop
                            // simply prompts again.
                            if (getMeshingOption.GetOption() == IRhinoGet.result.option)
                            {
                                continue;
                            }
                            // Cancel here abandons the whole command, not only the meshing prompt.
                            if (getMeshingOption.GetResult() == IRhinoGet.result.cancel)
                            {
                                return IRhinoCommand.result.cancel;
                            }
                            if (getMeshingOption.GetResult() == IRhinoGet.result.nothing)
                            {
                                // Enter returns to the main prompt with the edited values kept.
                                break;
                            }
                        }

                        #endregion
                    }
                }
                else if (exportCurveOptions.GetResult() == IRhinoGet.result.cancel)
                {
                    // Cancel at the main prompt ends the command with nothing written.
                    return IRhinoCommand.result.cancel;
                }
                else if (exportCurveOptions.GetResult() == IRhinoGet.result.nothing)
                {
                    break;
                }
            }

            #endregion

            #region Export

            // Builds the final options from the bound values, with the angle converted back to
            // base units. Lpp, Bmax and FPLoc are zero because this path cannot choose Precal.
            exportOps = new CurveExporter.ExportOptions(segmentCount.Value, subsegmentCount.Value, ToBaseAngle(maximumAngle.Value),
                chordHeightTolerance.Value, maximumAspectRatio.Value, oTolerance.Value, minimumSegmentLength.Value, maximumSegmentLength.Value,
                freeboardFwd.Value, freeboardAft.Value, partname, joinCurves.Value, currentOptionU, 0.0, 0.0, 0.0);

            // The exporters' results are not checked here; the command returns success once one
            // writer has been called.
            switch (currentOptionV)
            {
                case 0:
                    CurveExporter.exportSingleIdf(curveList, filename,
                        PritatiaPlugInData.Singleton.OrcaPlugIn.Name, PritatiaPlugInData.Singleton.OrcaPlugIn.Version, exportOps);
                    break;
                case 1:
                    CurveExporter.exportPIASCurves(curveList, filenamePias, exportOps);
                    break;
                case 2:
                    // ORC again groups the curves by station before writing.
                    SortedDictionary<double, IList<IOnCurve>> orcDictionary = new SortedDictionary<double, IList<IOnCurve>>();
                    CurveExporter.MapCurvesToStations(curveList, orcDictionary);
                    CurveExporter.WriteOrcFile(orcDictionary, filenameOrc, exportOps);
                    break;
            }
            return IRhinoCommand.result.success;

            #endregion
        }
        #endregion

        #region Helpers

        /// <summary>
        /// FormatValue and the Parse helpers share Globalization.CurrentCulture, so text written
        /// into a form is read back with the same separators.
        /// </summary>
        private static string FormatValue(int value)
        {
            return value.ToString(Globalization.CurrentCulture);
        }

        private static string FormatValue(double value)
        {
            return value.ToString(Globalization.CurrentCulture);
        }

        private static int ParseInteger(string text)
        {
            // Convert.ToInt32 throws FormatException on non-numeric text and OverflowException
            // outside the int range; neither is caught here or in RunCommand, and null text gives
            // 0.
            return Convert.ToInt32(text, Globalization.CurrentCulture);
        }

        private static double ParseDouble(string text)
        {
            // The text is read with the number separators of Globalization.CurrentCulture, so
            // users must type decimals in that culture's form.
            return Convert.ToDouble(text, Globalization.CurrentCulture);
        }

        private static double ToDisplayAngle(double angle)
        {
            // Converts a stored base-unit angle to the unit system's display unit for plane
            // angles; ToBaseAngle below performs the opposite conversion.
            return OrcaManager.Instance.UnitSystem.ConvertFromBaseUnit("plane angle", angle);
        }

        private static double ToBaseAngle(double angle)
        {
            // Used whenever an angle typed by the user is stored back into ExportOptions.
            return OrcaManager.Instance.UnitSystem.ConvertToBaseUnit("plane angle", angle);
        }

        /// <summary>
        /// Prompts for a string until one is entered, nothing is entered or the prompt is cancelled.
        /// </summary>
        /// <returns>False if the prompt was cancelled.</returns>
        private static bool PromptForString(string prompt, string defaultValue, ref string value)
        {
            RMA.Rhino.MRhinoGetString gsString = new RMA.Rhino.MRhinoGetString();
            gsString.SetCommandPrompt(prompt);
            gsString.SetDefaultString(defaultValue);
            gsString.AcceptString(true);
            gsString.AcceptNumber(false);
            gsString.AcceptNothing(true);
            // value is assigned only on a string result. A nothing result leaves it as it was, and
            // any other result prompts again.
            while (true)
            {
                if (gsString.GetString() == IRhinoGet.result.@string)
                {
                    value = gsString.String();
                    return true;
                }
                if (gsString.GetResult() == IRhinoGet.result.cancel)
                {
                    return false;
                }
                if (gsString.GetResult() == IRhinoGet.result.nothing)
                {
                    return true;
                }
            }
        }

        #endregion
    }
}
