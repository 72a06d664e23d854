/*
 * Implements the OrcaProperties Rhino command, which edits document-wide plug-in settings held by
 * OrcaManager.Singleton after first passing an authorization check. Interactive runs show
 * OrcaSettingsForm. Scripted runs read every setting into locals, let the user change them through
 * nested command-line option prompts, and write them back to the manager only if the top-level
 * prompt ends without cancel. The helper prompts for ship directions, custom units and mesh
 * parameters each work on an object or temporaries the caller supplies, and return true only when
 * the caller should adopt the result. ConvertUnitsSymbolToLineManagerString and SortUnits rewrite
 * unit symbols into the text shown as option names and values.
 */
using System;
using System.Windows.Forms;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using RMA.Rhino;
using RMA.OpenNURBS;
using Rhino;
using FenleLio.Framework;
using FenleLio.Framework.Business;
using Pritatia.Forms;
using Pritatia.PlugIn;
using Pritatia.Utilities;

namespace Pritatia.Commands
{
    /// <summary>
    /// Rhino drives the command through the overrides below. RunCommand does the work, and the
    /// private static helpers are called only from its scripted branch.
    /// </summary>
    public class OrcaPropertiesCommand : MRhinoScriptCommand
    {
        /// <summary>
        /// Must return a unique id for every command plug-in.
        /// </summary>
        public override System.Guid CommandUUID()
        {
            // Rhino identifies the command by this GUID, so changing the value makes Rhino treat
            // it as a different command.
            return new Guid("da2451f3-52d5-4876-8a1a-61312eca8635");
        }


        public override string EnglishCommandName()
        {
            // The name typed at the Rhino command line or passed in scripts to start the command.
            return "OrcaProperties";
        }

        public override bool ContextHelpURL(ref string url)
        {
            // Builds a compiled-help (mk:@MSITStore) link to a topic inside a .chm file in a Help
            // folder beside the plug-in assembly. InvariantCulture keeps the formatting
            // independent of the user's culture, and returning true tells Rhino a link was
            // supplied.
            url = string.Format(System.Globalization.CultureInfo.InvariantCulture, 
                @"mk:@MSITStore:{0}/Help/Misadex.chm::/Orca_Properties__Units.htm", System.IO.Path.GetDirectoryName(PritatiaPlugInData.Singleton.OrcaPlugIn.Assembly.Location));
            return true;
        }

