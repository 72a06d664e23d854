using System;
using System.Globalization;
using System.Collections.Generic;
using System.IO;
using System.Windows.Forms;
using Pritatia.HullAssistant;
using Pritatia.PlugIn;
using RMA.Rhino;
using RMA.OpenNURBS;
using static FenleLio.Framework.Globalization;
#pragma warning disable 1591

namespace Pritatia.Commands
{
    /// <summary>
    /// SealiftWizardCommand.cs -  MRhinoScript command
    /// </summary>
    public class SealiftWizardCommand : MRhinoScriptCommand
    {

        #region Members
        private double lengthOnDeck;
        private double stemRake;
        private double transomRake;
        private double draft;
        private double bowDepth;
        private double transomDepth;
        private double transomHeight;
        private double stationMaxArea;
        private double beamOnDeck;
        private double beamAtTransom;
        private double deckTaperFwd;
        private double deckTaperAft;
        private double deadriseMid;
        private double deadriseAft;
        private double deadriseFwd;
        private double sectionTightnessMid;
        private double sectionTightnessAft;
        private double sectionTightnessFwd;
        private double keelRisePt;
        private double keelRiseRateFwd;
        private double keelRiseRateAft;
        private double flareMid;
        private double flareFwd;
        private double flareAft;
        private double sideSlopeMid;
        private double sideSlopeFwd;
        private double sideSlopeAft;
        private double bowRounding;
        private double stemCurvature;
        private double forefootShape;
        private double prismatic;
        private double sheerHeight;
        private double sheerHeightPos;
        private bool bulbEnabled;
        private bool bulbUseDefaultTipHeight;
        private double bulbLength;
        private double bulbFullnessLow;
        private double bulbFullnessHigh;
        private double bulbWidth;
        private double bulbHeight;
        private double bulbCutwaterHeight;
        private double bulbTipHeightFraction;
        private double bulbTipWidthFraction;
        private double bulbFairingFactor;
        private double bulbBottomProfile;
        private int numCols;
        private int numRows;
        private bool parametersInitialized;
        #endregion

        /// <summary>
        /// Command identifier, {485da66e-a052-4ca2-91e6-2b6a2a86933c}
        /// </summary>
        public override Guid CommandUUID()
        {
            return new Guid("{485da66e-a052-4ca2-91e6-2b6a2a86933c}");
        }

        /// <summary>
        /// Rhino shorthand command name, "OrcaCreateShipHull"
        /// </summary>
        public override string EnglishCommandName()
        {
            return "OrcaCreateShipHull";
        }

        /// <summary>
        /// Retrieve Rhino local help for this command
        /// </summary>
        /// <param name="sHelpUrl"></param>
        /// <returns>True</returns>
        public override bool ContextHelpURL(ref String sHelpUrl)
        {
            var current_dir = Path.GetDirectoryName(Pritatia.PlugIn.PritatiaPlugInData.Singleton.OrcaPlugIn.Assembly.Location);
            sHelpUrl = string.Format(CultureInfo.InvariantCulture, "mk:@MSITStore:{0}/Help/Misadex.chm::/Orca_QuickStart_Hull_Assistants.htm", current_dir);
            return true;
        }

