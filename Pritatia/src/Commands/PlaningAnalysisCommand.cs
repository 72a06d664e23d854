/*
 * Runs a planing-hull resistance and powering analysis on one surface or polysurface picked in
 * Rhino, after first passing a module-authorization check. When run interactively, the command
 * hands the picked object and any design stability simulation to a reused dialog form. When that
 * dialog returns Retry, the command leaves the dialog to collect a propeller point, a shaft
 * direction or a new design simulation, then shows the dialog again. When scripted, it preloads
 * values from the design simulation and applies defaults. It then reads command-line options and
 * drives the drag library through hull setup, mass and geometry setup, and calculation, in that
 * order. Results go either to a CSV file or to a report window.
 */
using System;
using System.Globalization;
using System.IO;
using System.Text;
using System.Windows.Forms;

using RMA.OpenNURBS;
using RMA.Rhino;

using Pritatia.Forms;
using FenleLio.Math;
using FenleLio.ProductModel;
using Pritatia.Stability;
using Pritatia.Utilities;

namespace Pritatia.Commands
{
    /// <summary>
    ///Calculates the planing speeds for Savitsky hulls
    /// </summary>
    public class PlaningAnalysisCommand
        : RMA.Rhino.MRhinoScriptCommand
    {

        #region IRhinoCommand Members
        /// <summary>
        /// Gets the command's unique identifier.
        /// </summary>
        /// <returns>The command's unique identifier.</returns>
        public override System.Guid CommandUUID()
        {
            // Rhino identifies the command by this fixed GUID, so changing it makes Rhino treat
            // the command as a different one.
            return new Guid(@"{50091c4a-1cac-4dcc-b2ef-3d72c26f6fea}");
        }

        /// <summary>
        /// Gets the English command name.
        /// </summary>
        /// <returns>The English command name.</returns>
        public override string EnglishCommandName()
        {
            // This is the name a user or script types to start the command.
            return "OrcaPlaningAnalysis";
        }


        /// <summary>
        /// Returns the URL that the Rhino help system will navigate to when your command help is invoked.
        /// </summary>
        /// <param name="str"></param>
        /// <returns></returns>
        public override bool ContextHelpURL(ref string str)
        {
            // Define the string into which the URL is placed. You can either use an Internet URL or a local file URL.

            str = string.Format(CultureInfo.InvariantCulture, "mk:@MSITStore:{0}/Help/Misadex.chm::/Resistance_Savitsky_Introduction.htm",
            Path.GetDirectoryName(Pritatia.PlugIn.PritatiaPlugInData.Singleton.OrcaPlugIn.Assembly.Location));

            // Return true to indicate you processed the event.
            return true;
        }

        /// <summary>
        /// The method that executes the command.
        /// </summary>
        /// <param name="context">The context of the command.</param>
        /// <returns>A pointer indicating the result of executing the command.</returns>
        public override RMA.Rhino.IRhinoCommand.result RunCommand(RMA.Rhino.IRhinoCommandContext context)
        {
            // Each index is the value AddCommandOptionNumber or AddCommandOptionToggle returns in
            // the scripted branch, and the option loop compares it with m_option_index to decide
            // which form property to update.
            int optDesignMarginIdx, optOPCIdx;

            int optWeightIdx;
            int optLCGIdx;
            int optVCGIdx;
            int optLCEIdx;
            int optVCEIdx;
            int optShaftAngleIdx;
            int optMinSpeedIdx;
            int optMaxSpeedIdx;
            int optSpeedIncrementIdx;
            int optWriteToCSV;

            // The plug-in singleton supplies the stability study whose simulations are searched
            // for the design condition.
            Pritatia.PlugIn.PritatiaPlugInData plugInData = Pritatia.PlugIn.PritatiaPlugInData.Singleton;

            long number;
            // The next steps derive a check value, and the authorization tests below compare it
            // with values reported by PritatiaMath before any analysis work starts.
            DateTime dt = DateTime.Now.Date;

            TimeSpan timeSpan = dt.TimeOfDay;
            Random r = new Random(((int)timeSpan.TotalMilliseconds));
            int sixTen = r.Next(1, 500);
            long thirteenHundred = 555 + ((sixTen * 223) % 333);
            long mNote = 0;
            mNote = 0 + thirteenHundred + 198024;
            mNote += 308580 + 41213745;
            // Taking the value modulo 10000 keeps the check value inside the range 0 to 9999.
            mNote %= 10000;

            string resParams = null;
            // Max also fills resParams with the text that each authorization failure message shows
            // above the vendor notice.
            number = Pritatia.PlugIn.PritatiaMath.Max(ref resParams, false, false);

            // The reported number passes only when it lies from one to three above the check
            // value, so a number at or below the check value fails here and one more than three
            // above fails in the next test.
            if (number <= mNote)
            {
                MessageBox.Show(resParams + "\n\nPlease contact your MisaDex vendor\nif you wish to purchase additional modules.",
                 "MisaDex command not authorized", MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
                return IRhinoCommand.result.failure;
            }
            else if (number > mNote + 3)
            {
                MessageBox.Show(resParams + "\n\nPlease contact your MisaDex vendor\nif you wish to purchase additional modules.",
                 "MisaDex command not authorized", MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
                return IRhinoCommand.result.failure;
            }
            else if (Pritatia.PlugIn.PritatiaMath.Abs(4, "Resistance and Powering", ref resParams) != mNote)
            {
                MessageBox.Show(resParams + "\n\nPlease contact your MisaDex vendor\nif you wish to purchase additional modules.",
                 "MisaDex command not authorized", MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
                return IRhinoCommand.result.failure;
            }

            // The drag library is created only on the first run and then kept in the field, so a
            // failed creation is retried on the next run.
            try
            {
                if (dragLibrary == null)
                    dragLibrary = new PlaningPrediction();
            }
            catch (Exception ex)
            {
                // The message joins the outer exception text with each inner exception's text,
                // each inner one cut to at most 200 characters, so a deep chain cannot produce an
                // unbounded dialog.
                StringBuilder msg = new StringBuilder(ex.Message + "\n");
                Exception innerException = ex.InnerException;
                while (innerException != null)
                {
                    msg.AppendLine(innerException.Message.Substring(0, Math.Min(innerException.Message.Length, 200)));
                    innerException = innerException.InnerException;
                }

                // A script run prints to the command line instead of opening a dialog that would
                // block it.
                if (context.IsInteractive())
                    MessageBox.Show("The MisaDex drag library could not be loaded.\n\n" + msg.ToString() +
                        "\n\nPlease contact support@vendor.example for further instruction.", "MisaDex Drag Library Error",
                        MessageBoxButtons.OK, MessageBoxIcon.Error);
                else
                    RhUtil.RhinoApp().Print("The MisaDex drag library could not be loaded. Please contact support@vendor.example for assistance.\n");

                return IRhinoCommand.result.failure;
            }

            // The form is built once around the drag library and reused, so values entered in one
            // run are still there in the next.
            if (frmPlaningAnalysis == null)
                frmPlaningAnalysis = new PlaningAnalysisForm(dragLibrary);

            // Interactive runs use the dialog, and scripted runs use command-line options and
            // calculate directly.
            if (context.IsInteractive())
            {
                try
                {
                    MRhinoObjRef objRef;
                    IRhinoObject ro = null;
                    IOnBrep brep = null;
                    MRhinoGetObject hullObj = new MRhinoGetObject();

                    // Pressing Enter with nothing selected is allowed, but any result other than a
                    // picked object ends the command as cancelled.
                    hullObj.AcceptNothing(true);
                    hullObj.SetCommandPrompt("Select the planing surface or polysurface.");
                    hullObj.EnablePreSelect(true);
                    hullObj.SetGeometryFilter(IRhinoGetObject.GEOMETRY_TYPE_FILTER.surface_object | IRhinoGetObject.GEOMETRY_TYPE_FILTER.polysrf_object);

                    // Exactly one object is requested, and the object may already be selected
                    // before the command starts.
                    if (hullObj.GetObjects(1, 1) != IRhinoGet.result.@object)
                        return IRhinoCommand.result.cancel;
                    objRef = hullObj.Object(0);
                    ro = objRef.Object();
                    brep = objRef.Brep();

                    // Only objects that yield a brep can be analysed, so anything else fails here
                    // before the form receives it.
                    if (brep == null)
                    {
                        MessageBox.Show("Could not retrieve brep from selected object.",
                         "Planing Analysis Failed", MessageBoxButtons.OK, MessageBoxIcon.Error);
                        return IRhinoCommand.result.failure;
                    }

                    // Use the design simulation, if there is one.
                    foreach (IStabilitySimulation sim in ((IStudy)plugInData.StabilityStudy).Simulations)
                    {
                        // The first design simulation found wins. If none exists, the form keeps
                        // whatever DesignCondition it had from an earlier run.
                        if (sim.IsDesign)
                        {
                            frmPlaningAnalysis.DesignCondition = sim;
                            break;
                        }
                    }

                    frmPlaningAnalysis.PlaningSurface = ro;
                    // The form closes with Retry when it needs a pick in the Rhino viewport,
                    // because a modal dialog cannot stay open during that pick.
                    System.Windows.Forms.DialogResult dlgResult = frmPlaningAnalysis.ShowDialog();

                    // The dialog is shown again after each pick until it closes with anything
                    // other than Retry. The flags below are tested in order, so only the first
                    // true one is handled per round.
                    while (dlgResult == System.Windows.Forms.DialogResult.Retry)
                    {
                        if (frmPlaningAnalysis.InSelectPropLoc)
                        {
                            MRhinoGetPoint propPoint = new MRhinoGetPoint();
                            propPoint.AcceptNothing(true);
                            propPoint.AcceptString(false);
                            propPoint.SetCommandPrompt("Select propeller center of effort.");
                            // Cancelling or pressing Enter at the point prompt ends the whole
                            // command as cancelled, not just the pick.
                            if (propPoint.GetPoint() != IRhinoGet.result.point)
                                return IRhinoCommand.result.cancel;

                            // OrcaManager converts the picked model point into the longitudinal
                            // and vertical coordinates the form stores for the propeller centre of
                            // effort.
                            frmPlaningAnalysis.LCE = OrcaManager.Instance.Longitudinal(propPoint.Point());
                            frmPlaningAnalysis.VCE = OrcaManager.Instance.Vertical(propPoint.Point());
                        }
                        else if (frmPlaningAnalysis.InSelectShaftAngle)
                        {
                            MRhinoGetDirection shaftDirection = new MRhinoGetDirection();
                            shaftDirection.AcceptNothing(true);
                            shaftDirection.AcceptString(false);
                            shaftDirection.SetCommandPrompt("Select fwd and aft points on propeller shaft.");
                            if (shaftDirection.GetDirection() != IRhinoGet.result.direction)
                                return IRhinoCommand.result.cancel;

                            // Both reference vectors are reversed before the dot products, so the
                            // sign test measures the shaft against the aft direction and the sine
                            // against the downward direction.
                            On3dVector upVector = OrcaManager.Instance.UpVector();
                            upVector.Reverse();
                            On3dVector fwdVector = OrcaManager.Instance.ForwardVector();
                            fwdVector.Reverse();
                            On3dVector shaftVector = shaftDirection.Direction();

                            // A near-zero shaft vector would make the dot products meaningless, so
                            // the command fails instead.
                            if (shaftVector.IsTiny())
                            {
                                MessageBox.Show("Shaft line vector is too short.\nSelect propeller shaft points that are farther apart.",
                                 "Planing Analysis Failed", MessageBoxButtons.OK, MessageBoxIcon.Error);
                                return IRhinoCommand.result.failure;
                            }

                            // The sign makes the angle independent of pick order. For a unit
                            // vector pointing aft with a downward component of 0.1, asin(0.1)
                            // gives about 5.74 degrees, and picking the same two points the other
                            // way round flips both factors and gives the same result. A shaft
                            // square to the forward axis gives sign 0 and a fixed sine of 1, which
                            // is 90 degrees.
                            double sign = Math.Sign(OnUtil.ON_DotProduct(shaftVector, fwdVector));
                            double sinAngle = (0 != sign) ? sign * OnUtil.ON_DotProduct(shaftVector, upVector) : 1;
                            frmPlaningAnalysis.ShaftAngle = FenleLio.Math.Utility.RadiansToDegrees(Math.Asin(sinAngle));
                        }
                        else if (frmPlaningAnalysis.InDesignCondition)
                        {
                            // The hull is deselected while the design-simulation command runs and
                            // reselected afterward, with a redraw each time so the viewport shows
                            // the change.
                            if (ro != null)
                            {
                                ro.Select(false);
                                RhUtil.RhinoApp().ActiveDoc().Redraw();
                            }

                            RhUtil.RhinoApp().RunScript("_OrcaDefineDesignSimulation");

                            if (ro != null)
                            {
                                ro.Select(true);
                                RhUtil.RhinoApp().ActiveDoc().Redraw();
                            }

                            // The search is repeated so that a design simulation just defined by
                            // the script command reaches the form.
                            foreach (IStabilitySimulation sim in ((IStudy)plugInData.StabilityStudy).Simulations)
                            {
                                if (sim.IsDesign)
                                {
                                    frmPlaningAnalysis.DesignCondition = sim;
                                    break;
                                }
                            }
                        }

                        dlgResult = frmPlaningAnalysis.ShowDialog();
                    }

                    // In this branch only OK counts as success, and any other dialog result
                    // reports the command as cancelled.
                    if (dlgResult != System.Windows.Forms.DialogResult.OK)
                        return IRhinoCommand.result.cancel;

                    return IRhinoCommand.result.success;
                }
                catch (Exception ex)
                {
                    // Unlike the load-error message, no newline follows the outer message, so the
                    // first inner message is appended directly after it.
                    StringBuilder msg = new StringBuilder(ex.Message);
                    Exception innerException = ex.InnerException;
                    while (innerException != null)
                    {
                        msg.AppendLine(innerException.Message.Substring(0, Math.Min(innerException.Message.Length, 200)));
                        innerException = innerException.InnerException;
                    }

                    MessageBox.Show("The MisaDex planing analysis command encountered an error.\n\n" + msg.ToString() +
                        "\n\nPlease contact support@vendor.example for further instruction.", "MisaDex Planing Analysis Error",
                        MessageBoxButtons.OK, MessageBoxIcon.Error);

                    return IRhinoCommand.result.failure;
                }
            }
            else
            {
                // The scripted branch reports the brep failure on the command prompt instead of in
                // a dialog.
                MRhinoGetOption go = null;
                IRhinoGet.result getOptionResult;
                MRhinoObjRef objRef;
                IRhinoObject ro = null;
                IOnBrep brep = null;
                MRhinoGetObject hullObj = new MRhinoGetObject();

                hullObj.AcceptNothing(true);
                hullObj.SetCommandPrompt("Select the planing surface or polysurface.");
                hullObj.EnablePreSelect(true);
                hullObj.SetGeometryFilter(IRhinoGetObject.GEOMETRY_TYPE_FILTER.surface_object | IRhinoGetObject.GEOMETRY_TYPE_FILTER.polysrf_object);

                if (hullObj.GetObjects(1, 1) != IRhinoGet.result.@object)
                    return IRhinoCommand.result.cancel;
                objRef = hullObj.Object(0);
                ro = objRef.Object();
                brep = objRef.Brep();

                if (brep == null)
                {
                    RhUtil.RhinoApp().SetCommandPrompt("Could not retrieve brep from selected object. Planing Analysis Failed");
                    return IRhinoCommand.result.failure;
                }

                // If possible, preload hydrostatic parameters from the design simulation.
                IStabilitySimulation stabilitySim = null;
                foreach (IStabilitySimulation sim in ((IStudy)plugInData.StabilityStudy).Simulations)
                {
                    if (sim.IsDesign)
                    {
                        stabilitySim = sim;
                        break;
                    }
                }

                // If we found a simulation, preload data.
                if (stabilitySim != null)
                {
                    // The design simulation is played synchronously so that its results exist
                    // before they are read. Only the first hydrostatic result of the first result
                    // set is used, and only when both lists are non-empty.
                    stabilitySim.PlaySynchronously();
                    if (stabilitySim.Results.Count > 0 && stabilitySim.Results[0].Results.Count > 0)
                    {
                        var hydroRes = stabilitySim.Results[0].Results[0];
                        frmPlaningAnalysis.Displacement = hydroRes.Displacement;
                        // The LCG preload takes the hydrostatic LCB value, and the propeller
                        // position is preloaded from Loa and from the negated draft.
                        frmPlaningAnalysis.LCG = hydroRes.LCB;
                        try
                        {
                            // VCG comes back as text and is parsed with the current culture. A
                            // parse failure is swallowed and leaves the form's previous VCG
                            // unchanged.
                            frmPlaningAnalysis.VCG = double.Parse(hydroRes.VCG);
                        }
                        catch
                        {
                        }

                        frmPlaningAnalysis.LCE = hydroRes.Loa;
                        frmPlaningAnalysis.VCE = -hydroRes.Draft;
                    }
                }

                // Preload some default values.
                frmPlaningAnalysis.ShaftAngle = 6;
                // These defaults replace any preloaded or earlier values on every scripted run,
                // while DesignMargin and WriteToCSV keep their previous values.
                frmPlaningAnalysis.MinSpeed = 3;
                frmPlaningAnalysis.MaxSpeed = 15;
                frmPlaningAnalysis.SpeedIncr = 1;
                frmPlaningAnalysis.OPC = 50;

                // Each option the user picks updates one value and the prompt returns, and
                // pressing Enter with no option starts the calculation.
                go = new MRhinoGetOption();
                go.SetCommandPrompt("Choose option or <Enter> to calculate");
                go.AcceptNothing(true);
                // Add options
                optWeightIdx = go.AddCommandOptionNumber
                    (new MRhinoCommandOptionName("Weight"),
                    new MRhinoGet.DoubleOption(frmPlaningAnalysis.Displacement), 
                    "New Value", !true, 0, Double.MaxValue) ;
                // LCG, VCG, LCE and VCE are added without limits, while Weight, the speed options
                // and the design margin are held at zero or above.
                optLCGIdx = go.AddCommandOptionNumber
                    (new MRhinoCommandOptionName("LCG"), new MRhinoGet.DoubleOption(frmPlaningAnalysis.LCG));
                optVCGIdx = go.AddCommandOptionNumber
                    (new MRhinoCommandOptionName("VCG"), new MRhinoGet.DoubleOption(frmPlaningAnalysis.VCG));
                optLCEIdx = go.AddCommandOptionNumber
                    (new MRhinoCommandOptionName("LCE"), new MRhinoGet.DoubleOption(frmPlaningAnalysis.LCE));
                optVCEIdx = go.AddCommandOptionNumber
                    (new MRhinoCommandOptionName("VCE"), new MRhinoGet.DoubleOption(frmPlaningAnalysis.VCE));
                // The lower limit of Double.MinValue (the smallest positive double) keeps the
                // shaft angle above zero.
                optShaftAngleIdx = go.AddCommandOptionNumber
                    (new MRhinoCommandOptionName("ShaftAngle"), 
                    new MRhinoGet.DoubleOption(frmPlaningAnalysis.ShaftAngle),
                    "New Value", !true, Double.MinValue, Double.MaxValue); 
                optMinSpeedIdx = go.AddCommandOptionNumber
                    (new MRhinoCommandOptionName("MinSpeed"),
                    new MRhinoGet.DoubleOption(frmPlaningAnalysis.MinSpeed),
                    "New Value", !true, 0, Double.MaxValue); 
                optMaxSpeedIdx = go.AddCommandOptionNumber
                    (new MRhinoCommandOptionName("MaxSpeed"),
                    new MRhinoGet.DoubleOption(frmPlaningAnalysis.MaxSpeed),
                    "New Value", !true , 0, Double.MaxValue); 
                optSpeedIncrementIdx = go.AddCommandOptionNumber
                    (new MRhinoCommandOptionName("SpeedIncrement"),
                    new MRhinoGet.DoubleOption(frmPlaningAnalysis.SpeedIncr),
                    "New Value", !true, 0, Double.MaxValue) ; 
                optDesignMarginIdx = go.AddCommandOptionNumber
                    (new MRhinoCommandOptionName("ResistanceDesignMargin"),
                    new MRhinoGet.DoubleOption(frmPlaningAnalysis.DesignMargin), "New Value", !true, 
                    0, Double.MaxValue); 
                // Propulsive efficiency is entered as a percentage limited to 0 to 100.
                optOPCIdx = go.AddCommandOptionNumber
                    (new MRhinoCommandOptionName("PropulsiveEfficiency"), 
                    new MRhinoGet.DoubleOption(frmPlaningAnalysis.OPC), "New Value", !true, 0, 100); 
                // Toggle value 0 means No and any non-zero value means Yes, matching the test in
                // the option loop.
                optWriteToCSV = go.AddCommandOptionToggle(new MRhinoCommandOptionName("WriteToCSV"),
                    new MRhinoCommandOptionValue("No"), new MRhinoCommandOptionValue("Yes"),
                    frmPlaningAnalysis.WriteToCSV);

                // The loop runs until Enter is pressed. Any result other than an option or
                // nothing, such as Escape, ends the command as a failure instead of a cancel.
                while (true)
                {
                    if ((getOptionResult = go.GetOption()) == IRhinoGet.result.option)
                    {
                        if (go.Option().m_option_index == optWeightIdx)
                            frmPlaningAnalysis.Displacement = go.Option().m_number_option_value;
                        else if (go.Option().m_option_index == optLCGIdx)
                            frmPlaningAnalysis.LCG = go.Option().m_number_option_value;
                        else if (go.Option().m_option_index == optVCGIdx)
                            frmPlaningAnalysis.VCG = go.Option().m_number_option_value;
                        else if (go.Option().m_option_index == optLCEIdx)
                            frmPlaningAnalysis.LCE = go.Option().m_number_option_value;
                        else if (go.Option().m_option_index == optVCEIdx)
                            frmPlaningAnalysis.VCE = go.Option().m_number_option_value;
                        else if (go.Option().m_option_index == optShaftAngleIdx)
                            frmPlaningAnalysis.ShaftAngle = go.Option().m_number_option_value;
                        else if (go.Option().m_option_index == optMinSpeedIdx)
                            frmPlaningAnalysis.MinSpeed = go.Option().m_number_option_value;
                        else if (go.Option().m_option_index == optMaxSpeedIdx)
                            frmPlaningAnalysis.MaxSpeed = go.Option().m_number_option_value;
                        else if (go.Option().m_option_index == optSpeedIncrementIdx)
                            frmPlaningAnalysis.SpeedIncr = go.Option().m_number_option_value;
                        else if (go.Option().m_option_index == optDesignMarginIdx)
                            frmPlaningAnalysis.DesignMargin = go.Option().m_number_option_value;
                        else if (go.Option().m_option_index == optOPCIdx)
                            frmPlaningAnalysis.OPC = go.Option().m_number_option_value;
                        else if (go.Option().m_option_index == optWriteToCSV)
                        {
                            // Turning the toggle on asks for a filename at once, and turning it
                            // off leaves the last filename stored but unused.
                            frmPlaningAnalysis.WriteToCSV = (go.Option().m_toggle_option_value != 0);

                            if (frmPlaningAnalysis.WriteToCSV)
                            {
                                // The current filename is offered as the default, so pressing
                                // Enter keeps it.
                                MRhinoGetString csvName = new MRhinoGetString();
                                csvName.SetCommandPrompt("Enter CSV filename");
                                csvName.SetDefaultString(frmPlaningAnalysis.CsvFilename);
                                csvName.AcceptString(true);
                                csvName.AcceptNumber(false);
                                csvName.AcceptNothing(true);

                                // A typed string or Enter stores the filename and leaves the loop,
                                // cancel ends the whole command, and any other result prompts
                                // again.
                                while (true)
                                {
                                    if (csvName.GetString() == IRhinoGet.result.@string)
                                    {
                                        frmPlaningAnalysis.CsvFilename = csvName.String();
                                        break;
                                    }
                                    if (csvName.GetResult() == IRhinoGet.result.cancel)
                                        return IRhinoCommand.result.cancel;
                                    if (csvName.GetResult() == IRhinoGet.result.nothing)
                                    {
                                        frmPlaningAnalysis.CsvFilename = csvName.String();
                                        break;
                                    }
                                }
                            }
                        }
                    }
                    // Calculate
                    else if (getOptionResult == IRhinoGet.result.nothing)
                    {
                        break;
                    }
                    else
                    {
                        return IRhinoCommand.result.failure;
                    }
                }

                // Calculation needs both the drag library and a selected object.
                if (!isEnabled || dragLibrary == null || ro == null)
                    return IRhinoCommand.result.failure;

                try
                {
                    // The library is driven in a fixed order: hull, then mass and geometry with
                    // the speed range, then Calculate. Each failure is raised with the library's
                    // last error and reported by the catch below.
                    if (!dragLibrary.SetPlaningHull(ro))
                        throw new InvalidOperationException(dragLibrary.GetLastError());

                    bool resultFlag = false;
                    if (!dragLibrary.SetMassAndGeometry(frmPlaningAnalysis.Displacement, frmPlaningAnalysis.LCG, frmPlaningAnalysis.VCG,
                        frmPlaningAnalysis.LCE, frmPlaningAnalysis.VCE, frmPlaningAnalysis.ShaftAngle,
                        frmPlaningAnalysis.DesignMargin, frmPlaningAnalysis.MinSpeed,
                        frmPlaningAnalysis.MaxSpeed, frmPlaningAnalysis.SpeedIncr,
                        ref resultFlag))
                        throw new InvalidOperationException("Failed while setting up drag library.\n" + dragLibrary.GetLastError());

                    // Calculate fills results through the ref parameter.
                    PlaningResult results = default(PlaningResult);
                    if (!dragLibrary.Calculate(ref results))
                        throw new InvalidOperationException(dragLibrary.GetLastError());

                    // A note explaining the meaning of PPtotal is added to the result messages
                    // before they are written or shown.
                    results.GetMessages().Add(new PlaningNote("PPtotal represents the total propulsive power. Its precise definition depends on how the user specified the propulsive efficiency. If the user input the quasi-propulsive efficiency, then PPtotal is the total delivered power. If the user specified overall propulsive efficiency then PPtotal is the brake power."));

                    StreamWriter csvOut = null;

                    // CSV output needs both the toggle and a non-empty filename. With the toggle
                    // on but no name, the report window is shown instead.
                    if (frmPlaningAnalysis.WriteToCSV && !string.IsNullOrEmpty(frmPlaningAnalysis.CsvFilename))
                    {
                        try
                        {
                            // Open the CSV file for writing
                            using (csvOut = File.CreateText(frmPlaningAnalysis.CsvFilename))
                            {
                                // A failed write is reported, but the command still finishes with
                                // success.
                                if (!dragLibrary.WriteToCSV(csvOut, results, frmPlaningAnalysis.OPC))
                                    MessageBox.Show("Error occurred while writing output to CSV file.", "MisaDex Error", MessageBoxButtons.OK, MessageBoxIcon.Error);

                                csvOut.Close();
                            }
                        }
                        catch (Exception ex)
                        {
                            // Errors creating or opening the file are shown here and do not make
                            // the command fail.
                            MessageBox.Show("Error occurred trying to create/open specified CSV file.\n\n" + ex.Message, "MisaDex Error",
                                MessageBoxButtons.OK, MessageBoxIcon.Error);
                        }
                    }
                    else
                    {
                        // The efficiency percentage is divided by 100, so the default of 50
                        // reaches the report as 0.5.
                        PlaningAnalysisReportForm frmPlaningAnalysisRPT = new PlaningAnalysisReportForm(frmPlaningAnalysis.OPC / 100);
                        frmPlaningAnalysisRPT.SetDataSource(results);
                        // Show is modeless, so the command returns while the report stays open
                        // over the Rhino main window.
                        frmPlaningAnalysisRPT.Show(RhinoWindows.RhinoWinApp.MainWindow);
                    }
                }
                catch (Exception ex)
                {
                    // Any exception from the library steps, including those thrown above, is shown
                    // with the advice to check the inputs and fails the command.
                    MessageBox.Show("Drag Prediction Library encountered an error.\n" + ex.Message +
                        "\nPlease check input parameters and try again.", "MisaDex Error",
                        MessageBoxButtons.OK, MessageBoxIcon.Error);
                    return IRhinoCommand.result.failure;
                }
            }

            // Only the scripted branch reaches this line, after writing the CSV or opening the
            // report.
            return IRhinoCommand.result.success;
        }
        #endregion

        /// <summary>
        /// The scripted branch checks this flag before calculating.
        /// </summary>
        private bool isEnabled = true;
        /// <summary>
        /// The analysis form is kept across runs so that its values persist between invocations.
        /// </summary>
        private PlaningAnalysisForm frmPlaningAnalysis;
        /// <summary>
        /// The drag library is created lazily on the first run and shared by the form and the
        /// scripted calculation.
        /// </summary>
        private PlaningPrediction dragLibrary;

    }

}
