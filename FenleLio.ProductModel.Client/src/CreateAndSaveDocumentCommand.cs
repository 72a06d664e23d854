/*
 * Bundles three sub-commands into one composite command, registered in this order: creating a new
 * document, creating a study, and saving. While the base iterator hands out the sub-commands, this
 * class presets the study command's parent taxonomy so the study is placed under the document's
 * "Studies" taxon.
 */
using System.Collections;
using FenleLio.Framework;
using System.Diagnostics.Contracts;
using FenleLio.Framework.Client;

namespace FenleLio.ProductModel.Client
{
	public class CreateAndSaveDocumentCommand : CompositeCommandBase
	{
		CreateNewDocumentCommand _createDocumentCommand;
		CreateStudyCommand _createStudyCommand;
		SaveDocumentCommand _saveCommand;

		public CreateAndSaveDocumentCommand() : base()
		{
			_createDocumentCommand = new CreateNewDocumentCommand();
			_createStudyCommand = new CreateStudyCommand();
			_saveCommand = new SaveDocumentCommand();
			
			AddRange(new ICommand[] { _createDocumentCommand, _createStudyCommand, _saveCommand }, true);
		}

		public override System.Collections.IEnumerable CompositeExecute()
		{
			foreach (ICommand command in base.CompositeExecute())
			{
				Contract.Assert(command != null);

				// Only the sub-command whose Name is "CreateStudy" is prepared. Because this
				// method is an iterator, the lookup runs when the caller advances to that command,
				// not when enumeration starts.
				if (command.Name == "CreateStudy")
				{
					//
					// Initialize the study command with the studies taxon as
					// the parent taxonomy.
					//
					ITaxonomy studies = _context.Document.GetEntryPoint("ProductModel") as ITaxonomy;
					ITaxon parentTaxon = studies.Find("Studies");
					ICommandArgument parentArg = _createStudyCommand["Parent Taxonomy"];
					Contract.Assert(parentArg != null);
					if (parentTaxon != null)
					{
						parentArg.SetCanonical(parentTaxon, true);
					}
				}
				
				yield return command;
			}
		}
	}
}