        /// <summary>
        /// Called by Rhino to run this command.
        /// </summary>
        public override IRhinoCommand.result RunCommand(IRhinoCommandContext context)
        {
            // Authorization gate: a threshold is derived from a seeded Random value and fixed
            // offsets, then reduced modulo 10000.
            TimeSpan ts = DateTime.Now.Date.TimeOfDay;
            int randSeed = new Random((int)(ts.TotalMilliseconds)).Next(1, 500);

            long time = 555L + ((long)(randSeed) * 223L) % 333L;

            long timeCheck = 0;
           
            timeCheck = timeCheck + time + 198024;
            timeCheck = timeCheck + 308580 + 41213745;
                             
            timeCheck %= 10000;
            string msg = null;
            long result = PritatiaMath.Max(ref msg, false, false);

            // The command runs only when the value from PritatiaMath.Max lies from timeCheck + 1
            // through timeCheck + 3. Otherwise msg, which that call fills through ref, is shown
            // with the vendor notice, and the command fails before any setting is read or changed.
            if (result <= timeCheck || result > timeCheck + 3)
            {
                MessageBox.Show(msg + "\n\nPlease contact your MisaDex vendor\nif you wish to purchase additional modules.", "MisaDex command not authorized", MessageBoxButtons.OK, MessageBoxIcon.Warning);

                return IRhinoCommand.result.failure;
            }

            // IsInteractive selects the dialog path. Non-interactive runs, such as scripts, fall
            // to the option prompts in the else branch.
            if (context.IsInteractive())
            {
                // One form instance is shown repeatedly. Retry is treated as a request to open
                // Rhino's Units document properties page and then show the form again.
                OrcaSettingsForm settingsForm = new OrcaSettingsForm();
                DialogResult dialogResult = DialogResult.Retry;

                // Starting with Retry guarantees the loop body runs at least once.
                while (dialogResult == DialogResult.Retry)
                {
                    dialogResult = settingsForm.ShowDialog();

                    // OK ends the command with success after regenerating the document display and
                    // flagging the document as modified.
                    if (dialogResult == DialogResult.OK)
                    {
                        RhUtil.RhinoApp().ActiveDoc().Regen();
                        RhUtil.RhinoApp().ActiveDoc().SetModifiedFlag(true);
                        return IRhinoCommand.result.success;
                    }

                    // RunScript runs Rhino's own properties command with echo on. When it returns,
                    // the while condition shows the same form again.
                    if (dialogResult == DialogResult.Retry)
                        Rhino.RhinoApp.RunScript("_DocumentPropertiesPage _Units", true);
                }

                // Any result other than OK or Retry, such as Cancel, ends the command as cancelled
                // without regenerating or flagging the document.
                return IRhinoCommand.result.cancel;
            }
            else
            {
                // Scripted path: every setting is copied into a local, edited through option
                // prompts, and committed in one block only when this top-level prompt finishes
                // without cancel.
                MRhinoGetOption go = new MRhinoGetOption();
                go.SetCommandPrompt("Select an option or <Enter>");
                // AcceptNothing lets Enter end the loop, which is the commit signal. Escape gives
                // cancel and discards every local edit made in any sub-prompt.
                go.AcceptNothing(true);

                // Each AddCommandOption call returns the index the option will report when picked.
                // The loop compares m_option_index against these saved values to dispatch.
                int opt_general = go.AddCommandOption(new MRhinoCommandOptionName("ProjectTitle"));
                int opt_companyName = go.AddCommandOption(new MRhinoCommandOptionName("CompanyName"));
                int opt_direction = go.AddCommandOption(new MRhinoCommandOptionName("Direction"));
                int opt_units = go.AddCommandOption(new MRhinoCommandOptionName("Units"));
                int opt_fluid = go.AddCommandOption(new MRhinoCommandOptionName("Fluid"));
                int opt_mesh = go.AddCommandOption(new MRhinoCommandOptionName("Mesh"));
                int opt_logo = go.AddCommandOption(new MRhinoCommandOptionName("LogoFile"));                
                int opt_view = go.AddCommandOption(new MRhinoCommandOptionName("View"));
                int opt_hydrostatics = go.AddCommandOption(new MRhinoCommandOptionName("Hydrostatics"));
                int opt_reports = go.AddCommandOption(new MRhinoCommandOptionName("Reports"));
                int opt_simericsmp = go.AddCommandOption(new MRhinoCommandOptionName("SimericsMp"));

                // Get the current state of some variables

                string proposedTitle = OrcaManager.Singleton.ProjectTitle;
                string compangyName = OrcaManager.Singleton.CompanyName;

                // Directions are kept as positions in the Enum.GetValues array rather than as enum
                // values, because GetConceptDirections works with list positions. They are turned
                // back into values with GetValue when committed.
                var temp = System.Enum.GetValues(typeof(ShipConceptDirection));

                // IndexOf returns -1 if the stored value is not found in the array.
                int forward = System.Array.IndexOf(temp, OrcaManager.Singleton.Forward);
                int up = System.Array.IndexOf(temp, OrcaManager.Singleton.Up);

                // New ShipUnits, OnMeshParameters and OnColor objects are built from the manager's
                // values. The prompts below edit these new objects, not the manager's, until the
                // commit block assigns them back.
                var shipUnits = new ShipUnits(OrcaManager.Singleton.ShipUnits);

                var temp2 = System.Enum.GetValues(typeof(DisplacerFluidType));
                // fluidDensityIndex is a position in the DisplacerFluidType values array. It
                // serves as the prompt default and, after the loop, selects the committed fluid
                // type.
                int fluidDensityIndex = System.Array.IndexOf(temp2, OrcaManager.Singleton.FluidType);

                // Density and gravitational constant are held here in SI. They are converted to
                // the current local units only for display in prompts, and replies are converted
                // back before storing.
                double fluidDensity = OrcaManager.Singleton.FluidDensity;

                double gravitationalConstant = OrcaManager.Singleton.GravitationalConstant;

                OnMeshParameters meshParameters = new OnMeshParameters(OrcaManager.Singleton.MeshParameters);
                
                string logoFileName = OrcaManager.Singleton.LogoFileName;

                bool gridLines = OrcaManager.Singleton.Gridlines;
                bool axes = OrcaManager.Singleton.Axes;
                bool worldAxes = OrcaManager.Singleton.WorldAxes;                
                bool controlPolygons = OrcaManager.Singleton.ControlPolygons;
                bool bowLeft = OrcaManager.Singleton.BowLeft;
                OnColor hullAssistantFrontColor = new OnColor(OrcaManager.Singleton.HullAssistantFrontColor);
                OnColor hullAssistantBackColor = new OnColor(OrcaManager.Singleton.HullAssistantBackColor);
                OnColor uColor = new OnColor(OrcaManager.Singleton.UColor);
                OnColor vColor = new OnColor(OrcaManager.Singleton.VColor);
                OnColor chineColor = new OnColor(OrcaManager.Singleton.ChineColor);
                // The line type is stored counting from 1, matching the Solid and Dashed list in
                // the View sub-prompt, which counts from 0.
                int controlPolygonLineType = OrcaManager.Singleton.OrcaDynamicAnalysisPolylineType;
                double heelThreshold = OrcaManager.Singleton.HeelThreshold;
                double trimThreshold = OrcaManager.Singleton.TrimThreshold;
                bool requirePreFloat = OrcaManager.Singleton.RequirePreFloat;
                double alphaFactor = OrcaManager.Singleton.AlphaFactor;
                OnColor alphaColor = new OnColor(OrcaManager.Singleton.AlphaColor);
                // Each of the four report types carries a custom-units flag and a path. Both are
                // edited together in the Reports sub-prompt and committed through
                // SetReportParameters.
                bool useCustomFluid = OrcaManager.Singleton.UseCustomFluidForReport(ReportType.HydroStatics);
                bool useCustomPlanning = OrcaManager.Singleton.UseCustomFluidForReport(ReportType.Planning);
                bool useCustomHoltrop = OrcaManager.Singleton.UseCustomFluidForReport(ReportType.Holtrop);
                bool useCustomWeight = OrcaManager.Singleton.UseCustomFluidForReport(ReportType.WeightAndCost);
                string hydroPath = OrcaManager.Singleton.ReportPath(ReportType.HydroStatics);
                string planningPath = OrcaManager.Singleton.ReportPath(ReportType.Planning);
                string holtropPath = OrcaManager.Singleton.ReportPath(ReportType.Holtrop);
                string weightPath = OrcaManager.Singleton.ReportPath(ReportType.WeightAndCost);
                
                string mpExecutablePath = OrcaManager.Singleton.MpExecutablePath;

                // Each pass handles one picked option and then continues. Any result other than
                // option, Enter and Escape alike, leaves the loop, and go.GetResult is checked
                // afterwards to decide whether to commit.
                for (; ; )
                {
                    if (go.GetOption() != IRhinoGet.result.option)
                        break;

                    if (go.Option().m_option_index == opt_general)
                    {
                        // A reply that is not a string, such as Escape here, keeps the previous
                        // title because of the continue below.
                        MRhinoGetString gs = new MRhinoGetString();
                        gs.SetCommandPrompt("Enter project title");
                        // The current value is shown quoted as the prompt default.
                        gs.SetCommandPromptDefault(string.Format("\"{0}\"", proposedTitle));
                        gs.GetString();

                        if (gs.GetResult() != IRhinoGet.result.@string)
                            continue;

                        string newTitle = gs.String();

                        // Empty input is ignored, so the title cannot be cleared from this prompt.
                        if (newTitle != "")
                            proposedTitle = newTitle;

                        continue;
                    }

                    if (go.Option().m_option_index == opt_companyName)
                    {
                        // Same pattern as the title: only a non-empty string replaces
                        // compangyName.
                        MRhinoGetString gs = new MRhinoGetString();
                        gs.SetCommandPrompt("Enter company name");
                        gs.SetCommandPromptDefault(string.Format("\"{0}\"", compangyName));
                        gs.GetString();

                        if (gs.GetResult() != IRhinoGet.result.@string)
                            continue;

                        string newCompanyName = gs.String();

                        if (newCompanyName != "")
                            compangyName = newCompanyName;

                        continue;
                    }               

                    if (go.Option().m_option_index == opt_direction)
                    {
                        // Temporaries are passed because GetConceptDirections writes its ref
                        // arguments while the user picks. A cancelled or rejected selection
                        // therefore leaves forward and up as they were.
                        int tempForward = forward;
                        int tempUp = up;

                        if (!GetConceptDirections(ref tempForward, ref tempUp))
                            continue;

                        forward = tempForward;
                        up = tempUp;
                        continue;
                    }

                    if (go.Option().m_option_index == opt_units)
                    {
                        // Clone makes the underscore replacement edit a copy, not the array
                        // GetUnitsNames returned. The underscored names are used only for display
                        // in the option list.
                        string[] unitsNames = shipUnits.GetUnitsNames().Clone() as string[];

                        for (int nameIndex = 0; nameIndex < unitsNames.Length; nameIndex++)
                        {
                            unitsNames[nameIndex] = unitsNames[nameIndex].Replace("-", "_");
                        }

                        // IsCurrentUnits matches against the manager's current units name to
                        // choose the initially selected entry. FindIndex gives -1 when no name
                        // matches.
                        int unitsChoice = Array.FindIndex(shipUnits.GetUnitsNames(), IsCurrentUnits);

                        MRhinoGetOption shipUnitOption = new MRhinoGetOption();
                        shipUnitOption.SetCommandPrompt("Select an option or <Enter>");
                        shipUnitOption.AcceptNothing(true);

                        // The list shows underscored names, but a pick is mapped back by position
                        // into GetUnitsNames, so SetCurrentUnitsByName receives the unaltered
                        // name.
                        int unitsIndex = shipUnitOption.AddCommandOptionList("Units", unitsNames, unitsChoice);
                        int customOption = shipUnitOption.AddCommandOption("SetCustomUnits");

                        // Loops until Enter or Escape. Changes applied to shipUnits in this
                        // sub-prompt stay in the local copy whichever way it ends, and reach the
                        // manager only at the final commit.
                        while (shipUnitOption.GetOption() == IRhinoGet.result.option)
                        {
                            if (shipUnitOption.Option().m_option_index == unitsIndex)
                            {
                                unitsChoice = shipUnitOption.Option().m_list_option_current;
                                shipUnits.SetCurrentUnitsByName(shipUnits.GetUnitsNames()[unitsChoice]);
                            }

                            if (shipUnitOption.Option().m_option_index == customOption)
                            {
                                // SetCustomUnits edits a separate ShipUnits built from the local
                                // one. Only a true result, meaning at least one unit changed, is
                                // folded back into shipUnits with SetUnits.
                                ShipUnits localShipUnits = new ShipUnits(shipUnits);

                                if (SetCustomUnits(ref localShipUnits))
                                {
                                    // The options are rebuilt so the Units list shows the entry
                                    // named custom, compared ignoring case, as selected. FindIndex
                                    // yields -1 if there is no such entry.
                                    unitsChoice = Array.FindIndex(unitsNames, item => item.ToLower().Equals("custom"));
                                    shipUnitOption.ClearCommandOptions();
                                    unitsIndex = shipUnitOption.AddCommandOptionList("Units", unitsNames, unitsChoice);
                                    customOption = shipUnitOption.AddCommandOption("SetCustomUnits");
                                    shipUnits.SetUnits(localShipUnits);
                                }
                            }
                        }

                        continue;
                    }

                    if (go.Option().m_option_index == opt_fluid)
                    {
                        MRhinoGetOption go2 = new MRhinoGetOption();
                        go2.SetCommandPrompt("Fluid Type");
                        // The cast to DisplacerFluidType[] lets the current type be read by
                        // position and shown as the default.
                        go2.SetCommandPromptDefault(((DisplacerFluidType[])temp2)[fluidDensityIndex].ToString());
                        go2.AcceptNothing(true);                        

                        // Options are added in enum order, and m_option_index counts from 1, so
                        // subtracting one recovers the position in temp2. For example, picking the
                        // third fluid gives index 2.
                        foreach (var fluid in temp2)
                            go2.AddCommandOption(fluid.ToString());

                        // Enter or Escape leaves the fluid type unchanged.
                        if (go2.GetOption() != IRhinoGet.result.option)
                            continue;

                        fluidDensityIndex = go2.Option().m_option_index - 1;

                        // Only a fluid named Other, compared case-insensitively, needs a density.
                        // Any named fluid keeps its new index and skips the density prompt.
                        if ("other" != temp2.GetValue(fluidDensityIndex).ToString().ToLower())
                            continue;

                        MRhinoGetNumber gn2 = new MRhinoGetNumber();
                        gn2.SetCommandPrompt("Fluid Density");
                        // The default shown is the SI density converted into the current local
                        // units, which may already reflect a Units change made earlier in this
                        // session.
                        gn2.SetDefaultNumber(shipUnits.ConvertValueFromSiComponent(DerivedDimension.Density, fluidDensity));
                        gn2.AcceptNothing(true);

                        // Non-positive numbers prompt again. Enter or Escape leaves the previous
                        // density, while the fluid type stays Other.
                        while (gn2.GetNumber() == IRhinoGet.result.number)
                        {
                            if (gn2.Number() > 0.0)
                            {
                                // The typed value is in display units and is converted to SI so it
                                // matches what the manager stores.
                                fluidDensity = shipUnits.ConvertValueToSiComponent(DerivedDimension.Density, gn2.Number());
                                break;
                            }
                        }

                        continue;
                    }

                    if (go.Option().m_option_index == opt_mesh)
                    {
                        // AskForOrcaMesh edits the object it is given, so a separate instance is
                        // passed and adopted only when it returns true.
                        OnMeshParameters newMeshParameters = new OnMeshParameters(meshParameters);

                        if (AskForOrcaMesh(ref newMeshParameters))
                            meshParameters = newMeshParameters;

                        continue;
                    }                                        

                    if (go.Option().m_option_index == opt_logo)
                    {
                        // Accepts a typed file name, the Browse option, or nothing.
                        MRhinoGetOption gotLogo = new MRhinoGetOption();
                        gotLogo.SetCommandPrompt("Enter the name of a logo file (192 x 72)");
                        gotLogo.AcceptString();
                        gotLogo.AcceptNothing();
                        gotLogo.AddCommandOption("Browse");
                        gotLogo.SetDefaultString(logoFileName);
                        gotLogo.GetString();

                        // Stays empty unless a string is typed or the browse dialog returns OK.
                        string logoFile = "";

                        if (gotLogo.GetResult() == IRhinoGet.result.@string)
                        {
                            logoFile = gotLogo.String();
                        }
                        else if (gotLogo.GetResult() == IRhinoGet.result.option)
                        {
                            // Show the file dialog

                            var dialog = new OpenFileDialog();
                            dialog.DefaultExt = "jpg";
                            // Filter order makes bitmaps the first choice shown. DefaultExt adds
                            // .jpg when the user types a name without an extension.
                            dialog.Filter = "Bitmap Files|*.bmp|JPEG Files|*.jpg|All files|*.*";
                            dialog.Title = "MisaDex Logo File";
                            dialog.FileName = logoFileName;

                            if (dialog.ShowDialog() == DialogResult.OK)
                                logoFile = dialog.FileName;
                        }

                        // A name is accepted when it is empty, which clears it; when it equals the
                        // current name, even if that file is no longer present; or when the file
                        // exists. Anything else prints a message and keeps the old name.
                        if (String.IsNullOrEmpty(logoFile) || logoFile == logoFileName || System.IO.File.Exists(logoFile))
                            logoFileName = logoFile;
                        else
                            RhUtil.RhinoApp().Print("The specified logo file does not exist");

                        continue;
                    }

                    if (go.Option().m_option_index == opt_view)
                    {
                        // View sub-prompt: each pick updates one local and loops until Enter or
                        // Escape. None of the edits is undone by Escape here; only the top-level
                        // cancel discards them.
                        MRhinoGetOption localGo = new MRhinoGetOption();
                        localGo.SetCommandPrompt("Select a view option to change");
                        localGo.AcceptNothing();

                        // Toggle values arrive in m_toggle_option_value, where non-zero means the
                        // second label, for example Show.
                        int gridLineOpt = localGo.AddCommandOptionToggle("Gridlines", "Hide", "Show", gridLines);
                        int axesOpt = localGo.AddCommandOptionToggle("Axes", "Hide", "Show", axes);
                        int worldAxesOpt = localGo.AddCommandOptionToggle("WorldAxes", "Hide", "Show", worldAxes);                        
                        int controlPolygonsOpt = localGo.AddCommandOptionToggle("ControlPolygonCulling", "Off", "On", controlPolygons);
                        int bowDirectionOpt = localGo.AddCommandOptionToggle("BowDirection", "Right", "Left", bowLeft);
                        // The color options have no branch in the loop below. Whatever they yield
                        // can reach the manager only through the OnColor objects passed here,
                        // which are the same objects written back at commit.
                        localGo.AddCommandOptionColor("FrontColor", hullAssistantFrontColor, "Hull Assistant Front Color");
                        localGo.AddCommandOptionColor("BackColor", hullAssistantBackColor, "Hull Assistant Back Color");
                        localGo.AddCommandOptionColor("UColor", uColor, "Control Polygon U Color");
                        localGo.AddCommandOptionColor("VColor", vColor, "Control Polygon V Color");
                        localGo.AddCommandOptionColor("ChineColor", chineColor, "Chine Color");
                        // The stored type counts from 1 while the list counts from 0. A stored 2
                        // shows Dashed, and picking Dashed, list position 1, stores 1 + 1 = 2.
                        int lineTypeOpt = localGo.AddCommandOptionList("LineType", new string[] { "Solid", "Dashed" }, controlPolygonLineType - 1);


                        while (true)
                        {
                            if (localGo.GetOption() != IRhinoGet.result.option)
                                break;

                            if (localGo.Option().m_option_index == gridLineOpt)
                            {
                                gridLines = localGo.Option().m_toggle_option_value != 0;
                                continue;
                            }

                            if (localGo.Option().m_option_index == axesOpt)
                            {
                                axes = localGo.Option().m_toggle_option_value != 0;
                                continue;
                            }

                            if (localGo.Option().m_option_index == worldAxesOpt)
                            {
                                worldAxes = localGo.Option().m_toggle_option_value != 0;
                                continue;
                            }

                            if (localGo.Option().m_option_index == controlPolygonsOpt)
                            {
                                controlPolygons = localGo.Option().m_toggle_option_value != 0;
                                continue;
                            }

                            if (localGo.Option().m_option_index == bowDirectionOpt)
                            {
                                bowLeft = localGo.Option().m_toggle_option_value != 0;
                                continue;
                            }

                            if (localGo.Option().m_option_index == lineTypeOpt)
                            {
                                controlPolygonLineType = localGo.Option().m_list_option_current + 1;
                                continue;
                            }
                        }

                        continue;
                    }

                    if (go.Option().m_option_index == opt_hydrostatics)
                    {
                        MRhinoGetOption localGo = new MRhinoGetOption();
                        localGo.SetCommandPrompt("Select a hydrostatics option to change");
                        localGo.AcceptNothing();

                        
                        // The number picked comes back in m_number_option_value and is stored as
                        // typed, without unit conversion.
                        int headThresholdOpt = localGo.AddCommandOptionNumber(new MRhinoCommandOptionName("HeelThreshold"), new MRhinoGet.DoubleOption(heelThreshold), 
                                                                              "Enter the heel threshold", false, 0.0, 180.0, 2);

                        int trimThresholdOpt = localGo.AddCommandOptionNumber(new MRhinoCommandOptionName("TrimThreshold"), new MRhinoGet.DoubleOption(trimThreshold),
                                                                              "Enter the trim threshold", false, 0.0, 180.0, 2);

                        // A non-zero toggle value means Yes.
                        int requirePreFloatOpt = localGo.AddCommandOptionToggle("RequirePreFloat", "No", "Yes", requirePreFloat);

                        int alphaFactorOpt = localGo.AddCommandOptionNumber(new MRhinoCommandOptionName("SecAreaCrvFactor"), new MRhinoGet.DoubleOption(alphaFactor),
                                                                              "Enter the sectional area curve factor", false, 0.0, 180.0, 2);                                                    

                        // As with the view colors, SecAreaCrvColor has no handler in the loop and
                        // works only through the alphaColor object.
                        localGo.AddCommandOptionColor("SecAreaCrvColor", alphaColor, "Enter the sectional area curve color");

                        // The default is shown in the current local units, converted from the SI
                        // value held in gravitationalConstant. The reply is converted back to SI
                        // below.
                        int gravConstOpt = localGo.AddCommandOptionNumber(new MRhinoCommandOptionName("GravitationalConstant"),
                                                                              new MRhinoGet.DoubleOption(shipUnits.ConvertValueFromSiComponent(DerivedDimension.Acceleration, gravitationalConstant)),
                                                                              "Enter the desired gravitational constant", false);

                        while (true)
                        {
                            if (localGo.GetOption() != IRhinoGet.result.option)
                                break;

                            if (localGo.Option().m_option_index == headThresholdOpt)
                            {
                                heelThreshold = localGo.Option().m_number_option_value;
                                continue;
                            }

                            if (localGo.Option().m_option_index == trimThresholdOpt)
                            {
                                trimThreshold = localGo.Option().m_number_option_value;
                                continue;
                            }

                            if (localGo.Option().m_option_index == requirePreFloatOpt)
                            {
                                requirePreFloat = localGo.Option().m_toggle_option_value != 0;
                                continue;
                            }

                            if (localGo.Option().m_option_index == alphaFactorOpt)
                            {
                                alphaFactor = localGo.Option().m_number_option_value;
                                continue;
                            }                          

                            if (localGo.Option().m_option_index == gravConstOpt)
                            {
                                gravitationalConstant = shipUnits.ConvertValueToSiComponent(DerivedDimension.Acceleration, localGo.Option().m_number_option_value);
                                continue;
                            }
                        }

                        continue;
                    }

                    if (go.Option().m_option_index == opt_reports)
                    {
                        MRhinoGetOption localGo = new MRhinoGetOption();
                        localGo.SetCommandPrompt("Select a hydrostatics option to change");
                        localGo.AcceptNothing();

                        // Each toggle pairs a custom-units flag with a path. Turning one on asks
                        // for the path straight away; turning it off clears the flag but keeps the
                        // stored path.
                        int hydrostaticsReportCustomUnitsOpt = localGo.AddCommandOptionToggle("HydroReportUseCustom", "No", "Yes", useCustomFluid);                        
                        int planningReportCustomUnitsOpt = localGo.AddCommandOptionToggle("PlaningReportUseCustom", "No", "Yes", useCustomPlanning);                        
                        int holtropReportCustomUnitsOpt = localGo.AddCommandOptionToggle("HoltropReportUseCustom", "No", "Yes", useCustomHoltrop);                        
                        int weightReportCustomUnitsOpt = localGo.AddCommandOptionToggle("WeightReportUseCustom", "No", "Yes", useCustomWeight);                        

                        while (true)
                        {
                            if (localGo.GetOption() != IRhinoGet.result.option)
                                break;

                            if (localGo.Option().m_option_index == hydrostaticsReportCustomUnitsOpt)
                            {
                                useCustomFluid = localGo.Option().m_toggle_option_value != 0;

                                if (!useCustomFluid)
                                    continue;

                                MRhinoGetString gs3 = new MRhinoGetString();
                                gs3.SetCommandPrompt("Enter hydrostatics report path");
                                gs3.SetCommandPromptDefault(string.Format("\"{0}\"", hydroPath));
                                gs3.GetString();

                                // A reply that is not a string keeps the previous path while the
                                // flag stays on.
                                if (gs3.GetResult() != IRhinoGet.result.@string)
                                    continue;

                                hydroPath = gs3.String();
                                continue;
                            }

                            if (localGo.Option().m_option_index == planningReportCustomUnitsOpt)
                            {
                                useCustomPlanning = localGo.Option().m_toggle_option_value != 0;

                                if (!useCustomPlanning)
                                    continue;

                                MRhinoGetString gs3 = new MRhinoGetString();
                                gs3.SetCommandPrompt("Enter planing report path");
                                gs3.SetCommandPromptDefault(string.Format("\"{0}\"", planningPath));
                                gs3.GetString();

                                if (gs3.GetResult() != IRhinoGet.result.@string)
                                    continue;

                                planningPath = gs3.String();
                                continue;
                            }

                            if (localGo.Option().m_option_index == holtropReportCustomUnitsOpt)
                            {
                                useCustomHoltrop = localGo.Option().m_toggle_option_value != 0;

                                if (!useCustomHoltrop)
                                    continue;

                                MRhinoGetString gs3 = new MRhinoGetString();
                                gs3.SetCommandPrompt("Enter Holtrop report path");
                                gs3.SetCommandPromptDefault(string.Format("\"{0}\"", holtropPath));
                                gs3.GetString();

                                if (gs3.GetResult() != IRhinoGet.result.@string)
                                    continue;

                                holtropPath = gs3.String();
                                continue;
                            }

                            if (localGo.Option().m_option_index == weightReportCustomUnitsOpt)
                            {
                                // Same pattern as the other reports, except that the prompt asks
                                // for a name.
                                useCustomWeight = localGo.Option().m_toggle_option_value != 0;

                                if (!useCustomWeight)
                                    continue;

                                MRhinoGetString gs3 = new MRhinoGetString();
                                gs3.SetCommandPrompt("Enter weight report name");
                                gs3.SetCommandPromptDefault(string.Format("\"{0}\"", weightPath));
                                gs3.GetString();

                                if (gs3.GetResult() != IRhinoGet.result.@string)
                                    continue;

                                weightPath = gs3.String();
                                continue;
                            }
                        }

                        continue;
                    }

                    if (go.Option().m_option_index == opt_simericsmp)
                    {
                        // A reply that is not a string keeps the old path. There is no continue
                        // here, but this is the last check in the loop body, so control returns to
                        // GetOption anyway.
                        MRhinoGetString gs4 = new MRhinoGetString();
                        gs4.SetCommandPrompt("Enter SimericsMP exectutable path");
                        gs4.SetCommandPromptDefault(string.Format("\"{0}\"", mpExecutablePath));
                        gs4.GetString();

                        if (gs4.GetResult() != IRhinoGet.result.@string)
                            continue;

                        mpExecutablePath = gs4.String();
                    }
                }

                // Cancel discards every edit. Any other ending, such as Enter, falls through to
                // the commit below.
                if (go.GetResult() == IRhinoGet.result.cancel)
                    return IRhinoCommand.result.cancel;

                // Set the manager
                OrcaManager.Singleton.ProjectTitle = proposedTitle;
                OrcaManager.Singleton.CompanyName = compangyName;
                // Positions are mapped back to enum values through the same Enum.GetValues array
                // they came from.
                OrcaManager.Singleton.Forward = (ShipConceptDirection)(temp.GetValue(forward));
                OrcaManager.Singleton.Up = (ShipConceptDirection)(temp.GetValue(up));
                OrcaManager.Singleton.ShipUnits.SetUnits(shipUnits);
                OrcaManager.Singleton.FluidType = ((DisplacerFluidType[])temp2)[fluidDensityIndex];
                OrcaManager.Singleton.LogoFileName = logoFileName;

                // Density is written only for Other, so choosing a named fluid leaves the
                // manager's stored density as it was.
                if ("other" == temp2.GetValue(fluidDensityIndex).ToString().ToLower())
                    OrcaManager.Singleton.FluidDensity = fluidDensity;

                OrcaManager.Singleton.SetMeshParameters(meshParameters);
                // The document is flagged as modified once committing starts, whether or not any
                // value differs from before.
                RhUtil.RhinoApp().ActiveDoc().SetModifiedFlag(true);

                // The display settings must be assigned before the view manager call below, which
                // reads them back from the manager.
                OrcaManager.Singleton.Gridlines = gridLines;
                OrcaManager.Singleton.Axes = axes;
                OrcaManager.Singleton.WorldAxes = worldAxes;            
                OrcaManager.Singleton.ControlPolygons = controlPolygons;
                OrcaManager.Singleton.BowLeft = bowLeft;
                OrcaManager.Singleton.HullAssistantFrontColor = hullAssistantFrontColor;
                OrcaManager.Singleton.HullAssistantBackColor = hullAssistantBackColor;
                OrcaManager.Singleton.UColor = uColor;
                OrcaManager.Singleton.VColor = vColor;
                OrcaManager.Singleton.ChineColor = chineColor;
                OrcaManager.Singleton.OrcaDynamicAnalysisPolylineType = controlPolygonLineType;
                OrcaManager.Singleton.HeelThreshold = heelThreshold;
                OrcaManager.Singleton.TrimThreshold = trimThreshold;
                OrcaManager.Singleton.RequirePreFloat = requirePreFloat;
                OrcaManager.Singleton.AlphaFactor = alphaFactor;
                OrcaManager.Singleton.AlphaColor = alphaColor;
                OrcaManager.Singleton.GravitationalConstant = gravitationalConstant;
                OrcaManager.Singleton.SetReportParameters(ReportType.HydroStatics, useCustomFluid, hydroPath);
                OrcaManager.Singleton.SetReportParameters(ReportType.Planning, useCustomPlanning, planningPath);
                OrcaManager.Singleton.SetReportParameters(ReportType.Holtrop, useCustomHoltrop, holtropPath);
                OrcaManager.Singleton.SetReportParameters(ReportType.WeightAndCost, useCustomWeight, weightPath);
                OrcaManager.Singleton.MpExecutablePath = mpExecutablePath;

                // Tell the view manager about the changed display settings

                ViewManager.ViewManagerUpdateUnits(OrcaManager.Singleton.UColor, OrcaManager.Singleton.VColor, 
                    OrcaManager.Singleton.ChineColor, OrcaManager.Singleton.OrcaDynamicAnalysisPolylineType);

                // Regen the view so that changes appear
                RhUtil.RhinoApp().ActiveDoc().Regen();

                // Reached only after every setting has been committed and the view regenerated.
                return IRhinoCommand.result.success;
            }
        }

