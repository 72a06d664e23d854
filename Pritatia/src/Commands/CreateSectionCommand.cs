/*
 * Creates section curves (stations, buttocks, waterlines, diagonals, cants and inclines) through
 * the objects that SectionCommandObjects.CollectObjectIds finds for "section", as a Rhino command.
 * RunCommand first checks authorization, gathers the object ids and the document tolerances, and
 * then gets the section settings in one of two ways: from SectionForm when run interactively, or
 * from nested command-line option loops. Those loops run from GetSectionsFromCommandLine into
 * EditSection, EditLayerOptions and the small Get* prompts. Per-type defaults and the layer
 * options sit in static fields, so they carry over between runs. The run ends by removing the
 * earlier "section" objects, adding plugInData.SectionList to the document and refreshing
 * real-time hydrostatics.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Windows.Forms;
using Pritatia;
using Pritatia.Geometry;
using Pritatia.PlugIn;
using Pritatia.HullAssistant.Wizard.Commands;
using Pritatia.Utilities;
using RMA.OpenNURBS;
using RMA.Rhino;
using Rhino.PlugIns;

namespace Pritatia.Commands
{
	/// <summary>
	///
	///Use this command to generate transverse sections, buttocks, cants, inclined, waterlines and diagonals.
	/// </summary>
	public class CreateSectionCommand : MRhinoCommand
	{
		/// <summary>
		/// Object ids gathered by SectionCommandObjects.CollectObjectIds for the "section" search; cleared at the start of every run
		/// because the command instance is reused.
		/// </summary>
		private List<Guid> sectionObjectIds = new List<Guid>();
		/// <summary>
		/// Static, so it carries over between runs; the dialog sets it or the DeleteEmptySections
		/// toggle flips it, and RunCommand passes it to DeleteNamedObjsAndEmptyLayers.
		/// </summary>
		private static bool deleteEmptyLayers = false;
		/// <summary>
		/// Stored as an int list index in EditLayerOptions and cast back from one, and handed to
		/// SectionList.SetLayersBy in the command-line path.
		/// </summary>
		private static LayersBy layerLocation = LayersBy.LayerByType;
		/// <summary>
		/// Holds one SectionHelper per SectionType and is filled on the first run; EditSection
		/// replaces an entry only when the user finishes it with Enter.
		/// </summary>
		private static Dictionary<SectionType, SectionHelper> sectionSettings = new Dictionary<SectionType, SectionHelper>();

		/// <summary>
		///
		///The unique ID for this command.
		/// </summary>
		public override Guid CommandUUID()
		{
			// Rhino identifies the command by this fixed GUID, so changing it makes the command
			// appear as a new one.
			return new Guid("{C14C0088-4D34-48ef-A868-289BBCD2E575}");
		}

		/// <summary>
		/// The command name as it appears on the Rhino command line
		/// </summary>
		public override string EnglishCommandName()
		{
			return "OrcaSections";
		}

		public override bool ContextHelpURL(ref string url)
		{
			// Points at a topic inside the compiled HTML help file in the Help folder next to the
			// plug-in assembly; mk:@MSITStore is the protocol that opens CHM contents.
			url = $"mk:@MSITStore:{Path.GetDirectoryName(PritatiaPlugInData.Singleton.OrcaPlugIn.Assembly.Location)}/Help/Misadex.chm::/Orca_QuickStart_Sections.htm";
			return true;
		}

		/// <summary>
		///
		///Gets called when Rhino wants this command too run.
		/// </summary>
		public override IRhinoCommand.result RunCommand(IRhinoCommandContext context)
		{
			// Computes an expected value and stops with a "not authorized" message unless
			// PritatiaMath.Max returns a value from expected+1 to expected+3 and PritatiaMath.Abs
			// for "Hull Form Modeling" returns expected exactly. Precedence gives offset = 555 +
			// ((seed*223) % 333), so offset is 555 to 887; the final %= keeps expected within 0 to
			// 9999. leasedTo is passed by ref and supplies the start of the message text.
			DateTime now = DateTime.Now;
			now = now.Date;
			TimeSpan timeOfDay = now.TimeOfDay;
			int seed = new Random((int)timeOfDay.TotalMilliseconds).Next(1, 500);
			long offset = 555L + seed * 223L % 333L;
			long expected = 0L;
			expected = 0L + offset + 198024L;
			expected = expected + 308580L + 41213745L;
			expected %= 10000L;
			string leasedTo = null;
			long licenseCode = PritatiaMath.Max(ref leasedTo, false, false);
			if (licenseCode <= expected || licenseCode > expected + 3L || PritatiaMath.Abs(1L, "Hull Form Modeling", ref leasedTo) != expected)
			{
				MessageBox.Show(leasedTo + "\n\nPlease contact your MisaDex vendor\nif you wish to purchase additional modules.", "MisaDex command not authorized", MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
				return IRhinoCommand.result.failure;
			}

			PritatiaPlugInData plugInData = PritatiaPlugInData.Singleton;
			// Must be emptied before SectionCommandObjects.CollectObjectIds adds to it, or ids from an earlier run would be kept.
			sectionObjectIds.Clear();
			// With no objects found, the command fails before any dialog or prompt appears.
			if (SectionCommandObjects.CollectObjectIds(sectionObjectIds, "section").Count == 0)
			{
				return IRhinoCommand.result.failure;
			}

			// The bounding box and both tolerances go only to SectionForm or to SectionList.Add,
			// never into the document.
			OnBoundingBox boundingBox = SectionCommandObjects.GetBoundingBox(sectionObjectIds, RhUtil.RhinoApp().ActiveDoc());
			IOnUnitSystem unitSystem = RhUtil.RhinoApp().ActiveDoc().ModelUnits();
			double angleTolerance = RhUtil.RhinoApp().ActiveDoc().AngleToleranceDegrees();
			double absoluteTolerance = RhUtil.RhinoApp().ActiveDoc().AbsoluteTolerance();

			// The Count guard makes the six entries get added once per process; a second Add of
			// the same key would throw.
			if (sectionSettings.Count == 0)
			{
				sectionSettings.Add(SectionType.Station, new SectionHelper(SectionType.Station));
				sectionSettings.Add(SectionType.Buttock, new SectionHelper(SectionType.Buttock));
				sectionSettings.Add(SectionType.Waterline, new SectionHelper(SectionType.Waterline));
				sectionSettings.Add(SectionType.Diagonal, new SectionHelper(SectionType.Diagonal));
				sectionSettings.Add(SectionType.Cant, new SectionHelper(SectionType.Cant));
				sectionSettings.Add(SectionType.Incline, new SectionHelper(SectionType.Incline));
			}

			if (context.IsInteractive())
			{
				SectionForm form = new SectionForm(plugInData, absoluteTolerance, angleTolerance, plugInData.SectionList, boundingBox, unitSystem);
				// Settings are taken only on OK with objects present, and the collected ids
				// replace the ids stored on the section list.
				if (form.ShowDialog() == DialogResult.OK && sectionObjectIds.Count > 0)
				{
					deleteEmptyLayers = form.DeleteEmptyLayer();
					layerLocation = form.LayerBy();
					plugInData.SectionList = form.SectionList;
					plugInData.SectionList.GetObjectIds().Clear();
					foreach (Guid item in sectionObjectIds)
					{
						plugInData.SectionList.GetObjectIds().Add(item);
					}
				}
				else
				{
					// On cancel only the preview is removed; execution still reaches the
					// delete-and-add steps below with the current SectionList.
					form.ClearPreview();
				}
			}
			else if (!GetSectionsFromCommandLine(plugInData, absoluteTolerance, angleTolerance))
			{
				return IRhinoCommand.result.cancel;
			}

			// Removing the earlier "section" objects before adding keeps a rerun from duplicating
			// curves.
			plugInData.DeleteNamedObjsAndEmptyLayers(RhUtil.RhinoApp().ActiveDoc(), "section", deleteEmptyLayers, false);
			plugInData.SectionList.AddToDocument(RhUtil.RhinoApp().ActiveDoc(), plugInData.IsVisible(PritatiaPlugInData.Visible.Section));
			plugInData.AddVisibility(PritatiaPlugInData.Visible.Section);
			// Either real-time option on is enough to recompute the default hydrostatics display
			// with the new sections.
			if (OrcaManager.Instance.GetRTHydrostatics() || OrcaManager.Instance.GetRTSectionAreaCurve())
			{
				plugInData.RealTimeSectionHandler.ShowDefaultHydrostaticsSimulationResult(null);
			}
			RhUtil.RhinoApp().ActiveDoc().Redraw();
			return IRhinoCommand.result.success;
		}

		/// <summary>
		/// Loops on a top-level prompt: ClearAll empties the list and every helper's location text,
		/// LayeringOptions opens EditLayerOptions, and each type option opens EditSection. Enter
		/// ends the loop and Escape returns false. After the loop it stores the ids, layer names
		/// and layering, then updates and adds sections for each type.
		/// </summary>
		private bool GetSectionsFromCommandLine(PritatiaPlugInData plugInData, double absoluteTolerance, double angleTolerance)
		{
			MRhinoGetOption getType = new MRhinoGetOption();
			getType.SetCommandPrompt("Select type of section to create or <Enter> to finish");
			getType.AcceptNothing(true);
			while (true)
			{
				// Options are cleared and re-added on every pass, so each index is read again
				// before it is compared.
				getType.ClearCommandOptions();
				int clearAllIndex = getType.AddCommandOption(new MRhinoCommandOptionName("ClearAll"));
				int stationsIndex = getType.AddCommandOption(new MRhinoCommandOptionName("Stations"));
				int buttocksIndex = getType.AddCommandOption(new MRhinoCommandOptionName("Buttocks"));
				int waterlinesIndex = getType.AddCommandOption(new MRhinoCommandOptionName("Waterlines"));
				int diagonalsIndex = getType.AddCommandOption(new MRhinoCommandOptionName("Diagonals"));
				int cantsIndex = getType.AddCommandOption(new MRhinoCommandOptionName("Cants"));
				int inclinesIndex = getType.AddCommandOption(new MRhinoCommandOptionName("Inclines"));
				int layeringIndex = getType.AddCommandOption(new MRhinoCommandOptionName("LayeringOptions"));

				if (getType.GetOption() == IRhinoGet.result.option)
				{
					int index = getType.Option().m_option_index;
					if (index == clearAllIndex)
					{
						plugInData.SectionList.Clear();
						foreach (SectionHelper helper in sectionSettings.Values)
						{
							helper.SectionList = string.Empty;
						}
						continue;
					}
					if (index == layeringIndex)
					{
						if (!EditLayerOptions())
						{
							return false;
						}
						continue;
					}

					SectionHelper section = new SectionHelper(SectionType.Station);
					if (index == stationsIndex)
					{
						// EditSection edits this newly built helper, and sectionSettings changes
						// only when the user leaves EditSection with Enter.
						section = new SectionHelper(sectionSettings[SectionType.Station]);
					}
					else if (index == buttocksIndex)
					{
						section = new SectionHelper(sectionSettings[SectionType.Buttock]);
					}
					else if (index == waterlinesIndex)
					{
						section = new SectionHelper(sectionSettings[SectionType.Waterline]);
					}
					else if (index == diagonalsIndex)
					{
						section = new SectionHelper(sectionSettings[SectionType.Diagonal]);
					}
					else if (index == cantsIndex)
					{
						section = new SectionHelper(sectionSettings[SectionType.Cant]);
					}
					else if (index == inclinesIndex)
					{
						section = new SectionHelper(sectionSettings[SectionType.Incline]);
					}

					if (!EditSection(plugInData, section))
					{
						return false;
					}
					continue;
				}

				if (getType.GetResult() == IRhinoGet.result.cancel)
				{
					return false;
				}
				if (getType.GetResult() == IRhinoGet.result.nothing)
				{
					break;
				}
			}

			// The ids from this run replace the ones kept on the list from earlier runs.
			plugInData.SectionList.GetObjectIds().Clear();
			foreach (Guid item in sectionObjectIds)
			{
				plugInData.SectionList.GetObjectIds().Add(item);
			}

			// One name per stored helper; keys are unique because EditSection stores each helper
			// under its own SectionType.
			Dictionary<SectionType, string> names = new Dictionary<SectionType, string>();
			foreach (SectionHelper helper in sectionSettings.Values)
			{
				names.Add(helper.SectionType, helper.Name);
			}
			plugInData.SectionList.SetLayerNames(names);
			plugInData.SectionList.SetLayersBy(layerLocation);

			foreach (SectionHelper helper in sectionSettings.Values)
			{
				// Sections of the same type that are already in the list take the helper's current
				// color and Calculate flag, so these edits also reach sections from earlier runs.
				foreach (Section existing in plugInData.SectionList.AllSections())
				{
					if (existing.GetSectionType() == helper.SectionType)
					{
						existing.SetColor(helper.Color);
						existing.SetCalculate(helper.Calculate);
					}
				}
				// With no Locations, only existing sections are updated; otherwise each location
				// adds a new Section with a fresh Guid and the helper's angle.
				if (helper.Locations != null)
				{
					foreach (double location in helper.Locations)
					{
						plugInData.SectionList.Add(new Section(helper.SectionType, helper.Angle, location, Guid.NewGuid(), helper.Calculate, helper.Color), absoluteTolerance, angleTolerance);
					}
				}
			}
			return true;
		}

		/// <summary>
		/// Shows per-type actions. Any index that matches no stored index, which here is the Add
		/// option, falls through to GetSectionLocations. Enter writes the helper back to
		/// sectionSettings and returns true; Escape anywhere returns false, discards the edits and
		/// ends the whole command-line run.
		/// </summary>
		private bool EditSection(PritatiaPlugInData plugInData, SectionHelper section)
		{
			MRhinoGetOption getAction = new MRhinoGetOption();
			getAction.SetCommandPrompt($"Select action for {section.StringSectionType()}");
			getAction.AcceptNothing(true);
			MRhinoCommandOptionValue enabledValue = new MRhinoCommandOptionValue("Enabled");
			MRhinoCommandOptionValue disabledValue = new MRhinoCommandOptionValue("Disabled");
			while (true)
			{
				getAction.ClearCommandOptions();
				getAction.AddCommandOption(new MRhinoCommandOptionName("Add"));
				int clearExistingIndex = getAction.AddCommandOption(new MRhinoCommandOptionName("ClearExisting"));
				int layerIndex = getAction.AddCommandOption(new MRhinoCommandOptionName($"Layer{section.PrefixOrName()}"));
				int colorIndex = getAction.AddCommandOption(new MRhinoCommandOptionName("Color"));
				int enableIndex = getAction.AddCommandOptionToggle(new MRhinoCommandOptionName("EnableDisable"), disabledValue, enabledValue, section.Calculate);

				if (getAction.GetOption() == IRhinoGet.result.option)
				{
					int index = getAction.Option().m_option_index;
					if (index == clearExistingIndex)
					{
						// Takes effect on plugInData.SectionList right away, so a later Escape
						// does not bring the removed sections back.
						plugInData.SectionList.RemoveSections(section.SectionType);
					}
					else if (index == layerIndex)
					{
						if (!GetSectionName(section))
						{
							return false;
						}
					}
					else if (index == colorIndex)
					{
						if (!GetSectionColor(section))
						{
							return false;
						}
					}
					else if (index == enableIndex)
					{
						// The toggle displays section.Calculate when the options are rebuilt, so
						// flipping the field here updates what is shown on the next pass.
						section.Calculate = !section.Calculate;
					}
					else if (!GetSectionLocations(section))
					{
						return false;
					}
					continue;
				}

				if (getAction.GetResult() == IRhinoGet.result.cancel)
				{
					return false;
				}
				if (getAction.GetResult() == IRhinoGet.result.nothing)
				{
					sectionSettings[section.SectionType] = section;
					return true;
				}
			}
		}

		/// <summary>
		/// The parsed numbers only decide whether the text is accepted; the raw text is what gets
		/// stored in section.SectionList.
		/// </summary>
		private static bool GetSectionLocations(SectionHelper section)
		{
			MRhinoGetString getLocations = new MRhinoGetString();
			getLocations.AcceptString(true);
			getLocations.AcceptNumber(false);
			getLocations.AcceptNothing(true);
			getLocations.SetCommandPrompt($"Enter {section.StringSectionType()} locations");
			getLocations.SetDefaultString(section.SectionList);
			IList<double> locations = new List<double>();
			while (true)
			{
				// The prompt repeats until the text parses into locations through NumberListInput.TryParse; Enter with
				// no input ends it.
				if (getLocations.GetString() == IRhinoGet.result.@string && NumberListInput.TryParse(getLocations.String(), ref locations))
				{
					break;
				}
				// Text that fails NumberListInput.TryParse is neither cancel nor nothing, so the
				// prompt repeats.
				if (getLocations.GetResult() == IRhinoGet.result.cancel)
				{
					return false;
				}
				if (getLocations.GetResult() == IRhinoGet.result.nothing)
				{
					break;
				}
			}
			section.SectionList = getLocations.String();

			// Only diagonals, cants and inclines take an angle, and an Escape at that prompt makes
			// this method return false.
			if (section.SectionType == SectionType.Diagonal || section.SectionType == SectionType.Cant || section.SectionType == SectionType.Incline)
			{
				return GetSectionAngle(section);
			}
			return true;
		}

		/// <summary>
		/// Stores the entered number as the helper's Angle, which GetSectionsFromCommandLine passes
		/// to each new Section.
		/// </summary>
		private static bool GetSectionAngle(SectionHelper section)
		{
			MRhinoGetNumber getAngle = new MRhinoGetNumber();
			getAngle.AcceptNothing(false);
			getAngle.AcceptNumber(true);
			getAngle.AcceptString(false);
			getAngle.SetCommandPrompt($"Enter angle for {section.StringSectionType()}s:");
			while (true)
			{
				if (getAngle.GetNumber() == IRhinoGet.result.number)
				{
					break;
				}
				if (getAngle.GetResult() == IRhinoGet.result.cancel)
				{
					return false;
				}
				if (getAngle.GetResult() == IRhinoGet.result.nothing)
				{
					break;
				}
			}
			section.Angle = getAngle.Number();
			return true;
		}

		/// <summary>
		/// The name entered here goes to SectionList.SetLayerNames when the command-line run
		/// finishes.
		/// </summary>
		private static bool GetSectionName(SectionHelper section)
		{
			MRhinoGetString getName = new MRhinoGetString();
			getName.AcceptNothing(true);
			getName.AcceptString(true);
			string prompt = $"Enter {section.StringSectionType()} {section.PrefixOrName()}";
			getName.SetCommandPrompt(prompt);
			getName.SetDefaultString(section.Name);
			while (true)
			{
				if (getName.GetString() == IRhinoGet.result.@string)
				{
					break;
				}
				if (getName.GetResult() == IRhinoGet.result.cancel)
				{
					return false;
				}
				if (getName.GetResult() == IRhinoGet.result.nothing)
				{
					break;
				}
			}
			section.Name = getName.String();
			return true;
		}

		/// <summary>
		/// The color chosen here is applied to existing sections of the type and to new ones when
		/// the command-line run finishes.
		/// </summary>
		private static bool GetSectionColor(SectionHelper section)
		{
			MRhinoGetColor getColor = new MRhinoGetColor();
			getColor.AcceptColor(true);
			getColor.AcceptNothing(true);
			getColor.SetCommandPrompt($"Set {section.StringSectionType()} color.");
			getColor.SetDefaultColor(section.Color);
			while (true)
			{
				if (getColor.GetColor() == IRhinoGet.result.color)
				{
					break;
				}
				if (getColor.GetResult() == IRhinoGet.result.cancel)
				{
					return false;
				}
				if (getColor.GetResult() == IRhinoGet.result.nothing)
				{
					break;
				}
			}
			section.Color = getColor.Color();
			return true;
		}

		/// <summary>
		/// Changes both static layer settings as soon as each option is picked, so an Escape here
		/// still keeps the changes already made, even though it returns false. Only Enter copies
		/// layerLocation into every helper's LayerType.
		/// </summary>
		private static bool EditLayerOptions()
		{
			MRhinoGetOption getLayer = new MRhinoGetOption();
			getLayer.SetCommandPrompt("Layer options");
			getLayer.AcceptNothing(true);
			MRhinoCommandOptionValue[] layerValues = new MRhinoCommandOptionValue[2];
			layerValues[0] = new MRhinoCommandOptionValue("LayerByType");
			layerValues[1] = new MRhinoCommandOptionValue("LayerBySection");
			while (true)
			{
				getLayer.ClearCommandOptions();
				// The list index chosen here is cast back to LayersBy below, so the order of layerValues
				// must match the values of e.
				int layerLocationIndex = getLayer.AddCommandOptionList(new MRhinoCommandOptionName("LayerLocation"), layerValues, (int)layerLocation);
				int deleteEmptyIndex = getLayer.AddCommandOptionToggle(new MRhinoCommandOptionName("DeleteEmptySections"), new MRhinoCommandOptionValue("No"), new MRhinoCommandOptionValue("Yes"), deleteEmptyLayers);

				if (getLayer.GetOption() == IRhinoGet.result.option)
				{
					int index = getLayer.Option().m_option_index;
					if (index == layerLocationIndex)
					{
						// m_list_option_current is the index of the chosen entry in layerValues: 0
						// is LayerByType and 1 is LayerBySection.
						layerLocation = (LayersBy)getLayer.Option().m_list_option_current;
					}
					else if (index == deleteEmptyIndex)
					{
						deleteEmptyLayers = !deleteEmptyLayers;
					}
					continue;
				}

				if (getLayer.GetResult() == IRhinoGet.result.cancel)
				{
					return false;
				}
				if (getLayer.GetResult() == IRhinoGet.result.nothing)
				{
					break;
				}
			}

			foreach (SectionHelper helper in sectionSettings.Values)
			{
				helper.LayerType = layerLocation;
			}
			return true;
		}

		public CreateSectionCommand()
		{
		}
	}
}
