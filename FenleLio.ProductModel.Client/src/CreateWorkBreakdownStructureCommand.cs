using System;
using System.Xml;
using FenleLio.Framework;
using FenleLio.Framework.Business;

using System.IO;
using FenleLio.Framework.Client;

namespace FenleLio.ProductModel.Client
{
	/// <summary>
	/// Populates a concept's WBS taxonomy from an XML file of nested Account elements.
	/// </summary>
	public class CreateWorkBreakdownStructureCommand : CommandBase
	{
		private LeafTaxonCommandArgument<IConcept> _conceptTaxonArg;
		private StringCommandArgument _wbsDefinitionFileNameArg;
		
		public CreateWorkBreakdownStructureCommand()
		{
			_conceptTaxonArg = new LeafTaxonCommandArgument<IConcept>("Concept Taxon", "Select the owning concept whose WBS taxonomy is to be populated.");
			// The empty default lets validation run before a name is entered.
			_wbsDefinitionFileNameArg = new StringCommandArgument("WBS Filename", "Enter filename containing the WBS definition:", "");

			//
			// Inform UI we would like to use the file dialog to 
			// select the full file name
			//
			StringSemanticAttribute ssa = new StringSemanticAttribute(StringSemantic.FileName);
			ssa.AuxiliaryInformation.Add("Operation", "Open");
			ssa.AuxiliaryInformation.Add("Filter", "XML Files (*.xml)|*.xml|All Files (*.*)|*.*");
			_wbsDefinitionFileNameArg.Attributes = new Attribute[] { ssa };
			
			AddArgumentRange(new ICommandArgument[] { _conceptTaxonArg, _wbsDefinitionFileNameArg });
			_currentArgumentIndex = 0;
		}
		
		public override ArgumentValidationResultCollection ValidateArguments()
		{
			ArgumentValidationResultCollection results = base.ValidateArguments();
			
			// A bare file name has no directory part and passes; only an explicitly given
			// directory must exist.
			if (results[_wbsDefinitionFileNameArg.Name].IsValid)
			{
				//
				// Test whether user provided a fully qualified file name,
				// If so, validate the path component exists
				//
				string path = Path.GetDirectoryName(_wbsDefinitionFileNameArg.Value);
				if (!String.IsNullOrEmpty(path))
				{
					if (!Directory.Exists(path))
					{
						results[_wbsDefinitionFileNameArg.Name].IsValid = false;
						results[_wbsDefinitionFileNameArg.Name].Message = "Specified path does not exist.";
					}
				}
			}
			
			return results;
		}

		public override object Execute()
		{
			if (!IsInitialized)
				throw new InvalidOperationException("Cannot execute an uninitialized command.");

			// BoundData can be null when the user cancels creating the referenced concept.
			IConcept concept = _conceptTaxonArg.BoundData;

			//
			// Users can cancel the "Create New" or "Add New" references and thus the owner 
			// of WBS becomes null. throw an exception here.
			//
			if (concept == null)
				throw new ArgumentException("Specified concept is null");

			IWorkBreakdownStructure wbs = concept.WorkBreakdownStructure;

			//
			// Step through the standard WBS definition
			// and create all they types of WBS entries	
			//

			XmlDocument xdTaskList = new XmlDocument();
			xdTaskList.Load(_wbsDefinitionFileNameArg.Value);

			//
			// Begin recursivley populating the wbs taxonomy
			//
			XmlElement xdTasks = xdTaskList.SelectSingleNode("WBS") as XmlElement;
			// SelectSingleNode("WBS") only matches a root element named WBS; otherwise xdTasks is
			// null and AddAccounts throws.
			AddAccounts(wbs, xdTasks);
			return wbs;
		}
		/// <summary>
		/// Recursively mirrors each Account element as a child taxonomy restricted to WBS component
		/// items.
		/// </summary>
		private void AddAccounts(ITaxonomy rootTaxonomy, XmlElement root)
		{
			foreach (XmlElement account in root.SelectNodes("Account"))
			{
				// Named "name-title", so an account "1.1" titled "Design" becomes "1.1-Design"; a
				// missing attribute throws NullReferenceException.
				IWorkBreakdownStructureTaxonomy currentTaxonomy = rootTaxonomy.AppendChildTaxonomy(account.Attributes["name"].Value + "-" + account.Attributes["title"].Value, new TypeRestriction(typeof(IWorkBreakdownStructureComponentItem))) as IWorkBreakdownStructureTaxonomy;

				// Text or comment children also count, but then SelectNodes finds no Account and
				// the call adds nothing.
				if (account.HasChildNodes)
				{
					AddAccounts(currentTaxonomy, account);
				}
			}
		}
	}
}