        /// <summary>
        /// Executes the command.
        /// </summary>
        /// <param name="context"></param>
        /// <returns></returns>
        public override IRhinoCommand.result RunCommand(IRhinoCommandContext context)
        {
            DateTime now = System.DateTime.Now;
            now = now.Date;
            // Derives the expected licence value from the current date. The check below must match
            // it exactly, so this arithmetic and the one in the licence helpers have to change
            // together.
            int num1 = new System.Random((int)now.TimeOfDay.TotalMilliseconds).Next(1, 500);
            long num3 = 555L + num1 * 223L % 333L;
            num3 = (num3 + 198024L + 308580L + 41213745L) % 10000L;
            string str = null;
            // Fills str with a message that is shown to the user if the check fails. It is passed
            // by ref so the text from either licence call reaches the message box.
            long licenseValue = Pritatia.PlugIn.PritatiaMath.Max(ref str, false, false);
            // The command runs only if licenseValue is in (num3, num3 + 3] and the "Hull Form
            // Modeling" module check returns num3 exactly. Any other result stops it before any
            // option is offered or any geometry is made.
            if (licenseValue <= num3 || licenseValue > num3 + 3L || Pritatia.PlugIn.PritatiaMath.Abs(1L, "Hull Form Modeling", ref str) != num3)
            {
                MessageBox.Show(str + "\n\nPlease contact your MisaDex vendor\nif you wish to purchase additional modules.", "MisaDex command not authorized", MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
                return IRhinoCommand.result.failure;
            }

            #region Check for text command use

            // Only the scripted form (-OrcaCreateShipHull) builds a hull. The interactive form
            // just shows a notice and returns success, so macros that call it without the dash
            // create nothing and report no error.
            if (context.IsInteractive())
            {
                MessageBox.Show("The command " + EnglishCommandName() + " is obsolete.\n" +
                    "Use the OrcaHullAssistant command instead or use the scriptable command, -" + EnglishCommandName() + ".", "MisaDex Message",
                    MessageBoxButtons.OK, MessageBoxIcon.Information);

                return IRhinoCommand.result.success;
            }

            #endregion

            var hullAssistant = new Pritatia.HullAssistant.ShipAssistant();
            // On the first run the fields take the assistant's defaults. Later runs keep the
            // values from the last successful run, because parametersInitialized is set only after
            // geometry has been added.
            if (!parametersInitialized)
                Parameters = hullAssistant.Parameters;

            MRhinoGetOption rhinoGetOption;
            MRhinoGet.BooleanOption bulbEnabledOption;
            MRhinoGet.DoubleOption bulbLengthOption, bulbWidthOption, bulbHeightOption, bulbFullnessLowOption, bulbFullnessHighOption, bulbCutwaterHeightOption;
            MRhinoGet.BooleanOption bulbUseDefaultTipHeightOption;
            MRhinoGet.DoubleOption bulbTipHeightFractionOption, bulbTipWidthFractionOption, bulbFairingFactorOption, bulbBottomProfileOption;
            rhinoGetOption = new MRhinoGetOption();
            rhinoGetOption.SetCommandPrompt("Choose option or <Enter>");
            // Lets a bare Enter finish the prompt. The loop treats that "nothing" result as the
            // signal to build the hull.
            rhinoGetOption.AcceptNothing(true);
            // Each index returned here is matched against m_option_index in the switch below. An
            // option added without a matching case is accepted at the prompt but ignored.
            int index5 = rhinoGetOption.AddCommandOptionNumber(new MRhinoCommandOptionName("LengthOnDeck"), new MRhinoGet.DoubleOption(lengthOnDeck));
            int index6 = rhinoGetOption.AddCommandOptionNumber(new MRhinoCommandOptionName("BeamOnDeck"), new MRhinoGet.DoubleOption(beamOnDeck));
            int index7 = rhinoGetOption.AddCommandOptionNumber(new MRhinoCommandOptionName("BeamAtTransom"), new MRhinoGet.DoubleOption(beamAtTransom));
            int index8 = rhinoGetOption.AddCommandOptionNumber(new MRhinoCommandOptionName("BowDepth"), new MRhinoGet.DoubleOption(bowDepth));
            int index9 = rhinoGetOption.AddCommandOptionNumber(new MRhinoCommandOptionName("TransomDepth"), new MRhinoGet.DoubleOption(transomDepth));
            int index10 = rhinoGetOption.AddCommandOptionNumber(new MRhinoCommandOptionName("Draft"), new MRhinoGet.DoubleOption(draft));
            int index11 = rhinoGetOption.AddCommandOptionNumber(new MRhinoCommandOptionName("TransomHeight"), new MRhinoGet.DoubleOption(transomHeight));
            int index12 = rhinoGetOption.AddCommandOptionNumber(new MRhinoCommandOptionName("DeckTaperAft"), new MRhinoGet.DoubleOption(deckTaperAft));
            int index13 = rhinoGetOption.AddCommandOptionNumber(new MRhinoCommandOptionName("DeckTaperFwd"), new MRhinoGet.DoubleOption(deckTaperFwd));
            int index14 = rhinoGetOption.AddCommandOptionNumber(new MRhinoCommandOptionName("KeelRisePt"), new MRhinoGet.DoubleOption(keelRisePt));
            int index15 = rhinoGetOption.AddCommandOptionNumber(new MRhinoCommandOptionName("KeelRiseRateFwd"), new MRhinoGet.DoubleOption(keelRiseRateFwd));
            int index16 = rhinoGetOption.AddCommandOptionNumber(new MRhinoCommandOptionName("KeelRiseRateAft"), new MRhinoGet.DoubleOption(keelRiseRateAft));
            int index17 = rhinoGetOption.AddCommandOptionNumber(new MRhinoCommandOptionName("StemRake"), new MRhinoGet.DoubleOption(stemRake));
            int index18 = rhinoGetOption.AddCommandOptionNumber(new MRhinoCommandOptionName("TransomRake"), new MRhinoGet.DoubleOption(transomRake));
            int index19 = rhinoGetOption.AddCommandOptionNumber(new MRhinoCommandOptionName("DeadriseMid"), new MRhinoGet.DoubleOption(deadriseMid));
            int index20 = rhinoGetOption.AddCommandOptionNumber(new MRhinoCommandOptionName("DeadriseAft"), new MRhinoGet.DoubleOption(deadriseAft));
            int index21 = rhinoGetOption.AddCommandOptionNumber(new MRhinoCommandOptionName("DeadriseFwd"), new MRhinoGet.DoubleOption(deadriseFwd));
            int index22 = rhinoGetOption.AddCommandOptionNumber(new MRhinoCommandOptionName("SideSlopeMid"), new MRhinoGet.DoubleOption(sideSlopeMid));
            int index23 = rhinoGetOption.AddCommandOptionNumber(new MRhinoCommandOptionName("SideSlopeAft"), new MRhinoGet.DoubleOption(sideSlopeAft));
            int index24 = rhinoGetOption.AddCommandOptionNumber(new MRhinoCommandOptionName("SideSlopeFwd"), new MRhinoGet.DoubleOption(sideSlopeFwd));
            int index25 = rhinoGetOption.AddCommandOptionNumber(new MRhinoCommandOptionName("SectionTightnessMid"), new MRhinoGet.DoubleOption(sectionTightnessMid));
            int index26 = rhinoGetOption.AddCommandOptionNumber(new MRhinoCommandOptionName("SectionTightnessAft"), new MRhinoGet.DoubleOption(sectionTightnessAft));
            int index27 = rhinoGetOption.AddCommandOptionNumber(new MRhinoCommandOptionName("SectionTightnessFwd"), new MRhinoGet.DoubleOption(sectionTightnessFwd));
            int index28 = rhinoGetOption.AddCommandOptionNumber(new MRhinoCommandOptionName("FlareMid"), new MRhinoGet.DoubleOption(flareMid));
            int index29 = rhinoGetOption.AddCommandOptionNumber(new MRhinoCommandOptionName("FlareFwd"), new MRhinoGet.DoubleOption(flareFwd));
            int index30 = rhinoGetOption.AddCommandOptionNumber(new MRhinoCommandOptionName("FlareAft"), new MRhinoGet.DoubleOption(flareAft));
            int index31 = rhinoGetOption.AddCommandOptionNumber(new MRhinoCommandOptionName("StationMaxArea"), new MRhinoGet.DoubleOption(stationMaxArea));
            int index32 = rhinoGetOption.AddCommandOptionNumber(new MRhinoCommandOptionName("BowRounding"), new MRhinoGet.DoubleOption(bowRounding));
            int index33 = rhinoGetOption.AddCommandOptionNumber(new MRhinoCommandOptionName("StemCurvature"), new MRhinoGet.DoubleOption(stemCurvature));
            int index34 = rhinoGetOption.AddCommandOptionNumber(new MRhinoCommandOptionName("ForefootShape"), new MRhinoGet.DoubleOption(forefootShape));
            int index35 = rhinoGetOption.AddCommandOptionNumber(new MRhinoCommandOptionName("Prismatic"), new MRhinoGet.DoubleOption(prismatic));
            int index36 = rhinoGetOption.AddCommandOptionNumber(new MRhinoCommandOptionName("SheerHeight"), new MRhinoGet.DoubleOption(sheerHeight));
            int index37 = rhinoGetOption.AddCommandOptionNumber(new MRhinoCommandOptionName("SheerHeightPos"), new MRhinoGet.DoubleOption(sheerHeightPos));
            // The bulb values are held in option objects that Rhino updates in place. Unlike the
            // hull fields, they are not handled in the switch and are copied back only when the
            // prompt loop ends.
            bulbEnabledOption = new MRhinoGet.BooleanOption(bulbEnabled);
            bulbLengthOption = new MRhinoGet.DoubleOption(bulbLength);
            bulbWidthOption = new MRhinoGet.DoubleOption(bulbWidth);
            bulbHeightOption = new MRhinoGet.DoubleOption(bulbHeight);
            bulbFullnessLowOption = new MRhinoGet.DoubleOption(bulbFullnessLow);
            bulbFullnessHighOption = new MRhinoGet.DoubleOption(bulbFullnessHigh);
            bulbCutwaterHeightOption = new MRhinoGet.DoubleOption(bulbCutwaterHeight);
            bulbUseDefaultTipHeightOption = new MRhinoGet.BooleanOption(bulbUseDefaultTipHeight);
            bulbTipHeightFractionOption = new MRhinoGet.DoubleOption(bulbTipHeightFraction);
            bulbTipWidthFractionOption = new MRhinoGet.DoubleOption(bulbTipWidthFraction);
            bulbFairingFactorOption = new MRhinoGet.DoubleOption(bulbFairingFactor);
            bulbBottomProfileOption = new MRhinoGet.DoubleOption(bulbBottomProfile);
            // The toggle starts from the stored bulbEnabled value, so a scripted run that does not
            // mention BulbEnabled keeps the previous state.
            rhinoGetOption.AddCommandOptionToggle(new MRhinoCommandOptionName("BulbEnabled"), new MRhinoCommandOptionValue("No"), new MRhinoCommandOptionValue("Yes"), bulbEnabledOption.Value, bulbEnabledOption);
            rhinoGetOption.AddCommandOptionNumber(new MRhinoCommandOptionName("BulbLength"), bulbLengthOption);
            rhinoGetOption.AddCommandOptionNumber(new MRhinoCommandOptionName("BulbWidth"), bulbWidthOption);
            rhinoGetOption.AddCommandOptionNumber(new MRhinoCommandOptionName("BulbHeight"), bulbHeightOption);
            rhinoGetOption.AddCommandOptionNumber(new MRhinoCommandOptionName("BulbFullnessLow"), bulbFullnessLowOption);
            rhinoGetOption.AddCommandOptionNumber(new MRhinoCommandOptionName("BulbFullnessHigh"), bulbFullnessHighOption);
            rhinoGetOption.AddCommandOptionNumber(new MRhinoCommandOptionName("BulbCutwaterHeight"), bulbCutwaterHeightOption);
            rhinoGetOption.AddCommandOptionToggle(new MRhinoCommandOptionName("BulbUseDefaultTipHeight"), new MRhinoCommandOptionValue("No"), new MRhinoCommandOptionValue("Yes"), false, bulbUseDefaultTipHeightOption);
            rhinoGetOption.AddCommandOptionNumber(new MRhinoCommandOptionName("BulbTipHeightFraction"), bulbTipHeightFractionOption);
            rhinoGetOption.AddCommandOptionNumber(new MRhinoCommandOptionName("BulbTipWidthFraction"), bulbTipWidthFractionOption);
            rhinoGetOption.AddCommandOptionNumber(new MRhinoCommandOptionName("BulbFairingFactor"), bulbFairingFactorOption);
            rhinoGetOption.AddCommandOptionNumber(new MRhinoCommandOptionName("BulbBottomProfile"), bulbBottomProfileOption);
            // Integer options arrive in m_number_option_value as a double and are truncated to int
            // in the switch.
            int index38 = rhinoGetOption.AddCommandOptionInteger(new MRhinoCommandOptionName("NumRows"), new MRhinoGet.IntegerOption(numRows));
            int index39 = rhinoGetOption.AddCommandOptionInteger(new MRhinoCommandOptionName("NumCols"), new MRhinoGet.IntegerOption(numCols));
            // Each pass handles one option change. The loop exits only through a return: build on
            // Enter, or fail on cancel or any other result.
            while (true)
            {
                IRhinoGet.result option = rhinoGetOption.GetOption();
                if (option != IRhinoGet.result.option)
                {
                    // The bulb values are copied back before the cancel test, so a cancelled run
                    // still keeps the bulb edits in the fields. The hull fields also keep any
                    // edits made before the cancel.
                    bulbEnabled = bulbEnabledOption.Value;
                    bulbLength = bulbLengthOption.Value;
                    bulbWidth = bulbWidthOption.Value;
                    bulbHeight = bulbHeightOption.Value;
                    bulbFullnessLow = bulbFullnessLowOption.Value;
                    bulbFullnessHigh = bulbFullnessHighOption.Value;
                    bulbCutwaterHeight = bulbCutwaterHeightOption.Value;
                    bulbUseDefaultTipHeight = bulbUseDefaultTipHeightOption.Value;
                    bulbTipHeightFraction = bulbTipHeightFractionOption.Value;
                    bulbTipWidthFraction = bulbTipWidthFractionOption.Value;
                    bulbFairingFactor = bulbFairingFactorOption.Value;
                    bulbBottomProfile = bulbBottomProfileOption.Value;
                    // Only an Enter ("nothing") goes on to build. Escape or any other result
                    // returns failure with nothing added to the document.
                    if (option != IRhinoGet.result.nothing)
                    {
                        return IRhinoCommand.result.failure;
                    }

                    List<IOnGeometry> onGeometryList = new List<IOnGeometry>();
                    // Pushes the current field values into the assistant just before the build.
                    // This step is needed because the assistant's parameters were read only when
                    // it was created.
                    hullAssistant.Parameters = Parameters;
                    // If the build fails, nothing is added to the document and
                    // parametersInitialized stays unchanged.
                    if (!hullAssistant.CalcGeometry(onGeometryList, GeometryOutputType.All))
                    {
                        return IRhinoCommand.result.failure;
                    }
                    // All generated objects go on the layer that is current when the build
                    // finishes.
                    int currentLayerIndex = RhUtil.RhinoApp().ActiveDoc().m_layer_table.CurrentLayerIndex();
                    foreach (IOnGeometry geometry in onGeometryList)
                    {
                        MRhinoObjectAttributes rhinoObjectAttributes = new MRhinoObjectAttributes();
                        rhinoObjectAttributes.Default();
                        rhinoObjectAttributes.m_layer_index = currentLayerIndex;
                        // Keeps the default name unless the geometry carries a "Name" user string.
                        string pValue = rhinoObjectAttributes.m_name;
                        if (geometry.GetUserString("Name", ref pValue))
                        {
                            rhinoObjectAttributes.m_name = pValue;
                        }
                        // The type tests are checked in order, so an object that matches several
                        // types is added by the first branch that fits. Geometry of any other type
                        // is dropped without a message.
                        if (geometry is IOnSurface)
                        {
                            context.m_doc.AddSurfaceObject(geometry as IOnSurface, rhinoObjectAttributes);
                        }
                        else if (geometry is IOnBrep)
                        {
                            context.m_doc.AddBrepObject(geometry as IOnBrep, rhinoObjectAttributes);
                        }
                        else if (geometry is IOnCurve)
                        {
                            context.m_doc.AddCurveObject(geometry as IOnCurve, rhinoObjectAttributes);
                        }
                        else if (geometry is IOnMesh)
                        {
                            context.m_doc.AddMeshObject(geometry as IOnMesh, rhinoObjectAttributes);
                        }
                    }
                    // The creation record is appended to the existing notes, never replacing them.
                    // Each run adds one more block.
                    if (context.m_doc.Properties().Notes() != null)
                    {
                        On3dmNotes onNotes = new On3dmNotes();
                        On3dmNotes on3dmNotes = onNotes;
                        string notes = context.m_doc.Properties().Notes().m_notes;
                        string format = "\n\nMisaDex Commercial Ship Hull Assistant Geometry Creation\nCreation Date: {0}{1}";
                        // The date is read again here because the earlier value was cut to
                        // midnight. This gives the real creation time, formatted in the current
                        // culture.
                        now = System.DateTime.Now;
                        string toString1 = now.ToString(CurrentCulture);
                        string toString2 = hullAssistant.ToString();
                        on3dmNotes.m_notes = notes + string.Format(format, toString1, toString2);
                        context.m_doc.Properties().SetNotes(onNotes);
                    }
                    // Zooms to extents in all viewports so the new hull is in view.
                    RhUtil.RhinoApp().RunScript("-_Zoom _A _E", 0);
                    parametersInitialized = true;
                    return IRhinoCommand.result.success;
                }

                var rhinoObjectCommandOption = rhinoGetOption.Option();

                switch (rhinoObjectCommandOption.m_option_index)
                {
                    // Each case stores one option from the prompt. Values are taken as entered,
                    // with no range checks, and validation is left to CalcGeometry.
                    case int index2 when index2 == index5:
                        lengthOnDeck = rhinoObjectCommandOption.m_number_option_value;
                        break;
                    case int index2 when index2 == index6:
                        beamOnDeck = rhinoObjectCommandOption.m_number_option_value;
                        break;
                    case int index2 when index2 == index7:
                        beamAtTransom = rhinoObjectCommandOption.m_number_option_value;
                        break;
                    case int index2 when index2 == index8:
                        bowDepth = rhinoObjectCommandOption.m_number_option_value;
                        break;
                    case int index2 when index2 == index9:
                        transomDepth = rhinoObjectCommandOption.m_number_option_value;
                        break;
                    case int index2 when index2 == index10:
                        draft = rhinoObjectCommandOption.m_number_option_value;
                        break;
                    case int index2 when index2 == index11:
                        transomHeight = rhinoObjectCommandOption.m_number_option_value;
                        break;
                    case int index2 when index2 == index12:
                        deckTaperAft = rhinoObjectCommandOption.m_number_option_value;
                        break;
                    case int index2 when index2 == index13:
                        deckTaperFwd = rhinoObjectCommandOption.m_number_option_value;
                        break;
                    case int index2 when index2 == index14:
                        keelRisePt = rhinoObjectCommandOption.m_number_option_value;
                        break;
                    case int index2 when index2 == index15:
                        keelRiseRateFwd = rhinoObjectCommandOption.m_number_option_value;
                        break;
                    case int index2 when index2 == index16:
                        keelRiseRateAft = rhinoObjectCommandOption.m_number_option_value;
                        break;
                    case int index2 when index2 == index17:
                        stemRake = rhinoObjectCommandOption.m_number_option_value;
                        break;
                    case int index2 when index2 == index18:
                        transomRake = rhinoObjectCommandOption.m_number_option_value;
                        break;
                    case int index2 when index2 == index19:
                        deadriseMid = rhinoObjectCommandOption.m_number_option_value;
                        break;
                    case int index2 when index2 == index20:
                        deadriseAft = rhinoObjectCommandOption.m_number_option_value;
                        break;
                    case int index2 when index2 == index21:
                        deadriseFwd = rhinoObjectCommandOption.m_number_option_value;
                        break;
                    case int index2 when index2 == index22:
                        sideSlopeMid = rhinoObjectCommandOption.m_number_option_value;
                        break;
                    case int index2 when index2 == index23:
                        sideSlopeAft = rhinoObjectCommandOption.m_number_option_value;
                        break;
                    case int index2 when index2 == index24:
                        sideSlopeFwd = rhinoObjectCommandOption.m_number_option_value;
                        break;
                    case int index2 when index2 == index25:
                        sectionTightnessMid = rhinoObjectCommandOption.m_number_option_value;
                        break;
                    case int index2 when index2 == index26:
                        sectionTightnessAft = rhinoObjectCommandOption.m_number_option_value;
                        break;
                    case int index2 when index2 == index27:
                        sectionTightnessFwd = rhinoObjectCommandOption.m_number_option_value;
                        break;
                    case int index2 when index2 == index28:
                        flareMid = rhinoObjectCommandOption.m_number_option_value;
                        break;
                    // The case order does not matter, because each guard compares against a
                    // different option index.
                    case int index2 when index2 == index30:
                        flareAft = rhinoObjectCommandOption.m_number_option_value;
                        break;
                    case int index2 when index2 == index29:
                        flareFwd = rhinoObjectCommandOption.m_number_option_value;
                        break;
                    case int index2 when index2 == index31:
                        stationMaxArea = rhinoObjectCommandOption.m_number_option_value;
                        break;
                    case int index2 when index2 == index32:
                        bowRounding = rhinoObjectCommandOption.m_number_option_value;
                        break;
                    case int index2 when index2 == index33:
                        stemCurvature = rhinoObjectCommandOption.m_number_option_value;
                        break;
                    case int index2 when index2 == index34:
                        forefootShape = rhinoObjectCommandOption.m_number_option_value;
                        break;
                    case int index2 when index2 == index35:
                        prismatic = rhinoObjectCommandOption.m_number_option_value;
                        break;
                    case int index2 when index2 == index36:
                        sheerHeight = rhinoObjectCommandOption.m_number_option_value;
                        break;
                    case int index2 when index2 == index37:
                        sheerHeightPos = rhinoObjectCommandOption.m_number_option_value;
                        break;
                    case int index2 when index2 == index38:
                        // The cast truncates toward zero, so 10.9 becomes 10.
                        numRows = (int)rhinoObjectCommandOption.m_number_option_value;
                        break;
                    case int index2 when index2 == index39:
                        numCols = (int)rhinoObjectCommandOption.m_number_option_value;
                        break;
                }
            }
        }

        /// <summary>
        /// Get/set the hull parameters by name
        /// </summary>
        public IDictionary<string, object> Parameters
        {
            // Builds a new dictionary on each read, so changing the returned dictionary does not
            // change the command. Several keys differ from the option names (SlopeMid,
            // BowCurvature, PrismaticControl, BulbFullnessLo, NRows and others). Callers must use
            // these keys, and the setter must stay in step with them.
            get
            {
                var parameters = new Dictionary<string, object>();
                {
                    parameters.Add("LengthOnDeck", lengthOnDeck);
                    parameters.Add("BeamOnDeck", beamOnDeck);
                    parameters.Add("BeamAtTransom", beamAtTransom);
                    parameters.Add("BowDepth", bowDepth);
                    parameters.Add("TransomDepth", transomDepth);
                    parameters.Add("Draft", draft);
                    parameters.Add("TransomHeight", transomHeight);
                    parameters.Add("DeckTaperAft", deckTaperAft);
                    parameters.Add("DeckTaperFwd", deckTaperFwd);
                    parameters.Add("KeelRisePt", keelRisePt);
                    parameters.Add("KeelRiseRateFwd", keelRiseRateFwd);
                    parameters.Add("KeelRiseRateAft", keelRiseRateAft);
                    parameters.Add("StemRake", stemRake);
                    parameters.Add("TransomRake", transomRake);
                    parameters.Add("DeadriseMid", deadriseMid);
                    parameters.Add("DeadriseAft", deadriseAft);
                    parameters.Add("DeadriseFwd", deadriseFwd);
                    parameters.Add("SectionTightnessMid", sectionTightnessMid);
                    parameters.Add("SectionTightnessAft", sectionTightnessAft);
                    parameters.Add("SectionTightnessFwd", sectionTightnessFwd);
                    parameters.Add("StationMaxArea", stationMaxArea);
                    parameters.Add("FlareMid", flareMid);
                    parameters.Add("FlareFwd", flareFwd);
                    parameters.Add("FlareAft", flareAft);
                    parameters.Add("SlopeMid", sideSlopeMid);
                    parameters.Add("SlopeFwd", sideSlopeFwd);
                    parameters.Add("SlopeAft", sideSlopeAft);
                    parameters.Add("BowRounding", bowRounding);
                    parameters.Add("BowCurvature", stemCurvature);
                    parameters.Add("ForefootShape", forefootShape);
                    parameters.Add("PrismaticControl", prismatic);
                    parameters.Add("SheerHeight", sheerHeight);
                    parameters.Add("SheerHeightPosition", sheerHeightPos);
                    // Bulb flags are stored as bool and NRows/NCols as int. All other values are
                    // double, and the setter unboxes them with exactly these types.
                    parameters.Add("BulbEnabled", bulbEnabled);
                    parameters.Add("BulbUseDefaultTipHeight", bulbUseDefaultTipHeight);
                    parameters.Add("BulbLength", bulbLength);
                    parameters.Add("BulbWidth", bulbWidth);
                    parameters.Add("BulbHeight", bulbHeight);
                    parameters.Add("BulbFullnessLo", bulbFullnessLow);
                    parameters.Add("BulbFullnessHi", bulbFullnessHigh);
                    parameters.Add("BulbCutHeight", bulbCutwaterHeight);
                    parameters.Add("BulbTipHeight", bulbTipHeightFraction);
                    parameters.Add("BulbTipWidth", bulbTipWidthFraction);
                    parameters.Add("BulbFairing", bulbFairingFactor);
                    parameters.Add("BulbBottomProfile", bulbBottomProfile);
                    parameters.Add("NRows", numRows);
                    parameters.Add("NCols", numCols);
                    return parameters;
                }
            }

            // Only the keys that are present are applied, and all other fields keep their values.
            // A null dictionary changes nothing.
            set
            {
                try
                {
                    if (value == null)
                        return;
                    object obj;
                    // An unboxing cast needs the exact boxed type. For example, an int 5 stored
                    // under "Draft" throws here, and the fields after it are not read.
                    if (value.TryGetValue("LengthOnDeck", out obj)) lengthOnDeck = (double)obj;
                    if (value.TryGetValue("BeamOnDeck", out obj)) beamOnDeck = (double)obj;
                    if (value.TryGetValue("BeamAtTransom", out obj)) beamAtTransom = (double)obj;
                    if (value.TryGetValue("BowDepth", out obj)) bowDepth = (double)obj;
                    if (value.TryGetValue("TransomDepth", out obj)) transomDepth = (double)obj;
                    if (value.TryGetValue("Draft", out obj)) draft = (double)obj;
                    if (value.TryGetValue("TransomHeight", out obj)) transomHeight = (double)obj;
                    if (value.TryGetValue("DeckTaperAft", out obj)) deckTaperAft = (double)obj;
                    if (value.TryGetValue("DeckTaperFwd", out obj)) deckTaperFwd = (double)obj;
                    if (value.TryGetValue("KeelRisePt", out obj)) keelRisePt = (double)obj;
                    if (value.TryGetValue("KeelRiseRateFwd", out obj)) keelRiseRateFwd = (double)obj;
                    if (value.TryGetValue("KeelRiseRateAft", out obj)) keelRiseRateAft = (double)obj;
                    if (value.TryGetValue("StemRake", out obj)) stemRake = (double)obj;
                    if (value.TryGetValue("TransomRake", out obj)) transomRake = (double)obj;
                    if (value.TryGetValue("DeadriseMid", out obj)) deadriseMid = (double)obj;
                    if (value.TryGetValue("DeadriseAft", out obj)) deadriseAft = (double)obj;
                    if (value.TryGetValue("DeadriseFwd", out obj)) deadriseFwd = (double)obj;
                    if (value.TryGetValue("SectionTightnessMid", out obj)) sectionTightnessMid = (double)obj;
                    if (value.TryGetValue("SectionTightnessAft", out obj)) sectionTightnessAft = (double)obj;
                    if (value.TryGetValue("SectionTightnessFwd", out obj)) sectionTightnessFwd = (double)obj;
                    if (value.TryGetValue("StationMaxArea", out obj)) stationMaxArea = (double)obj;
                    if (value.TryGetValue("FlareMid", out obj)) flareMid = (double)obj;
                    if (value.TryGetValue("FlareAft", out obj)) flareAft = (double)obj;
                    if (value.TryGetValue("FlareFwd", out obj)) flareFwd = (double)obj;
                    if (value.TryGetValue("SlopeMid", out obj)) sideSlopeMid = (double)obj;
                    if (value.TryGetValue("SlopeAft", out obj)) sideSlopeAft = (double)obj;
                    if (value.TryGetValue("SlopeFwd", out obj)) sideSlopeFwd = (double)obj;
                    if (value.TryGetValue("BowRounding", out obj)) bowRounding = (double)obj;
                    if (value.TryGetValue("BowCurvature", out obj)) stemCurvature = (double)obj;
                    if (value.TryGetValue("ForefootShape", out obj)) forefootShape = (double)obj;
                    if (value.TryGetValue("PrismaticControl", out obj)) prismatic = (double)obj;
                    if (value.TryGetValue("SheerHeight", out obj)) sheerHeight = (double)obj;
                    if (value.TryGetValue("SheerHeightPosition", out obj)) sheerHeightPos = (double)obj;
                    if (value.TryGetValue("BulbEnabled", out obj)) bulbEnabled = (bool)obj;
                    if (value.TryGetValue("BulbUseDefaultTipHeight", out obj)) bulbUseDefaultTipHeight = (bool)obj;
                    if (value.TryGetValue("BulbLength", out obj)) bulbLength = (double)obj;
                    if (value.TryGetValue("BulbWidth", out obj)) bulbWidth = (double)obj;
                    if (value.TryGetValue("BulbHeight", out obj)) bulbHeight = (double)obj;
                    if (value.TryGetValue("BulbFullnessLo", out obj)) bulbFullnessLow = (double)obj;
                    if (value.TryGetValue("BulbFullnessHi", out obj)) bulbFullnessHigh = (double)obj;
                    if (value.TryGetValue("BulbCutHeight", out obj)) bulbCutwaterHeight = (double)obj;
                    if (value.TryGetValue("BulbTipHeight", out obj)) bulbTipHeightFraction = (double)obj;
                    if (value.TryGetValue("BulbTipWidth", out obj)) bulbTipWidthFraction = (double)obj;
                    if (value.TryGetValue("BulbFairing", out obj)) bulbFairingFactor = (double)obj;
                    if (value.TryGetValue("BulbBottomProfile", out obj)) bulbBottomProfile = (double)obj;
                    if (value.TryGetValue("NRows", out obj)) numRows = (int)obj;
                    if (value.TryGetValue("NCols", out obj)) numCols = (int)obj;
                }
                catch (Exception ex)
                {
                    Console.WriteLine(ex.Message);
                }
            }
        }
    }
}
