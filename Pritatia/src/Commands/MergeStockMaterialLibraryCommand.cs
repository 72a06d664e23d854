/*
 * Merges stock materials from an XML or CSV file into the singleton stock material library as a
 * Rhino command. RunCommand gets the file name and type from a file dialog when interactive, or
 * from a command-line prompt otherwise. It hands XML files to the library document's own merge and
 * CSV files to MergeCsvFile. MergeCsvFile reads unit factors and then material rows, and passes
 * each parsed material to ProcessMaterial, which uses dialogs to decide whether the material
 * replaces an existing entry or is added. Those decisions collect in two dictionaries keyed by ID
 * and are applied only after the user confirms, after which the library is saved.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using System.Windows.Forms;

using Rhino.Commands;
using Rhino.DocObjects;
using Rhino.DocObjects.Tables;

using RMA.Rhino;

using FenleLio.Framework;
using FenleLio.ProductModel;

using Pritatia.Forms;
using Pritatia.PlugIn;
using Pritatia.Utilities;
using Pritatia.WeightAndCost;

namespace Pritatia.Commands {
	public class MergeStockMaterialLibraryCommand : RMA.Rhino.MRhinoCommand {
		/// <summary>
		/// Remembers an "apply to all" answer across the rows of one CSV merge, so later ID
		/// conflicts of the same type are replaced or ignored without asking again.
		/// </summary>
		protected enum ApplyToAll { DontApplyToAll = 0, ApplyYesToAll = 1, ApplyNoToAll = 2 }

		#region Constructor
		/// <summary>
		/// Constructs a MergeStockMaterialLibrary instance.
		/// </summary>
		public MergeStockMaterialLibraryCommand() { }
		#endregion
		/// <summary>
		/// This provides the unique ID of the command.
		/// </summary>
		/// <returns>The unique ID of the command.</returns>
		public override System.Guid CommandUUID() {
			// Rhino identifies the command by this fixed GUID, so it must stay the same across
			// builds.
			return new System.Guid("{dd539764-0c61-44e4-8707-4641b1f81e87}");
		}

		/// <summary>
		/// This provides the English name of the command.
		/// </summary>
		/// <returns>The English name of the command.</returns>
		public override string EnglishCommandName() {
			// The name the user types at the Rhino command line to run this command.
			return "OrcaMergeStockMaterialLibrary";
		}

		/// <summary>
		/// Runs the command.
		/// </summary>
		/// <param name="context">The command context.</param>
		/// <returns>The result of the command.</returns>
		public override IRhinoCommand.result RunCommand(RMA.Rhino.IRhinoCommandContext context) {
			DateTime dt = DateTime.Now.Date;
			TimeSpan ts = dt.TimeOfDay;
			Int32 utcd = new Random((Int32)ts.TotalMilliseconds).Next(1, 500);
			Int64 test = 555 + utcd * 223L % 333;
			test += 198024;
			test += 308580;
			test += 41213745;
			test = test % 10000;
			string message = null;
			Int64 moduleKey = PritatiaMath.Max(ref message, false, false);
			if (moduleKey <= test || moduleKey > test + 3 || PritatiaMath.Abs(3, "Weight and Cost", ref message) != test) {
				System.Windows.Forms.MessageBox.Show(
          message + "\n\nPlease contact your MisaDex vendor\nif you wish to purchase additional modules.",
          "MisaDex command not authorized",
          MessageBoxButtons.OK,
          MessageBoxIcon.Exclamation);
				return IRhinoCommand.result.failure;
			}

			string filename = "MisaDex Stock Material Library.xml";
			Int32 fileType = 0;
			if (context.IsInteractive()) {
				OpenFileDialog fd = new OpenFileDialog();
				// The filter order matters below, because FilterIndex is 1-based and the CSV entry
				// is index 2.
				fd.Filter = "XML files|*.xml|CSV files|*.csv|All files|*.*";

				if (DialogResult.OK != fd.ShowDialog())
					return IRhinoCommand.result.cancel;
				// Only the CSV filter selects the CSV reader; choosing "All files" is treated as
				// XML.
				if (2 != fd.FilterIndex)
					fileType = 0;
				else
					fileType = 1;
				filename = fd.FileName;
			} else {
				string[] items = new string[] {
          "XML",
          "CSV"
        };
				// get filename
				MRhinoGetString gs = new RMA.Rhino.MRhinoGetString();
				gs.SetCommandPrompt("Enter filename of material library to merge");
				gs.SetDefaultString(filename);
				gs.AcceptString(true);
				gs.AcceptNumber(false);
				gs.AcceptNothing(true); // respond to Enter as nothing

				// The option list shows XML and CSV, and its index doubles as fileType (0 is XML,
				// 1 is CSV).
				Int32 fileTypeOption = gs.AddCommandOptionList("FileType", items, fileType);
				// The prompt repeats after each FileType change, so the option can be set before
				// the name is entered. Pressing Enter keeps the default file name, Escape cancels,
				// and any other result prompts again.
				while (true == true) {
					IRhinoGet.result res = gs.GetString();
					if (res == IRhinoGet.result.@string) {
						filename = gs.String();
						break;
					}
					if (res == IRhinoGet.result.option && gs.Option().m_option_index == fileTypeOption) {
						fileType = gs.Option().m_list_option_current;
						continue;
					}
					if (gs.GetResult() == IRhinoGet.result.cancel)
						return IRhinoCommand.result.cancel;
					if (gs.GetResult() == IRhinoGet.result.nothing)
						break;
				} // end while
			}

			try {
				// The file must exist before either reader runs; the CSV path checks this again on
				// its own.
				if (string.IsNullOrEmpty(filename)) {
					MessageBox.Show(
					  "Could not open specified material library file",
					  "MisaDex Error",
					  MessageBoxButtons.OK,
					  MessageBoxIcon.Error);
					return IRhinoCommand.result.failure;
				}
				if (!File.Exists(filename)) {
					MessageBox.Show(
					  "Could not open specified material library file",
					  "MisaDex Error",
					  MessageBoxButtons.OK,
					  MessageBoxIcon.Error);
					return IRhinoCommand.result.failure;
				}

				if (1 == fileType)
					return MergeCsvFile(filename);

				// The XML merge is done entirely by the library document, which gives none of the
				// per-material prompts used for CSV.
				OrcaStockMaterialLibraryDocument.Singleton.OpenAndMergeDocument(filename);
				return IRhinoCommand.result.success;
			} catch (Exception x) {
				MessageBox.Show(
				  "Error encountered while merging stock material library.\n" + x.Message,
				  "MisaDex Command Error",
				  MessageBoxButtons.OK,
				  MessageBoxIcon.Error);
			}
			return IRhinoCommand.result.failure;
		} // end method

		/// <summary>
		/// Reads a CSV library whose optional leading rows set unit factors, up to a row starting
		/// with "Material Name", after which each row is a material. Materials are collected first
		/// and written to the library only after the user confirms.
		/// </summary>
		protected IRhinoCommand.result MergeCsvFile(string filename) {
			if (string.IsNullOrEmpty(filename) || !File.Exists(filename)) {
				MessageBox.Show(
				"Could not open specified file",
				"MisaDex Error",
				MessageBoxButtons.OK,
				MessageBoxIcon.Error);
				return IRhinoCommand.result.failure;
			}
			using (StreamReader sr = File.OpenText(filename)) {
				// These names are matched case-insensitively against the first column of the
				// pre-header rows. Their order fixes the factor index: 0 length, 1 area, 2 volume,
				// 3 mass.
				string[] headers = new string[] { BaseDimension.Length.ToString(),
							DerivedDimension.Area.ToString(),
							DerivedDimension.Volume.ToString(),
							BaseDimension.Mass.ToString() };
				// A factor stays 1.0 when its row is missing or its value fails to parse, which
				// leaves values unscaled.
				double[] factors = new double[] { 1.0, 1.0, 1.0, 1.0 };

				bool foundHeader = false;
				ApplyToAll applyToAll = ApplyToAll.DontApplyToAll;
				Dictionary<Guid, IOrcaStockMaterial> materialsToReplace = new Dictionary<Guid, IOrcaStockMaterial>();
				Dictionary<Guid, IOrcaStockMaterial> materialsToAdd = new Dictionary<Guid, IOrcaStockMaterial>();
				string buf;
				while (null != (buf = sr.ReadLine())) {
					if (!foundHeader) {
						string[] vals = buf.Split(new string[] { "," }, StringSplitOptions.None);
						if (vals == null || vals.Length == 0)
							continue; // read next line
						// This test is case-sensitive and needs the header text to be exactly the
						// first column; the header row itself is skipped and is not read as data.
						if (string.Compare(vals[0], "Material Name") == 0) {
							foundHeader = true;
							continue;
						}
						if (vals.Length <= 1)
							continue;
						for (Int32 i = 0; i < headers.Length; ++i) {
							double val = 1.0;
							if (string.Compare(vals[0], headers[i], true) != 0)
								continue;
							if (Double.TryParse(vals[1], System.Globalization.NumberStyles.Float, Globalization.CurrentCulture, out val))
								factors[i] = val;
						}
					} else {
						Guid guid = Guid.Empty;
						IOrcaStockMaterial material = null;
						double massValue = 0.0;
						double secondValue = 0.0;
						double thirdValue = 0.0;
						string[] vals = buf.Split(new string[] { "," }, StringSplitOptions.None);
						// Data rows must have exactly six columns: name, ID, type, mass and two
						// further values. Rows with another count, unparsable numbers or an
						// unknown type give no material and are skipped.
						if (vals != null && vals.Length == 6
							&& Double.TryParse(vals[3], System.Globalization.NumberStyles.Number, Globalization.CurrentCulture, out massValue)
							&& Double.TryParse(vals[4], System.Globalization.NumberStyles.Number, Globalization.CurrentCulture, out secondValue)
							&& Double.TryParse(vals[5], System.Globalization.NumberStyles.Number, Globalization.CurrentCulture, out thirdValue)) {
							if (string.Compare("point", vals[2], true) == 0) {
								material = new OrcaPointStockMaterial();
								// Point materials scale only the mass, by the mass factor. The
								// other types also divide all three values by the length, area or
								// volume factor, so with Length 2 and Mass 1000, a curve row with
								// mass 3 and second value 4 stores 1500 and 2.
								material.Modify(new OrcaStockMaterialState(0, vals[0], massValue * factors[3], secondValue, thirdValue));
							} else if (string.Compare("curve", vals[2], true) == 0) {
								material = new OrcaCurveStockMaterial();
								material.Modify(new OrcaStockMaterialState(1, vals[0], massValue * factors[3] / factors[0], secondValue / factors[0], thirdValue / factors[0]));
							} else if (string.Compare("surface", vals[2], true) == 0) {
								material = new OrcaSurfaceStockMaterial();
								material.Modify(new OrcaStockMaterialState(2, vals[0], massValue * factors[3] / factors[1], secondValue / factors[1], thirdValue / factors[1]));
							} else if (string.Compare("solid", vals[2], true) == 0) {
								material = new OrcaSolidStockMaterial();
								material.Modify(new OrcaStockMaterialState(3, vals[0], massValue * factors[3] / factors[2], secondValue / factors[2], thirdValue / factors[2]));
							}
						}
						// A blank or malformed ID becomes Guid.Empty, which sends the material to
						// name matching in ProcessMaterial instead of ID matching.
						try {
							if (!string.IsNullOrEmpty(vals[1]))
								guid = new Guid(vals[1]);
						} catch {
							guid = Guid.Empty;
						}
						if (material == null)
							continue;
						ProcessMaterial(guid, material, materialsToReplace, materialsToAdd, ref applyToAll);
					}
				}
				// With nothing collected, only a notice is shown, and the library is still saved
				// with success returned.
				if (materialsToAdd.Count == 0 && materialsToReplace.Count == 0) {
					MessageBox.Show(
						"No materials were merged into the MisaDex stock material library from the specified file.",
						"MisaDex Message",
						MessageBoxButtons.OK,
						MessageBoxIcon.Information);
				} else {
					DialogResult result = MessageBox.Show(
						string.Format(Globalization.CurrentCulture, "{0} materials will be merged into the MisaDex stock material library. {1} will replace existing materials and {2} will be added. Are you sure you wish to continue?",
							materialsToAdd.Count + materialsToReplace.Count, materialsToReplace.Count, materialsToAdd.Count),
						"Continue merging materials?",
						MessageBoxButtons.YesNo,
						MessageBoxIcon.Question);
					if (DialogResult.Yes != result)
						return IRhinoCommand.result.cancel;
				}
				// Replacements change the existing library object in place with the parsed state,
				// so the existing ID is kept. An ID no longer found in the library is skipped.
				foreach (KeyValuePair<Guid, IOrcaStockMaterial> dicPair in materialsToReplace) {
					IOrcaStockMaterial material = OrcaStockMaterialLibraryDocument.Singleton.StockMaterial(dicPair.Key);
					if (material != null)
						material.Modify(dicPair.Value.State); // preserve the ID
				}
				foreach (IOrcaStockMaterial material in materialsToAdd.Values)
					OrcaStockMaterialLibraryDocument.Singleton.AddStockMaterial(material);
				sr.Close();
				// The library is saved once, after all replacements and additions have been
				// applied.
				OrcaStockMaterialLibraryDocument.Singleton.Save();
				return IRhinoCommand.result.success;
			}
		} // end method

		/// <summary>
		/// Sorts one parsed material into the replace or add dictionary; nothing touches the
		/// library here. A material with an ID is matched by ID, and one without an ID is matched
		/// by name and type. The applyToAll value is passed by reference, so a choice made on one
		/// row carries on to later rows.
		/// </summary>
		protected void ProcessMaterial(Guid materialID, IOrcaStockMaterial material, IDictionary<Guid, IOrcaStockMaterial> materialsToReplace, IDictionary<Guid, IOrcaStockMaterial> materialsToAdd, ref ApplyToAll applyToAll) {
			if (material == null)
				return;
			// if material with the same ID exists, optionally overwrite it
			if (materialID != Guid.Empty) {
				IOrcaStockMaterial existingMaterial = OrcaStockMaterialLibraryDocument.Singleton.StockMaterial(materialID);
				if (existingMaterial == null) {
					// When several rows share an ID that is new to the library, the first one wins
					// and later ones are dropped.
					if (materialsToAdd.ContainsKey(materialID))
						return;
					materialsToAdd.Add(materialID, material);
					return;
				}
				// a different type cannot replace the existing material
				if (existingMaterial.State.StockMaterialType != material.State.StockMaterialType) {
					if (MessageBox.Show(string.Format(Globalization.CurrentCulture, "The material, {0}, has the same ID ({1}) as an existing material in the library, {2}. However, it has a different material type. You cannot change an existing material's type. Do you want to add this material to the library with a new ID? Selecting 'No' will just cause this material to be ignored.",
						material.Name, materialID, existingMaterial.Name),
						"Add New MisaDex Material?",
						MessageBoxButtons.YesNo,
						MessageBoxIcon.Question) != DialogResult.Yes)
						return;
					// A type mismatch cannot replace the existing material, so if the user agrees,
					// the material is added under its own freshly created Guid rather than the
					// file's ID.
					if (materialsToAdd.ContainsKey(material.Guid))
						return;
					materialsToAdd.Add(material.Guid, material);
					return;
				}
				if (applyToAll == ApplyToAll.DontApplyToAll) {
					OrcaMessageForm messageForm = new OrcaMessageForm(string.Format(Globalization.CurrentCulture, "The material, {0}, has the same ID ({1}) as an existing material in the library, {2}. Do you want to replace the material in the library with this one? Selecting 'No' will just cause this material to be ignored.",
						material.Name, materialID, existingMaterial.Name),
						"Replace MisaDex Material?");
					DialogResult result = messageForm.ShowDialog();
					// Cancel skips this material without recording any apply-to-all choice.
					if (result == DialogResult.Cancel)
						return;
					if (result == DialogResult.Yes && !materialsToReplace.ContainsKey(materialID))
						materialsToReplace.Add(materialID, material);
					if (messageForm.ApplyToAll)
						applyToAll = result == DialogResult.Yes ? ApplyToAll.ApplyYesToAll : ApplyToAll.ApplyNoToAll;
					return;
				}
				// Once ApplyNoToAll is set, every later same-type ID conflict is ignored without a
				// prompt.
				if (applyToAll != ApplyToAll.ApplyYesToAll)
					return;
				if (!materialsToReplace.ContainsKey(materialID))
					materialsToReplace.Add(materialID, material);
				return;
			}
			// without an ID, look for existing materials of the same type with the same (or similar) name
			List<IOrcaStockMaterial> matches = new List<IOrcaStockMaterial>();
			// Names are compared case-insensitively both as written and with double quotes
			// removed, so a name written with inch marks still matches the same name without them.
			string materialName = material.Name.Replace("\"", "");
			foreach (IOrcaStockMaterial mat in OrcaStockMaterialLibraryDocument.Singleton.StockMaterials) {
				string temp = mat.Name.Replace("\"", "");
				if (string.Compare(mat.Name, material.Name, true) == 0 || string.Compare(temp, materialName, true) == 0) {
					if (mat.State.StockMaterialType == material.State.StockMaterialType)
						matches.Add(mat);
				}
			}
			// If no same-type name matches exist, or the user answers No, the material falls
			// through and is added as new.
			if (matches.Count > 0) {
				DialogResult result = MessageBox.Show(string.Format(Globalization.CurrentCulture, "The material, {0}, has the same (or similar) name as {1} existing material(s) in the library. Do you want to replace an existing material in the library with this one? Selecting 'Yes' will allow you to pick the material to replace. Selecting 'No' will cause this material to be added as a new material.",
					 material.Name, matches.Count),
					 "Replace MisaDex Material?",
					 MessageBoxButtons.YesNo,
					 MessageBoxIcon.Question);
				if (result == DialogResult.Yes) {
					SelectStockMaterialForm selectMaterialForm = new SelectStockMaterialForm(matches);
					if (selectMaterialForm.ShowDialog() != DialogResult.OK)
						return;
					materialsToReplace.Add(selectMaterialForm.SelectedMaterialGuid, material);
					return;
				}
			}
			// not replacing, so add as new material
			if (!materialsToAdd.ContainsKey(material.Guid))
				materialsToAdd.Add(material.Guid, material);
		}

		/// <summary>
		/// Provides the context sensitive help URL for the MergeStockMaterialLibraryCommand. This URL is displayed
		/// when the user presses F1 with the MisaDexPlugin in focus. 
		/// </summary>
		/// <param name="str">The URL.</param>
		/// <returns>If true the command URL is used.</returns>
		public override bool ContextHelpURL(ref string str) {
			str = string.Format(System.Globalization.CultureInfo.InvariantCulture,
				"mk:@MSITStore:{0}/Help/Misadex.chm::/Orca_Exporting__Merging_Material_Li.htm",
				Path.GetDirectoryName(PritatiaPlugInData.Singleton.OrcaPlugIn.Assembly.Location));
			return true;
		}
	} // end class
} // end namespace
