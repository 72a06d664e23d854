/*
 * Rhino plug-in that loads at startup and passes initialization, shutdown and the reading and
 * writing of its own document data to PritatiaPlugInData.Singleton. It also imports FastShip
 * (.srf, .pex) and Precal (.hul) files. The constructor stores the static Instance, which
 * HelpFileLocation needs later. OnLoad first deletes the toolbar file when the stored plug-in
 * version differs from the running one, then turns the singleton's status code into a
 * LoadReturnCode. ReadFile chooses a reader by the file-type index, which follows the order of
 * AddFileTypes.
 */
using System;
using System.Globalization;
using System.IO;
using System.Runtime.InteropServices;
using System.Text;
using System.Windows.Forms;

using Pritatia.Commands;

using Rhino;
using Rhino.Commands;
using Rhino.FileIO;
using Rhino.PlugIns;
using Rhino.UI;

using RMA.Rhino;

namespace Pritatia.PlugIn
{
	[ComVisible(true)]
	public class MisaDexPlugIn : FileImportPlugIn
	{
		#region Constructors and Destructors

		/// <summary>
		/// Sets the static Instance during construction, so HelpFileLocation can be used once the
		/// plug-in object exists; before that, Instance is null.
		/// </summary>
		public MisaDexPlugIn()
			: base()
		{
			Instance = this;
			scriptData = new OrcaScriptData();
		}

		#endregion

		#region Object Callbacks

		/// <summary>
		/// Returns the one OrcaScriptData object made in the constructor, the same one on every
		/// call.
		/// </summary>
		public override object GetPlugInObject()
		{
			return scriptData;
		}

		#endregion

        public static MisaDexPlugIn Instance
		{
			get
			{
				return instance;
			}
			private set
			{
				instance = value;
			}
		}
		
		public LoadReturnCode LoadResult
		{
			get
			{
				return loadResult;
			}
			private set
			{
				loadResult = value;
			}
		}

		#region PlugIn Overrides

		/// <summary>
		/// The whole settings and file step sits inside its own try, so a failure there only shows
		/// a warning; initialization below still runs and decides the result.
		/// </summary>
		protected override LoadReturnCode OnLoad(ref string errorMessage)
		{
			try
			{
				string str = this.Settings.GetString("PlugInVersion", null);

				// Ordinal, case-insensitive match. A stored "1.0" against a running "1.1", or no
				// stored value at all, deletes the .rui file once and then records the current
				// version.
				if (string.IsNullOrEmpty(str) || string.Compare(base.Version, str, StringComparison.OrdinalIgnoreCase) != 0)
				{
                    var path = new StringBuilder();
                    path.Append(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData));
                    // The folder is fixed to the Rhino 6.0 UI plug-ins location under the user's
                    // application data.
                    path.Append(@"\McNeel\Rhinoceros\6.0\UI\Plug-ins\");
                    path.AppendFormat("{0}.rui", base.Assembly.GetName().Name);
					string ruiFile = path.ToString();

					if (System.IO.File.Exists(ruiFile))
					{
						try
						{
							// A failed delete is ignored, and the version is still recorded below,
							// so the next load with the same version does not try again.
							System.IO.File.Delete(ruiFile);
						}
						catch
						{
						}
					}

					this.Settings.SetString("PlugInVersion", base.Version);
				}
			}
			catch
			{
				Dialogs.ShowMessage("An error occurred while trying to update your MisaDex toolbars. You may need to manually open the MisaDex RUI file.", "MisaDex Warning",
					ShowMessageButton.OK, ShowMessageIcon.Warning);
			}

			// Status 1 maps to Success and -1 to ErrorNoDialog. Any other value, such as 0, maps
			// to ErrorShowDialog. The result is also kept in LoadResult.
			int status = PritatiaPlugInData.Singleton.InitializePlugIn(this);
			if (status == 1)
			{
				LoadResult = LoadReturnCode.Success;
			}
			else if (status == -1)
			{
				LoadResult = LoadReturnCode.ErrorNoDialog;
			}
			else
			{
				LoadResult = LoadReturnCode.ErrorShowDialog;
			}

			return LoadResult;
		}

		public override PlugInLoadTime LoadTime
		{
			get
			{
				return PlugInLoadTime.AtStartup;
			}
		}

		/// <summary>
		/// The base shutdown runs first; the singleton's unload runs after it.
		/// </summary>
		protected override void OnShutdown()
		{
			base.OnShutdown();

			PritatiaPlugInData.Singleton.UnloadPlugIn();
		}

		/// <summary>
		/// The order here sets the index that ReadFile receives: 0 for FastShip, 1 for Precal.
		/// </summary>
		protected override FileTypeList AddFileTypes(FileReadOptions options)
		{
			FileTypeList ret = new FileTypeList();
			ret.AddFileType("FastShip Files (*.srf, *.pex)", "srf", "pex");
			ret.AddFileType("Precal Section Files", "hul");
			return ret;
		}