        /// <summary>
        /// Predicate for Array.FindIndex. string.Equals compares the manager's current units name
        /// ordinally, so case and hyphens must match exactly.
        /// </summary>
        private static bool IsCurrentUnits(string unitsName)
        {
            return OrcaManager.Singleton.ShipUnits.GetCurrentUnitsName().Equals(unitsName);
        }

        /// <summary>
        /// Prompts for forward and up as positions in the ShipConceptDirection values array,
        /// updating the ref arguments as each list pick arrives. Returns true only when Enter ends
        /// the prompt with the two directions on different axes. Escape returns false, and so does
        /// a pair on one axis, such as ShipForward with ShipAft.
        /// </summary>
        private static bool GetConceptDirections(ref int forward, ref int up)
        {

            // These starting values are overwritten before they are read.
            ShipConceptDirection newForward = ShipConceptDirection.ShipForward;
            ShipConceptDirection newUp = ShipConceptDirection.ShipForward;

            var temp = System.Enum.GetValues(typeof(ShipConceptDirection));

            List<MRhinoCommandOptionValue> enumOptionList = new List<MRhinoCommandOptionValue>();
            // Enum.GetNames and Enum.GetValues list members in the same order, so a list position
            // maps to the matching value in temp.
            string[] directionTypes = System.Enum.GetNames(typeof(ShipConceptDirection));
            int op = 0;

            while (op < directionTypes.Length)
            {
                string fluidType = directionTypes[op];
                enumOptionList.Add(new MRhinoCommandOptionValue(fluidType));
                op++;
            }


            MRhinoGetOption go = new MRhinoGetOption();
            go.SetCommandPrompt("Select a direction option or <Enter>");
            go.AcceptNothing(true);

            // The incoming forward and up positions become the initially selected entries of the
            // two lists.
            int forwardIndex = go.AddCommandOptionList(new MRhinoCommandOptionName("Forward"), enumOptionList.ToArray(), forward);
            int upIndex = go.AddCommandOptionList(new MRhinoCommandOptionName("Up"), enumOptionList.ToArray(), up);

            // Loops while options are picked. The first non-option result either cancels or is
            // validated once, and the method then returns.
            while (true)
            {
                if (go.GetOption() == IRhinoGet.result.option)
                {
                    if (go.Option().m_option_index == forwardIndex)
                    {
                        forward = go.Option().m_list_option_current;                 
                        continue;
                    }

                    if (go.Option().m_option_index == upIndex)
                    {
                        up = go.Option().m_list_option_current;
                    }

                    continue;
                }

                // Escape leaves the ref arguments holding whatever was picked, so callers pass
                // temporaries.
                if (go.GetResult() == IRhinoGet.result.cancel)
                    return false;

                newForward = (ShipConceptDirection)temp.GetValue(forward);
                newUp = (ShipConceptDirection)temp.GetValue(up);

                // A valid pair needs forward and up on different axes, the axes being
                // ShipForward/ShipAft, ShipVertical/ShipVerticalReversed and
                // ShipPort/ShipStarboard. For example, forward ShipForward with up ShipVertical
                // passes, while up ShipAft prints the message and returns false.
                switch (newForward)
                {
                    case ShipConceptDirection.ShipForward:
                    case ShipConceptDirection.ShipAft:

                        if (newUp == ShipConceptDirection.ShipForward || newUp == ShipConceptDirection.ShipAft)
                        {
                            RhUtil.RhinoApp().Print("Incompatible forward and up directions selected.\n");
                            return false;
                        }

                        break;
                    
                    case ShipConceptDirection.ShipVertical:
                    case ShipConceptDirection.ShipVerticalReversed:

                         if (newUp == ShipConceptDirection.ShipVertical || newUp == ShipConceptDirection.ShipVerticalReversed)
                        {
                            RhUtil.RhinoApp().Print("Incompatible forward and up directions selected.");
                            return false;
                        }

                        break;
                    
                    case ShipConceptDirection.ShipPort:
                    case ShipConceptDirection.ShipStarboard:
                         
                         if (newUp == ShipConceptDirection.ShipPort || newUp == ShipConceptDirection.ShipStarboard)
                        {
                            RhUtil.RhinoApp().Print("Incompatible forward and up directions selected.");
                            return false;
                        }

                         break;
                    default:
                         // Reached only by a ShipConceptDirection member outside the six handled
                         // here.
                         throw new KeyNotFoundException("Unexpected ShipConceptDirection encountered in OrcaProperties.");
                }

                break;

            }

            return true;
        }

