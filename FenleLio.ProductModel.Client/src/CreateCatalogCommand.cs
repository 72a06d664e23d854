/*
 * Creates a new catalog as a leaf under a chosen taxonomy. Validation rejects a parent whose
 * restrictions do not accept ICatalog. Execute builds a Catalog that restricts each of its entry
 * points to one type, registers it in the context document, then appends it under the entered
 * name. If either step throws, the instance is removed from the document and the error is rethrown
 * as InvalidOperationException.
 */
using System;
using System.Collections.Generic;
using FenleLio.Framework;
using FenleLio.Framework.Client;

namespace FenleLio.ProductModel.Client
{
	public class CreateCatalogCommand : CommandBase
	{
		private ObjectCommandArgument<ITaxonomy> _parentTaxonomyArg;
		private StringCommandArgument _catalogNameArg;

		public CreateCatalogCommand()
		{
			_parentTaxonomyArg = new ObjectCommandArgument<ITaxonomy>("Parent Taxonomy", "Select the parent taxonomy for this Catalog");
			_catalogNameArg = new StringCommandArgument("Catalog Name","Enter catalog name to create:","My Catalog");
			
			AddArgumentRange(new ICommandArgument[] { _parentTaxonomyArg, _catalogNameArg });

			_currentArgumentIndex = 0;
		}
		
		public override ArgumentValidationResultCollection ValidateArguments()
		{
			ArgumentValidationResultCollection results = base.ValidateArguments();

			// The type check runs only after the base validation accepted the argument, so Value
			// is read only in that case.
			if (results[_parentTaxonomyArg.Name].IsValid && !(_parentTaxonomyArg.Value.IsAcceptable(typeof(ICatalog))))
				results[_parentTaxonomyArg.Name].SetCanonical(false, "Restrictions on parent taxonomy are incompatable with cataloge");

			return results;
		}
		
		public override object Execute()
		{
			//
			// Create restrictions between entry points and types
			//
			Dictionary<string, Type> restrictions = new Dictionary<string, Type>();
			// Each key names a catalog entry point, and its value is the type that entry point is
			// restricted to.
			restrictions.Add("Environments", typeof(IEnvironment));
			restrictions.Add("Components", typeof(IComponent));
			restrictions.Add("Force Model Configurations", typeof(ForceModelConfiguration));
			restrictions.Add("Materials", typeof(IModelMaterial));
			
			Catalog catalog = new Catalog(restrictions);
			
			try
			{
				//
				// Add Catalog instance to the context document, create a 
				// leaf taxon within the parent taxonomy
				//
				_context.Document.AddInstance(catalog);
				_parentTaxonomyArg.Value.AppendChildTaxon(_catalogNameArg.Value, (IPersistable)catalog);
			}
			catch (Exception ex)
			{
				//
				// Don't leave any instances hanging around in the context
				// document
				//
				if (_context != null && _context.Document != null)
				{
					// This runs whether AddInstance or AppendChildTaxon threw, so a catalog
					// registered just before the append failed is taken back out; only the
					// original message is carried into the rethrown exception.
					_context.Document.DeleteInstance(catalog);
				}
				
				catalog = null;
				throw new InvalidOperationException(ex.Message + "Catalog was not successfully created.");
			}
			
			return catalog;
		}
	}
}
