/*
 * Plays a named stability simulation after a license check for the intact-stability module. The
 * user either types a simulation name, which is matched without regard to case, or picks the
 * Design option. That option searches for the design simulation and can offer to define one by
 * running another command. Before running, it compares the concept's displacers with those
 * recorded for sections and warns of any mismatch. It then refreshes the stability concept, runs
 * the simulation, and warns if the run failed. Each result is opened in its own non-modal result
 * form.
 */
using Pritatia.Forms;
using Pritatia.Geometry;
using Pritatia.PlugIn;
using Pritatia.PlugIn.Ship;
using Pritatia.Stability;
using Pritatia.Utilities;
using RMA.Rhino;
using Rhino.Commands;
using System;
using System.Diagnostics;
using System.Globalization;
using System.IO;
using System.Windows.Forms;
using FenleLio.Framework;

namespace Pritatia.Commands
{
	/// <summary>
	/// Command Class PlaySimulationCommand.
	/// </summary>
	public class PlaySimulationCommand : MRhinoScriptCommand
	{
		#region MRhinoScriptCommand Members

		public override Guid CommandUUID()
		{
			return new Guid("{d8105102-8e13-498d-a048-3fb93c9db858}");
		}

		public override string EnglishCommandName()
		{
			return "OrcaPlayStabilitySimulation";
		}

		/// <summary>
		/// Called by Rhino to specify a help file and the help file "topic" to display when the user clicks
		/// the help button in a Rhino dialog. The topic string is passed to Rhino's HTMLHelpTopicFromString()
		/// function to resolve the help file topicpath.
		/// </summary>
		/// <param name="helpFileName">Filename, expected to include the path.</param>
		/// <returns></returns>
		public override bool ContextHelpURL(ref string helpFileName)
		{
			// NOTE - the string returned should be a complete path, with brackets if there is an # anchor.
			helpFileName = string.Format(CultureInfo.InvariantCulture, @"mk:@MSITStore:{0}/Help/Misadex.chm::/Orca_QuickStart_Design_Hydrostatics.htm",
				Path.GetDirectoryName(PritatiaPlugInData.Singleton.OrcaPlugIn.Assembly.Location));
			return true;
		}

