/*
 * Writes the context's message log to the file named by the Filename argument and returns that
 * name. When the file already exists, a Windows host asks before overwriting it, while other hosts
 * overwrite it without asking.
 */
using System;

namespace FenleLio.Framework.Client
{
    /// <summary>
    /// Command that will save the message log to a file
    /// </summary>
    public class SaveMessageLogCommand : CommandBase
    {
        StringCommandArgument _fileNameArg;

        /// <summary>
        /// Constructor
        /// </summary>
        public SaveMessageLogCommand()
            : base()
        {
            _fileNameArg = new StringCommandArgument("Filename", "Enter file name for the message log:", "MessageLog.rtf");
            StringSemanticAttribute store = new StringSemanticAttribute(StringSemantic.FilePath);
            store.AuxiliaryInformation.Add("Operation", "Save");
            // The filter lists description|pattern pairs, all files first and RTF files second.
            store.AuxiliaryInformation.Add("Filter", "All Files (*.*)|*.*|RTF Files (*.rtf)|*.rtf");
            _fileNameArg.Attributes = new Attribute[] { store };

            AddArgument(_fileNameArg);

            _currentArgumentIndex = 0;

        }


        #region ICommand Members

        /// <summary>
        /// Executes the command and returns the file name of the message log.
        /// </summary>
        /// <returns>File name of the message log.</returns>
        public override object Execute()
        {
            if (!this.IsInitialized)
                throw new InvalidOperationException("Cannot execute an uninitialized command.");

            if (System.IO.File.Exists(_fileNameArg.Value))
            {
                if (_context.IsWindowsHost())
                {
                    // Only a Yes answer saves; on any other answer the existing file is kept.
                    if (_context.QueryUser("File Exists, Overwrite?", "File Exists", QueryOptions.YesNo) == QueryUserResult.Yes)
                    {
                        _context.SaveMessageLog(_fileNameArg.Value);
                    }
                }
                else
                {
                    _context.SaveMessageLog(_fileNameArg.Value);
                }
            }
            else
            {
                _context.SaveMessageLog(_fileNameArg.Value);
            }

            // The name is returned whether or not the log was written.
            return _fileNameArg.Value;
        }

        #endregion
    }
}