		protected override bool ReadFile(string filename, int index, RhinoDoc rhinoDoc, FileReadOptions options)
		{
			string fastShipException = string.Empty;
			bool rc = false;
			try
			{
				// Requests that are neither open nor import are refused at once, with no message.
				if (!options.OpenMode && !options.ImportMode)
				{
					return false;
				}

				string extension = Path.GetExtension(filename);
				MRhinoDoc doc = MRhinoDoc.WrapNativePointer(Rhino.Runtime.Interop.NativeRhinoDocPointer(rhinoDoc), false, true);

				// A FastShip file is first read with the reader its extension suggests, then with
				// the other reader. For example, data.pex that fails ReadPexFile is tried again
				// with ReadSrfFile. fastShipException keeps the message of the last failure.
				if (index == 0)
				{
					bool isPex = string.Compare(extension, ".pex", true) == 0;

					try
					{
						rc = isPex ? FileImportAdapter.ReadPexFile(doc, filename) : FileImportAdapter.ReadSrfFile(doc, filename);
					}
					catch (Exception exception)
					{
						rc = false;
						fastShipException = exception.Message;
					}

					if (!rc)
					{
						try
						{
							rc = isPex ? FileImportAdapter.ReadSrfFile(doc, filename) : FileImportAdapter.ReadPexFile(doc, filename);
						}
						catch (Exception exception2)
						{
							rc = false;
							fastShipException = exception2.Message;
						}
					}

					// A reader that returns false without throwing leaves no message, so a generic
					// one is supplied.
					if (!rc && string.IsNullOrEmpty(fastShipException))
					{
						fastShipException = "Failed to read FastShip file for unspecified reason.";
					}
				}
				else if (index == 1)
				{
					// The message is set before the call because ReadPrecalFile reports failure
					// only as false. If it throws instead, the outer catch shows that exception's
					// own message.
					fastShipException = "Failed to read Precal file for unspecified reason.";
					rc = FileImportAdapter.ReadPrecalFile(doc, filename);
				}

				// Any failure turns into an exception, so every error ends at the single message
				// box below. An index other than 0 or 1 leaves rc false and the message empty.
				if (!rc)
				{
					throw new Exception(fastShipException);
				}

				return rc;
			}
			catch (Exception exception3)
			{
				MessageBox.Show(string.Format(System.Globalization.CultureInfo.InvariantCulture, exception3.Message), "MisaDex Warning",
					MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
				return false;
			}
		}

		protected override bool ShouldCallWriteDocument(FileWriteOptions options)
		{
			// Rhino calls WriteDocument only when the user-data option is on.
			return options.WriteUserData;
		}

		protected override void WriteDocument(RhinoDoc rhinoDoc, BinaryArchiveWriter archive, FileWriteOptions options)
		{
			// Plug-in data is written only into archives of version 60 or later.
			if (options.WriteUserData && archive.Archive3dmVersion >= 60)
			{
				try
				{
					// A false result from the singleton becomes an exception so it reaches the
					// same warning. The base writer runs only after the singleton writes
					// successfully.
					if (!PritatiaPlugInData.Singleton.WriteDocument(rhinoDoc, archive, options))
					{
						throw new Exception();
					}

					base.WriteDocument(rhinoDoc, archive, options);
				}
				catch (Exception ex)
				{
					MessageBox.Show("Error occurred while writing MisaDex document data.\n\n" + ex.Message, "MisaDex Warning",
						MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
				}
				return;
			}

			// A version 60 or later archive without user data ends here silently.
			if (archive.Archive3dmVersion >= 60)
			{
				return;
			}

			// For older archives, the warning is skipped when the outermost running command is
			// copytoclipboard or cut. Only the first entry of the command stack is checked.
			Guid[] commandStack = Command.GetCommandStack();
			if (commandStack != null && commandStack.Length != 0)
			{
				if (commandStack[0] == Command.LookupCommandId("copytoclipboard", true))
				{
					return;
				}

				if (commandStack[0] == Command.LookupCommandId("cut", true))
				{
					return;
				}
			}

			MessageBox.Show("No MisaDex data will be saved in the Rhino file since it is being saved as an older version.", "MisaDex Warning",
				MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
		}

		protected override void ReadDocument(RhinoDoc rhinoDoc, BinaryArchiveReader archive, FileReadOptions options)
		{
			try
			{
				// As in WriteDocument, a false result becomes an exception, and the base reader
				// runs only after the singleton reads successfully.
				if (!PritatiaPlugInData.Singleton.ReadDocument(rhinoDoc, archive, options))
				{
					throw new Exception();
				}

				base.ReadDocument(rhinoDoc, archive, options);
			}
			catch (Exception ex)
			{
				MessageBox.Show("Error occurred while reading MisaDex document data.\n\n" + ex.Message, "MisaDex Warning", MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
			}
		}

		protected override void CreateCommands()
		{
			// Each command is registered through a CommandProxyTemplate wrapper;
			// base.CreateCommands runs after all of them.
			base.RegisterCommand(new CommandProxyTemplate<AboutCommand>());
			base.RegisterCommand(new CommandProxyTemplate<AssignStockMaterialCommand>());
			base.RegisterCommand(new CommandProxyTemplate<CornerWrapCommand>());
			base.RegisterCommand(new CommandProxyTemplate<CreateLinesDrawing>());
			base.RegisterCommand(new CommandProxyTemplate<CreatePlateCommand>());
			base.RegisterCommand(new CommandProxyTemplate<CreatePointComponentCommand>());
			base.RegisterCommand(new CommandProxyTemplate<CreateSectionCommand>());
			base.RegisterCommand(new CommandProxyTemplate<CrossCurvesCommand>());
			base.RegisterCommand(new CommandProxyTemplate<DefineDesignSimulationCommand>());
			base.RegisterCommand(new CommandProxyTemplate<DisplacementAnalysisCommand>());
			base.RegisterCommand(new CommandProxyTemplate<EditPlaneCommand>());
			base.RegisterCommand(new CommandProxyTemplate<ExportCommand>());
			base.RegisterCommand(new CommandProxyTemplate<ExportMeshCommand>());
			base.RegisterCommand(new CommandProxyTemplate<ExportStockMaterialLibraryCommand>());
			base.RegisterCommand(new CommandProxyTemplate<FoilAssistantCommand>());
			base.RegisterCommand(new CommandProxyTemplate<HullAssistantLibraryCommand>());
			base.RegisterCommand(new CommandProxyTemplate<HydrostaticsCommand>());
			base.RegisterCommand(new CommandProxyTemplate<InsertChineCommand>());
			base.RegisterCommand(new CommandProxyTemplate<InsertNetCommand>());
			base.RegisterCommand(new CommandProxyTemplate<LongitudinalStrengthCommand>());
			base.RegisterCommand(new CommandProxyTemplate<ManageCriteriaCommand>());
			base.RegisterCommand(new CommandProxyTemplate<ManageHeelingArmsCommand>());
			base.RegisterCommand(new CommandProxyTemplate<ManageStockMaterialsCommand>());
			base.RegisterCommand(new CommandProxyTemplate<ManageWeightCostItemsCommand>());
			base.RegisterCommand(new CommandProxyTemplate<MergeStockMaterialLibraryCommand>());
			base.RegisterCommand(new CommandProxyTemplate<MoveObjectCommand>());
			base.RegisterCommand(new CommandProxyTemplate<OrcaCacheViewportsCommand>());
			base.RegisterCommand(new CommandProxyTemplate<OrcaPropertiesCommand>());
			base.RegisterCommand(new CommandProxyTemplate<OrcaLicenseCommand>());
			base.RegisterCommand(new CommandProxyTemplate<NavCadAnalysisCommand>());
			base.RegisterCommand(new CommandProxyTemplate<OrcaShowSectionCommand>());
			base.RegisterCommand(new CommandProxyTemplate<OrcaShowTreeCommand>());
			base.RegisterCommand(new CommandProxyTemplate<OrcaViewportsCommand>());
			base.RegisterCommand(new CommandProxyTemplate<PlaningAnalysisCommand>());
			base.RegisterCommand(new CommandProxyTemplate<PlaningHullWizardCommand>());
			base.RegisterCommand(new CommandProxyTemplate<PlaySimulationCommand>());
			base.RegisterCommand(new CommandProxyTemplate<PointsOfInterestCommand>());
			base.RegisterCommand(new CommandProxyTemplate<PointsOnCommand>());
			base.RegisterCommand(new CommandProxyTemplate<PointsStraightenCommand>());
			base.RegisterCommand(new CommandProxyTemplate<RemoveNetCommand>());
			base.RegisterCommand(new CommandProxyTemplate<ReportWeightCostCommand>());
			base.RegisterCommand(new CommandProxyTemplate<ResetProductModelIdCommand>());
			base.RegisterCommand(new CommandProxyTemplate<RIBWizardCommand>());
			base.RegisterCommand(new CommandProxyTemplate<SailboatWizardCommand>());
			base.RegisterCommand(new CommandProxyTemplate<SealiftWizardCommand>());
			base.RegisterCommand(new CommandProxyTemplate<SectionRecomputeCommand>());
			base.RegisterCommand(new CommandProxyTemplate<SelectWeightCostItemsCommand>());
			base.RegisterCommand(new CommandProxyTemplate<SimericsAnalysisCommand>());
			base.RegisterCommand(new CommandProxyTemplate<StabilityCriteriaCommand>());
			base.RegisterCommand(new CommandProxyTemplate<STIXCriteriaCommand>());
			base.CreateCommands();
		}

		public static string HelpFileLocation
		{
			get
			{
				// Builds the path from the plug-in assembly's folder. An assembly in
				// C:\Plugins\Pritatia gives C:\Plugins\Pritatia/Help/Misadex.chm, with a forward
				// slash as written in the format string.
				return string.Format(CultureInfo.InvariantCulture, "{0}/Help/Misadex.chm", Path.GetDirectoryName(MisaDexPlugIn.Instance.Assembly.Location));
			}
		}
		#endregion

		#region Private Data

		private OrcaScriptData scriptData;

		private static MisaDexPlugIn instance;
		private LoadReturnCode loadResult;

		#endregion
	}
}
