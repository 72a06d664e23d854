using System;
using System.Collections.Generic;
using System.Collections;
using System.ComponentModel;
using System.Globalization;

namespace FenleLio.Framework.Client
{
	/// <summary>
	/// Converts collections of taxa to and from semicolon separated strings.
	/// </summary>
	public class TaxonCollectionConverter : SortedGlobalizedObjectConverter
	{
		/// <summary>
		/// If the value is an IEnumerable of ITaxon convert it into a string, otherwise
		/// defer to the base class.
		/// </summary>
		public override object ConvertTo(ITypeDescriptorContext context, CultureInfo culture, object value, Type destinationType)
		{
			if (value is IEnumerable)
			{
				// first accumulate to a taxa collection
				List<ITaxon> taxa = new List<ITaxon>();
				// A single element that is not an ITaxon sends the whole value to the base
				// converter.
				IEnumerator taxaEnumerator = ((IEnumerable)value).GetEnumerator();
				while (taxaEnumerator.MoveNext())
				{
					ITaxon taxon = taxaEnumerator.Current as ITaxon;
					if (taxon == null)
						return base.ConvertTo(context, culture, value, destinationType);
					taxa.Add(taxon);
				}

				// accumulate the converted strings
				TaxonConverter converter = new TaxonConverter();
				string rslt = "";
				int count = 0;
				foreach (ITaxon taxon in taxa)
				{
					string taxonString = converter.ConvertTo(context, culture, taxon, destinationType) as string;
					if (taxonString == null)
						throw new InvalidOperationException("Expected string from TaxonConverter.ConvertFrom method ");
					// Joins the entries with ";" and no trailing separator; e.g. taxa "A/B" and
					// "C" give "A/B;C", and an empty collection gives "".
					rslt += taxonString + (count == taxa.Count - 1 ? "" : ";");
					count++;
				}
				return rslt;
			}
			return base.ConvertTo(context, culture, value, destinationType);
		}



		/// <summary>
		/// Defer to TaxonConverter
		/// </summary>
		public override bool CanConvertTo(ITypeDescriptorContext context, Type destinationType)
		{
			TaxonConverter converter = new TaxonConverter();
			return converter.CanConvertTo(context, destinationType);
		}



		/// <summary>
		/// Defer to TaxonConverter
		/// </summary>
		public override bool CanConvertFrom(ITypeDescriptorContext context, Type sourceType)
		{
			TaxonConverter converter = new TaxonConverter();
			return converter.CanConvertFrom(context, sourceType);
		}

		/// <summary>
		/// Defer to TaxonConverter
		/// </summary>
		public override object ConvertFrom(ITypeDescriptorContext context, CultureInfo culture, object value)
		{
			if (value is string)
			{
				ICollection<ITaxon> rslt = new List<ITaxon>();
				TaxonConverter converter = new TaxonConverter();
				// Empty segments are dropped, so "A;;B" yields two taxa and "" yields an empty
				// list.
				string[] splitvals = ((string)value).Split(new string[] { @";" },
					StringSplitOptions.RemoveEmptyEntries);
				foreach (string splitval in splitvals)
				{
					ITaxon taxon = converter.ConvertFrom(context, culture, splitval) as ITaxon;
					if (taxon == null)
						throw new ArgumentException("Expected ITaxon from TaxonConverter.ConvertFrom method");
					rslt.Add(taxon);
				}
				return rslt;
			}
			return base.ConvertFrom(context, culture, value);
		}
	}
}
