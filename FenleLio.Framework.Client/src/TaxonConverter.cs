/*
 * Converts taxa to and from slash-separated path strings. Both directions go through the current
 * document of the CommandMgr singleton's context, so that context and its document must already be
 * set.
 */
using System;
using System.ComponentModel;
using System.Globalization;
using FenleLio.Framework.Utilities;

namespace FenleLio.Framework.Client
{
	public class TaxonConverter: SortedGlobalizedObjectConverter
	{
		public override object ConvertTo(ITypeDescriptorContext context, CultureInfo culture, object value, Type destinationType)
		{
			ITaxon taxon = value as ITaxon;
			if (taxon != null)
			{
				CommandMgr.Singleton.Context.Document.GetEntryPoint("ProductModel");
				if (taxon != null && destinationType == typeof(string))
				{
					// A taxon without a Root converts to an empty string rather than a path.
					if (taxon.Root != null)
						return taxon.Fullname;
					else
						return string.Empty;
				}
			}
			return base.ConvertTo(context, culture, value, destinationType);
		}


		public override bool CanConvertTo(ITypeDescriptorContext context, Type destinationType)
		{
			if (destinationType == typeof(string))
				return true;
			return base.CanConvertTo(context, destinationType);
		}

		public override bool CanConvertFrom(ITypeDescriptorContext context, Type sourceType)
		{
			if (sourceType == typeof(string))
				return true;
			return base.CanConvertFrom(context, sourceType);
		}

		public override object ConvertFrom(ITypeDescriptorContext context, CultureInfo culture, object value)
		{
			if (value is string)
			{
				string strVal = (string)value;
				IRootTaxon productModelTaxon = CommandMgr.Singleton.Context.Document.GetEntryPoint("ProductModel") as IRootTaxon;

				// For "A/B/C", A is found from the ProductModel root, then B and C are searched in
				// turn with FindInTree. An empty or all-slash string leaves parts empty, so
				// parts[0] throws.
				string[] parts = strVal.Split(
					new char[] { '/' },
					StringSplitOptions.RemoveEmptyEntries);

				ITaxon taxon = productModelTaxon.Find(parts[0]);
				for (int i = 1; i < parts.Length; i++)
				{
					// if it's a hyperlink
					if (taxon is ILeafTaxon)
					{
						ILeafTaxon hyperLink = (ILeafTaxon)taxon;
						if (hyperLink.Data is IRootTaxon)
							taxon = hyperLink.Data as ITaxon;
					}
					taxon = TaxonomyHelper.FindInTree(taxon, parts[i], "");
				}
				return taxon;
			}
			return base.ConvertFrom(context, culture, value);
		}
	}
}
