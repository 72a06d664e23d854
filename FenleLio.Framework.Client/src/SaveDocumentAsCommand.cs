/*
 * Saves the current document under a file name the user gives and records that name as the last
 * document file name in the application settings. Initialize fills the file name argument from the
 * stored setting. Execute then saves, asking before it overwrites an existing file, and
 * SaveToConfig stores the name.
 */
using System;

using FenleLio.Framework.Business;
using FenleLio.Framework.Data;

namespace FenleLio.Framework.Client
{
    /// <summary>
    /// Command that will save a Business.Document under a new file name
    /// </summary>
    public class SaveDocumentAsCommand : CommandBase
    {

        StringCommandArgument _fileNameArg;
        /// <summary>
        /// Optional injected settings; while unset, each read of DocumentAppSettings builds a new
        /// DocumentAppSettings object.
        /// </summary>
        private IDocumentAppSettings _documentAppSettings;

        /// <summary>
        /// Constructor
        /// </summary>
        public SaveDocumentAsCommand()
            : base()
        {
            _fileNameArg = new StringCommandArgument("Filename", "Enter file name to Save As:", "fenlelioDocument.xml");
            StringSemanticAttribute fileNameSem = new StringSemanticAttribute(StringSemantic.FilePath);
            // Marks the path as a save target; the filter is given as description|pattern pairs,
            // XML files first, then all files.
            fileNameSem.AuxiliaryInformation.Add("Operation", "Save");
            fileNameSem.AuxiliaryInformation.Add("Filter", "XML Files (*.xml)|*.xml|All Files (*.*)|*.*");
            _fileNameArg.Attributes = new Attribute[] { fileNameSem };

            AddArgument(_fileNameArg);

            _currentArgumentIndex = 0;
        }

        /// <summary>
        /// Contains persistent configured settings with provision to load and save
        /// </summary>
        public IDocumentAppSettings DocumentAppSettings
        {
            get
            {
                if (_documentAppSettings != null)
                {
                    return _documentAppSettings;
                }
                else
                {
                    IDocumentAppSettings ds = new DocumentAppSettings();
                    return ds;
                }
            }
            set
            {
                _documentAppSettings = value;
            }
        }

        /// <summary>
        /// Initializes the specified context.
        /// </summary>
        /// <param name="context">The context.</param>
        public override void Initialize(IContext context)
        {
            base.Initialize(context);
            // Reads the stored name by key from a freshly reloaded settings object, not through
            // the DocumentAppSettings property, so an injected settings object is not consulted
            // here.
            DocumentAppSettings ds = new DocumentAppSettings();
            ds.Reload();
            _fileNameArg.SetCanonical((string)ds["LastDocumentFilename"], false);
        }


        #region ICommand Members

        /// <summary>
        /// Executes the command and returns the saved document.
        /// </summary>
        /// <returns>The current document.</returns>
        public override object Execute()
        {
            if (!this.IsInitialized)
                throw new InvalidOperationException("Cannot execute an uninitialized command.");

            if (System.IO.File.Exists(_fileNameArg.Value))
            {
                // The document is overwritten only on a Yes answer; any other answer skips the
                // save.
                if (_context.QueryUser("File Exists, Overwrite?", "File Exists", QueryOptions.YesNo) == QueryUserResult.Yes)
                {
                    _context.Document.Save(_fileNameArg.Value);
                }
            }
            else
            {
                _context.Document.Save(_fileNameArg.Value);
            }

            // Runs after either branch and stores the name taken from the argument.
            SaveToConfig(_fileNameArg.Value);

            return _context.Document;
        }

        /// <summary>
        /// Saves the string to config.
        /// </summary>
        /// <param name="fileName">Name of the file.</param>
        protected virtual void SaveToConfig(string fileName)
        {
            // Overridable; this version sets the last document file name on the settings object
            // and saves it.
            IDocumentAppSettings ds = this.DocumentAppSettings;
            ds.LastDocumentFilename = fileName;
            ds.Save();
        }

        #endregion
    }
}