		public override IRhinoCommand.result RunCommand(IRhinoCommandContext context)
		{
			// Same license arithmetic as the other commands, but checked against module 2 under
			// the intact-stability name.
			DateTime today = DateTime.Now.Date;
			TimeSpan timeOfDay = today.TimeOfDay;
			int seed = new Random((int)timeOfDay.TotalMilliseconds).Next(1, 500);
			long offset = 555L + seed * 223L % 333L;
			long expectedKey = (offset + 198024L + 308580L + 41213745L) % 10000L;
			string message = null;
			long licenseKey = PritatiaMath.Max(ref message, false, false);
			if (licenseKey > expectedKey && licenseKey <= expectedKey + 3L &&
				PritatiaMath.Abs(2, "Intact Stability", ref message) == expectedKey)
			{
				bool searchForDesign = false;
				IStabilityConcept stabilityConcept = null;
				IStabilitySimulation stabilitySimulation = null;
				PritatiaPlugInData pritatiaData = PritatiaPlugInData.Singleton;

				stabilitySimulation = null;
				// The prompt accepts a typed name or the Design option; AcceptNothing(false) keeps
				// an empty entry from being accepted as an answer.
				MRhinoGetString getTaxonName = new MRhinoGetString();
				getTaxonName.SetCommandPrompt("Enter the name of the stability simulation you wish to play.");
				getTaxonName.AcceptNothing(false);
				getTaxonName.AddCommandOption(new MRhinoCommandOptionName("Design"));
				IRhinoGet.result getResult = getTaxonName.GetString();
				pritatiaData = PritatiaPlugInData.Singleton;
				string targetTaxonName = string.Empty;

				// Any result other than choosing the Design option falls through to the name
				// search, which uses whatever String() returned.
				if (getResult != IRhinoGet.result.option)
				{
					foreach (ILeafTaxon taxon in pritatiaData.StabilityStudy.SimulationTaxonomy)
					{
						// Both names are lowered before comparing, so typing "heel 30" matches a
						// taxon named "Heel 30"; the first match wins, and if none matches,
						// stabilitySimulation stays null and the not-found branch is taken below.
						if (taxon.Name.ToLower().CompareTo(getTaxonName.String().ToLower()) == 0)
						{
							stabilitySimulation = taxon.GetBoundData() as IStabilitySimulation;
							targetTaxonName = taxon.Name;
							break;
						}
					}
				}
				else
				{
					searchForDesign = true;
				}

				// The loop repeats only when no design simulation was found and the user agreed to
				// define one. The design-definition command runs before the next pass, so a
				// simulation it creates can then be found. Answering No ends the loop with
				// stabilitySimulation still null.
				while (searchForDesign)
				{
					searchForDesign = false;
					foreach (ILeafTaxon taxon in pritatiaData.StabilityStudy.SimulationTaxonomy)
					{
						if (taxon.Data is IStabilitySimulation &&
							(taxon.GetBoundData() as IStabilitySimulation).IsDesign)
						{
							stabilitySimulation = taxon.GetBoundData() as IStabilitySimulation;
							targetTaxonName = taxon.Name;
							break;
						}
					}

					if (stabilitySimulation == null)
					{
						if (MessageBox.Show("No Design Condition was found. Do you want to define a Design Condition now?", "MisaDex Message",
							MessageBoxButtons.YesNo, MessageBoxIcon.Question) == DialogResult.Yes)
						{
							searchForDesign = true;
							RhUtil.RhinoApp().RunScript("_OrcaDefineDesignSimulation");
						}
					}
				}

				if (stabilitySimulation != null)
				{
					stabilityConcept = stabilitySimulation.Concept as IStabilityConcept;
					if (stabilityConcept != null)
					{
						// The consistency check runs only when both sections and section displacer
						// ids exist. For example, a concept with 3 displacers against 2 recorded
						// ids is a mismatch at once, without comparing ids. The warning does not
						// stop the run.
						if (pritatiaData.SectionList.GetSectionCount() > 0 &&
							pritatiaData.SectionList.GetDisplacerIds().Count > 0)
						{
							bool mismatchFound = false;
							// Counts are compared first, so that the id loop below only has to
							// confirm each concept displacer appears in the list.
							if (stabilityConcept.GetDisplacers().Count != pritatiaData.SectionList.GetDisplacerIds().Count)
							{
								mismatchFound = true;
							}
							else
							{
								foreach (Displacer displacer in stabilityConcept.GetDisplacers())
								{
									if (!pritatiaData.SectionList.GetDisplacerIds().Contains(((IOrcaComponent)displacer).GetObjectId()))
									{
										mismatchFound = true;
										break;
									}
								}
							}
							if (mismatchFound)
							{
								MessageBox.Show("A mismatch was found between the objects selected\n" +
									"for the hydrostatics calculation and the objects previously\n" +
									"selected for creating MisaDex sections. The section-based\n" +
									"hydrostatics output (e.g. sectional area curve, Cp, ...)\n" +
									"will apply to the currently selected objects.\n",
									"Hydrostatics Warning",
									MessageBoxButtons.OK,
									MessageBoxIcon.Warning);
							}
						}
						else if (pritatiaData.SectionList.GetSections(SectionType.Station).Count == 0)
						{
							if (MessageBox.Show("No MisaDex sections are currently defined. " +
								"Any section-based hydrostatics output " +
								"(e.g. Cp, Ax, sectional area curve) will not be available. " +
								"Would you like to define MisaDex sections before continuing?",
								"MisaDex Hydrostatics Warning", MessageBoxButtons.YesNo, MessageBoxIcon.Warning) ==
								DialogResult.Yes) // Yes
							{
								RhUtil.RhinoApp().RunScript("_OrcaSections");
							}
						}
					}

					// The concept is refreshed before running, and the design flag is passed
					// through so the refresh can tell a design simulation from others.
					PritatiaPlugInData.Singleton.UpdateStabilityConcept(stabilitySimulation.IsDesign);

					pritatiaData.RunStabilitySimulation(stabilitySimulation, context.IsInteractive());

					// A failed run does not stop the command; the warning includes LastError, and
					// any results produced are still shown below.
					if (!stabilitySimulation.Succeeded)
					{
						MessageBox.Show(
							string.Format(FenleLio.Framework.Globalization.CurrentCulture,
							"One or more hydrostatics computations failed.\n\n" +
							"Error Trace:\n" +
							"{0}\n\n" +
							"If the error message above indicates a Rhino object could not be found, you " +
							"may have performed an operation that changes/deletes object IDs like join, explode, delete.\n\n" +
							"If the error message above indicates that the equilibrium solver failed to " +
							"converge and the hydrostatics analysis was based on weight or CG input or " +
							"if a righting arm calculation was being performed, check to see that the " +
							"\"Initial Plane Height for Free Float Iteration\" is close to the expected " +
							"resultant waterplane and that the \"Mirror About Centerplane\" option is correctly set.\n\n" +
							"An attempt will be made to display the hydrostatics results.",
							stabilitySimulation.LastError),
							"MisaDex Hydrostatics Warning",
							MessageBoxButtons.OK,
							MessageBoxIcon.Warning);
					}

					foreach (IStabilityResult result in stabilitySimulation.Results)
					{
						// Each result gets its own form shown with Show rather than ShowDialog, so
						// several can stay open after the command has returned.
						Forms.StabilityResultForm stabilityResultForm =
							new Forms.StabilityResultForm();

						stabilityResultForm.AnalysisDescription = targetTaxonName;
						// Righting-arm reports are always off here. Section and points-of-interest
						// reports are switched on only when the first entry of the result carries
						// that data.
						stabilityResultForm.ReportRightingArms = false;
						stabilityResultForm.ReportRightingArmDetails = false;
						stabilityResultForm.ReportSections = false;
						stabilityResultForm.ReportPointsOfInterest = false;
						if (result.Results.Count > 0)
						{
							if (result.Results[0].StationData != null &&
								result.Results[0].StationData.Count > 0)
							{
								stabilityResultForm.ReportSections = true;
							}
							if (result.Results[0].PointsOfInterest != null &&
								result.Results[0].PointsOfInterest.Count > 0)
							{
								stabilityResultForm.ReportPointsOfInterest = true;
							}
						}

						stabilityResultForm.SetDataSource(result);
						stabilityResultForm.Show();
					}
				}
				else if (context.IsInteractive())
				{
					MessageBox.Show("The specified stability simulation could not be found.", "MisaDex Information", MessageBoxButtons.OK, MessageBoxIcon.Information);
				}
			}
			else
			{
				MessageBox.Show(message + "\n\nPlease contact your MisaDex vendor\nif you wish to purchase additional modules.",
					"MisaDex command not authorized", MessageBoxButtons.OK, MessageBoxIcon.Warning);
				return IRhinoCommand.result.failure;
			}
			// Success is returned both after a run and when no simulation was found; failure is
			// returned only when the license check fails.
			return IRhinoCommand.result.success;
		}
		#endregion
	}
}
