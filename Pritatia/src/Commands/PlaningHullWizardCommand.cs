/*
 * Builds planing hull geometry in the active Rhino document from a fixed set of hull parameters
 * supplied as scripted command-line options. RunCommand first runs an authorization check, then
 * stops early when run interactively, and otherwise seeds its fields from a new
 * PlaningHullAssistant on the first successful run. It loops over command options to update the
 * fields, passes them to the assistant through the Parameters dictionary, and adds the returned
 * geometry to the current layer. The fields live on the command instance, so a later run on the
 * same instance starts from the values the previous run left.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using System.Windows.Forms;

using Pritatia.HullAssistant;
using Pritatia.PlugIn;
using Pritatia.Resistance;
using Pritatia.Utilities;
using FenleLio.Framework;

using RMA.Rhino;
using RMA.OpenNURBS;

namespace Pritatia.Commands
{
    /// <summary>
    /// Scriptable command that creates planing hull geometry from a set of hull parameters.
    /// </summary>
    [System.Runtime.InteropServices.Guid("e1bf99d0-a46a-4b15-95ae-8ef5d1f96ba9")]
    public class PlaningHullWizardCommand : MRhinoScriptCommand
    {
        /// <summary>
        /// Returns a GUID equal to the one in the class's Guid attribute.
        /// </summary>
        public override System.Guid CommandUUID()
        {
            // {E1BF99D0-A46A-4b15-95AE-8EF5D1F96BA9}
            return new System.Guid("{e1bf99d0-a46a-4b15-95ae-8ef5d1f96ba9}");
        }

        public override string EnglishCommandName()
        {
            return "OrcaCreatePlaningHull";
        }

        public override bool ContextHelpURL(ref string helpUrl)
        {
            // The help file is looked up in a Help folder beside the plug-in assembly, so the URL
            // follows the install location rather than a fixed path.
            string path = System.IO.Path.GetDirectoryName(PritatiaPlugInData.Singleton.OrcaPlugIn.Assembly.Location);

            // Invariant culture keeps the formatted URL independent of the user's locale; the
            // mk:@MSITStore scheme addresses a topic page inside a compiled HTML help file.
            helpUrl = String.Format(System.Globalization.CultureInfo.InvariantCulture,
                "mk:@MSITStore:{0}/Help/Misadex.chm::/Orca_QuickStart_Hull_Assistants.htm",
                path
            );
            // Returning true reports that helpUrl has been filled in.
            return true;
        }

        /// <summary>
        /// Hull parameters edited through the command options and copied into and out of the
        /// assistant via Parameters; they stay on the instance between runs.
        /// </summary>
        private double lengthOnDeck;
        private double beamOnDeck;
        private double deckBeamPosition;
        private double transomDeckBeamRatio;
        private double transomChineBeamRatio;
        private double deckHeightAtStem;
        private double deckHeightAtTransom;
        private double chineHeightAtStem;
        private double transomHeight;
        private double chineWidth;
        private double stemRake;
        private double transomRake;
        private double sheerHeightRatio;
        private double sheerHeightPosition;
        private double rocker;
        private double transomDeadrise;
        private double midDeadrise;
        private double bowRounding;
        private double bowFullness;
        private double forefootShape;
        private double bowTwist;
        /// <summary>
        /// True matches the Vertically choice of the AdjustChineDirection toggle; in the dictionary
        /// it is stored as AltChine 2, and false as 1.
        /// </summary>
        private bool adjustChineVertically;

        /// <summary>
        /// Column count passed as NumCols; the only integer-valued parameter, boxed as int in the
        /// dictionary.
        /// </summary>
        private int numberOfColumns;
        /// <summary>
        /// False until a run reaches its end successfully; while false, each run reloads the fields
        /// from a new assistant's defaults, which discards edits left by a cancelled or failed run.
        /// </summary>
        private bool parametersInitialized;
        /// <summary>
        /// Runs the authorization check, the option loop, geometry creation and document insertion
        /// in that order; any early return leaves parametersInitialized unchanged.
        /// </summary>
        public override IRhinoCommand.result RunCommand(IRhinoCommandContext context)
        {
            // Verify validity
            DateTime thisInstance = DateTime.Now;
            // Taking Date drops the time part, so timeOfDay is TimeSpan.Zero and the Random below
            // is constructed with seed 0, giving the same seed value on every run.
            thisInstance = thisInstance.Date;
            TimeSpan timeOfDay = thisInstance.TimeOfDay;
            // Next(1, 500) yields a seed from 1 to 499 inclusive.
            int seed = new Random((int)timeOfDay.TotalMilliseconds).Next(1, 500);
            // Multiplication and % share precedence and group left to right, so this is 555 +
            // ((seed * 223) % 333); with seed 1 that is 555 + 223 = 778.
            long testValue = 555L + seed * 223L % 333L;
            long checkValue = 0L;
            checkValue = checkValue + testValue + 198024L;
            checkValue = checkValue + 308580L + 41213745L;
            // The accumulated sum is folded into the range 0 to 9999 by the remainder.
            checkValue %= 10000L;

            // Passed by ref to both PritatiaMath calls; whatever text it holds afterward heads the
            // failure message.
            string unauthorized = null;
            long max = PritatiaMath.Max(ref unauthorized, false, false);
            // The check passes only when max lies from checkValue + 1 through checkValue + 3 and
            // the Abs call returns exactly checkValue; because || short-circuits, Abs runs only if
            // the range test passes.
            if (max <= checkValue || max > checkValue + 3L
                || PritatiaMath.Abs(1L, "Hull Form Modeling", ref unauthorized) != checkValue)
            {
                MessageBox.Show(unauthorized + "\n\nPlease contact your MisaDex vendor\nif you wish to purchase additional modules.",
                    "MisaDex command not authorized", MessageBoxButtons.OK,
                    MessageBoxIcon.Exclamation);
                // Failure is returned before any parameter or document state is touched.
                return IRhinoCommand.result.failure;
            }

            // Only scripted runs, such as the dash-prefixed form, go past this point; an
            // interactive run shows a notice and reports success without creating geometry.
            if (context.IsInteractive())
            {
                MessageBox.Show("The command " + this.EnglishCommandName() + " is obsolete.\n"
                    + "Use the OrcaHullAssistant command instead or use the scriptable command, -" + this.EnglishCommandName() + ".",
                    "MisaDex Message", MessageBoxButtons.OK,
                    MessageBoxIcon.Asterisk);
                return IRhinoCommand.result.success;
            }

            // A new assistant on each run; its Parameters provide defaults on the first run and
            // receive the edited fields later.
            PlaningHullAssistant planingHullAssistant = new PlaningHullAssistant();
            if (!parametersInitialized)
            {
                // The Parameters setter copies only keys present in the dictionary, so a key the
                // assistant omits leaves its field at the default of zero or false.
                this.Parameters = planingHullAssistant.Parameters;
            }

            // Get user inputs
            MRhinoGetOption getPlaningHullAssistant = new MRhinoGetOption();
            getPlaningHullAssistant.SetCommandPrompt("Choose option or <Enter>");
            // AcceptNothing lets Enter end the loop with result nothing instead of an error.
            getPlaningHullAssistant.AcceptNothing(true);

            // Each option is registered with the field's current value as its default, and the
            // returned index is what identifies it in the loop below.
            int op1 = getPlaningHullAssistant.AddCommandOptionNumber(
                new MRhinoCommandOptionName("LengthOnDeck"),
                new MRhinoGet.DoubleOption(lengthOnDeck));
            int op2 = getPlaningHullAssistant.AddCommandOptionNumber(
                new MRhinoCommandOptionName("BeamOnDeck"),
                new MRhinoGet.DoubleOption(beamOnDeck));
            int op3 = getPlaningHullAssistant.AddCommandOptionNumber(
                new MRhinoCommandOptionName("TransomDeckBeamRatio"),
                new MRhinoGet.DoubleOption(transomDeckBeamRatio));
            int op4 = getPlaningHullAssistant.AddCommandOptionNumber(
                new MRhinoCommandOptionName("TransomChineBeamRatio"),
                new MRhinoGet.DoubleOption(transomChineBeamRatio));
            int op5 = getPlaningHullAssistant.AddCommandOptionNumber(
                new MRhinoCommandOptionName("DeckHeightAtStem"),
                new MRhinoGet.DoubleOption(deckHeightAtStem));
            int op6 = getPlaningHullAssistant.AddCommandOptionNumber(
                new MRhinoCommandOptionName("DeckHeightAtTransom"),
                new MRhinoGet.DoubleOption(deckHeightAtTransom));
            int op7 = getPlaningHullAssistant.AddCommandOptionNumber(
                new MRhinoCommandOptionName("ChineHeightAtStem"),
                new MRhinoGet.DoubleOption(chineHeightAtStem));
            int op8 = getPlaningHullAssistant.AddCommandOptionNumber(
                new MRhinoCommandOptionName("TransomHeight"),
                new MRhinoGet.DoubleOption(transomHeight));
            int op9 = getPlaningHullAssistant.AddCommandOptionNumber(
                new MRhinoCommandOptionName("ChineWidth"),
                new MRhinoGet.DoubleOption(chineWidth));
            int op10 = getPlaningHullAssistant.AddCommandOptionNumber(
                new MRhinoCommandOptionName("StemRake"),
                new MRhinoGet.DoubleOption(stemRake));
            int op11 = getPlaningHullAssistant.AddCommandOptionNumber(
                new MRhinoCommandOptionName("TransomRake"),
                new MRhinoGet.DoubleOption(transomRake));
            int op12 = getPlaningHullAssistant.AddCommandOptionNumber(
                new MRhinoCommandOptionName("SheerHeightRatio"),
                new MRhinoGet.DoubleOption(sheerHeightRatio));
            int op13 = getPlaningHullAssistant.AddCommandOptionNumber(
                new MRhinoCommandOptionName("SheerHeightPos"),
                new MRhinoGet.DoubleOption(sheerHeightPosition));
            int op14 = getPlaningHullAssistant.AddCommandOptionNumber(
                new MRhinoCommandOptionName("DeckBeamPos"),
                new MRhinoGet.DoubleOption(deckBeamPosition));
            int op15 = getPlaningHullAssistant.AddCommandOptionNumber(
                new MRhinoCommandOptionName("Rocker"),
                new MRhinoGet.DoubleOption(rocker));
            int op16 = getPlaningHullAssistant.AddCommandOptionNumber(
                new MRhinoCommandOptionName("TransomDeadrise"),
                new MRhinoGet.DoubleOption(transomDeadrise));
            int op17 = getPlaningHullAssistant.AddCommandOptionNumber(
                new MRhinoCommandOptionName("MidDeadrise"),
                new MRhinoGet.DoubleOption(midDeadrise));
            // The toggle shows Horizontally for false and Vertically for true.
            int op18 = getPlaningHullAssistant.AddCommandOptionToggle(
                new MRhinoCommandOptionName("AdjustChineDirection"),
                new MRhinoCommandOptionValue("Horizontally"),
                new MRhinoCommandOptionValue("Vertically"),
                adjustChineVertically,
                new MRhinoGet.BooleanOption(adjustChineVertically));
            int op19 = getPlaningHullAssistant.AddCommandOptionNumber(
                new MRhinoCommandOptionName("BowRounding"),
                new MRhinoGet.DoubleOption(bowRounding));
            int op20 = getPlaningHullAssistant.AddCommandOptionNumber(
                new MRhinoCommandOptionName("BowFullness"),
                new MRhinoGet.DoubleOption(bowFullness));
            int op21 = getPlaningHullAssistant.AddCommandOptionNumber(
                new MRhinoCommandOptionName("BowTwist"),
                new MRhinoGet.DoubleOption(bowTwist));
            int op22 = getPlaningHullAssistant.AddCommandOptionNumber(
                new MRhinoCommandOptionName("ForefootShape"),
                new MRhinoGet.DoubleOption(forefootShape));
            // NumberCols is an integer option, yet its value is read through m_number_option_value
            // below.
            int op23 = getPlaningHullAssistant.AddCommandOptionInteger(
                new MRhinoCommandOptionName("NumberCols"),
                new MRhinoGet.IntegerOption(numberOfColumns));

            IRhinoGet.result result;
            // Loops until the user presses Enter or cancels; each chosen option updates one field
            // at once, before any geometry is built.
            for (;;)
            {
                result = getPlaningHullAssistant.GetOption();
                // Enter (nothing) leaves the loop and continues; any other non-option result, such
                // as cancel, returns failure while keeping the fields already edited on the
                // instance.
                if (result != IRhinoGet.result.option)
                {
                    if (result != IRhinoGet.result.nothing)
                    {
                        return IRhinoCommand.result.failure;
                    }
                    break;
                }
                // Options are matched by the index returned at registration, not by name.
                MRhinoCommandOption option = getPlaningHullAssistant.Option();
                if (option.m_option_index == op1)
                {
                    lengthOnDeck = getPlaningHullAssistant.Option().m_number_option_value;
                }
                else if (option.m_option_index == op2)
                {
                    beamOnDeck = getPlaningHullAssistant.Option().m_number_option_value;
                }
                else if (option.m_option_index == op3)
                {
                    transomDeckBeamRatio = getPlaningHullAssistant.Option().m_number_option_value;
                }
                else if (option.m_option_index == op4)
                {
                    transomChineBeamRatio = getPlaningHullAssistant.Option().m_number_option_value;
                }
                else if (option.m_option_index == op5)
                {
                    deckHeightAtStem = getPlaningHullAssistant.Option().m_number_option_value;
                }
                else if (option.m_option_index == op6)
                {
                    deckHeightAtTransom = getPlaningHullAssistant.Option().m_number_option_value;
                }
                else if (option.m_option_index == op7)
                {
                    chineHeightAtStem = getPlaningHullAssistant.Option().m_number_option_value;
                }
                else if (option.m_option_index == op8)
                {
                    transomHeight = getPlaningHullAssistant.Option().m_number_option_value;
                }
                else if (option.m_option_index == op9)
                {
                    chineWidth = getPlaningHullAssistant.Option().m_number_option_value;
                }
                else if (option.m_option_index == op10)
                {
                    stemRake = getPlaningHullAssistant.Option().m_number_option_value;
                }
                else if (option.m_option_index == op11)
                {
                    transomRake = getPlaningHullAssistant.Option().m_number_option_value;
                }
                else if (option.m_option_index == op12)
                {
                    sheerHeightRatio = getPlaningHullAssistant.Option().m_number_option_value;
                }
                else if (option.m_option_index == op13)
                {
                    sheerHeightPosition = getPlaningHullAssistant.Option().m_number_option_value;
                }
                else if (option.m_option_index == op14)
                {
                    deckBeamPosition = getPlaningHullAssistant.Option().m_number_option_value;
                }
                else if (option.m_option_index == op15)
                {
                    rocker = getPlaningHullAssistant.Option().m_number_option_value;
                }
                else if (option.m_option_index == op16)
                {
                    transomDeadrise = getPlaningHullAssistant.Option().m_number_option_value;
                }
                else if (option.m_option_index == op17)
                {
                    midDeadrise = getPlaningHullAssistant.Option().m_number_option_value;
                }
                else if (option.m_option_index == op18)
                {
                    // Any non-zero toggle value counts as Vertically.
                    adjustChineVertically = (getPlaningHullAssistant.Option().m_toggle_option_value != 0);
                }
                else if (option.m_option_index == op19)
                {
                    bowRounding = getPlaningHullAssistant.Option().m_number_option_value;
                }
                else if (option.m_option_index == op20)
                {
                    bowFullness = getPlaningHullAssistant.Option().m_number_option_value;
                }
                else if (option.m_option_index == op21)
                {
                    bowTwist = getPlaningHullAssistant.Option().m_number_option_value;
                }
                else if (option.m_option_index == op22)
                {
                    forefootShape = getPlaningHullAssistant.Option().m_number_option_value;
                }
                else if (option.m_option_index == op23)
                {
                    // The cast truncates toward zero, so 7.9 would become 7.
                    numberOfColumns = (int)getPlaningHullAssistant.Option().m_number_option_value;
                }
            }

            // Pushes the edited fields into the assistant through the dictionary, whose keys
            // differ from some option names, e.g. the TransomDeckBeamRatio option maps to the
            // DeckBeamAtTransom key.
            planingHullAssistant.Parameters = this.Parameters;
            List<IOnGeometry> list = new List<IOnGeometry>();
            // CalcGeometry fills the list; if it reports failure, nothing is added to the
            // document.
            if (!planingHullAssistant.CalcGeometry(list, GeometryOutput.CurvesAndSurfaces))
            {
                return IRhinoCommand.result.failure;
            }

            // A copy of the current general settings is kept so the original can be put back after
            // the objects are added.
            MRhinoAppGeneralSettings generalSettings = new MRhinoAppGeneralSettings(RhUtil.RhinoApp().AppSettings().GeneralSettings());
            // Split creased surfaces is turned off for the duration so surfaces added below go in
            // whole instead of being split at creases.
            if (generalSettings.m_bSplitCreasedSurfaces)
            {
                MRhinoAppGeneralSettings noSplitSettings = new MRhinoAppGeneralSettings(generalSettings);
                noSplitSettings.m_bSplitCreasedSurfaces = false;
                RhUtil.RhinoApp().AppSettings().SetGeneralSettings(noSplitSettings);
            }

            // All generated objects go on the layer that is current at this moment.
            int current_layer = RhUtil.RhinoApp().ActiveDoc().m_layer_table.CurrentLayerIndex();
            foreach (IOnGeometry onGeometry in list)
            {
                MRhinoObjectAttributes mRhinoObjectAttribute = new MRhinoObjectAttributes();
                // Default() resets the attributes before the layer and name are set.
                mRhinoObjectAttribute.Default();
                (mRhinoObjectAttribute as On3dmObjectAttributes).m_layer_index = current_layer;
                // Seeding name with the default attribute name means the name is replaced only
                // when the geometry carries a Name user string.
                string name = (mRhinoObjectAttribute as On3dmObjectAttributes).m_name;
                if (onGeometry.GetUserString("Name", ref name))
                {
                    (mRhinoObjectAttribute as On3dmObjectAttributes).m_name = name;
                }
                // Checked in the order surface, brep, curve, mesh; an object matching none of them
                // is skipped without notice.
                if (onGeometry as IOnSurface != null)
                {
                    context.m_doc.AddSurfaceObject(onGeometry as IOnSurface, mRhinoObjectAttribute);
                }
                else if (onGeometry as IOnBrep != null)
                {
                    context.m_doc.AddBrepObject(onGeometry as IOnBrep, mRhinoObjectAttribute);
                }
                else if (onGeometry as IOnCurve != null)
                {
                    context.m_doc.AddCurveObject(onGeometry as IOnCurve, mRhinoObjectAttribute);
                }
                else if (onGeometry as IOnMesh != null)
                {
                    context.m_doc.AddMeshObject(onGeometry as IOnMesh, mRhinoObjectAttribute);
                }
            }

            // Restores the saved settings only when the flag now differs from the saved one, which
            // happens when it was turned off above.
            if (RhUtil.RhinoApp().AppSettings().GeneralSettings().m_bSplitCreasedSurfaces != generalSettings.m_bSplitCreasedSurfaces)
            {
                RhUtil.RhinoApp().AppSettings().SetGeneralSettings(generalSettings);
            }

            // Notes are appended only when the document already has a notes object; the new text
            // is the old notes, a header, the current date and time in the framework's current
            // culture, and the assistant's string form.
            if (context.m_doc.Properties().Notes() != null)
            {
                On3dmNotes on3dmNote = new On3dmNotes();
                On3dmNotes notes = on3dmNote;
                notes.m_notes = context.m_doc.Properties().Notes().m_notes + string.Format("\n\nMisaDex Planing Hull Assistant Geometry Creation\nCreation Date: {0}{1}", DateTime.Now.ToString(FenleLio.Framework.Globalization.CurrentCulture), planingHullAssistant.ToString());
                context.m_doc.Properties().SetNotes(on3dmNote);
            }

            // Zooms to extents in all viewports so the new hull is in view.
            RhUtil.RhinoApp().RunScript("-_Zoom _A _E", 0);
            // Set only here, so later runs keep the fields instead of reloading defaults.
            parametersInitialized = true;
            return IRhinoCommand.result.success;
        }

        /// <summary>
        /// Converts between the fields and a string-keyed dictionary used with
        /// PlaningHullAssistant.Parameters; the getter and setter use the same keys, so a get
        /// followed by a set gives back the same values.
        /// </summary>
        public IDictionary<string, object> Parameters
        {
            get
            {
                // A new dictionary is built on each get, so changes to it do not write back to the
                // fields.
                Dictionary<string, object> dict = new Dictionary<string, object>();
                dict.Add("LengthOnDeck", this.lengthOnDeck);
                dict.Add("BeamOnDeck", this.beamOnDeck);
                dict.Add("DeckBeamAtTransom", this.transomDeckBeamRatio);
                dict.Add("ChineBeamAtTransom", this.transomChineBeamRatio);
                dict.Add("DeckHeightAtStem", this.deckHeightAtStem);
                dict.Add("DeckHeightAtTransom", this.deckHeightAtTransom);
                dict.Add("ChineHeightAtStem", this.chineHeightAtStem);
                dict.Add("TransomHeight", this.transomHeight);
                dict.Add("ChineWidth", this.chineWidth);
                dict.Add("StemRake", this.stemRake);
                dict.Add("TransomRake", this.transomRake);
                dict.Add("SheerHeight", this.sheerHeightRatio);
                dict.Add("SheerHeightPosition", this.sheerHeightPosition);
                dict.Add("DeckBeamPosition", this.deckBeamPosition);
                dict.Add("BottomRocker", this.rocker);
                dict.Add("TransomDeadrise", this.transomDeadrise);
                dict.Add("MidDeadrise", this.midDeadrise);
                dict.Add("BowRounding", this.bowRounding);
                dict.Add("BowFullness", this.bowFullness);
                dict.Add("BowTwist", this.bowTwist);
                dict.Add("ForefootShape", this.forefootShape);
                // NumCols is boxed as int and AltChine as 1 or 2; every other value is a boxed
                // double.
                dict.Add("NumCols", this.numberOfColumns);
                dict.Add("AltChine", this.adjustChineVertically ? 2 : 1);
                return dict;
            }
            set
            {
                try
                {
                    // A null dictionary leaves every field unchanged.
                    if (value == null)
                        return;
                    object val = null;
                    // A missing key keeps the current field value; present values are unboxed with
                    // exact casts, so a value boxed as a different numeric type throws.
                    if (value.TryGetValue("LengthOnDeck", out val))
                        this.lengthOnDeck = (double)val;
                    if (value.TryGetValue("BeamOnDeck", out val))
                        this.beamOnDeck = (double)val;
                    if (value.TryGetValue("DeckBeamAtTransom", out val))
                        this.transomDeckBeamRatio = (double)val;
                    if (value.TryGetValue("ChineBeamAtTransom", out val))
                        this.transomChineBeamRatio = (double)val;
                    if (value.TryGetValue("DeckHeightAtStem", out val))
                        this.deckHeightAtStem = (double)val;
                    if (value.TryGetValue("DeckHeightAtTransom", out val))
                        this.deckHeightAtTransom = (double)val;
                    if (value.TryGetValue("ChineHeightAtStem", out val))
                        this.chineHeightAtStem = (double)val;
                    if (value.TryGetValue("TransomHeight", out val))
                        this.transomHeight = (double)val;
                    if (value.TryGetValue("ChineWidth", out val))
                        this.chineWidth = (double)val;
                    if (value.TryGetValue("StemRake", out val))
                        this.stemRake = (double)val;
                    if (value.TryGetValue("TransomRake", out val))
                        this.transomRake = (double)val;
                    if (value.TryGetValue("SheerHeight", out val))
                        this.sheerHeightRatio = (double)val;
                    if (value.TryGetValue("SheerHeightPosition", out val))
                        this.sheerHeightPosition = (double)val;
                    if (value.TryGetValue("DeckBeamPosition", out val))
                        this.deckBeamPosition = (double)val;
                    if (value.TryGetValue("BottomRocker", out val))
                        this.rocker = (double)val;
                    if (value.TryGetValue("TransomDeadrise", out val))
                        this.transomDeadrise = (double)val;
                    if (value.TryGetValue("MidDeadrise", out val))
                        this.midDeadrise = (double)val;
                    if (value.TryGetValue("BowRounding", out val))
                        this.bowRounding = (double)val;
                    if (value.TryGetValue("BowFullness", out val))
                        this.bowFullness = (double)val;
                    if (value.TryGetValue("BowTwist", out val))
                        this.bowTwist = (double)val;
                    if (value.TryGetValue("ForefootShape", out val))
                        this.forefootShape = (double)val;
                    // Only 2 selects vertical; 1 or any other int means horizontal.
                    if (value.TryGetValue("AltChine", out val))
                        this.adjustChineVertically = ((int)val == 2);
                    if (value.TryGetValue("NumCols", out val))
                        this.numberOfColumns = (int)val;
                    return;
                }
                catch (Exception e)
                {
                    // A cast failure stops at the failing key: fields assigned before it keep
                    // their new values, later ones keep their old ones, and the message goes only
                    // to the console.
                    Console.WriteLine(e.Message);
                }
            }
        }
    }
}
