using System;
using FenleLio.Framework;
using FenleLio.Framework.Business;
using System.Diagnostics.Contracts;

namespace FenleLio.ProductModel.Client
{
	/// <summary>
	/// Copies a leaf taxon or a whole taxonomy under another parent, cloning the data.
	/// </summary>
	public class CopyTaxonCommand : CommandBase
	{
		TaxonCommandArgument _taxonToCopyArg;
		TaxonomyCommandArgument _newParentTaxonomyArg;

		public CopyTaxonCommand()
		{
			_taxonToCopyArg = new TaxonCommandArgument("Taxon To Copy", "Select the taxon to be copied.");
			_newParentTaxonomyArg = new TaxonomyCommandArgument("Destination Parent", "Select the new parent taxonomy.");
			
			AddArgumentRange(new ICommandArgument[] { _taxonToCopyArg, _newParentTaxonomyArg });
			
			_currentArgumentIndex = 0;
		}

		public override void Initialize(IContext context)
		{
			base.Initialize(context);

			//
			// Clear the global selection set because user needs to 
			// be able to specify taxons that may not have been
			// instantiated.
			//
			context.SelectionSet.Clear();
		}


		public override ArgumentValidationResultCollection ValidateArguments()
		{
			ArgumentValidationResultCollection results = base.ValidateArguments();
			
			ArgumentValidationResult taxonToCopyIsValid = results[_taxonToCopyArg.Name];

			//
			// Make sure taxon-to-copy is not immutable in its current parent taxonomy
			//
			if (taxonToCopyIsValid.IsValid)
			{
				ITaxon taxonToCopy = _taxonToCopyArg.Value;

				if (taxonToCopy.IsImmutable())
				{
					taxonToCopyIsValid.SetCanonical(false, "The specified taxon to copy is considered an immutable part of its parent taxonomy");
					// Returns early so the destination is not checked for a taxon that cannot be
					// copied.
					return results;
				}

				ArgumentValidationResult newparentTaxonomyIsValid = results[_newParentTaxonomyArg.Name];

				if (newparentTaxonomyIsValid.IsValid)
				{
					ITaxonomy newParentTaxonomy = _newParentTaxonomyArg.Value;

					//
					// Ensure restrictions are compatable
					//
					if (taxonToCopy is ITaxonomy)
					{
						ITaxonomy taxonomyToCopy = taxonToCopy as ITaxonomy;
						// Only leaf descendants are tested; intermediate taxonomies are recreated
						// by the clone.
						foreach (ITaxon taxon in taxonomyToCopy.GetDescendents(false))
						{
							if ((taxon is ILeafTaxon) && (!newParentTaxonomy.IsAcceptable(taxon)))
							{
								newparentTaxonomyIsValid.SetCanonical(false, "The taxon to copy or one of its descendents fails to pass the new parent taxonomy's restriction test.");
								break;
							}
						}

						//
						// If new parent taxonomy's root is a catalog, the data of every leaf taxon
						// being copied has to be able to be made immutable. Otherwise it violates
						// catalog item pattern
						//
						if (newParentTaxonomy.Root is ICatalog)
						{
							foreach (ITaxon taxon in TaxonomyHelper.WalkTaxonomy(taxonomyToCopy, true, true))
							{
								if (taxon is ILeafTaxon && (taxon as ILeafTaxon).Data != null)
								{
									if (!(taxon as ILeafTaxon).Data.CanMakeImmutable)
									{
										newparentTaxonomyIsValid.SetCanonical(false, "The taxon to copy or one of its descendent leaf taxons contains data that cannot be made immutable.");
										break;
									}
								}
							}
						}
					}
				}
			}
			
			return results;
		}

		/// <summary>
		/// The CopyTaxonCommand returns the specified taxon (as a canonical object). The application
		/// may use this value to set the return visual for the command.
		/// </summary>
		public override object Execute()
		{
			if (!IsInitialized)
				throw new InvalidOperationException("Cannot execute an uninitialized command.");

			ITaxonomy newParentTaxonomy = _newParentTaxonomyArg.Value;
			ITaxon taxonToCopy = _taxonToCopyArg.Value;
			
			// Read but not used; the original stays in its old parent because this is a copy.
			ITaxonomy oldParentTaxonomy = taxonToCopy.Parent;
			
			//
			// Create a copy of the target taxon. Take special care if copying an entire taxonomy
			//
			try
			{				
				if (taxonToCopy is ITaxonomy)
				{
					// Clones the whole subtree into the new parent; the clones join the document.
					TaxonomyHelper.AppendClonedTaxonomy(newParentTaxonomy, taxonToCopy as ITaxonomy, true, _context.Document);
				}
				else
				{
					//
					// If taxonToCopy is not a composite, then it is a leaf; copy a clone of its data,
					// added to the document as the original is.
					//
					TaxonomyHelper.AppendClonedLeaf(newParentTaxonomy, taxonToCopy as ILeafTaxon, true, _context.Document);
				}
			}
			catch (Exception ex)
			{
				// Only the message is kept, not the inner exception.
				throw new InvalidOperationException("Unable to copy specified taxon to new location. " + ex.Message);
			}
			
			
			//
			// Return the original taxon
			//
			return taxonToCopy;
		}
	}
}
