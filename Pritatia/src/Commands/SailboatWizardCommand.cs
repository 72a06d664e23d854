/*
 * Registers a Rhino command that builds a sailboat hull from parameters given at the command line.
 * A run first passes two license checks. Interactive runs stop with a notice, so only the scripted
 * form goes on to prompt for options. The chosen values go to SailboatAssistant, which computes
 * the geometry, and each piece is added to the document on the current layer, followed by a note
 * and a zoom. The parameter fields persist on the command between runs and move to and from the
 * assistant through the Parameters property.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using System.Globalization;
using System.IO;
using RMA.Rhino;
using RMA.OpenNURBS;
using static FenleLio.Framework.Globalization;
using Pritatia.PlugIn;

namespace Pritatia.Commands
{
	/// <summary>
	/// Keeps the last used hull parameters in instance fields so that repeated scripted runs start
	/// from the previous values rather than from the assistant's defaults.
	/// </summary>
	public class SailboatWizardCommand : MRhinoScriptCommand
	{
		private double lengthOnDeck;
		private double beamOnDeck;
		/// <summary>
		/// Exchanged with the assistant under the key "BeamAtTransom" and offered as the option
		/// "TransomBeamRatio".
		/// </summary>
		private double transomBeamRatio;
		private double stemDeckHeight;
		private double transomDeckHeight;
		private double transomHeight;
		private double draft;
		private double stemRake;
		private double transomRake;
		/// <summary>
		/// Exchanged under the key "SheerHeight", while the command option is named
		/// "SheerHeightRatio".
		/// </summary>
		private double sheerHeightRatio;
		private double sheerHeightPos;
		private double deckBeamPos;
		private double draftPos;
		private double deadrise;
		private double flare;
		/// <summary>
		/// Exchanged under the key "BilgeTurn" and offered as the option "SectionTightness".
		/// </summary>
		private double sectionTightness;
		private double forefootShape;
		/// <summary>
		/// Sent as "NRows" and must be boxed as an int when read back in the Parameters setter.
		/// </summary>
		private int numberRows;
		private int numberCols;
		/// <summary>
		/// Stays false until a run has added geometry; while false, each run reloads the
		/// assistant's default parameters over the fields.
		/// </summary>
		private bool geometryCreated;

		/// <summary>
		/// Returns the same fixed GUID on every call, which Rhino uses to identify this command.
		/// </summary>
		public override Guid CommandUUID()
		{
			return new Guid("{72a7ef83-4843-4c88-9995-6f2867dfbe97}");
		}

		public override string EnglishCommandName()
		{
			return "OrcaCreateSailboat";
		}

		public override bool ContextHelpURL(ref string url)
        {
            // Points at a page inside the compiled HTML help file in the Help folder beside the
            // plug-in assembly, and formats the path with the invariant culture.
            url = string.Format(CultureInfo.InvariantCulture, @"mk:@MSITStore:{0}/Help/Misadex.chm::/Orca_QuickStart_Hull_Assistants.htm", Path.GetDirectoryName(PritatiaPlugInData.Singleton.OrcaPlugIn.Assembly.Location));    
            return true;
        }

		public override IRhinoCommand.result RunCommand(IRhinoCommandContext context)
		{
            DateTime dateTime = DateTime.Now;
            dateTime = dateTime.Date;
            TimeSpan timeOfDay = dateTime.TimeOfDay;
            int num = new Random((int)timeOfDay.TotalMilliseconds).Next(1, 500);
			long num2 = 0L + 555L + (long)num * 223L % 333L + 0L + 198024L + 308580L + 41213745L;
			num2 %= 10000L;
			string message = null;
			// The call fills message through the ref parameter, so the dialogs below can show its
			// text.
			long maxValue = Pritatia.PlugIn.PritatiaMath.Max(ref message, false, false);
			// Passes only when the returned value falls in the range num2 + 1 through num2 + 3.
			// Anything else shows the message and ends the run with failure.
			if (maxValue <= num2 || maxValue > num2 + 3L)
			{
                MessageBox.Show(message + "\n\nPlease contact your MisaDex vendor\nif you wish to purchase additional modules.", "MisaDex command not authorized", MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
				return IRhinoCommand.result.failure;
			}
			// A second check for the "Hull Form Modeling" module, which must return exactly num2.
			if (Pritatia.PlugIn.PritatiaMath.Abs(1L, "Hull Form Modeling", ref message) != num2)
			{
				MessageBox.Show(message + "\n\nPlease contact your MisaDex vendor\nif you wish to purchase additional modules.", "MisaDex command not authorized", MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
				return IRhinoCommand.result.failure;
			}
            // Interactive runs only show the notice and return success without creating anything,
            // so only the scripted form reaches the options below.
            if (context.IsInteractive())
            {
                MessageBox.Show("The command " + EnglishCommandName() + " is obsolete.\nUse the OrcaHullAssistant command instead or use the scriptable command, -" + EnglishCommandName() + ".", "MisaDex Message", MessageBoxButtons.OK, MessageBoxIcon.Information);
                return IRhinoCommand.result.success;
            }

            // A fresh assistant is created on every run. It supplies default parameters on the
            // first run and computes the geometry later.
            Pritatia.HullAssistant.SailboatAssistant sailboatAssistant = new Pritatia.HullAssistant.SailboatAssistant();
            if (!this.geometryCreated)
            {
                // Goes through the Parameters setter, so only keys present in the assistant's
                // dictionary overwrite the fields.
                this.Parameters = sailboatAssistant.Parameters;
            }

			MRhinoGetOption mrhinoGetOption = new MRhinoGetOption();
			mrhinoGetOption.SetCommandPrompt("Choose option or <Enter>");
			// Lets Enter end the prompt loop with the result nothing, which the code treats as
			// accepting the current values.
			mrhinoGetOption.AcceptNothing(true);
			// Each registration returns an index that the loop compares against to find out which
			// option was picked. The field's current value is shown as the default.
			int option_doubleOption_LengthOnDeck = mrhinoGetOption.AddCommandOptionNumber(new MRhinoCommandOptionName("LengthOnDeck"), new MRhinoGet.DoubleOption(this.lengthOnDeck));
            int option_doubleOption_BeamOnDeck = mrhinoGetOption.AddCommandOptionNumber(new MRhinoCommandOptionName("BeamOnDeck"), new MRhinoGet.DoubleOption(this.beamOnDeck));
			int option_doubleOption_TransomBeamRatio = mrhinoGetOption.AddCommandOptionNumber(new MRhinoCommandOptionName("TransomBeamRatio"), new MRhinoGet.DoubleOption(this.transomBeamRatio));
			int option_doubleOption_StemDeckHeight = mrhinoGetOption.AddCommandOptionNumber(new MRhinoCommandOptionName("StemDeckHeight"), new MRhinoGet.DoubleOption(this.stemDeckHeight));
            int option_doubleOption_TransomDeckHeight = mrhinoGetOption.AddCommandOptionNumber(new MRhinoCommandOptionName("TransomDeckHeight"), new MRhinoGet.DoubleOption(this.transomDeckHeight));
            int option_doubleOption_TransomHeight = mrhinoGetOption.AddCommandOptionNumber(new MRhinoCommandOptionName("TransomHeight"), new MRhinoGet.DoubleOption(this.transomHeight));
			int option_doubleOption_Draft = mrhinoGetOption.AddCommandOptionNumber(new MRhinoCommandOptionName("Draft"), new MRhinoGet.DoubleOption(this.draft));
			int option_doubleOption_StemRake = mrhinoGetOption.AddCommandOptionNumber(new MRhinoCommandOptionName("StemRake"), new MRhinoGet.DoubleOption(this.stemRake));
            int option_doubleOption_TransomRake = mrhinoGetOption.AddCommandOptionNumber(new MRhinoCommandOptionName("TransomRake"), new MRhinoGet.DoubleOption(this.transomRake));
			int option_doubleOption_SheerHeightRatio = mrhinoGetOption.AddCommandOptionNumber(new MRhinoCommandOptionName("SheerHeightRatio"), new MRhinoGet.DoubleOption(this.sheerHeightRatio));
			int option_doubleOption_SheerHeightPos = mrhinoGetOption.AddCommandOptionNumber(new MRhinoCommandOptionName("SheerHeightPos"), new MRhinoGet.DoubleOption(this.sheerHeightPos));
			int option_doubleOption_DeckBeamPos = mrhinoGetOption.AddCommandOptionNumber(new MRhinoCommandOptionName("DeckBeamPos"), new MRhinoGet.DoubleOption(this.deckBeamPos));
            int option_doubleOption_DraftPos = mrhinoGetOption.AddCommandOptionNumber(new MRhinoCommandOptionName("DraftPos"), new MRhinoGet.DoubleOption(this.draftPos));
            int option_doubleOption_Deadrise = mrhinoGetOption.AddCommandOptionNumber(new MRhinoCommandOptionName("Deadrise"), new MRhinoGet.DoubleOption(this.deadrise));
            int option_doubleOption_Flare = mrhinoGetOption.AddCommandOptionNumber(new MRhinoCommandOptionName("Flare"), new MRhinoGet.DoubleOption(this.flare));
			int option_doubleOption_SectionTightness = mrhinoGetOption.AddCommandOptionNumber(new MRhinoCommandOptionName("SectionTightness"), new MRhinoGet.DoubleOption(this.sectionTightness));
			int option_doubleOption_ForefootShape = mrhinoGetOption.AddCommandOptionNumber(new MRhinoCommandOptionName("ForefootShape"), new MRhinoGet.DoubleOption(this.forefootShape));
			// The two mesh counts are registered as integer options, while all the others are
			// numbers.
			int option_integerOption_NumberRows = mrhinoGetOption.AddCommandOptionInteger(new MRhinoCommandOptionName("NumberRows"), new MRhinoGet.IntegerOption(this.numberRows));
			int option_integerOption_NumberCols = mrhinoGetOption.AddCommandOptionInteger(new MRhinoCommandOptionName("NumberCols"), new MRhinoGet.IntegerOption(this.numberCols));

			IRhinoGet.result getResult;
			// Loops for as long as the user keeps picking options; each pick stores the new value
			// in its field and prompts again.
			while ((getResult = mrhinoGetOption.GetOption()) == IRhinoGet.result.option)
			{
					if (mrhinoGetOption.Option().m_option_index == option_doubleOption_LengthOnDeck)
					{
						this.lengthOnDeck = mrhinoGetOption.Option().m_number_option_value;
						continue;
					}

					if (mrhinoGetOption.Option().m_option_index == option_doubleOption_BeamOnDeck)
                    {
                        this.beamOnDeck = mrhinoGetOption.Option().m_number_option_value;
						continue;
					}

                    if (mrhinoGetOption.Option().m_option_index == option_doubleOption_TransomBeamRatio)
                    {
                        this.transomBeamRatio = mrhinoGetOption.Option().m_number_option_value;
						continue;
					}

                    if (mrhinoGetOption.Option().m_option_index == option_doubleOption_StemDeckHeight)
					{
						this.stemDeckHeight = mrhinoGetOption.Option().m_number_option_value;
						continue;
					}

                    if (mrhinoGetOption.Option().m_option_index == option_doubleOption_TransomDeckHeight)
                    {
                        this.transomDeckHeight = mrhinoGetOption.Option().m_number_option_value;
						continue;
					}

                    if (mrhinoGetOption.Option().m_option_index == option_doubleOption_TransomHeight)
					{
						this.transomHeight = mrhinoGetOption.Option().m_number_option_value;
						continue;
					}

                    if (mrhinoGetOption.Option().m_option_index == option_doubleOption_Draft)
					{
						this.draft = mrhinoGetOption.Option().m_number_option_value;
						continue;
					}
					
                    if (mrhinoGetOption.Option().m_option_index == option_doubleOption_StemRake)
					{
						this.stemRake = mrhinoGetOption.Option().m_number_option_value;
						continue;
					}

                    if (mrhinoGetOption.Option().m_option_index == option_doubleOption_TransomRake)
                    {
                        this.transomRake = mrhinoGetOption.Option().m_number_option_value;
						continue;
					}

                    if (mrhinoGetOption.Option().m_option_index == option_doubleOption_SheerHeightRatio)
					{
						this.sheerHeightRatio = mrhinoGetOption.Option().m_number_option_value;
						continue;
					}
					
                    if (mrhinoGetOption.Option().m_option_index == option_doubleOption_SheerHeightPos)
					{
						this.sheerHeightPos = mrhinoGetOption.Option().m_number_option_value;
						continue;
					}

                    if (mrhinoGetOption.Option().m_option_index == option_doubleOption_DeckBeamPos)
                    {
                        this.deckBeamPos = mrhinoGetOption.Option().m_number_option_value;
						continue;
					}

                    if (mrhinoGetOption.Option().m_option_index == option_doubleOption_DraftPos)
					{
						this.draftPos = mrhinoGetOption.Option().m_number_option_value;
						continue;
					}

                    if (mrhinoGetOption.Option().m_option_index == option_doubleOption_Deadrise)
					{
						this.deadrise = mrhinoGetOption.Option().m_number_option_value;
						continue;
					}

                    if (mrhinoGetOption.Option().m_option_index == option_doubleOption_Flare)
					{
						this.flare = mrhinoGetOption.Option().m_number_option_value;
						continue;
					}
					
                    if (mrhinoGetOption.Option().m_option_index == option_doubleOption_SectionTightness)
					{
						this.sectionTightness = mrhinoGetOption.Option().m_number_option_value;
						continue;
					}
					
                    if (mrhinoGetOption.Option().m_option_index == option_doubleOption_ForefootShape)
					{
						this.forefootShape = mrhinoGetOption.Option().m_number_option_value;
						continue;
					}

					if (mrhinoGetOption.Option().m_option_index == option_integerOption_NumberRows)
					{
						// The value is read from the numeric slot and cast to int, which truncates
						// toward zero.
						this.numberRows = (int)mrhinoGetOption.Option().m_number_option_value;
						continue;
					}

					if (mrhinoGetOption.Option().m_option_index == option_integerOption_NumberCols)
					{
						this.numberCols = (int)mrhinoGetOption.Option().m_number_option_value;
						continue;
					}
			}

			// Any result other than nothing, such as a cancel, ends the run with failure and no
			// geometry. Values already picked in the loop stay in the fields.
			if (getResult != IRhinoGet.result.nothing)
			{
				return IRhinoCommand.result.failure;
			}

            List<IOnGeometry> geomList = new List<IOnGeometry>();
			// Pushes the possibly edited field values back into the assistant before it computes.
			sailboatAssistant.Parameters = this.Parameters;
            // CalcGeometry fills geomList with meters as the units. If it returns false, the run
            // fails and nothing is added to the document.
            if (!sailboatAssistant.CalcGeometry(geomList, ModelingUnits.Meters))
            {
                return IRhinoCommand.result.failure;
            }

            // Every created object goes on whichever layer is current when the command runs.
            int currentLayerIndex = RhUtil.RhinoApp().ActiveDoc().m_layer_table.CurrentLayerIndex();
            foreach (IOnGeometry geometry in geomList)
            {
                MRhinoObjectAttributes attributes = new MRhinoObjectAttributes();
                attributes.Default();
                attributes.m_layer_index = currentLayerIndex;
                // The name starts as the default attribute name and is replaced only when the
                // geometry carries a "Name" user string.
                string name = attributes.m_name;
                if (geometry.GetUserString("Name", ref name))
                {
                    attributes.m_name = name;
                }

                // Objects are added by type in the order surface, brep, curve, mesh. A piece that
                // matches none of these is not added.
                if (geometry is IOnSurface)
                {
                    context.m_doc.AddSurfaceObject(geometry as IOnSurface, attributes);
                }
                else if (geometry is IOnBrep)
                {
                    context.m_doc.AddBrepObject(geometry as IOnBrep, attributes);
                }
                else if (geometry is IOnCurve)
                {
                    context.m_doc.AddCurveObject(geometry as IOnCurve, attributes);
                }
                else if (geometry is IOnMesh)
                {
                    context.m_doc.AddMeshObject(geometry as IOnMesh, attributes);
                }
            }

            // Text is appended only when the document already returns a notes object. The appended
            // block records the local time, formatted with the current culture, and the
            // assistant's string form.
            if (context.m_doc.Properties().Notes() != null)
            {
                string notes = context.m_doc.Properties().Notes().m_notes +
                    string.Format("\n\nMisaDex Sailboat Hull Assistant Geometry Creation\nCreation Date: {0}{1}", DateTime.Now.ToString(CurrentCulture), sailboatAssistant);
                On3dmNotes note = new On3dmNotes();
                note.m_notes = notes;
                context.m_doc.Properties().SetNotes(note);
            }

            // Runs a zoom of all viewports to the extents so that the new hull is in view.
            RhUtil.RhinoApp().RunScript("-_Zoom _A _E", 0);
            // Set only after a successful run, so later runs keep these values instead of
            // reloading the defaults.
            this.geometryCreated = true;
            return IRhinoCommand.result.success;
        }

		/// <summary>
		/// Translates between the fields and the assistant's dictionary format. Several keys differ
		/// from the field and option names.
		/// </summary>
		private IDictionary<string, object> Parameters
		{
			get
			{
				// The getter builds a new dictionary on each read. Values are boxed doubles,
				// except NRows and NCols, which are boxed ints.
				Dictionary<string, object> dictionary = new System.Collections.Generic.Dictionary<string, object>();
                dictionary.Add("LengthOnDeck", this.lengthOnDeck);
                dictionary.Add("BeamOnDeck", this.beamOnDeck);
                dictionary.Add("BeamAtTransom", this.transomBeamRatio);
                dictionary.Add("DeckHeightAtStem", this.stemDeckHeight);
                dictionary.Add("DeckHeightAtTransom", this.transomDeckHeight);
                dictionary.Add("TransomHeight", this.transomHeight);
                dictionary.Add("Draft", this.draft);
                dictionary.Add("StemRake", this.stemRake);
                dictionary.Add("TransomRake", this.transomRake);
                dictionary.Add("SheerHeight", this.sheerHeightRatio);
                dictionary.Add("SheerHeightPosition", this.sheerHeightPos);
                dictionary.Add("DeckBeamPosition", this.deckBeamPos);
                dictionary.Add("DraftPosition", this.draftPos);
                dictionary.Add("Deadrise", this.deadrise);
                dictionary.Add("Flare", this.flare);
                dictionary.Add("BilgeTurn", this.sectionTightness);
                dictionary.Add("ForefootShape", this.forefootShape);
                dictionary.Add("NRows", this.numberRows);
                dictionary.Add("NCols", this.numberCols);
                return dictionary;
			}
			set
			{
				// A null dictionary leaves every field unchanged.
				if (value == null)
				{
					return;
				}
				// A missing key leaves its field untouched. Each cast unboxes, so it needs the
				// exact boxed type; a boxed int under a double key throws InvalidCastException.
				try
				{
					object parameterValue;
					if (value.TryGetValue("LengthOnDeck", out parameterValue))
                    {
						this.lengthOnDeck = (double)parameterValue;
					}
                    if (value.TryGetValue("BeamOnDeck", out parameterValue))
                    {
						this.beamOnDeck = (double)parameterValue;
					}
					if (value.TryGetValue("BeamAtTransom", out parameterValue))
					{
						this.transomBeamRatio = (double)parameterValue;
					}
					if (value.TryGetValue("DeckHeightAtStem", out parameterValue))
					{
						this.stemDeckHeight = (double)parameterValue;
					}
                    if (value.TryGetValue("DeckHeightAtTransom", out parameterValue))
                    {
                        this.transomDeckHeight = (double)parameterValue;
                    }
                    if (value.TryGetValue("TransomHeight", out parameterValue))
					{
						this.transomHeight = (double)parameterValue;
					}
					if (value.TryGetValue("Draft", out parameterValue))
					{
						this.draft = (double)parameterValue;
					}
					if (value.TryGetValue("StemRake", out parameterValue))
					{
						this.stemRake = (double)parameterValue;
					}
                    if (value.TryGetValue("TransomRake", out parameterValue))
                    {
                        this.transomRake = (double)parameterValue;
                    }
                    if (value.TryGetValue("SheerHeight", out parameterValue))
					{
						this.sheerHeightRatio = (double)parameterValue;
					}
					if (value.TryGetValue("SheerHeightPosition", out parameterValue))
					{
						this.sheerHeightPos = (double)parameterValue;
					}
                    if (value.TryGetValue("DeckBeamPosition", out parameterValue))
                    {
                        this.deckBeamPos = (double)parameterValue;
					}
                    if (value.TryGetValue("DraftPosition", out parameterValue))
                    {
                        this.draftPos = (double)parameterValue;
                    }
                    if (value.TryGetValue("Deadrise", out parameterValue))
                    {
                        this.deadrise = (double)parameterValue;
                    }
                    if (value.TryGetValue("Flare", out parameterValue))
                    {
                        this.flare = (double)parameterValue;
                    }
					if (value.TryGetValue("BilgeTurn", out parameterValue))
					{
						this.sectionTightness = (double)parameterValue;
					}
					if (value.TryGetValue("ForefootShape", out parameterValue))
					{
						this.forefootShape = (double)parameterValue;
					}
					// Unlike the keys above, this value must be a boxed int for the cast to
					// succeed.
					if (value.TryGetValue("NRows", out parameterValue))
					{
						this.numberRows = (int)parameterValue;
					}
					if (value.TryGetValue("NCols", out parameterValue))
					{
						this.numberCols = (int)parameterValue;
					}
				}
				catch (Exception ex)
				{
					// After an exception, the fields assigned before the failing key keep their
					// new values and the later ones are skipped.
					Console.WriteLine(ex.Message);
				}
			}
		}
    }
}
