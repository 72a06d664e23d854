/*
 * Creates a catalog instance that refers to an item held in a catalog leaf, and files it under a
 * chosen taxonomy with an entered name. The kind of instance follows the item's type: a component
 * gives a ComponentCatalogInstance and an environment gives an EnvironmentCatalogInstance. The new
 * instance is registered in the context document, then appended as a leaf; on failure it is
 * removed and the error is rethrown.
 */
using System;
using FenleLio.Framework;
using FenleLio.Framework.Client;

namespace FenleLio.ProductModel.Client
{
	public class CreateCatalogInstanceCommand : CommandBase
	{
		private ObjectCommandArgument<ILeafTaxon> _catalogLeafTaxonArg;
		private ObjectCommandArgument<ITaxonomy> _instanceTaxonomyArg;
		private StringCommandArgument _instanceNameArg;
		
		public CreateCatalogInstanceCommand()
		{
			_catalogLeafTaxonArg = new ObjectCommandArgument<ILeafTaxon>("Catalog Reference", "Select the catalog reference");
			_instanceTaxonomyArg = new ObjectCommandArgument<ITaxonomy>("Catalog Instance", "Select the taxon where the catalog instance will be created.");
			_instanceNameArg = new StringCommandArgument("Instance Name", "Enter instance name to create:", "My Catalog Instance");
			
			AddArgumentRange(new ICommandArgument[] { _catalogLeafTaxonArg, _instanceTaxonomyArg, _instanceNameArg });

			_currentArgumentIndex = 0;
		}
		
		public override ArgumentValidationResultCollection ValidateArguments()
		{
			ArgumentValidationResultCollection results = base.ValidateArguments();

			// A destination is rejected only when it accepts neither IComponent nor IEnvironment;
			// accepting either one is enough to pass.
			if (results[_instanceTaxonomyArg.Name].IsValid && !(_instanceTaxonomyArg.Value.IsAcceptable(typeof(IComponent))) && !(_instanceTaxonomyArg.Value.IsAcceptable(typeof(IEnvironment))))
				results[_instanceTaxonomyArg.Name].SetCanonical(false, "Restrictions on parent taxonomy are incompatable with catalog instance");

			return results;
		}
		
		public override object Execute()
		{
			// The leaf's data becomes null here if it does not implement IReferenceable, and it
			// then falls through both type tests below.
			IReferenceable catalogItem = _catalogLeafTaxonArg.Value.Data as IReferenceable;
			IReferenceable catalogInstance = null;
			
			//
			// create a cataloginstance off that of the item
			//
			if (catalogItem is IComponent)
				catalogInstance = new ComponentCatalogInstance(catalogItem as IComponent);
			else if (catalogItem is IEnvironment)
				catalogInstance = new EnvironmentCatalogInstance(catalogItem as IEnvironment);

			// When the item is neither a component nor an environment, nothing is added to the
			// document or the taxonomy and Execute returns null.
			if (catalogInstance != null)
			{
				
				try
				{
					//
					// Add instace to document and create a leaf taxon 
					// under the specified parent taxonomy.
					//
					_context.Document.AddInstance(catalogInstance);
					_instanceTaxonomyArg.Value.AppendChildTaxon(_instanceNameArg.Value,catalogInstance as IPersistable);
				}
				catch(Exception ex)
				{
					//
					// If the instance was created do not leave the reference 
					// hanging around in the context document.
					//
					if (_context != null && _context.Document != null)
					{
						_context.Document.DeleteInstance(catalogInstance);
					}
					catalogInstance = null;
					throw new InvalidOperationException("Catalog Instance was not successfully created. " + ex.Message);
				}
			}
			
			return catalogInstance;
		}
	}
}
