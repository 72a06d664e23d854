/*
 * Defines a Rhino command that checks two license values from PritatiaMath, lets a scripted caller
 * adjust RIB hull dimensions as command-line options, and then adds the geometry built by
 * RIBAssistant to the document. The instance fields hold the option values: RunCommand overwrites
 * them as options are picked, and the Parameters property copies them into the dictionary handed
 * to RIBAssistant. Pressing Enter ends option input and generates the geometry. The objects are
 * added with the split-creased-surfaces setting switched off, then a creation note is appended to
 * the document notes and the view zooms to extents. Interactive runs only show a message pointing
 * to another command.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Windows.Forms;
using System.Globalization;

using RMA.OpenNURBS;
using RMA.Rhino;

using Pritatia.Geometry;


using Pritatia.Forms;
using Pritatia.HullAssistant;
using Pritatia.PlugIn;

using FenleLio.Framework.Business;
using static FenleLio.Framework.Globalization;
using FenleLio.Framework.Utilities;

using FenleLio.ProductModel;
using FenleLio.ProductModel.Client;


namespace Pritatia.Commands
{
    /// <summary>
    /// Command object whose fields keep the last option values entered, so a later run on the same
    /// instance starts from those values rather than the declared defaults.
    /// </summary>
    public class RIBWizardCommand : MRhinoScriptCommand
    {
        /// <summary>
        /// Hull option values, each offered as a numeric command-line option and read by
        /// Parameters; the initializers are the defaults shown at the prompt until an option
        /// overwrites them.
        /// </summary>
        private double deck_length = 11.5;
        private double deck_beam = 3.5;
        private double deck_beam_position = 0.5;
        private double deck_beam_transom = 0.9;
        private double deck_height_stem = 0.3;
        private double deck_height_transom = -0.3;
        private double chine_width = 0.15;
        private double stem_rake = 40.0;
        private double transom_rake = 10.0;
        private double sheer_height = 0.5;
        private double sheer_height_position = 0.25;
        private double transom_dead = 20.0;
        private double mid_dead = 30.0;
        private double bow_rounding = 1.0;
        private double bow_fullness = 1.0;
        private double forefoot_shape = 0.9;
        private double tube_radius = 0.3;
        private double tube_end_radius_factor = 0.25;
        private double bow_twist = 1.0;

        /// <summary>
        /// The only integer option; it is passed to RIBAssistant as an int under the key NumCols,
        /// while every other parameter is a double.
        /// </summary>
        private int tube_cols = 7;

        /// <summary>
        /// Rhino identifies the command by this fixed UUID, so changing it would register it as a
        /// different command.
        /// </summary>
        public override System.Guid CommandUUID()
        {
            // {8F77A213-267A-4941-832C-5C6954133537}
            return new Guid("{8F77A213-267A-4941-832C-5C6954133537}");
        }
        /// <summary>
        /// Name typed at the command line; the message in RunCommand directs users to the
        /// dash-prefixed form of it, which runs the option-driven path.
        /// </summary>
        public override string EnglishCommandName()
        {
            return "OrcaCreateRIB";
        }


        /// <summary>
        /// Points help at a page inside Misadex.chm in the Help folder beside the plug-in assembly;
        /// InvariantCulture keeps the formatting independent of the user's locale.
        /// </summary>
        public override bool ContextHelpURL(ref string sHelpUrl)
        {
            sHelpUrl = string.Format(CultureInfo.InvariantCulture, "mk:@MSITStore:{0}/Help/Misadex.chm::/Orca_QuickStart_Hull_Assistants.htm", Path.GetDirectoryName(PritatiaPlugInData.Singleton.OrcaPlugIn.Assembly.Location));
            return true;
        }
        /// <summary>
        /// Runs the two license checks, then builds geometry in scripted runs or shows an
        /// obsolescence message in interactive runs; it returns failure if a check fails, the
        /// prompt is cancelled or geometry generation fails.
        /// </summary>
        public override IRhinoCommand.result RunCommand(IRhinoCommandContext context)
        {
            // Indices returned when each option is added; the loop compares the picked option's
            // index with these to decide which field to update.
            int deck_length_opnum, deck_beam_opnum, deck_height_stem_opnum, deck_height_transom_opnum, deck_beam_transom_opnum;
            int chine_width_opnum;

            int stem_rake_opnum, transom_rake_opnum;
            int sheer_height_opnum, sheer_height_position_opnum;
            int deck_beam_position_opnum;

            int transom_dead_opnum, mid_dead_opnum;
            int bow_rounding_opnum, bow_fullness_opnum, bow_twist_opnum;

            int forefoot_shape_opnum;

            int tube_end_radius_factor_opnum;
            int tube_radius_opnum;

            int tube_cols_opnum;

            // Fixed terms that are summed with the random term below into footer5, the value both
            // license results are compared against.
            long footer2 = 555;
            long footer3 = 223;
            long footer4 = 198024;
            long footer5 = 0;
            long footer6 = 308580L;
            long footer7 = 41213745L;

            DateTime fut = DateTime.Now;
            DateTime fut1 = fut.Date;
            TimeSpan fut2 = fut1.TimeOfDay;

            Random r = new Random((int)fut2.TotalMilliseconds);
            // Next(1, 500) returns a value from 1 to 499, which feeds the only varying term of
            // footer.
            int rTest = r.Next(1, 500);

            // Multiplication and % bind tighter than +, so this is footer2 + ((rTest * footer3) %
            // 333), which keeps footer between footer2 and footer2 + 332.
            long footer = footer2 + rTest * footer3 % 333;
            footer5 = 0;
            string error_string = null;
            footer5 = footer5 + (long)footer + footer4;
            footer5 = footer5 + footer6 + footer7;

            // All terms are positive, so the remainder leaves footer5 in the range 0 to 9999.
            footer5 = footer5 % 10000;

            // The first check passes only when maximum is footer5 + 1, footer5 + 2 or footer5 + 3;
            // any other value shows error_string in the message box and fails the command.
            long maximum = Pritatia.PlugIn.PritatiaMath.Max(ref error_string, false, false);

            if (maximum <= footer5 || maximum > footer5 + 3)
            {
                MessageBox.Show(error_string + "\n\nPlease contact your MisaDex vendor\nif you wish to purchase additional modules.", "MisaDex command not authorized",
                                MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
                return IRhinoCommand.result.failure;
            }

            // The second check passes only when the returned value equals footer5 exactly.
            long difference = Pritatia.PlugIn.PritatiaMath.Abs(1, "Hull Form Modeling", ref error_string);

            //Work out abs difference.
                 if (difference != footer5)
                 {
                       MessageBox.Show(error_string + "\n\nPlease contact your MisaDex vendor\nif you wish to purchase additional modules.", "MisaDex command not authorized",
                                       MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
                       return IRhinoCommand.result.failure;
                 }

            List<IOnGeometry> curves_plane1;
            RIBAssistant ribAssistant;

            // Only non-interactive (scripted) runs reach the option prompt and build geometry;
            // interactive runs take the else branch.
            if (!context.IsInteractive())
            {

                // AcceptNothing makes Enter return the nothing result, which is what ends option
                // input and starts generation.
                MRhinoGetOption go = new MRhinoGetOption();

                go.SetCommandPrompt("Choose option or <Enter>");
                go.AcceptNothing(true);

                // The options are added in this order, and the trailing numbers record the index
                // each one is expected to receive.
                deck_length_opnum = go.AddCommandOptionNumber(new MRhinoCommandOptionName("LengthOnDeck"), new MRhinoGet.DoubleOption(deck_length)); //0
                deck_beam_opnum = go.AddCommandOptionNumber(new MRhinoCommandOptionName("BeamOnDeck"), new MRhinoGet.DoubleOption(deck_beam)); //1
                deck_beam_transom_opnum = go.AddCommandOptionNumber(new MRhinoCommandOptionName("TransomDeckBeamRatio"), new MRhinoGet.DoubleOption(deck_beam_transom)); //2

                deck_height_stem_opnum = go.AddCommandOptionNumber(new MRhinoCommandOptionName("DeckHeightAtStem"), new MRhinoGet.DoubleOption(deck_height_stem)); //3
                deck_height_transom_opnum = go.AddCommandOptionNumber(new MRhinoCommandOptionName("DeckHeightAtTransom"), new MRhinoGet.DoubleOption(deck_height_transom)); //4

                chine_width_opnum = go.AddCommandOptionNumber(new MRhinoCommandOptionName("ChineWidth"), new MRhinoGet.DoubleOption(chine_width)); //5

                stem_rake_opnum = go.AddCommandOptionNumber(new MRhinoCommandOptionName("StemRake"), new MRhinoGet.DoubleOption(stem_rake)); //6
                transom_rake_opnum = go.AddCommandOptionNumber(new MRhinoCommandOptionName("TransomRake"), new MRhinoGet.DoubleOption(transom_rake)); //7

                sheer_height_opnum = go.AddCommandOptionNumber(new MRhinoCommandOptionName("SheerHeightRatio"), new MRhinoGet.DoubleOption(sheer_height)); //8
                sheer_height_position_opnum = go.AddCommandOptionNumber(new MRhinoCommandOptionName("SheerHeightPos"), new MRhinoGet.DoubleOption(sheer_height_position)); //9

                deck_beam_position_opnum = go.AddCommandOptionNumber(new MRhinoCommandOptionName("DeckBeamPos"), new MRhinoGet.DoubleOption(deck_beam_position)); //10

                transom_dead_opnum = go.AddCommandOptionNumber(new MRhinoCommandOptionName("TransomDeadrise"), new MRhinoGet.DoubleOption(transom_dead)); //11
                mid_dead_opnum = go.AddCommandOptionNumber(new MRhinoCommandOptionName("MidDeadrise"), new MRhinoGet.DoubleOption(mid_dead)); //12

                bow_rounding_opnum = go.AddCommandOptionNumber(new MRhinoCommandOptionName("BowRounding"), new MRhinoGet.DoubleOption(bow_rounding)); //13
                bow_fullness_opnum = go.AddCommandOptionNumber(new MRhinoCommandOptionName("BowFullness"), new MRhinoGet.DoubleOption(bow_fullness)); //14
                bow_twist_opnum = go.AddCommandOptionNumber(new MRhinoCommandOptionName("BowTwist"), new MRhinoGet.DoubleOption(bow_twist)); //15

                forefoot_shape_opnum = go.AddCommandOptionNumber(new MRhinoCommandOptionName("ForefootShape"), new MRhinoGet.DoubleOption(forefoot_shape)); //16

                tube_radius_opnum = go.AddCommandOptionNumber(new MRhinoCommandOptionName("TubeRadius"), new MRhinoGet.DoubleOption(tube_radius)); //17
                tube_end_radius_factor_opnum = go.AddCommandOptionNumber(new MRhinoCommandOptionName("TubeEndRadiusFactor"), new MRhinoGet.DoubleOption(tube_end_radius_factor)); //18

                tube_cols_opnum = go.AddCommandOptionInteger(new MRhinoCommandOptionName("NumberCols"), new MRhinoGet.IntegerOption(tube_cols)); //19


                // Each picked option updates one field and loops back to the prompt; Enter builds
                // the hull; any other result, such as a cancel, fails without touching the
                // document.
                for (; ; )
                {
                    IRhinoGet.result res = go.GetOption();
                    if (res == IRhinoGet.result.option)
                    {
                        // Only the branch whose stored index matches the picked option runs, so
                        // every pick changes exactly one field.
                        if (go.Option().m_option_index == deck_length_opnum)
                        {
                            deck_length = go.Option().m_number_option_value;
                        }
                        else if (go.Option().m_option_index == deck_beam_opnum)
                        {
                            deck_beam = go.Option().m_number_option_value;
                        }
                        else if (go.Option().m_option_index == deck_beam_position_opnum)
                        {
                            deck_beam_position = go.Option().m_number_option_value;
                        }
                        else if (go.Option().m_option_index == deck_height_stem_opnum)
                        {
                            deck_height_stem = go.Option().m_number_option_value;
                        }
                        else if (go.Option().m_option_index == deck_height_transom_opnum)
                        {
                            deck_height_transom = go.Option().m_number_option_value;
                        }
                        else if (go.Option().m_option_index == deck_beam_transom_opnum)
                        {
                            deck_beam_transom = go.Option().m_number_option_value;
                        }
                        else if (go.Option().m_option_index == chine_width_opnum)
                        {
                            chine_width = go.Option().m_number_option_value;
                        }
                        else if (go.Option().m_option_index == transom_rake_opnum)
                        {
                            transom_rake = go.Option().m_number_option_value;
                        }
                        else if (go.Option().m_option_index == stem_rake_opnum)
                        {
                            stem_rake = go.Option().m_number_option_value;
                        }
                        else if (go.Option().m_option_index == sheer_height_opnum)
                        {
                            sheer_height = go.Option().m_number_option_value;
                        }
                        else if (go.Option().m_option_index == sheer_height_position_opnum)
                        {
                            sheer_height_position = go.Option().m_number_option_value;
                        }
                        else if (go.Option().m_option_index == transom_dead_opnum)
                        {
                            transom_dead = go.Option().m_number_option_value;
                        }
                        else if (go.Option().m_option_index == mid_dead_opnum)
                        {
                            mid_dead = go.Option().m_number_option_value;
                        }
                        else if (go.Option().m_option_index == bow_rounding_opnum)
                        {
                            bow_rounding = go.Option().m_number_option_value;
                        }
                        else if (go.Option().m_option_index == bow_fullness_opnum)
                        {
                            bow_fullness = go.Option().m_number_option_value;
                        }
                        else if (go.Option().m_option_index == bow_twist_opnum)
                        {
                            bow_twist = go.Option().m_number_option_value;
                        }
                        else if (go.Option().m_option_index == forefoot_shape_opnum)
                        {
                            forefoot_shape = go.Option().m_number_option_value;
                        }
                        else if (go.Option().m_option_index == tube_radius_opnum)
                        {
                            tube_radius = go.Option().m_number_option_value;
                        }
                        else if (go.Option().m_option_index == tube_end_radius_factor_opnum)
                        {
                            tube_end_radius_factor = go.Option().m_number_option_value;
                        }
                        else if (go.Option().m_option_index == tube_cols_opnum)
                        {
                            // The value is read through the number field and cast, so any
                            // fractional part is truncated toward zero, for example 7.9 becomes 7.
                            tube_cols = (int)go.Option().m_number_option_value;
                        }

                        continue;

                    }
                    if (res != IRhinoGet.result.nothing)
                    {
                        return IRhinoCommand.result.failure;
                    }

                    // A new list and assistant are created when Enter is pressed, so generation
                    // uses the field values as they stand after all option edits.
                    curves_plane1 = new List<IOnGeometry>();
                    ribAssistant = new RIBAssistant();
                    // Parameters builds a fresh dictionary from the fields, and some of its keys
                    // differ from the option names, for example TransomDeckBeamRatio is passed as
                    // DeckBeamAtTransom.
                    ribAssistant.Parameters = Parameters;

                    // CalcGeometry fills the list; on false the command fails before any app
                    // setting is changed or any object is added.
                    if (!ribAssistant.CalcGeometry(curves_plane1, GeometryOutputType.All))
                    {
                        return IRhinoCommand.result.failure;
                    }

                    // Keep track of the initial surface split crease setting
                    IRhinoAppGeneralSettings initialGenSettings = new MRhinoAppGeneralSettings(RhUtil.RhinoApp().AppSettings().GeneralSettings());

                    // The setting is switched off only when it was on, and the saved copy lets the
                    // original value be restored after the objects are added.
                    if (initialGenSettings.m_bSplitCreasedSurfaces)
                    {
                        MRhinoAppGeneralSettings newGenSettings = new MRhinoAppGeneralSettings(initialGenSettings);
                        newGenSettings.m_bSplitCreasedSurfaces = false;

                        RhUtil.RhinoApp().AppSettings().SetGeneralSettings(newGenSettings);
                    }

                    // Each item is added by the first type test it passes, so an object that
                    // matches more than one test is added only once; items matching none of the
                    // four types are not added.
                    foreach (IOnGeometry geometry in curves_plane1)
                    {
                        if (geometry is IOnSurface)
                        {
                            context.m_doc.AddSurfaceObject(geometry as IOnSurface);
                        }
                        else if (geometry is IOnBrep)
                        {
                            context.m_doc.AddBrepObject(geometry as IOnBrep);
                        }
                        else if (geometry is IOnCurve)
                        {
                            context.m_doc.AddCurveObject(geometry as IOnCurve);
                        }
                        else if (geometry is IOnMesh)
                        {
                            context.m_doc.AddMeshObject(geometry as IOnMesh);
                        }
                    }

                    // The saved settings are written back only when the current value differs, so
                    // nothing is rewritten when the setting was already off.
                    if (RhUtil.RhinoApp().AppSettings().GeneralSettings().m_bSplitCreasedSurfaces != initialGenSettings.m_bSplitCreasedSurfaces)
                    {
                        RhUtil.RhinoApp().AppSettings().SetGeneralSettings(initialGenSettings);
                    }

                    // The creation note is appended only when the document already has a notes
                    // object; otherwise the notes are left unchanged. The date uses
                    // CurrentCulture, and the assistant's ToString text follows it.
                    if (context.m_doc.Properties().Notes() != null)
                    {
                        On3dmNotes notes = new On3dmNotes();
                        notes.m_notes = context.m_doc.Properties().Notes().m_notes + String.Format("\n\nMisaDex RIB Assistant Geometry Creation\nCreation Date: {0}{1}",
                                                        DateTime.Now.ToString(CurrentCulture), ribAssistant.ToString());

                        context.m_doc.Properties().SetNotes(notes);
                    }

                    // Runs the zoom command through the script interface so the new geometry fills
                    // the view.
                    RhUtil.RhinoApp().RunScript("-_Zoom _A _E", 0);

                    return IRhinoCommand.result.success;
                }

            }
            else
            {
                // Interactive runs add no geometry and still return success after showing the
                // message.
                MessageBox.Show("The command " + EnglishCommandName() + " is obsolete.\nUse the OrcaHullAssistant command instead or use the scriptable command, -" + EnglishCommandName() + ".", "MisaDex Message",
                                                      MessageBoxButtons.OK, MessageBoxIcon.Information);

                return IRhinoCommand.result.success;
            }



        }


        /// <summary>
        /// Each get builds a new dictionary from the current field values, so later changes to the
        /// fields do not alter a dictionary that was already handed out. Every value except NumCols
        /// is a boxed double.
        /// </summary>
        public IDictionary<String, Object> Parameters
        {
            get
            {
                IDictionary<String, Object> paramDict = new Dictionary<String, Object>();

                paramDict.Add("LengthOnDeck", deck_length);
                paramDict.Add("BeamOnDeck", deck_beam);
                paramDict.Add("DeckBeamAtTransom", deck_beam_transom);


                paramDict.Add("DeckHeightAtStem", deck_height_stem);
                paramDict.Add("DeckHeightAtTransom", deck_height_transom);

                paramDict.Add("ChineWidth", chine_width);

                paramDict.Add("StemRake", stem_rake);
                paramDict.Add("TransomRake", transom_rake);


                paramDict.Add("SheerHeight", sheer_height);
                paramDict.Add("SheerHeightPosition", sheer_height_position);
                paramDict.Add("DeckBeamPosition", deck_beam_position);

                paramDict.Add("TransomDeadrise", transom_dead);
                paramDict.Add("MidDeadrise", mid_dead);

                paramDict.Add("BowRounding", bow_rounding);
                paramDict.Add("BowFullness", bow_fullness);
                paramDict.Add("BowTwist", bow_twist);

                paramDict.Add("ForefootShape", forefoot_shape);

                paramDict.Add("TubeRadius", tube_radius);
                paramDict.Add("TubeEndRadiusFactor", tube_end_radius_factor);

                paramDict.Add("NumCols", tube_cols);


                return paramDict;
            }

        }



    }


}
