/*
 * Creates a study with title, author, description, organization and creation date, and files it
 * under a chosen taxonomy. Seven arguments are registered with the parent taxonomy first.
 * Initialize replaces the author and date defaults with the context's current user name and the
 * current time. ValidateArguments requires the parent taxonomy to accept IStudy. Execute copies
 * the values onto a new Study, adds it to the document and links it into the taxonomy under the
 * entered study name, removing it again if either step fails.
 */
using System;
using FenleLio.Framework;
using FenleLio.Framework.Client;

namespace FenleLio.ProductModel.Client
{
    public class CreateStudyCommand : CommandBase
    {
        private TaxonomyCommandArgument _parentTaxonomyArg;
        private StringCommandArgument _studyNameArg;
        private StringCommandArgument _studyTitleArg;
        private StringCommandArgument _studyAuthorArg;
        private StringCommandArgument _studyDescriptionArg;
        private StringCommandArgument _studyOrganizationArg;
        private StringCommandArgument _studyCreationDateArg;

        public CreateStudyCommand()
        {
            _parentTaxonomyArg = new TaxonomyCommandArgument("Parent Taxonomy", "Select the parent taxonomy for this study");
            _studyNameArg = new StringCommandArgument("Study Name", "Enter the referenceable name of the Study", "New Study" );
            _studyTitleArg = new StringCommandArgument("Title", "Enter the descriptive title of the Study", "New Study Title");
            _studyAuthorArg = new StringCommandArgument("Author", "Enter the author of the Study", "Study Author"); 
            _studyDescriptionArg = new StringCommandArgument("Description", "Enter the description of the Study", "Study Description");
            _studyOrganizationArg = new StringCommandArgument("Organization", "Enter the name of the organization conducting the Study", "Study Organization");
            // The date is kept as text in DateTime.ToString's current-culture format. This
            // default, set at construction, is replaced when Initialize runs.
            _studyCreationDateArg = new StringCommandArgument("Date", "Enter the date the Study was created; if defaulted Tempest will stamp date", DateTime.Now.ToString()); 

            base.AddArgumentRange(new ICommandArgument[] { _parentTaxonomyArg, 
                                                           _studyNameArg, 
                                                           _studyTitleArg, 
                                                           _studyAuthorArg, 
                                                           _studyDescriptionArg,
                                                           _studyOrganizationArg,
                                                           _studyCreationDateArg } );
            this._currentArgumentIndex = 0;
        }

        public override void Initialize(IContext context)
        {
            // The index is read before base.Initialize and restored after both defaults are set,
            // so the command resumes at the argument that was current before initialization.
            int index = this._currentArgumentIndex;
            base.Initialize(context);
            _studyAuthorArg.SetCanonical(this._context.CurrentUserName, true);
            _studyCreationDateArg.SetCanonical(DateTime.Now.ToString(), true);
            this._currentArgumentIndex = index;
        }

        public override ArgumentValidationResultCollection ValidateArguments()
        {
            ArgumentValidationResultCollection validationResult = base.ValidateArguments();

            // IsAcceptable is consulted only after the parent passed base validation, and a
            // failure is reported on that same argument.
            if (validationResult[this._parentTaxonomyArg.Name].IsValid)
            {
                if( _parentTaxonomyArg.Value.IsAcceptable(typeof(IStudy)) == false ) 
                {
                    validationResult[this._parentTaxonomyArg.Name].SetCanonical(false,"Restrictions on parent taxonomy are incompatable with a study");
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
            // The study name is not copied onto the study; it only names the taxon created under
            // the parent taxonomy.
            Study<IRequirement, IEnvironment, IConcept, IScenario<IConcept>, IDynamicSimulation> study = new Study<IRequirement, IEnvironment, IConcept, IScenario<IConcept>, IDynamicSimulation>();
            study.Title = this._studyTitleArg.Value;
            study.Author = this._studyAuthorArg.Value;
            study.Description = this._studyDescriptionArg.Value;
            study.Organization = this._studyOrganizationArg.Value;
            study.CreationDate = this._studyCreationDateArg.Value;
         
            try
            {
                // The study is added to the document before being linked. On failure, the catch
                // deletes it from the document when a context and document exist, and rethrows
                // with the original as the inner exception.
                this._context.Document.AddInstance(study);
                this._parentTaxonomyArg.Value.AppendChildTaxon(this._studyNameArg.Value, study);
            }
            catch (Exception e)
            {
                if (this._context != null && this._context.Document != null)
                    this._context.Document.DeleteInstance(study);
                throw new System.InvalidOperationException("Could not create new study", e);
            }
            return study;
        }
    }
}