        /// <summary>
        /// Lets the user choose a unit for each dimension of shipUnits, with one option per
        /// dimension. Edits go into tempNewUnits, while newUnits keeps the starting units for
        /// comparison. On Enter, if any dimension differs, shipUnits becomes a Custom set listing
        /// every dimension as dimension.symbol and true is returned. An unchanged set or Escape
        /// returns false and leaves shipUnits alone.
        /// </summary>
        private static bool SetCustomUnits(ref ShipUnits shipUnits)
        {
            Dictionary<int, UnitBasis> optionDictionary;

            UnitsManager um = UnitsManager.Singleton;

            Dictionary<string, string> newUnits = new Dictionary<string, string>();

            var dimensions = shipUnits.GetUnitsDimensions();            

            int unitIndex = 0;

            while (unitIndex < dimensions.Length)
            {
                String dimension = dimensions[unitIndex];
                // Dictionary.Add throws ArgumentException if GetUnitsDimensions repeats a
                // dimension.
                newUnits.Add(dimension, shipUnits.GetUnitForDimension(dimension));
                unitIndex++;
            }

            // Working copy for edits. newUnits stays as the baseline that decides whether anything
            // changed.
            Dictionary<string, string> tempNewUnits = new Dictionary<string, string>(newUnits);

            MRhinoGetOption unitsGetOption = new MRhinoGetOption();
            unitsGetOption.SetCommandPrompt("Select an option or <Enter>");
            unitsGetOption.AcceptNothing(true);

            int[] promptOptions = new int[newUnits.Count];
            int optionCount = 0;

            foreach (var key in newUnits.Keys)
            {
                // Option names are the dimension strings themselves, so the picked dimension can
                // be read back from m_english_option_name. The option value shows the current
                // symbol rewritten, for example kg/m^3 as kg_per_m_3.
                promptOptions[optionCount++] = unitsGetOption.AddCommandOption(new MRhinoCommandOptionName(key), new MRhinoCommandOptionValue(ConvertUnitsSymbolToLineManagerString(newUnits[key])));
            }

            while (unitsGetOption.GetOption() == IRhinoGet.result.option)
            {
                // Finds which dimension option, if any, was picked. Only matching indexes are
                // handled.
                for (int promptIndex = 0; promptIndex < promptOptions.Length; promptIndex++)
                {
                    if (unitsGetOption.Option().m_option_index != promptOptions[promptIndex])
                        continue;

                    string dimensionType = unitsGetOption.Option().m_english_option_name;
                    // Candidate units for the dimension. SortUnits keys them by symbol, or by unit
                    // name where symbols differ only in case.
                    IList<UnitBasis> basisArray = um.GetUnitsByDimension(dimensionType);                   
                    Dictionary<string, UnitBasis> units = SortUnits(basisArray);

                    MRhinoGetString gs = new MRhinoGetString();
                    gs.SetCommandPrompt(dimensionType);
                    gs.SetCommandPromptDefault(ConvertUnitsSymbolToLineManagerString(tempNewUnits[dimensionType]));
                    gs.AcceptNothing(true);

                    optionDictionary = new Dictionary<int, UnitBasis>();

                    foreach (var item in units)
                    {
                        // Each candidate becomes a clickable option, and optionDictionary maps its
                        // option index back to the UnitBasis. Indexes that are not above zero are
                        // not recorded.
                        int unitOption = gs.AddCommandOption(ConvertUnitsSymbolToLineManagerString(item.Key));

                        if (unitOption > 0)
                            optionDictionary.Add(unitOption, item.Value);
                    }

                    // A typed reply must equal a unit's Symbol exactly as stored, not the
                    // rewritten option text. If a symbol were kg/m^3, typing kg/m^3 would match
                    // while kg_per_m_3 would not.
                    if (gs.GetString() == IRhinoGet.result.@string)
                    {
                        string newUnit = gs.String();
                        bool symbolNotFound = true;

                        if (!String.IsNullOrEmpty(newUnit))
                        {
                            foreach (var item in basisArray)
                            {
                                if (item.Symbol == newUnit)
                                {
                                    symbolNotFound = false;
                                    tempNewUnits[dimensionType] = item.Symbol;
                                    break;
                                }
                            }
                        }

                        // Empty or unmatched input prints a message and leaves the dimension's
                        // unit unchanged.
                        if (symbolNotFound)
                            RhUtil.RhinoApp().Print(string.Format("Could not find a unit symbol matching \"{0}\".\n", gs.String()));
                    }
                    else if (gs.Option() != null)
                    {
                        // A clicked unit option maps through optionDictionary. An index not
                        // recorded there throws rather than picking a wrong unit.
                        int newUnitOption = gs.Option().m_option_index;

                        if (!optionDictionary.ContainsKey(newUnitOption))
                            throw new KeyNotFoundException("Unexpected unit option encountered in OrcaProperties.");

                        tempNewUnits[dimensionType] = optionDictionary[newUnitOption].Symbol;
                    }
                }

                // After each pick, the options are cleared and re-added from tempNewUnits so they
                // show the latest choices, and promptOptions is refilled with the new indexes.
                optionCount = 0;
                unitsGetOption.ClearCommandOptions();

                foreach (var key in tempNewUnits.Keys)
                {
                    promptOptions[optionCount++] = unitsGetOption.AddCommandOption(new MRhinoCommandOptionName(key), new MRhinoCommandOptionValue(ConvertUnitsSymbolToLineManagerString(tempNewUnits[key])));
                }
            }

            // Escape discards all choices made in this prompt.
            if (unitsGetOption.GetResult() == IRhinoGet.result.cancel)
                return false;

            // Finds the first dimension whose unit changed. One change is enough to write the
            // whole set, unchanged dimensions included.
            foreach (var item in tempNewUnits)
            {
                string oldUnit;

                if (!newUnits.TryGetValue(item.Key, out oldUnit))
                    throw new KeyNotFoundException("Unexpected custom unit error encountered in OrcaProperties.");

                if (oldUnit.Equals(item.Value))
                    continue;

                List<string> customUnits = new List<string>();

                foreach (var unit in tempNewUnits)
                {
                    // Each entry joins dimension and symbol with a dot. A dimension X set to
                    // symbol m is written as X.m.
                    customUnits.Add(string.Format("{0}.{1}", unit.Key, unit.Value));
                }

                shipUnits.SetUnits("Custom", customUnits);

                return true;
            }

            // Reached when every dimension still has its starting unit.
            return false;
        
        }

