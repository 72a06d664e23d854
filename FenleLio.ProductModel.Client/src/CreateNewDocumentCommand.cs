/*
 * Creates a new, empty product model document and makes it the context's current document. The
 * constructor sets up one filename argument marked as a file to save, with an XML filter, and
 * ValidateArguments checks that the path's directory part exists. Execute first asks whether the
 * current document may be closed and asks before replacing an existing file. It then builds a
 * document whose root taxon holds a Studies taxonomy restricted to IStudy and a Catalogs taxonomy
 * restricted to ICatalog.
 */
using FenleLio.Framework;
using FenleLio.Framework.Business;
using FenleLio.Framework.Client;

using System;
using System.IO;

namespace FenleLio.ProductModel.Client
{
    /// <summary>
    /// Create a new document for editing and make it the current document.
    /// </summary>
    public class CreateNewDocumentCommand : CommandBase
    {
        private StringCommandArgument _fileNameArg;

        public CreateNewDocumentCommand()
        {
            this._fileNameArg = new StringCommandArgument("Filename", "Enter file name to create:", "fenlelioDocument.xml");

            StringSemanticAttribute fileNamePersistentStoreSchemaAttribute = new StringSemanticAttribute(StringSemantic.Filename);
            fileNamePersistentStoreSchemaAttribute.AuxiliaryInformation.Add("Operation", "Save");
            // The filter uses description|pattern pairs, giving an XML choice and an all-files
            // choice.
            fileNamePersistentStoreSchemaAttribute.AuxiliaryInformation.Add("Filter", "XML Files (*.xml)|*.xml|All Files (*.*)|*.*");

            this._fileNameArg.Attributes = new Attribute[] { fileNamePersistentStoreSchemaAttribute };

            this.AddArgument(this._fileNameArg);
            this._currentArgumentIndex = 0;

        }
        public override ArgumentValidationResultCollection ValidateArguments()
        {
            ArgumentValidationResultCollection validationResult = base.ValidateArguments();

            // Perform additional validation that the underlying path exists (within the schema framework this
            // is not covered by restriction checking).
            if (validationResult[this._fileNameArg.Name].IsValid)
            {
                // A bare name such as "model.xml" has an empty directory part and passes.
                // "data/model.xml" fails unless a data directory exists relative to the working
                // directory.
                string directoryName = System.IO.Path.GetDirectoryName(this._fileNameArg.Value);
                if (!String.IsNullOrEmpty(directoryName) && !Directory.Exists(directoryName))
                {
                    validationResult[this._fileNameArg.Name].IsValid = false;
                    validationResult[this._fileNameArg.Name].Message = "Specified path does not exist.";
                }
            }
            return validationResult;

        }


        public override object Execute()
        {
            if (this.IsInitialized == false)
            {
                throw new System.InvalidOperationException("Cannot execute an uninitialized command.");
            }

            // determine if the current document needs saving
            if (!SaveDocumentCommand.QueryCanCloseDocument(this._context))
            {
                // A null result means the command stopped, and the current document stays in
                // place.
                return null;
            }

            if (File.Exists(this._fileNameArg.Value))
            {
                // Any answer other than No, which with YesNo options means Yes, continues and
                // creates the document for that same path.
                QueryUserResult rslt = this._context.QueryUser("The new document will overwrite an existing one, Overwrite?", "File Exists", QueryOptions.YesNo);
                if ( rslt == QueryUserResult.No )
                {
                    return null;
                }
            }

            IDocument document = null;
            try
            {
                document = new Document(this._fileNameArg.Value);
                RootTaxon<CompositeTaxon, LeafTaxon> root = new RootTaxon<CompositeTaxon, LeafTaxon>();

                TypeRestriction studyRestriction = new TypeRestriction();
                studyRestriction.RequiredInterface = typeof(IStudy);
                TypeRestriction catalogRestriction = new TypeRestriction();
                catalogRestriction.RequiredInterface = typeof(Framework.ICatalog);

                // These taxonomies give commands such as study creation a valid target, since its
                // parent taxonomy must accept IStudy.
                root.AppendChildTaxonomy("Studies", studyRestriction, true);
                root.AppendChildTaxonomy("Catalogs", catalogRestriction, true);
                document.AddInstance(root); 
                document.AddEntryPoint("ProductModel", root);


                // The context is switched only after the root and entry point are in place, so an
                // earlier failure leaves the previous document current.
                _context.Document = document;
               
            }
            catch (Exception e)
            {
                // Only the message of the caught exception is carried over; the exception itself
                // is not attached as an inner exception.
                throw new InvalidOperationException("New Document was not successfully created. " + e.Message);
            }
            return document;
        }
    }
}
