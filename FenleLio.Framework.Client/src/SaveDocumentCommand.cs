using System;

using FenleLio.Framework.Business;
using FenleLio.Framework.Data;

namespace FenleLio.Framework.Client
{
    /// <summary>
    /// Command that will save the current Business.Document
    /// </summary>
    public class SaveDocumentCommand : CommandBase
    {
        private IDocumentAppSettings _documentAppSettings;

        /// <summary>
        /// Constructor
        /// </summary>
        public SaveDocumentCommand()
            : base()
        {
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
        /// Executes the command and returns the saved document.
        /// </summary>
        /// <returns>The current document.</returns>
        public override object Execute()
        {
            if (!this.IsInitialized)
                throw new InvalidOperationException("Cannot execute an uninitialized command.");

            // Saving only happens when the document is a Document; otherwise DoSave does nothing.
            DoSave(_context);

            // Save fileName
            IDocumentAppSettings ds = this.DocumentAppSettings;
            // Throws NullReferenceException when the document is not a Document, after DoSave has
            // already skipped saving.
            ds.LastDocumentFilename = ((_context.Document as Document) as Business.Document).FileName;
            ds.Save();

            return _context.Document;
        }

        /// <summary>
        /// Do save.
        /// </summary>
        /// <param name="context">The context.</param>
        private static void DoSave(IContext context)
        {
            Document docObj = context.Document as Document;
            if (docObj != null)
            {
                // Overwrite confirmation is asked only for an existing file outside
                // command-line-only mode; command-line mode overwrites without asking.
                if (System.IO.File.Exists(docObj.FileName))
                {
                    // This check will always return false if using WindowsFormsShell since its builtin Saveas dialog will perform the check
                    if (context.WindowSystem != WindowsSystemType.CommandLOnly)
                    {
                        if (context.QueryUser("File Exists, Overwrite?", "File Exists", QueryOptions.YesNo) == QueryUserResult.Yes)
                        {
                            context.Document.Save();
                        }
                    }
                    else
                    {
                        context.Document.Save();
                    }
                }
                else
                {
                    context.Document.Save();
                }
            }

        }

        /// <summary>
        /// Asks the user to save database to disk if any databases are dirty
        /// </summary>
        /// <param name="context">The context.</param>
        /// <returns>true of OK to close the document</returns>
        public static bool QueryCanCloseDocument(IContext context)
        {
            // Defaults to true, so a missing document or no dirty databases allows closing.
            bool bRetVal = true;

            if (context.Document != null)
            {
                foreach (IDatabase db in context.Document.DatabaseManager.Databases)
                {
                    if (db.IsDirty)
                    {
                        // Only the first dirty database triggers the prompt; the break after the
                        // switch ends the scan. No keeps the changes unsaved and still allows
                        // closing.
                        switch (context.QueryUser("One or more databases has changed.\n Do you wish to save?", "Save Database", QueryOptions.YesNoCancel))
                        {
                            case QueryUserResult.Yes:
                                DoSave(context);
                                break;
                            case QueryUserResult.Cancel:
                                bRetVal = false;
                                break;
                            default:
                                break;
                        }
                        break;
                    }
                }
            }
            return bRetVal;
        }
    }
}
