/*
 * Exports a chosen history to the clipboard or to a file. It uses three arguments: the history
 * part, the export type and a filename. Validation marks the filename as valid whenever the export
 * type is Clipboard, so no filename has to be given in that case. Execute reads the selected
 * part's Data as an IHistory and takes its record descriptor's name as the description. It passes
 * these to ExportHistory.Export and returns the result.
 */
using System;
using FenleLio.Framework;
using FenleLio.Framework.Client;

namespace FenleLio.ProductModel.Client
{
    /// <summary>
    /// Arguments (in order) include the "History", "Export Type" and "Filename"
    /// </summary>
    public class ExportHistoryCommand : CommandBase
    {
        private ObjectCommandArgument<IDecomposedPart> _historyDecomposedPartArg;
        private EnumCommandArgument<ExportType> _exportTypeArg;
        private StringCommandArgument _fileNameArg;

        public ExportHistoryCommand()
        {
            _historyDecomposedPartArg = 
				new ObjectCommandArgument<IDecomposedPart>("History", "Select the history for export");
            _exportTypeArg =
                new EnumCommandArgument<ExportType>("Export Type", "Enter the type of export (Clipboard, Csv, Tecplot, Tab)", ExportType.Csv);

            _fileNameArg = new StringCommandArgument("Filename", "Enter the name of the file", "filename.csv");
            // Marks the argument as a filename for a save operation. The filter uses
            // pipe-separated description and pattern pairs: CSV, Tecplot .dat and all files.
            StringSemanticAttribute ssa = new StringSemanticAttribute(StringSemantic.Filename) { AuxiliaryInformation = { { "Operation", "Save" }, 
				{ "Filter", "Comma Separated Value (*.csv)|*.csv|" +
						"Tecplot Data File (*.dat)|*.dat|"+
						"All Files (*.*)|*.*" }
				} };
            _fileNameArg.Attributes = new Attribute[] { ssa };

            base.AddArgumentRange(new ICommandArgument[] { _historyDecomposedPartArg, _exportTypeArg, _fileNameArg });

            _currentArgumentIndex = 0;
        }

        public override ArgumentValidationResultCollection ValidateArguments()
        {
            ArgumentValidationResultCollection retVal = base.ValidateArguments();

            // The clipboard check runs only when the export type itself validated, because
            // `_exportTypeArg.Value` is read only then.
            if (retVal[_exportTypeArg.Name].IsValid)
            {
                if (_exportTypeArg.Value == ExportType.Clipboard)
                {
                    // Overrides any filename error from the base validation.
                    retVal[this._fileNameArg.Name].SetCanonical(true, "");
                }
            }

            return retVal;
        }

        public override object Execute()
        {
            // Don't allow execution if we aren't completely initialized
            if (!this.IsInitialized)
                throw new InvalidOperationException("Cannot execute an uninitialized command.");

            // Get the history 
            IHistory history = (this._historyDecomposedPartArg.Value.Data as IHistory);

            // Use the record descriptor name as the description
            string description = history.RecordDescriptor.Name;


            // Pass the full paths as arguments
            return ExportHistory.Export(history, this._exportTypeArg.Value, 
                this._fileNameArg.Value, description);
        }
    }
}
