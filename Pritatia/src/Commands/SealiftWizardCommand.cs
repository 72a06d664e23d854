/*
 * Builds a ship hull in Rhino from a set of named numbers typed or scripted at the command line,
 * after a licence gate. RunCommand checks the licence and turns away the interactive form. On the
 * first run it loads defaults from a ShipAssistant into the fields, registers one command-line
 * option per value and loops on GetOption until Enter or cancel. Hull options come back through
 * the switch and bulb options through option objects read when the loop ends. The Parameters
 * property converts every field to and from a string-keyed dictionary, which is how values move
 * between these fields and the assistant. On Enter the assistant's geometry is added to the active
 * document on the current layer, a creation record is appended to the document notes, and
 * parametersInitialized is set so later runs start from the values just used.
 */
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
        /// <summary>
        /// Hull shape values. Each is offered as a number option at the prompt and written back by
        /// the switch in RunCommand. Parameters exposes them under keys that partly differ from
        /// these option names.
        /// </summary>
        private double lengthOnDeck;
        private double stemRake;
        private double transomRake;
        private double draft;
        private double bowDepth;
        private double transomDepth;
        private double transomHeight;
        private double stationMaxArea;
        /// <summary>
        /// Beam values follow the same pattern as the other hull fields, with no range or relation
        /// checks in this class. Any limits are left to the assistant's CalcGeometry.
        /// </summary>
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
        /// <summary>
        /// Bulb settings. The switch never writes these. They reach the fields only through option
        /// objects that are copied back when the prompt loop ends, whether it ends in a build or a
        /// cancel.
        /// </summary>
        private bool bulbEnabled;
        /// <summary>
        /// Seeds the BulbUseDefaultTipHeight option object, although the toggle itself is
        /// registered with a fixed initial state of false.
        /// </summary>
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
        /// <summary>
        /// Whole-number counts set through integer options. Parameters publishes them as boxed int
        /// under NCols and NRows, and the setter requires that type when reading them back.
        /// </summary>
        private int numCols;
        private int numRows;
        /// <summary>
        /// Stays false until a build has added geometry. While it is false, RunCommand overwrites
        /// every field with the assistant's defaults before prompting. As an instance field, it
        /// lasts as long as this command object does.
        /// </summary>
        private bool parametersInitialized;
        #endregion

        /// <summary>
        /// Command identifier, {485da66e-a052-4ca2-91e6-2b6a2a86933c}
        /// </summary>
        public override Guid CommandUUID()
        {
            // Fixed identifier under which Rhino registers this command. The same value must be
            // returned on every call so the command is recognised consistently.
            return new Guid("{485da66e-a052-4ca2-91e6-2b6a2a86933c}");
        }

        /// <summary>
        /// Rhino shorthand command name, "OrcaCreateShipHull"
        /// </summary>
        public override string EnglishCommandName()
        {
            // Name typed at the command line. Only the dash-prefixed scripted form builds
            // geometry; see the interactive check in RunCommand.
            return "OrcaCreateShipHull";
        }

        /// <summary>
        /// Retrieve Rhino local help for this command
        /// </summary>
        /// <param name="sHelpUrl"></param>
        /// <returns>True</returns>
        public override bool ContextHelpURL(ref String sHelpUrl)
        {
            // The help file is looked up in a Help folder beside the plug-in assembly. The .chm
            // has to be deployed with that layout for the link to resolve.
            var current_dir = Path.GetDirectoryName(Pritatia.PlugIn.PritatiaPlugInData.Singleton.OrcaPlugIn.Assembly.Location);
            // The mk:@MSITStore scheme points at a topic page inside a compiled HTML help file.
            // Here {0} becomes the assembly folder and the part after :: names the page within the
            // file.
            sHelpUrl = string.Format(CultureInfo.InvariantCulture, "mk:@MSITStore:{0}/Help/Misadex.chm::/Orca_QuickStart_Hull_Assistants.htm", current_dir);
            // Returns true whether or not the file is actually present at that path.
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
            // Keeps only the calendar date, which drops the time of day before the licence
            // arithmetic below.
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
                // str can still be null if neither licence helper filled it. String concatenation
                // treats null as empty, so the box then shows only the fixed contact text.
                MessageBox.Show(str + "\n\nPlease contact your MisaDex vendor\nif you wish to purchase additional modules.", "MisaDex command not authorized", MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
                // Returning here happens before the prompt is set up, so no fields change and
                // nothing is added to the document.
                return IRhinoCommand.result.failure;
            }

            #region Check for text command use

            // Only the scripted form (-OrcaCreateShipHull) builds a hull. The interactive form
            // just shows a notice and returns success, so macros that call it without the dash
            // create nothing and report no error.
            if (context.IsInteractive())
            {
                // Builds both command names from EnglishCommandName, so the notice follows the
                // command if it is renamed.
                MessageBox.Show("The command " + EnglishCommandName() + " is obsolete.\n" +
                    "Use the OrcaHullAssistant command instead or use the scriptable command, -" + EnglishCommandName() + ".", "MisaDex Message",
                    MessageBoxButtons.OK, MessageBoxIcon.Information);

                return IRhinoCommand.result.success;
            }

            #endregion

            // A new assistant is made on each run. On a first run it supplies the default
            // parameters, and on Enter it produces the geometry from the fields pushed into it.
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
            // One getter holds every option for the whole loop. Options are registered once,
            // before the loop, and the getter is reused on each pass.
            rhinoGetOption = new MRhinoGetOption();
            // In a script, the tokens after the command name choose options and values at this
            // prompt, and a bare Enter ends it.
            rhinoGetOption.SetCommandPrompt("Choose option or <Enter>");
            // Lets a bare Enter finish the prompt. The loop treats that "nothing" result as the
            // signal to build the hull.
            rhinoGetOption.AcceptNothing(true);
            // Each index returned here is matched against m_option_index in the switch below. An
            // option added without a matching case is accepted at the prompt but ignored.
            int lengthOnDeckIndex = rhinoGetOption.AddCommandOptionNumber(new MRhinoCommandOptionName("LengthOnDeck"), new MRhinoGet.DoubleOption(lengthOnDeck));
            // Like the line above, each number option is seeded from the current field value, so
            // the prompt shows the values from defaults or from the last successful run.
            int beamOnDeckIndex = rhinoGetOption.AddCommandOptionNumber(new MRhinoCommandOptionName("BeamOnDeck"), new MRhinoGet.DoubleOption(beamOnDeck));
            int beamAtTransomIndex = rhinoGetOption.AddCommandOptionNumber(new MRhinoCommandOptionName("BeamAtTransom"), new MRhinoGet.DoubleOption(beamAtTransom));
            int bowDepthIndex = rhinoGetOption.AddCommandOptionNumber(new MRhinoCommandOptionName("BowDepth"), new MRhinoGet.DoubleOption(bowDepth));
            int transomDepthIndex = rhinoGetOption.AddCommandOptionNumber(new MRhinoCommandOptionName("TransomDepth"), new MRhinoGet.DoubleOption(transomDepth));
            int draftIndex = rhinoGetOption.AddCommandOptionNumber(new MRhinoCommandOptionName("Draft"), new MRhinoGet.DoubleOption(draft));
            int transomHeightIndex = rhinoGetOption.AddCommandOptionNumber(new MRhinoCommandOptionName("TransomHeight"), new MRhinoGet.DoubleOption(transomHeight));
            int deckTaperAftIndex = rhinoGetOption.AddCommandOptionNumber(new MRhinoCommandOptionName("DeckTaperAft"), new MRhinoGet.DoubleOption(deckTaperAft));
            int deckTaperFwdIndex = rhinoGetOption.AddCommandOptionNumber(new MRhinoCommandOptionName("DeckTaperFwd"), new MRhinoGet.DoubleOption(deckTaperFwd));
            int keelRisePtIndex = rhinoGetOption.AddCommandOptionNumber(new MRhinoCommandOptionName("KeelRisePt"), new MRhinoGet.DoubleOption(keelRisePt));
            int keelRiseRateFwdIndex = rhinoGetOption.AddCommandOptionNumber(new MRhinoCommandOptionName("KeelRiseRateFwd"), new MRhinoGet.DoubleOption(keelRiseRateFwd));
            int keelRiseRateAftIndex = rhinoGetOption.AddCommandOptionNumber(new MRhinoCommandOptionName("KeelRiseRateAft"), new MRhinoGet.DoubleOption(keelRiseRateAft));
            int stemRakeIndex = rhinoGetOption.AddCommandOptionNumber(new MRhinoCommandOptionName("StemRake"), new MRhinoGet.DoubleOption(stemRake));
            int transomRakeIndex = rhinoGetOption.AddCommandOptionNumber(new MRhinoCommandOptionName("TransomRake"), new MRhinoGet.DoubleOption(transomRake));
            int deadriseMidIndex = rhinoGetOption.AddCommandOptionNumber(new MRhinoCommandOptionName("DeadriseMid"), new MRhinoGet.DoubleOption(deadriseMid));
            int deadriseAftIndex = rhinoGetOption.AddCommandOptionNumber(new MRhinoCommandOptionName("DeadriseAft"), new MRhinoGet.DoubleOption(deadriseAft));
            int deadriseFwdIndex = rhinoGetOption.AddCommandOptionNumber(new MRhinoCommandOptionName("DeadriseFwd"), new MRhinoGet.DoubleOption(deadriseFwd));
            int sideSlopeMidIndex = rhinoGetOption.AddCommandOptionNumber(new MRhinoCommandOptionName("SideSlopeMid"), new MRhinoGet.DoubleOption(sideSlopeMid));
            int sideSlopeAftIndex = rhinoGetOption.AddCommandOptionNumber(new MRhinoCommandOptionName("SideSlopeAft"), new MRhinoGet.DoubleOption(sideSlopeAft));
            int sideSlopeFwdIndex = rhinoGetOption.AddCommandOptionNumber(new MRhinoCommandOptionName("SideSlopeFwd"), new MRhinoGet.DoubleOption(sideSlopeFwd));
            int sectionTightnessMidIndex = rhinoGetOption.AddCommandOptionNumber(new MRhinoCommandOptionName("SectionTightnessMid"), new MRhinoGet.DoubleOption(sectionTightnessMid));
            int sectionTightnessAftIndex = rhinoGetOption.AddCommandOptionNumber(new MRhinoCommandOptionName("SectionTightnessAft"), new MRhinoGet.DoubleOption(sectionTightnessAft));
            int sectionTightnessFwdIndex = rhinoGetOption.AddCommandOptionNumber(new MRhinoCommandOptionName("SectionTightnessFwd"), new MRhinoGet.DoubleOption(sectionTightnessFwd));
            int flareMidIndex = rhinoGetOption.AddCommandOptionNumber(new MRhinoCommandOptionName("FlareMid"), new MRhinoGet.DoubleOption(flareMid));
            int flareFwdIndex = rhinoGetOption.AddCommandOptionNumber(new MRhinoCommandOptionName("FlareFwd"), new MRhinoGet.DoubleOption(flareFwd));
            int flareAftIndex = rhinoGetOption.AddCommandOptionNumber(new MRhinoCommandOptionName("FlareAft"), new MRhinoGet.DoubleOption(flareAft));
            // StationMaxArea is registered between the flare and bow options. Its index is
            // captured the same way, so the order of registration has no effect on the switch.
            int stationMaxAreaIndex = rhinoGetOption.AddCommandOptionNumber(new MRhinoCommandOptionName("StationMaxArea"), new MRhinoGet.DoubleOption(stationMaxArea));
            int bowRoundingIndex = rhinoGetOption.AddCommandOptionNumber(new MRhinoCommandOptionName("BowRounding"), new MRhinoGet.DoubleOption(bowRounding));
            int stemCurvatureIndex = rhinoGetOption.AddCommandOptionNumber(new MRhinoCommandOptionName("StemCurvature"), new MRhinoGet.DoubleOption(stemCurvature));
            int forefootShapeIndex = rhinoGetOption.AddCommandOptionNumber(new MRhinoCommandOptionName("ForefootShape"), new MRhinoGet.DoubleOption(forefootShape));
            int prismaticIndex = rhinoGetOption.AddCommandOptionNumber(new MRhinoCommandOptionName("Prismatic"), new MRhinoGet.DoubleOption(prismatic));
            int sheerHeightIndex = rhinoGetOption.AddCommandOptionNumber(new MRhinoCommandOptionName("SheerHeight"), new MRhinoGet.DoubleOption(sheerHeight));
            int sheerHeightPosIndex = rhinoGetOption.AddCommandOptionNumber(new MRhinoCommandOptionName("SheerHeightPos"), new MRhinoGet.DoubleOption(sheerHeightPos));
            // The bulb values are held in option objects that Rhino updates in place. Unlike the
            // hull fields, they are not handled in the switch and are copied back only when the
            // prompt loop ends.
            bulbEnabledOption = new MRhinoGet.BooleanOption(bulbEnabled);
            // Each option object starts from its field, so a run that leaves a bulb option alone
            // keeps that field's value.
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
            // The bulb options are registered without keeping their indexes, because the switch
            // never needs to identify them. Their values are read from the option objects instead.
            rhinoGetOption.AddCommandOptionNumber(new MRhinoCommandOptionName("BulbLength"), bulbLengthOption);
            rhinoGetOption.AddCommandOptionNumber(new MRhinoCommandOptionName("BulbWidth"), bulbWidthOption);
            rhinoGetOption.AddCommandOptionNumber(new MRhinoCommandOptionName("BulbHeight"), bulbHeightOption);
            rhinoGetOption.AddCommandOptionNumber(new MRhinoCommandOptionName("BulbFullnessLow"), bulbFullnessLowOption);
            rhinoGetOption.AddCommandOptionNumber(new MRhinoCommandOptionName("BulbFullnessHigh"), bulbFullnessHighOption);
            rhinoGetOption.AddCommandOptionNumber(new MRhinoCommandOptionName("BulbCutwaterHeight"), bulbCutwaterHeightOption);
            // The toggle's initial state is passed as false here, while the option object was
            // seeded from bulbUseDefaultTipHeight. The field is still copied from the option
            // object when the loop ends.
            rhinoGetOption.AddCommandOptionToggle(new MRhinoCommandOptionName("BulbUseDefaultTipHeight"), new MRhinoCommandOptionValue("No"), new MRhinoCommandOptionValue("Yes"), false, bulbUseDefaultTipHeightOption);
            rhinoGetOption.AddCommandOptionNumber(new MRhinoCommandOptionName("BulbTipHeightFraction"), bulbTipHeightFractionOption);
            rhinoGetOption.AddCommandOptionNumber(new MRhinoCommandOptionName("BulbTipWidthFraction"), bulbTipWidthFractionOption);
            rhinoGetOption.AddCommandOptionNumber(new MRhinoCommandOptionName("BulbFairingFactor"), bulbFairingFactorOption);
            rhinoGetOption.AddCommandOptionNumber(new MRhinoCommandOptionName("BulbBottomProfile"), bulbBottomProfileOption);
            // Integer options arrive in m_number_option_value as a double and are truncated to int
            // in the switch.
            int numRowsIndex = rhinoGetOption.AddCommandOptionInteger(new MRhinoCommandOptionName("NumRows"), new MRhinoGet.IntegerOption(numRows));
            int numColsIndex = rhinoGetOption.AddCommandOptionInteger(new MRhinoCommandOptionName("NumCols"), new MRhinoGet.IntegerOption(numCols));
            // Each pass handles one option change. The loop exits only through a return: build on
            // Enter, or fail on cancel or any other result.
            while (true)
            {
                // Waits for user or script input. It returns option when an option was set,
                // nothing on a bare Enter, and cancel or another code otherwise.
                IRhinoGet.result option = rhinoGetOption.GetOption();
                // An option change skips this block and goes to the switch below. Every other
                // result ends the command inside this block.
                if (option != IRhinoGet.result.option)
                {
                    // The bulb values are copied back before the cancel test, so a cancelled run
                    // still keeps the bulb edits in the fields. The hull fields also keep any
                    // edits made before the cancel.
                    bulbEnabled = bulbEnabledOption.Value;
                    // Each Value is read from the object Rhino updated. If a bulb option was set
                    // more than once, the last value entered is the one kept.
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

                    // A new list is made for each build, so nothing from an earlier run is carried
                    // into the document.
                    List<IOnGeometry> onGeometryList = new List<IOnGeometry>();
                    // Pushes the current field values into the assistant just before the build.
                    // This step is needed because the assistant's parameters were read only when
                    // it was created.
                    hullAssistant.Parameters = Parameters;
                    // If the build fails, nothing is added to the document and
                    // parametersInitialized stays unchanged.
                    if (!hullAssistant.CalcGeometry(onGeometryList, GeometryOutputType.All))
                    {
                        // Anything the assistant already placed in the list is dropped with it,
                        // and the fields keep the values entered in this run.
                        return IRhinoCommand.result.failure;
                    }
                    // All generated objects go on the layer that is current when the build
                    // finishes.
                    int currentLayerIndex = RhUtil.RhinoApp().ActiveDoc().m_layer_table.CurrentLayerIndex();
                    // Objects are added in the order the assistant produced them.
                    foreach (IOnGeometry geometry in onGeometryList)
                    {
                        // A fresh attributes object is made per item, so a name taken from one
                        // object cannot carry over to the next.
                        MRhinoObjectAttributes rhinoObjectAttributes = new MRhinoObjectAttributes();
                        // Default resets the attributes first, so the layer index and name set
                        // afterwards are not overwritten.
                        rhinoObjectAttributes.Default();
                        rhinoObjectAttributes.m_layer_index = currentLayerIndex;
                        // Keeps the default name unless the geometry carries a "Name" user string.
                        string objectName = rhinoObjectAttributes.m_name;
                        if (geometry.GetUserString("Name", ref objectName))
                        {
                            // Used only when GetUserString reports that the key exists. Otherwise
                            // the name read from the defaults stays in place.
                            rhinoObjectAttributes.m_name = objectName;
                        }
                        // The type tests are checked in order, so an object that matches several
                        // types is added by the first branch that fits. Geometry of any other type
                        // is dropped without a message.
                        if (geometry is IOnSurface)
                        {
                            // The type test ensures the cast yields a surface, so the add call
                            // receives a non-null object.
                            context.m_doc.AddSurfaceObject(geometry as IOnSurface, rhinoObjectAttributes);
                        }
                        else if (geometry is IOnBrep)
                        {
                            // A brep that is not also an IOnSurface lands here.
                            context.m_doc.AddBrepObject(geometry as IOnBrep, rhinoObjectAttributes);
                        }
                        else if (geometry is IOnCurve)
                        {
                            context.m_doc.AddCurveObject(geometry as IOnCurve, rhinoObjectAttributes);
                        }
                        else if (geometry is IOnMesh)
                        {
                            // Meshes are the last type tried. Anything after this branch is
                            // neither added nor reported.
                            context.m_doc.AddMeshObject(geometry as IOnMesh, rhinoObjectAttributes);
                        }
                    }
                    // The creation record is appended to the existing notes, never replacing them.
                    // Each run adds one more block.
                    if (context.m_doc.Properties().Notes() != null)
                    {
                        // A new notes object carries the combined text, and SetNotes then replaces
                        // the document notes with it.
                        On3dmNotes onNotes = new On3dmNotes();
                        // The existing text is read first so it stays ahead of the new block.
                        string notes = context.m_doc.Properties().Notes().m_notes;
                        // {0} receives the creation time and {1} the assistant's text. {1} follows
                        // the date directly with no separator, so any line break has to come from
                        // the assistant's own text.
                        string format = "\n\nMisaDex Commercial Ship Hull Assistant Geometry Creation\nCreation Date: {0}{1}";
                        // The date is read again here because the earlier value was cut to
                        // midnight. This gives the real creation time, formatted in the current
                        // culture.
                        now = System.DateTime.Now;
                        string creationDate = now.ToString(CurrentCulture);
                        string assistantText = hullAssistant.ToString();
                        // Example: notes "A" become "A", two line breaks, the heading line, then
                        // "Creation Date: " followed by the date and the assistant text.
                        onNotes.m_notes = notes + string.Format(format, creationDate, assistantText);
                        context.m_doc.Properties().SetNotes(onNotes);
                    }
                    // Zooms to extents in all viewports so the new hull is in view.
                    RhUtil.RhinoApp().RunScript("-_Zoom _A _E", 0);
                    // Set only here, after the geometry and notes are done. A cancelled or failed
                    // build leaves it false, so the next run reloads the defaults.
                    parametersInitialized = true;
                    return IRhinoCommand.result.success;
                }

                // Option() describes the option just chosen. Its m_option_index equals one of the
                // indexes returned when the options were registered.
                var rhinoObjectCommandOption = rhinoGetOption.Option();

                // A bulb option or a toggle matches no case and falls out of the switch. The loop
                // then prompts again with the bulb change held in its option object.
                switch (rhinoObjectCommandOption.m_option_index)
                {
                    // Each case stores one option from the prompt. Values are taken as entered,
                    // with no range checks, and validation is left to CalcGeometry.
                    case int selectedIndex when selectedIndex == lengthOnDeckIndex:
                        // m_number_option_value holds the number just entered for this option and
                        // is stored as is.
                        lengthOnDeck = rhinoObjectCommandOption.m_number_option_value;
                        break;
                    case int selectedIndex when selectedIndex == beamOnDeckIndex:
                        beamOnDeck = rhinoObjectCommandOption.m_number_option_value;
                        break;
                    case int selectedIndex when selectedIndex == beamAtTransomIndex:
                        beamAtTransom = rhinoObjectCommandOption.m_number_option_value;
                        break;
                    case int selectedIndex when selectedIndex == bowDepthIndex:
                        bowDepth = rhinoObjectCommandOption.m_number_option_value;
                        break;
                    case int selectedIndex when selectedIndex == transomDepthIndex:
                        transomDepth = rhinoObjectCommandOption.m_number_option_value;
                        break;
                    case int selectedIndex when selectedIndex == draftIndex:
                        draft = rhinoObjectCommandOption.m_number_option_value;
                        break;
                    case int selectedIndex when selectedIndex == transomHeightIndex:
                        transomHeight = rhinoObjectCommandOption.m_number_option_value;
                        break;
                    case int selectedIndex when selectedIndex == deckTaperAftIndex:
                        deckTaperAft = rhinoObjectCommandOption.m_number_option_value;
                        break;
                    case int selectedIndex when selectedIndex == deckTaperFwdIndex:
                        deckTaperFwd = rhinoObjectCommandOption.m_number_option_value;
                        break;
                    case int selectedIndex when selectedIndex == keelRisePtIndex:
                        keelRisePt = rhinoObjectCommandOption.m_number_option_value;
                        break;
                    case int selectedIndex when selectedIndex == keelRiseRateFwdIndex:
                        keelRiseRateFwd = rhinoObjectCommandOption.m_number_option_value;
                        break;
                    case int selectedIndex when selectedIndex == keelRiseRateAftIndex:
                        keelRiseRateAft = rhinoObjectCommandOption.m_number_option_value;
                        break;
                    case int selectedIndex when selectedIndex == stemRakeIndex:
                        stemRake = rhinoObjectCommandOption.m_number_option_value;
                        break;
                    case int selectedIndex when selectedIndex == transomRakeIndex:
                        transomRake = rhinoObjectCommandOption.m_number_option_value;
                        break;
                    case int selectedIndex when selectedIndex == deadriseMidIndex:
                        deadriseMid = rhinoObjectCommandOption.m_number_option_value;
                        break;
                    case int selectedIndex when selectedIndex == deadriseAftIndex:
                        deadriseAft = rhinoObjectCommandOption.m_number_option_value;
                        break;
                    case int selectedIndex when selectedIndex == deadriseFwdIndex:
                        deadriseFwd = rhinoObjectCommandOption.m_number_option_value;
                        break;
                    case int selectedIndex when selectedIndex == sideSlopeMidIndex:
                        sideSlopeMid = rhinoObjectCommandOption.m_number_option_value;
                        break;
                    case int selectedIndex when selectedIndex == sideSlopeAftIndex:
                        sideSlopeAft = rhinoObjectCommandOption.m_number_option_value;
                        break;
                    case int selectedIndex when selectedIndex == sideSlopeFwdIndex:
                        sideSlopeFwd = rhinoObjectCommandOption.m_number_option_value;
                        break;
                    case int selectedIndex when selectedIndex == sectionTightnessMidIndex:
                        sectionTightnessMid = rhinoObjectCommandOption.m_number_option_value;
                        break;
                    case int selectedIndex when selectedIndex == sectionTightnessAftIndex:
                        sectionTightnessAft = rhinoObjectCommandOption.m_number_option_value;
                        break;
                    case int selectedIndex when selectedIndex == sectionTightnessFwdIndex:
                        sectionTightnessFwd = rhinoObjectCommandOption.m_number_option_value;
                        break;
                    case int selectedIndex when selectedIndex == flareMidIndex:
                        flareMid = rhinoObjectCommandOption.m_number_option_value;
                        break;
                    // The case order does not matter, because each guard compares against a
                    // different option index.
                    case int selectedIndex when selectedIndex == flareAftIndex:
                        flareAft = rhinoObjectCommandOption.m_number_option_value;
                        break;
                    case int selectedIndex when selectedIndex == flareFwdIndex:
                        flareFwd = rhinoObjectCommandOption.m_number_option_value;
                        break;
                    case int selectedIndex when selectedIndex == stationMaxAreaIndex:
                        stationMaxArea = rhinoObjectCommandOption.m_number_option_value;
                        break;
                    case int selectedIndex when selectedIndex == bowRoundingIndex:
                        bowRounding = rhinoObjectCommandOption.m_number_option_value;
                        break;
                    case int selectedIndex when selectedIndex == stemCurvatureIndex:
                        stemCurvature = rhinoObjectCommandOption.m_number_option_value;
                        break;
                    case int selectedIndex when selectedIndex == forefootShapeIndex:
                        forefootShape = rhinoObjectCommandOption.m_number_option_value;
                        break;
                    case int selectedIndex when selectedIndex == prismaticIndex:
                        prismatic = rhinoObjectCommandOption.m_number_option_value;
                        break;
                    case int selectedIndex when selectedIndex == sheerHeightIndex:
                        sheerHeight = rhinoObjectCommandOption.m_number_option_value;
                        break;
                    case int selectedIndex when selectedIndex == sheerHeightPosIndex:
                        sheerHeightPos = rhinoObjectCommandOption.m_number_option_value;
                        break;
                    case int selectedIndex when selectedIndex == numRowsIndex:
                        // The cast truncates toward zero, so 10.9 becomes 10.
                        numRows = (int)rhinoObjectCommandOption.m_number_option_value;
                        break;
                    case int selectedIndex when selectedIndex == numColsIndex:
                        // Truncation works toward zero for negatives too, so -2.5 becomes -2.
                        // Nothing here rejects zero or negative counts.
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
                // Dictionary.Add throws on a duplicate key, so each key may appear only once in
                // this list.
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
                    // The side-slope fields are published under Slope keys without the Side
                    // prefix. Only these keys are read back by the setter.
                    parameters.Add("SlopeMid", sideSlopeMid);
                    parameters.Add("SlopeFwd", sideSlopeFwd);
                    parameters.Add("SlopeAft", sideSlopeAft);
                    parameters.Add("BowRounding", bowRounding);
                    // stemCurvature is published as BowCurvature, and the setter reads it back
                    // from that key.
                    parameters.Add("BowCurvature", stemCurvature);
                    parameters.Add("ForefootShape", forefootShape);
                    // prismatic is published as PrismaticControl, and sheerHeightPos follows as
                    // SheerHeightPosition.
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
                    // The bulb keys use shortened names: Lo/Hi for fullness and CutHeight for the
                    // cutwater height. BulbTipHeight and BulbTipWidth carry the fraction fields.
                    parameters.Add("BulbFullnessLo", bulbFullnessLow);
                    parameters.Add("BulbFullnessHi", bulbFullnessHigh);
                    parameters.Add("BulbCutHeight", bulbCutwaterHeight);
                    parameters.Add("BulbTipHeight", bulbTipHeightFraction);
                    parameters.Add("BulbTipWidth", bulbTipWidthFraction);
                    parameters.Add("BulbFairing", bulbFairingFactor);
                    parameters.Add("BulbBottomProfile", bulbBottomProfile);
                    // Boxed as int. A reader that wants a double must convert the value instead of
                    // unboxing it.
                    parameters.Add("NRows", numRows);
                    parameters.Add("NCols", numCols);
                    // Returns only after every key is added. The caller gets its own dictionary
                    // and can change it freely.
                    return parameters;
                }
            }

            // Only the keys that are present are applied, and all other fields keep their values.
            // A null dictionary changes nothing.
            set
            {
                // The catch wraps the whole block, so a wrong type never reaches the caller.
                // Fields already assigned keep their new values and the rest keep their old ones.
                try
                {
                    if (value == null)
                        return;
                    // Reused for every lookup. TryGetValue overwrites it each time, whether or not
                    // the key is found.
                    object parameterValue;
                    // An unboxing cast needs the exact boxed type. For example, an int 5 stored
                    // under "Draft" throws here, and the fields after it are not read.
                    if (value.TryGetValue("LengthOnDeck", out parameterValue)) lengthOnDeck = (double)parameterValue;
                    if (value.TryGetValue("BeamOnDeck", out parameterValue)) beamOnDeck = (double)parameterValue;
                    if (value.TryGetValue("BeamAtTransom", out parameterValue)) beamAtTransom = (double)parameterValue;
                    if (value.TryGetValue("BowDepth", out parameterValue)) bowDepth = (double)parameterValue;
                    if (value.TryGetValue("TransomDepth", out parameterValue)) transomDepth = (double)parameterValue;
                    if (value.TryGetValue("Draft", out parameterValue)) draft = (double)parameterValue;
                    if (value.TryGetValue("TransomHeight", out parameterValue)) transomHeight = (double)parameterValue;
                    if (value.TryGetValue("DeckTaperAft", out parameterValue)) deckTaperAft = (double)parameterValue;
                    if (value.TryGetValue("DeckTaperFwd", out parameterValue)) deckTaperFwd = (double)parameterValue;
                    if (value.TryGetValue("KeelRisePt", out parameterValue)) keelRisePt = (double)parameterValue;
                    if (value.TryGetValue("KeelRiseRateFwd", out parameterValue)) keelRiseRateFwd = (double)parameterValue;
                    if (value.TryGetValue("KeelRiseRateAft", out parameterValue)) keelRiseRateAft = (double)parameterValue;
                    if (value.TryGetValue("StemRake", out parameterValue)) stemRake = (double)parameterValue;
                    if (value.TryGetValue("TransomRake", out parameterValue)) transomRake = (double)parameterValue;
                    if (value.TryGetValue("DeadriseMid", out parameterValue)) deadriseMid = (double)parameterValue;
                    if (value.TryGetValue("DeadriseAft", out parameterValue)) deadriseAft = (double)parameterValue;
                    if (value.TryGetValue("DeadriseFwd", out parameterValue)) deadriseFwd = (double)parameterValue;
                    if (value.TryGetValue("SectionTightnessMid", out parameterValue)) sectionTightnessMid = (double)parameterValue;
                    if (value.TryGetValue("SectionTightnessAft", out parameterValue)) sectionTightnessAft = (double)parameterValue;
                    if (value.TryGetValue("SectionTightnessFwd", out parameterValue)) sectionTightnessFwd = (double)parameterValue;
                    if (value.TryGetValue("StationMaxArea", out parameterValue)) stationMaxArea = (double)parameterValue;
                    if (value.TryGetValue("FlareMid", out parameterValue)) flareMid = (double)parameterValue;
                    // FlareAft is read before FlareFwd here, the reverse of the getter. The order
                    // matters only for which fields are set when a cast throws part way.
                    if (value.TryGetValue("FlareAft", out parameterValue)) flareAft = (double)parameterValue;
                    if (value.TryGetValue("FlareFwd", out parameterValue)) flareFwd = (double)parameterValue;
                    if (value.TryGetValue("SlopeMid", out parameterValue)) sideSlopeMid = (double)parameterValue;
                    if (value.TryGetValue("SlopeAft", out parameterValue)) sideSlopeAft = (double)parameterValue;
                    if (value.TryGetValue("SlopeFwd", out parameterValue)) sideSlopeFwd = (double)parameterValue;
                    if (value.TryGetValue("BowRounding", out parameterValue)) bowRounding = (double)parameterValue;
                    if (value.TryGetValue("BowCurvature", out parameterValue)) stemCurvature = (double)parameterValue;
                    if (value.TryGetValue("ForefootShape", out parameterValue)) forefootShape = (double)parameterValue;
                    if (value.TryGetValue("PrismaticControl", out parameterValue)) prismatic = (double)parameterValue;
                    if (value.TryGetValue("SheerHeight", out parameterValue)) sheerHeight = (double)parameterValue;
                    if (value.TryGetValue("SheerHeightPosition", out parameterValue)) sheerHeightPos = (double)parameterValue;
                    // The bulb flags must be boxed bool. A string value such as "Yes" throws and
                    // stops the remaining assignments.
                    if (value.TryGetValue("BulbEnabled", out parameterValue)) bulbEnabled = (bool)parameterValue;
                    if (value.TryGetValue("BulbUseDefaultTipHeight", out parameterValue)) bulbUseDefaultTipHeight = (bool)parameterValue;
                    if (value.TryGetValue("BulbLength", out parameterValue)) bulbLength = (double)parameterValue;
                    if (value.TryGetValue("BulbWidth", out parameterValue)) bulbWidth = (double)parameterValue;
                    if (value.TryGetValue("BulbHeight", out parameterValue)) bulbHeight = (double)parameterValue;
                    if (value.TryGetValue("BulbFullnessLo", out parameterValue)) bulbFullnessLow = (double)parameterValue;
                    if (value.TryGetValue("BulbFullnessHi", out parameterValue)) bulbFullnessHigh = (double)parameterValue;
                    if (value.TryGetValue("BulbCutHeight", out parameterValue)) bulbCutwaterHeight = (double)parameterValue;
                    if (value.TryGetValue("BulbTipHeight", out parameterValue)) bulbTipHeightFraction = (double)parameterValue;
                    if (value.TryGetValue("BulbTipWidth", out parameterValue)) bulbTipWidthFraction = (double)parameterValue;
                    if (value.TryGetValue("BulbFairing", out parameterValue)) bulbFairingFactor = (double)parameterValue;
                    if (value.TryGetValue("BulbBottomProfile", out parameterValue)) bulbBottomProfile = (double)parameterValue;
                    // The counts must be boxed int. A double such as 10.0 throws
                    // InvalidCastException here instead of being truncated the way the prompt
                    // values are.
                    if (value.TryGetValue("NRows", out parameterValue)) numRows = (int)parameterValue;
                    if (value.TryGetValue("NCols", out parameterValue)) numCols = (int)parameterValue;
                }
                catch (Exception ex)
                {
                    // Only the message is written to standard output and nothing is rethrown. The
                    // caller cannot tell from the return that the update stopped part way.
                    Console.WriteLine(ex.Message);
                }
            }
        }
    }
}
