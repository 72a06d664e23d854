/*
 * Imports a material catalog from an XML file into a chosen taxonomy. Execute works in two passes.
 * It first parses every Material element into a (name, density type, density) tuple, so a
 * malformed attribute stops the import before anything is added. It then creates one material per
 * tuple, registers it in the context document and appends it as a leaf named after the material.
 * The parsed tuple list is returned, not the materials.
 */
using System;
using System.Collections.Generic;
using System.Xml;
using System.Xml.XPath;
using FenleLio.Framework;
using FenleLio.Framework.Client;

namespace FenleLio.ProductModel.Client
{
	public class ImportMaterialCatalogCommand : CommandBase
	{
		private ObjectCommandArgument<ITaxonomy> _parentTaxonomyArg;
		private StringCommandArgument _fileNameArg;

		public ImportMaterialCatalogCommand()
		{
			_parentTaxonomyArg = new ObjectCommandArgument<ITaxonomy>("Parent Taxonomy", "Select the parent taxonomy for this Catalog");
			_fileNameArg = new StringCommandArgument("File Name","Enter material catalog file name");

			StringSemanticAttribute ssa = new StringSemanticAttribute(StringSemantic.FileName);
			ssa.AuxiliaryInformation.Add("Filter", "XML Files (*.xml)|*.xml|All Files (*.*)|*.*");
			_fileNameArg.Attributes = new Attribute[] { ssa };
			
			AddArgumentRange(new ICommandArgument[] { _parentTaxonomyArg, _fileNameArg });

			_currentArgumentIndex = 0;
		}
		
		public override ArgumentValidationResultCollection ValidateArguments()
		{
			ArgumentValidationResultCollection results = base.ValidateArguments();

			if (results[_parentTaxonomyArg.Name].IsValid && !(_parentTaxonomyArg.Value.IsAcceptable(typeof(IModelMaterial))))
				results[_parentTaxonomyArg.Name].SetCanonical(false, "Restrictions on parent taxonomy are incompatable with Materials");

			return results;
		}
		
		//
		// Because the creation of a material catalog involves multiple steps, the command's 
		// execute method will do everything. The result returned is the list of material
		// entries (name, density type, density) read from the catalog file.
		//
		public override object Execute()
		{
			XmlDocument materialsDocument = new XmlDocument();
			materialsDocument.Load(_fileNameArg.Value);

			XPathNavigator nav = materialsDocument.CreateNavigator();
			// Matches Material elements that are direct children of the root element, whatever the
			// root is called.
			XPathExpression ex = nav.Compile("*/Material");
			XPathNodeIterator iter = nav.Select(ex);

			List<Tuple<string, MaterialDensityType, double>> materialElements = new List<Tuple<string, MaterialDensityType, double>>();

			while (iter.MoveNext())
			{
				XmlElement element = iter.Current.UnderlyingObject as XmlElement;

				string name = element.GetAttribute("name");
				// Parsing is strict: a missing or non-numeric density makes Double.Parse throw.
				// Enum.Parse ignores case, so "volume" and "Volume" both give
				// MaterialDensityType.Volume.
				double density = Double.Parse(element.GetAttribute("density"));
				MaterialDensityType densityType = (MaterialDensityType)Enum.Parse(typeof(MaterialDensityType), element.GetAttribute("densityType"), true);

				// The tuple order is name, type, density, unlike the read order. For name="Steel"
				// densityType="Area" density="12.5" the tuple is ("Steel", Area, 12.5), which
				// later becomes new AreaMaterial("Steel", 12.5).
				materialElements.Add(new Tuple<string, MaterialDensityType, double>(name, densityType, density));
			}
			
			//
			// Now create each material in the list and add it to the
			// context document
			//
			
			try
			{
				foreach (Tuple<string, MaterialDensityType, double> materialInfo in materialElements)
				{
					IModelMaterial m = null;

					switch (materialInfo.Item2)
					{
						case MaterialDensityType.Volume:
							m = new VolumeMaterial(materialInfo.Item1, materialInfo.Item3);
							break;
						case MaterialDensityType.Area:
							m = new AreaMaterial(materialInfo.Item1, materialInfo.Item3);
							break;
						case MaterialDensityType.Linear:
							m = new LinearMaterial(materialInfo.Item1, materialInfo.Item3);
							break;
					}

					//
					// Add instance to context document, append a leaf taxon to the parent taxonomy
					//
					_context.Document.AddInstance(m);
					_parentTaxonomyArg.Value.AppendChildTaxon(m.Name, m);
				}
			}
			catch (Exception exc)
			{
				// This block does not undo earlier iterations, so materials appended before the
				// failing one stay in the document and the taxonomy.
				throw new InvalidOperationException(exc.Message + "Catalog was not successfully created.");
			}
			
			return materialElements;
		}
	}
}
