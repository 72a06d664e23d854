using System;
using System.Linq;

using FenleLio.Framework;
using FenleLio.Framework.Client;

namespace FenleLio.ProductModel.Client
{
	/// <summary>
	/// Moves a taxon under a new parent taxonomy, cloning it when the move crosses between a
	/// catalog and a non-catalog tree.
	/// </summary>
	public class MoveTaxonCommand : CommandBase
	{
		private TaxonCommandArgument _taxonToMoveArg;
		private TaxonomyCommandArgument _newParentTaxonomyArg;

		public MoveTaxonCommand()
		{
			_taxonToMoveArg = new TaxonCommandArgument("Taxon To Move", "Select the taxon to be moved.");
			_newParentTaxonomyArg = new TaxonomyCommandArgument("Destination Parent", "Select the new parent taxonomy.");

			base.AddArgumentRange(new ICommandArgument[] { _taxonToMoveArg, _newParentTaxonomyArg });
			_currentArgumentIndex = 0;
		}

		public override void Initialize(IContext context)
		{
			base.Initialize(context);
			// Clears any prior selection so it is not taken as the taxon or parent arguments.
			context.SelectionSet.Clear();
		}
	
		public override ArgumentValidationResultCollection ValidateArguments()
		{
			ArgumentValidationResultCollection retVal = base.ValidateArguments();
			
			ArgumentValidationResult argValRes = retVal[this._taxonToMoveArg.Name];
            if (argValRes.IsValid)
            {
                ITaxon taxonToMove = _taxonToMoveArg.Value;
				if (FenleLio.Framework.MutabilityHelpers.IsImmutable(taxonToMove))
                {
                    argValRes.SetCanonical(false, "The specified taxon to move is considered an immutable part of its parent taxonomy");
                    // Returns early so the parent checks are skipped once the taxon is rejected.
                    return retVal;
                }

                argValRes = retVal[this._newParentTaxonomyArg.Name];
                if (argValRes.IsValid)
                {
                    ITaxonomy newParent = _newParentTaxonomyArg.Value;

					// A leaf is tested against the new parent's acceptance rule itself.
					if (taxonToMove is ILeafTaxon && !newParent.IsAcceptable(taxonToMove))
					{
						argValRes.SetCanonical(false, "The taxon to move or one of its descendents fails to pass the new parent taxonomy's restriction test.");
					}
					// If the taxon to move is a taxonomy, then do a check to see if its children are acceptable
					else if (taxonToMove is ITaxonomy)
					{
						ITaxonomy tenon = taxonToMove as ITaxonomy;
						// Only leaf descendants are tested against the new parent's acceptance
						// rule; the first failure ends the check.
						foreach (ITaxon child in tenon.GetDescendents(false))
						{
							if (child is ILeafTaxon && !newParent.IsAcceptable(child))
							{
								argValRes.SetCanonical(false, "The taxon to move or one of its descendents fails to pass the new parent taxonomy's restriction test.");
								break;
							}
						}
						// Don't allow a leaf taxon whose data cannot be made immutable
						// to be moved into a catalog.
						if (newParent.Root is ICatalog)
						{
							foreach (ITaxon descendent in TaxonomyHelper.WalkTaxonomy(tenon))
							{
								if (descendent is ILeafTaxon && (descendent as ILeafTaxon).Data != null && !(descendent as ILeafTaxon).Data.CanMakeImmutable)
								{
									argValRes.SetCanonical(false, "The taxon to move or one of its descendent leaf taxons contains data that cannot be made immutable.");
									break;
								}
									
							}
						}
					}
				}
            }

			
			return retVal;
		}

		public override object Execute()
		{
			// Don't allow execution if we aren't completely initialized
			if (!this.IsInitialized)
				throw new InvalidOperationException("Cannot execute an uninitialized command.");

			

			// Here's what we will do
			// (1) locate and remove the node from the parent, cache the node, and then its parent
			// (2) Add the node to the new parent
			// (2a) if the new Parent is in a Catalog and its a Taxonomy then clone it and attach otherwise just move it
			// (3) If there's an issue, then try to abort and throw an exception
			ITaxonomy parent = _newParentTaxonomyArg.Value;
			ITaxon toMove = _taxonToMoveArg.Value;
			// The old parent is captured before detaching, since removal leaves the taxon without
			// a parent.
			ITaxonomy oldParent = toMove.Parent;
			try
			{
				// (1) find where the node resides and detach
				int toMoveIndex = oldParent.IndexOf(toMove);
				// The child is removed by index; the returned taxon is the one appended below.
				ITaxon toAdd = oldParent.RemoveChildTaxonAt(toMoveIndex);
				// (2) Add the node to the new parent
				if (oldParent.Root is ICatalog && parent.Root is ICatalog || 
                    !(oldParent.Root is ICatalog) && !(parent.Root is ICatalog))
				{
					// Both in a catalog or not, pass it along unaltered
					if (toAdd is ITaxonomy)
						parent.AppendChildTaxonomy(toAdd as ITaxonomy);
					else
						parent.AppendChildTaxon(toAdd);
				}
				else // We are moving between catalog and non-catalog
				{
					// The clones join the document, so they have monikers as the originals do.
					if (toAdd is ITaxonomy)
						TaxonomyHelper.AppendClonedTaxonomy(parent, toAdd as ITaxonomy, true, _context.Document);
					else
						TaxonomyHelper.AppendClonedLeaf(parent, toAdd as ILeafTaxon, true, _context.Document);
				}

			}
			catch(Exception x)
			{
				// (3) Be sure to clean-up in the case of a failure
				if (toMove.Parent == null)
					oldParent.AppendChildTaxon(toMove);

				throw new InvalidOperationException("Unable to move specified taxon to new location. " + x.Message);
			}

			// Returns the argument's original taxon, which after a cross-catalog move is not the
			// clone that was added.
			return _taxonToMoveArg.Value;
		}
	}
}
