using System;

using FenleLio.Framework.Business;
using FenleLio.Framework.Data;
using FenleLio.Framework.Utilities;

namespace FenleLio.Framework.Client
{
    /// <summary>
    /// Command that will load an Business.Document
    /// </summary>
    public class LoadDocumentCommand : CommandBase
    {
        StringCommandArgument _fileNameArg;
        private IDocumentAppSettings _documentAppSettings;

        /// <summary>
        /// Constructor
        /// </summary>
        public LoadDocumentCommand()
            : base()
        {
            // The default file name is replaced in Initialize by the last document file name when
            // one is stored.
            _fileNameArg = new StringCommandArgument("Filename", "Enter file name to load:", "fenlelioDocument.xml");
            StringSemanticAttribute fileNameSem = new StringSemanticAttribute(StringSemantic.FilePath);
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
                // Without an injected instance, every read returns a fresh DocumentAppSettings, so
                // nothing set on one read carries over to the next.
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

            // Pre-fills the file argument with the most recently used document.
            string szmru = this.DocumentAppSettings.LastDocumentFilename;
            if (!string.IsNullOrEmpty(szmru))
                _fileNameArg.SetCanonical(szmru, false);
        }

        /// <summary>
        /// Validates the arguments.
        /// </summary>
        /// <returns></returns>
        public override ArgumentValidationResultCollection ValidateArguments()
        {
            ArgumentValidationResultCollection res = base.ValidateArguments();

            // The file name is the first (and only) argument, so the first return is for this.
            if (!System.IO.File.Exists(_fileNameArg.Value))
            {
                // res[0] relies on the file name being the only argument.
                res[0].IsValid = false;
                res[0].Message = "Specified filename does not exist";
            }
            return res;
        }

        #region ICommand Members

        /// <summary>
        /// Executes the command and returns the loaded document.
        /// </summary>
        /// <returns>The current document.</returns>
        public override object Execute()
        {
            if (!this.IsInitialized)
                throw new InvalidOperationException("Cannot execute an uninitialized command.");

            // The user may cancel when unsaved databases exist; the current document then stays
            // loaded and null is returned.
            if (!SaveDocumentCommand.QueryCanCloseDocument(_context))
                return null;

            if (System.IO.File.Exists(_fileNameArg.Value))
            {
                try // Database load can throw exceptions so we'll wrap them to indicate what we are trying to do when the error occurred.
                {
                    // A file holding a document closes the current one first, so a package database
                    // it holds open (its own, or one a Save As copy shares) can be opened by the load;
                    // any other file leaves the current document open.
                    bool isDocument;
                    using (System.IO.TextReader tr = new System.IO.StreamReader(_fileNameArg.Value))
                        isDocument = System.Xml.XmlReader.Create(tr).ReadToFollowing(FenleLioXmlSerializer.GetTypeNameForXml(typeof(FenleLio.Framework.Business.Document)));
                    if (isDocument)
                        _context.Document = null;
                    IDocument doc = isDocument ? FenleLio.Framework.Business.Document.Load(_fileNameArg.Value) : null;
                    if (doc != null)
                    {
                        _context.Document = doc;
                        // The last file name is stored only on non-Linux systems.
                        if (!RunningOn.Linux())
                        {
                            // For now we do not have a way of choosing not using the windowing system without jumping through a lot of hoops, so for now this is only done for non *nix systems.
                            IDocumentAppSettings ds = this.DocumentAppSettings;
                            ds.LastDocumentFilename = _fileNameArg.Value;
                            ds.Save();
                        }
                    }
                    else
                        _context.DisplayInformationAlert("The file did not load as a document.");
                }
                catch (Exception e)
                {
                    throw new InvalidOperationException("The document did not successfully load. One likely cause is that one or more of its\n" +
                        "databases could not be found. Make sure the FenleLioPath environment variable\n" +
                        "contains the path(s) to your database(s).", e);
                }
            }
            else
            {
                // A missing file clears the current document, so it is unloaded even though
                // nothing new was loaded.
                _context.Document = null;
                _context.DisplayInformationAlert("File Does not Exist.");
            }

            return _context.Document;
        }

        #endregion
    }
}