        /// <summary>
        /// Asks whether to use the plug-in's default mesh settings or edit custom values. Enter or
        /// Escape at this first prompt returns false. Picking OrcaDefault replaces the reference
        /// with OrcaManager.Singleton.OrcaMeshDefaults and returns true. Custom edits the given
        /// object field by field until Enter, which returns true, or Escape, which returns false
        /// after any fields already edited have changed.
        /// </summary>
        private static bool AskForOrcaMesh(ref OnMeshParameters onMeshParameters)
        {
            int i;

            MRhinoGetOption go = null;

            MRhinoGetOption go2 = null;

            // The cast selects the comparison operator for a null check. The message text is
            // passed as the exception's single argument.
            if ((OnMeshParameters)null == onMeshParameters)
            {
                throw new ArgumentNullException("Could not get valid mesh parameters from OrcaManager.");
            }

            go2 = new MRhinoGetOption();
            go2.SetCommandPrompt("Orca mesh quality");
            // The default label reflects whether the given parameters compare equal to the
            // manager's defaults with the == operator.
            go2.SetCommandPromptDefault((onMeshParameters == OrcaManager.Singleton.OrcaMeshDefaults ? "OrcaDefault" : "Custom"));
            go2.AcceptNothing(true);
            go2.AddCommandOption("OrcaDefault");
            go2.AddCommandOption("Custom");

            if (go2.GetOption() != IRhinoGet.result.option)
                return false;

            // Options count from 1 in the order added, so 1 is OrcaDefault and 2 is Custom. Any
            // pick other than 2 takes the defaults.
            if (2 != go2.Option().m_option_index)
            {
                onMeshParameters = OrcaManager.Singleton.OrcaMeshDefaults;

                return true;
            }

            go = new MRhinoGetOption();

            go.AcceptNothing(true);

            go.SetCommandPrompt("Custom mesh");

            // The ten options are added in a fixed order that the switch below relies on: Density
            // is 1, continuing down to SimplePlanes as 10. Inserting or reordering an option means
            // renumbering the cases.
            go.AddCommandOptionNumber(new MRhinoCommandOptionName("Density"), new MRhinoGet.DoubleOption(onMeshParameters.m_relative_tolerance));
            go.AddCommandOptionNumber(new MRhinoCommandOptionName("MaxAngle"), new MRhinoGet.DoubleOption(onMeshParameters.m_grid_angle));
            go.AddCommandOptionNumber(new MRhinoCommandOptionName("AspectRatio"), new MRhinoGet.DoubleOption(onMeshParameters.m_grid_aspect_ratio));
            go.AddCommandOptionNumber(new MRhinoCommandOptionName("MinEdgeLength"), new MRhinoGet.DoubleOption(onMeshParameters.m_min_edge_length));
            go.AddCommandOptionNumber(new MRhinoCommandOptionName("MaxEdgeLength"), new MRhinoGet.DoubleOption(onMeshParameters.m_max_edge_length));
            go.AddCommandOptionNumber(new MRhinoCommandOptionName("MaxEdgeSrf"), new MRhinoGet.DoubleOption(onMeshParameters.m_tolerance));
            go.AddCommandOptionInteger(new MRhinoCommandOptionName("GridQuads"), new MRhinoGet.IntegerOption(onMeshParameters.m_grid_min_count));
            go.AddCommandOptionToggle(new MRhinoCommandOptionName("Refine"), new MRhinoCommandOptionValue("False"), new MRhinoCommandOptionValue("True"), new MRhinoGet.BooleanOption(onMeshParameters.m_bRefine).Value, new MRhinoGet.BooleanOption(onMeshParameters.m_bRefine));
            go.AddCommandOptionToggle(new MRhinoCommandOptionName("JaggedSeams"), new MRhinoCommandOptionValue("False"), new MRhinoCommandOptionValue("True"), new MRhinoGet.BooleanOption(onMeshParameters.m_bJaggedSeams).Value, new MRhinoGet.BooleanOption(onMeshParameters.m_bJaggedSeams));
            go.AddCommandOptionToggle(new MRhinoCommandOptionName("SimplePlanes"), new MRhinoCommandOptionValue("False"), new MRhinoCommandOptionValue("True"), new MRhinoGet.BooleanOption(onMeshParameters.m_bSimplePlanes).Value, new MRhinoGet.BooleanOption(onMeshParameters.m_bSimplePlanes));

            for (; ; )
            {
                // Enter returns true with the edits kept. Escape returns false, though fields
                // already set on the object stay set; callers pass a separate instance for that
                // reason.
                if (go.GetOption() != IRhinoGet.result.option)
                    return go.GetResult() != IRhinoGet.result.cancel;

                i = go.Option().m_option_index;
                switch (i)
                {
                    case 1:
                        onMeshParameters.m_relative_tolerance = go.Option().m_number_option_value;
                        continue;
                    case 2:
                        onMeshParameters.m_grid_angle = go.Option().m_number_option_value;
                        continue;
                    case 3:
                        onMeshParameters.m_grid_aspect_ratio = go.Option().m_number_option_value;
                        continue;
                    case 4:
                        onMeshParameters.m_min_edge_length = go.Option().m_number_option_value;
                        continue;
                    case 5:
                        onMeshParameters.m_max_edge_length = go.Option().m_number_option_value;
                        continue;
                    case 6:
                        onMeshParameters.m_tolerance = go.Option().m_number_option_value;
                        continue;
                    case 7:
                        // GridQuads is added as an integer option, but its value is read from
                        // m_number_option_value and truncated by the cast.
                        onMeshParameters.m_grid_min_count = (int)(go.Option().m_number_option_value);
                        continue;
                    case 8:
                        // The toggle result arrives in m_toggle_option_value, as it does
                        // elsewhere in this file.
                        onMeshParameters.m_bRefine = go.Option().m_toggle_option_value != 0;
                        continue;
                    case 9:
                        onMeshParameters.m_bJaggedSeams = go.Option().m_toggle_option_value != 0;
                        continue;
                    case 10:
                        onMeshParameters.m_bSimplePlanes = go.Option().m_toggle_option_value != 0;
                        continue;
                    default:
                        // Reached only for an option index outside the ten added above.
                        throw new KeyNotFoundException("Unexpected MRhinoGetOption error encountered in OrcaProperties.");
                }
            }
        }

