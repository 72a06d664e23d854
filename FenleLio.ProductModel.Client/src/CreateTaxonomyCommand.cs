/*
 * Appends a named child taxonomy to a chosen parent taxonomy, optionally restricted to one type.
 * The restriction argument is a type name resolved with Type.GetType. When the name resolves, a
 * TypeRestriction for that type is passed; otherwise the taxonomy is created with a null
 * restriction.
 */
using System;
using FenleLio.Framework;
using FenleLio.Framework.Business;
using FenleLio.Framework.Client;
using FenleLio.Geometry;
using FenleLio.ProductModel;

using RCCommandBase = FenleLio.Framework.CommandBase;

namespace FenleLio.ProductModel.Client
{
    public class CreateTaxonomyCommand : RCCommandBase
    {
        private TaxonomyCommandArgument _parentTaxonomyArg;
        private StringCommandArgument _taxonNameArg;
        private StringCommandArgument _taxonResistrictionArg;

        

        public CreateTaxonomyCommand()
        {
            _parentTaxonomyArg = new TaxonomyCommandArgument("Parent Taxonomy", "Select the parent taxon for this taxon");
            _taxonNameArg = new StringCommandArgument("Taxon Name", "Enter taxon name to create:", "New Taxonomy");
            _taxonResistrictionArg = new StringCommandArgument("Restriction","Enter qualified name string to add a restriction of that type", String.Empty);
            base.AddArgumentRange(new ICommandArgument[] { _parentTaxonomyArg, _taxonNameArg, _taxonResistrictionArg});
            this._currentArgumentIndex = 0;
        }

        public override object Execute()
        {
            ITaxonomy newTaxonomy = null;
            try
            {
                Type type = null;
               
                // Type.GetType without throwOnError returns null for a name it cannot resolve.
                // Types outside the calling assembly and the core library need an
                // assembly-qualified name, whereas "System.String" resolves on its own.
                type = Type.GetType(this._taxonResistrictionArg.Value); 
                IRestriction taxonomyRestriction = null;
                if( type != null ) 
                {
                    taxonomyRestriction = new TypeRestriction(type);
                }
                

                newTaxonomy = this._parentTaxonomyArg.Value.AppendChildTaxonomy(this._taxonNameArg.Value, taxonomyRestriction);

            }
            catch (Exception e)
            {
                // Only the caught message is kept; the original exception is not attached.
                throw new InvalidOperationException(e.Message + "new taxonomy was not successfully created.");
            }
            return newTaxonomy;
        }
    }
}
