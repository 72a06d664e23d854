/*
 * Runs a Rhino command that lets the user pick a hull assistant from a library, optionally edit it
 * in a matching wizard form, then adds the generated geometry to the active document. RunCommand
 * first passes a license gate, then alternates between the library dialog and a modeless assistant
 * form until one of them ends with OK or Cancel. Wizard forms are created once and kept in fields,
 * so they persist between runs of the command. After geometry is added, it may build sections,
 * appends a creation record to the document notes, zooms to extents and keeps a clone of the
 * assistant used, which the next run offers again in the library.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Windows.Forms;

using Pritatia.HullAssistant;
using Pritatia.HullAssistant.Wizard.Commands;

using RMA.OpenNURBS;
using RMA.Rhino;

using FenleLio.Framework;

namespace Pritatia.Commands
{
	/// <summary>
	/// Holds wizard forms and recently used assistants as fields, so state survives across runs of
	/// this command instance.
	/// </summary>
	public class HullAssistantLibraryCommand : MRhinoCommand
	{
		#region Member Data

		/// <summary>
		/// Set on each licensed run; the method itself reads the context parameter directly.
		/// </summary>
		private IRhinoCommandContext							commandContext;
		/// <summary>
		/// Selects which side of the dialog loop runs next: true shows the library, false shows the
		/// chosen assistant's own form.
		/// </summary>
		private bool											showLibrary = true;
		private Pritatia.Forms.SailboatWizardForm				sailboatWizardForm;
		private Pritatia.Forms.PlaningHullWizardForm				planingHullWizardForm;
		private DevHullWizardForm								devHullWizardForm;
		/// <summary>
		/// Declared as a PlaningHullWizardForm; the library routes LoftedDevHullAssistant
		/// selections to this form.
		/// </summary>
		private Pritatia.Forms.PlaningHullWizardForm				legacyDevHullWizardForm;
		private Pritatia.Forms.ShipWizardForm					shipWizardForm;
		private Pritatia.Forms.RIBWizardForm						ribWizardForm;
		/// <summary>
		/// Recent assistants are offered at the top of the library on later runs when their Guid is
		/// not already listed.
		/// </summary>
		private Pritatia.HullAssistant.IHullAssistant			recentPlaningAssistant;
		private Pritatia.HullAssistant.IHullAssistant			recentSailboatAssistant;
		private Pritatia.HullAssistant.IHullAssistant			recentShipAssistant;
		private Pritatia.HullAssistant.IHullAssistant			recentRibAssistant;
		private Pritatia.HullAssistant.IHullAssistant			recentDevHullAssistant;
		private Pritatia.HullAssistant.IHullAssistant			recentLegacyDevHullAssistant;

		#endregion Member Data

		#region Command Definition

		/// <summary>
		/// Rhino identifies the command by this GUID, so it must stay fixed.
		/// </summary>
		public override System.Guid CommandUUID() { return new Guid("{812FD259-A1E8-4392-9D3C-4CA2A601310B}"); }
		public override string EnglishCommandName() { return "OrcaHullAssistant"; }

		#endregion Command Definition

		#region Command Methods

		/// <summary>
		/// Points help at a compiled help page in a Help folder beside the plug-in assembly, using
		/// invariant culture so the path format does not vary by locale.
		/// </summary>
		public override bool ContextHelpURL(ref string helpUrl)
		{
			helpUrl = string.Format(CultureInfo.InvariantCulture, "mk:@MSITStore:{0}/Help/Misadex.chm::/Orca_Hull_Assistants.htm", Path.GetDirectoryName(Pritatia.PlugIn.PritatiaPlugInData.Singleton.OrcaPlugIn.Assembly.Location));
			return true;
		}

		public override RMA.Rhino.IRhinoCommand.result RunCommand(IRhinoCommandContext context)
		{
			// Computes a day-dependent expected value from the current date and fixed constants,
			// then compares it with two PritatiaMath results; any mismatch shows the returned
			// reason and ends the command with failure.
			DateTime now = DateTime.Now;
			now = now.Date;
			TimeSpan timeOfDay = now.TimeOfDay;
			int next = new Random((int)timeOfDay.TotalMilliseconds).Next(1, 500);
			long offset = 555L + next * 223L % 333L;
			long expectedCode = 0;
			expectedCode += offset + 198024;
			expectedCode = expectedCode + 308580 + 41213745;
			expectedCode %= 10000;
			string reason = null;
			long licenseCode = Pritatia.PlugIn.PritatiaMath.Max(ref reason, false, false);

			if (licenseCode <= expectedCode || licenseCode > expectedCode + 3L || Pritatia.PlugIn.PritatiaMath.Abs(1L, "Hull Form Modeling", ref reason) != expectedCode)
			{
				MessageBox.Show(reason + "\n\nPlease contact your MisaDex vendor\nif you wish to purchase additional modules.", "MisaDex command not authorized", MessageBoxButtons.OK, MessageBoxIcon.Warning);
				return IRhinoCommand.result.failure;
			}

			commandContext = context;

			// Scripted runs print a notice and report success without showing any dialog or adding
			// geometry.
			if (!context.IsInteractive())
			{
				RhUtil.RhinoApp().Print(string.Format("The {0} command does not have a scriptable version.\n", EnglishCommandName()));
				return IRhinoCommand.result.success;
			}

			var pritatiaPlugInData = Pritatia.PlugIn.PritatiaPlugInData.Singleton;

			// Each form is created only on the first run, with the shared plug-in data, and then
			// reused.
			if (sailboatWizardForm == null)
			{
				sailboatWizardForm = new Pritatia.Forms.SailboatWizardForm(pritatiaPlugInData);
			}
			if (planingHullWizardForm == null)
			{
				planingHullWizardForm = new Pritatia.Forms.PlaningHullWizardForm(pritatiaPlugInData);
			}
			if (devHullWizardForm == null)
			{
				devHullWizardForm = new DevHullWizardForm(pritatiaPlugInData);
			}
			if (shipWizardForm == null)
			{
				shipWizardForm = new Pritatia.Forms.ShipWizardForm(pritatiaPlugInData);
			}
			if (ribWizardForm == null)
			{
				ribWizardForm = new Pritatia.Forms.RIBWizardForm(pritatiaPlugInData);
			}
			if (legacyDevHullWizardForm == null)
			{
				legacyDevHullWizardForm = new Pritatia.Forms.PlaningHullWizardForm(pritatiaPlugInData);
			}

			this.showLibrary = true;
			Pritatia.Forms.IHullAssistantForm iHullAssistantForm = null;
			DialogResult dialogResult = DialogResult.None;
			Pritatia.HullAssistant.IHullAssistant selectedAssistant = null;

			// The library and the assistant forms alternate until the user either accepts or cancels.
			while (dialogResult != DialogResult.OK && dialogResult != DialogResult.Cancel)
			{
				// Each library pass rebuilds the list from scratch and clears the form choice, so
				// a later OK from the library means no form is involved.
				if (this.showLibrary)
				{
					iHullAssistantForm = null;
					// Library assistants come first, and an empty list is used if the library
					// returns null.
					IList<IHullAssistant> assistants = Pritatia.Utilities.OrcaManager.Instance.GetLibrary(null).HullAssistants;
					if (assistants == null)
					{
						assistants = new List<IHullAssistant>();
					}
					List<Guid> assistantGuids = new List<Guid>();
					using (IEnumerator<IHullAssistant> enumerator = assistants.GetEnumerator())
					{
						while (enumerator.MoveNext())
						{
							IHullAssistant item = enumerator.Current;
							assistantGuids.Add(item.Guid);
						}
					}
					// Adds a fresh instance of each of the six built-in types, marked with a
					// leading '* '. CreateInstance is passed true, so non-public parameterless
					// constructors are allowed. A type that fails to construct is written to the
					// console and skipped.
					List<Type>.Enumerator typeEnumerator = new List<Type>
					{
						typeof(Pritatia.HullAssistant.DevHullAssistant),
						typeof(Pritatia.HullAssistant.LoftedDevHullAssistant),
						typeof(Pritatia.HullAssistant.RIBAssistant),
						typeof(Pritatia.HullAssistant.PlaningHullAssistant),
						typeof(Pritatia.HullAssistant.SailboatAssistant),
						typeof(Pritatia.HullAssistant.ShipAssistant)
					}.GetEnumerator();
					try
					{
						while (typeEnumerator.MoveNext())
						{
							Type assistantType = typeEnumerator.Current;
							try
							{
								IHullAssistant hullAssistant = (IHullAssistant)Activator.CreateInstance(assistantType, true);
								if (hullAssistant != null)
								{
									hullAssistant.Description = "* " + hullAssistant.Description;
									assistants.Add(hullAssistant);
									assistantGuids.Add(hullAssistant.Guid);
								}
							}
							catch (Exception ex)
							{
								Console.Write(ex.Message);
							}
						}
					}
					finally
					{
						typeEnumerator.Dispose();
					}

					// Each recent entry is inserted at index 0, so the one inserted last appears
					// first. The resulting order is legacy, RIB, ship, sailboat, developable and
					// planing.
					if (recentPlaningAssistant != null && !assistantGuids.Contains(recentPlaningAssistant.Guid))
					{
						recentPlaningAssistant.Description = "* Most Recent Planing Assistant";
						assistants.Insert(0, recentPlaningAssistant);
					}
					if (recentDevHullAssistant != null && !assistantGuids.Contains(recentDevHullAssistant.Guid))
					{
						recentDevHullAssistant.Description = "* Most Recent Developable Hull Assistant";
						assistants.Insert(0, recentDevHullAssistant);
					}
					if (recentSailboatAssistant != null && !assistantGuids.Contains(recentSailboatAssistant.Guid))
					{
						recentSailboatAssistant.Description = "* Most Recent Sailboat Assistant";
						assistants.Insert(0, recentSailboatAssistant);
					}
					if (recentShipAssistant != null && !assistantGuids.Contains(recentShipAssistant.Guid))
					{
						recentShipAssistant.Description = "* Most Recent Ship Assistant";
						assistants.Insert(0, recentShipAssistant);
					}
					if (recentRibAssistant != null && !assistantGuids.Contains(recentRibAssistant.Guid))
					{
						recentRibAssistant.Description = "* Most Recent RIB Assistant";
						assistants.Insert(0, recentRibAssistant);
					}
					if (recentLegacyDevHullAssistant != null && !assistantGuids.Contains(recentLegacyDevHullAssistant.Guid))
					{
						recentLegacyDevHullAssistant.Description = "Most Recent Legacy Developable Hull Assistant";
						assistants.Insert(0, recentLegacyDevHullAssistant);
					}

					var libraryForm = new Pritatia.Forms.HullAssistantLibraryForm(assistants);
					dialogResult = libraryForm.ShowDialog();

					// OK with a selection ends the loop through the while condition. OK without a
					// selection cancels the command.
					if (dialogResult == DialogResult.OK)
					{
						if ((object)libraryForm.SelectedWizard == null)
						{
							return IRhinoCommand.result.cancel;
						}
						selectedAssistant = libraryForm.SelectedWizard;
						continue;
					}

					// Retry means the user wants to edit the selected assistant in its own form.
					if (dialogResult != DialogResult.Retry || (object)libraryForm.SelectedWizard == null)
					{
						return IRhinoCommand.result.cancel;
					}

					// Matching uses exact type equality, so a subclass of one of these types gets
					// no form.
					Type type = ((object)libraryForm.SelectedWizard).GetType();
					if (type == typeof(Pritatia.HullAssistant.SailboatAssistant))
					{
						iHullAssistantForm = sailboatWizardForm;
					}
					else if (type == typeof(Pritatia.HullAssistant.PlaningHullAssistant))
					{
						iHullAssistantForm = planingHullWizardForm;
					}
					else if (type == typeof(Pritatia.HullAssistant.DevHullAssistant))
					{
						iHullAssistantForm = devHullWizardForm;
					}
					else if (type == typeof(Pritatia.HullAssistant.ShipAssistant))
					{
						iHullAssistantForm = shipWizardForm;
					}
					else if (type == typeof(Pritatia.HullAssistant.RIBAssistant))
					{
						iHullAssistantForm = ribWizardForm;
					}
					else if (type == typeof(Pritatia.HullAssistant.LoftedDevHullAssistant))
					{
						iHullAssistantForm = legacyDevHullWizardForm;
					}

					// An unknown type keeps showLibrary true, so the library is shown again.
					// iHullAssistantForm was cleared at the start of this pass.
					if (iHullAssistantForm == null)
					{
						continue;
					}

					// Library entries are shown with a leading '*'; strip it before handing the assistant to its form.
					if (libraryForm.SelectedWizard.Description.StartsWith("*"))
					{
						libraryForm.SelectedWizard.Description = libraryForm.SelectedWizard.Description.TrimStart(new char[] { '*', ' ' });
					}
					iHullAssistantForm.Wizard = libraryForm.SelectedWizard;
					this.showLibrary = false;
				}
				else if (iHullAssistantForm is Form assistantForm)
				{
					// The form is modeless, with Rhino's main window as owner. DoEvents pumps
					// messages until the form hides, and DialogResult is sampled on every turn. OK
					// records the form's assistant, and Retry flips back to the library. If the
					// form hides while its result is still None, the outer loop shows it again.
					assistantForm.Show(RhUtil.RhinoApp().MainWnd());
					while (assistantForm.Visible)
					{
						Application.DoEvents();
						dialogResult = assistantForm.DialogResult;
						if (dialogResult == DialogResult.OK)
						{
							selectedAssistant = iHullAssistantForm.Wizard;
						}
						else if (dialogResult == DialogResult.Retry)
						{
							this.showLibrary = true;
						}
					}
				}
			}

			var geometryList = new List<IOnGeometry>();
			if ((object)selectedAssistant == null)
			{
				return IRhinoCommand.result.failure;
			}

			// If the assistant was accepted directly from the library, there is no form and all
			// geometry is requested.
			bool geometryCreated = selectedAssistant.CalcGeometry(geometryList, iHullAssistantForm != null ? iHullAssistantForm.GeometryCreationOption : GeometryCreationOption.All);
			// No geometry is a failure, but a false return value with some geometry only produces
			// a warning, and the geometry is still added.
			if (geometryList.Count == 0)
			{
				return IRhinoCommand.result.failure;
			}
			if (!geometryCreated)
			{
				MessageBox.Show("One or more errors occurred while calculating geometry.\n\nContact MisaDex technical support if this error persists.", "MisaDex Hull Assistant Warning", MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
			}

			// Split-creased-surfaces is switched off only while objects are added. The setting is
			// restored afterwards only if it is now different from the saved copy.
			MRhinoAppGeneralSettings originalSettings = new MRhinoAppGeneralSettings(RhUtil.RhinoApp().AppSettings().GeneralSettings());
			if (originalSettings.m_bSplitCreasedSurfaces)
			{
				MRhinoAppGeneralSettings modifiedSettings = new MRhinoAppGeneralSettings(originalSettings);
				modifiedSettings.m_bSplitCreasedSurfaces = false;
				RhUtil.RhinoApp().AppSettings().SetGeneralSettings(modifiedSettings);
			}

			int currentLayerIndex = RhUtil.RhinoApp().ActiveDoc().m_layer_table.CurrentLayerIndex();
			var addedObjects = new List<MRhinoObject>();
			using (IEnumerator<IOnGeometry> geometryEnumerator = geometryList.GetEnumerator())
			{
				while (geometryEnumerator.MoveNext())
				{
					IOnGeometry onGeometry = geometryEnumerator.Current;
					// Every object goes on the current layer. If the geometry carries a "Name"
					// user string, it overrides the default name.
					MRhinoObjectAttributes mrhinoObjectAttributes = new MRhinoObjectAttributes();
					mrhinoObjectAttributes.Default();
					mrhinoObjectAttributes.m_layer_index = currentLayerIndex;
					string objectName = mrhinoObjectAttributes.m_name;
					if (onGeometry.GetUserString("Name", ref objectName))
					{
						mrhinoObjectAttributes.m_name = objectName;
					}
					if (onGeometry is IOnSurface)
					{
						addedObjects.Add(context.m_doc.AddSurfaceObject(onGeometry as IOnSurface, mrhinoObjectAttributes));
					}
					else if (onGeometry is IOnBrep)
					{
						addedObjects.Add(context.m_doc.AddBrepObject(onGeometry as IOnBrep, mrhinoObjectAttributes));
					}
					else if (onGeometry is IOnCurve)
					{
						// Curves are added but not recorded in addedObjects, so only surfaces,
						// breps and meshes reach the section list below.
						context.m_doc.AddCurveObject(onGeometry as IOnCurve, mrhinoObjectAttributes);
					}
					else if (onGeometry is IOnMesh)
					{
						addedObjects.Add(context.m_doc.AddMeshObject(onGeometry as IOnMesh, mrhinoObjectAttributes));
					}
				}
			}

			if (RhUtil.RhinoApp().AppSettings().GeneralSettings().m_bSplitCreasedSurfaces != originalSettings.m_bSplitCreasedSurfaces)
			{
				RhUtil.RhinoApp().AppSettings().SetGeneralSettings(originalSettings);
			}

			// Sections are built only when the form requests them. The form supplies a new
			// SectionList, whose object ids are replaced by the ids of the objects just added.
			if (iHullAssistantForm != null && iHullAssistantForm.CreateSections)
			{
				bool deleteEmptyLayers = iHullAssistantForm.DeleteEmptyLayers;
				pritatiaPlugInData.SectionList = iHullAssistantForm.GetSectionList(geometryList);
				pritatiaPlugInData.SectionList.ObjectIds().Clear();

				List<MRhinoObject>.Enumerator objectEnumerator = addedObjects.GetEnumerator();
				try
				{
					while (objectEnumerator.MoveNext())
					{
						MRhinoObject addedObject = objectEnumerator.Current;
						pritatiaPlugInData.SectionList.ObjectIds().Add(addedObject.Attributes().m_uuid);
					}
				}
				finally
				{
					objectEnumerator.Dispose();
				}

				// Existing objects named "section", and optionally empty layers, are removed
				// before the new sections are added with the current section visibility.
				pritatiaPlugInData.DeleteNamedObjsAndEmptyLayers(context.m_doc, "section", deleteEmptyLayers, false);
				pritatiaPlugInData.SectionList.AddToDocument(context.m_doc, pritatiaPlugInData.IsVisible(Pritatia.PlugIn.PritatiaPlugInData.Visible.Section));
				pritatiaPlugInData.AddVisibility(Pritatia.PlugIn.PritatiaPlugInData.Visible.Section);
			}

			// Appends a record to the existing notes: the assistant type name, the current time in
			// the framework's current culture, and the assistant's ToString output.
			if ((object)RhUtil.RhinoApp().ActiveDoc().Properties().Notes() != null)
			{
				On3dmNotes notes = new On3dmNotes();
				string existingNotes = RhUtil.RhinoApp().ActiveDoc().Properties().Notes().m_notes;
				string noteFormat = "\n\nMisaDex " + ((object)selectedAssistant).GetType().Name + " Geometry Creation\nCreation Date: {0}{1}";
				notes.m_notes = existingNotes + string.Format(noteFormat, DateTime.Now.ToString(FenleLio.Framework.Globalization.CurrentCulture), ((object)selectedAssistant).ToString());
				RhUtil.RhinoApp().ActiveDoc().Properties().SetNotes(notes);
			}

			// Zooms all viewports to the extents of the document.
			RhUtil.RhinoApp().RunScript("-_Zoom _A _E", 0);

			// Keeps a copy of the assistant used, chosen by exact type, for the library on the
			// next run. The ICloneable cast throws if the assistant does not implement it.
			Type assistantTypeUsed = ((object)selectedAssistant).GetType();
			if (assistantTypeUsed == typeof(Pritatia.HullAssistant.SailboatAssistant))
			{
				recentSailboatAssistant = ((ICloneable)selectedAssistant).Clone() as IHullAssistant;
			}
			else if (assistantTypeUsed == typeof(Pritatia.HullAssistant.PlaningHullAssistant))
			{
				recentPlaningAssistant = ((ICloneable)selectedAssistant).Clone() as IHullAssistant;
			}
			else if (assistantTypeUsed == typeof(Pritatia.HullAssistant.DevHullAssistant))
			{
				recentDevHullAssistant = ((ICloneable)selectedAssistant).Clone() as IHullAssistant;
			}
			else if (assistantTypeUsed == typeof(Pritatia.HullAssistant.ShipAssistant))
			{
				recentShipAssistant = ((ICloneable)selectedAssistant).Clone() as IHullAssistant;
			}
			else if (assistantTypeUsed == typeof(Pritatia.HullAssistant.RIBAssistant))
			{
				recentRibAssistant = ((ICloneable)selectedAssistant).Clone() as IHullAssistant;
			}

			return IRhinoCommand.result.success;
		}

		#endregion Command Methods

	}

}