        /// <summary>
        /// Rewrites a unit symbol into option text: whitespace is removed, / becomes _per_, -
        /// becomes _, and a letter run followed by ^2, ^3 or ^4 gets _2, _3 or _4. For example, kg
        /// / m^3 becomes kg/m^3, then kg_per_m^3, then kg_per_m_3.
        /// </summary>
        private static string ConvertUnitsSymbolToLineManagerString(string str)
        {
            str = System.Text.RegularExpressions.Regex.Replace(str, @"\s", "");
            str = System.Text.RegularExpressions.Regex.Replace(str, @"/", "_per_");
            str = System.Text.RegularExpressions.Regex.Replace(str, @"\-", "_");
            // Only exponents 2 to 4 directly after letters are rewritten. A caret after a digit or
            // bracket, or a higher exponent such as ^5, is left as is.
            str = System.Text.RegularExpressions.Regex.Replace(str, @"([A-Za-z]+)(\^[2])", "$1_2");
            str = System.Text.RegularExpressions.Regex.Replace(str, @"([A-Za-z]+)(\^[3])", "$1_3");
            str = System.Text.RegularExpressions.Regex.Replace(str, @"([A-Za-z]+)(\^[4])", "$1_4");
            return str;
        }

        /// <summary>
        /// Builds a dictionary of the units keyed by their symbols, using the unit name
        /// where symbols only differ by case
        /// </summary>
        /// <param name="units"></param>
        private static Dictionary<string, UnitBasis> SortUnits(IList<UnitBasis> units)
        {
            // The duplicate removal below edits the list passed in, so the caller's IList loses
            // entries too. SetCustomUnits later searches that same list for typed symbols.
            string[] symbols;

            // Remove any duplicate unit names in the IList

            for (int i = 0; i < units.Count; i++)
            {
                for (int j = 0; j < units.Count; j++)
                {
                    if (j == i)
                        continue;

                    // When two entries share a UnitName, the entry at j is removed and the one at
                    // i is kept.
                    if (units[i].UnitName == units[j].UnitName)
                    {
                        units.Remove(units[j]);
                    }
                }
            }

            symbols = new string[units.Count];

            Dictionary<string, UnitBasis> dict = new Dictionary<string, UnitBasis>();

            int counter = 0;

            while (counter < units.Count)
            {
                symbols[counter] = units[counter].Symbol;
                // Dictionary.Add throws ArgumentException if two remaining units have exactly the
                // same symbol.
                dict.Add(units[counter].Symbol, units[counter]);
                counter++;
            }

            // Where two symbols match ignoring case, both entries are re-keyed by unit name so
            // each option reads distinctly on the command line. For example, symbols Mm and mm
            // become two keys holding their unit names.
            for (int i = 0; i < units.Count; i++)
            {
                for (int j = 0; j < units.Count; j++)
                {
                    if (i == j)
                        continue;

                    if (symbols[i].ToLower() != symbols[j].ToLower())
                        continue;

                    dict.Remove(symbols[i]);
                    dict.Add(units[i].UnitName, units[i]);

                    dict.Remove(symbols[j]);
                    dict.Add(units[j].UnitName, units[j]);

                    // symbols is updated so that later comparisons in these loops use the unit
                    // names, not the symbols that clashed.
                    symbols[i] = units[i].UnitName;
                    symbols[j] = units[j].UnitName;
                }            
            }           
                     

            // Keys are symbols, or unit names for clashing symbols, and SetCustomUnits passes each
            // key through ConvertUnitsSymbolToLineManagerString to label an option.
            return dict;
        }
}

}
