using System;

using FenleLio.Framework;
using FenleLio.Framework.Client;

namespace FenleLio.ProductModel.Client
{
	/// <summary>
	/// Renames a taxon unless it is an immutable part of its parent taxonomy.
	/// </summary>
	public class RenameTaxonCommand : CommandBase
	{
		private TaxonCommandArgument _taxonToRenameArg;
		private StringCommandArgument _newNameArg;


		public RenameTaxonCommand()
		{
			_taxonToRenameArg = new TaxonCommandArgument("Taxon To Rename", "Select the taxon to be renamed.");
			_newNameArg = new StringCommandArgument("New Taxon Name", "What is the taxon's new name?");

			base.AddArgumentRange( new ICommandArgument[] { _taxonToRenameArg, _newNameArg });
			_currentArgumentIndex = 0;
		}

		public override void Initialize(IContext context)
		{
			base.Initialize(context);
			// Clears any prior selection so it is not taken as the taxon to rename.
			context.SelectionSet.Clear();
		}

		public override ArgumentValidationResultCollection ValidateArguments()
		{
			ArgumentValidationResultCollection retVal = base.ValidateArguments();
			ArgumentValidationResult argValRes = retVal[this._taxonToRenameArg.Name];
            // Immutable taxa are rejected here so Execute never renames them.
            if (argValRes.IsValid && MutabilityHelpers.IsImmutable(_taxonToRenameArg.Value))
            {
                argValRes.SetCanonical(false, "The specified taxon to rename is considered an immutable part of its parent taxonomy");
                return retVal;
            }

			return retVal;
		}

		public override object Execute()
		{
			// Don't allow execution if we aren't completely initialized
			if (!this.IsInitialized)
				throw new InvalidOperationException("Cannot execute an uninitialized command.");

			// Set the name of the taxon
			this._taxonToRenameArg.Value.Name = this._newNameArg.Value;
		
			// If we get this far, we are signaling success and would like to play nicely and return something.
			return true;
		}
	}
}
