using System;
using System.Collections.Generic;
using System.Text;
using System.ComponentModel;
using FenleLio.Framework.Business;

namespace FenleLio.ProductModel
{
	/// <summary>
	/// Shows a mass matrix as one comma-separated line of its entries, row by row, in property
	/// editors.
	/// </summary>
	public class MassMatrixConverter : ExpandableObjectConverter
	{
		/// <summary>
		/// Converts the specified value object to a String
		/// </summary>
		/// <param name="context">ITypeDescriptorContext that provides a format context.</param>
		/// <param name="culture">A CultureInfo employed as the current culture.</param>
		/// <param name="value">The Value Object to convert.</param>
		/// <param name="destinationType">The Type to convert the value parameter to.</param>
		/// <returns>An Object that represents the converted value.</returns>
		public override object ConvertTo(ITypeDescriptorContext context, 
			System.Globalization.CultureInfo culture, object value, Type destinationType)
		{
			if (destinationType == typeof(System.String))
			{
				MassMatrix dressingVector = value as MassMatrix;
				if (dressingVector != null)
				{
					// value contains a intermediate format that is returned.
					StringBuilder sb = new StringBuilder();

					for (int i = 0; i < dressingVector.Rows; i++)
						for (int j = 0; j < dressingVector.Columns; j++)
						{
						// "G" is the general format in the given culture order, so with a comma
						// decimal separator the list separator becomes ambiguous.
						sb.Append(dressingVector[i, j].ToString("G"));              
						sb.Append(", ");

					}
					// Removes the final ", ", which assumes the matrix has at least one entry.
					sb.Remove(sb.Length - 2, 2);
					return sb.ToString();
				}
				else
					return base.ConvertTo(context, culture, value, destinationType);
			}
			return base.ConvertTo(context, culture, value, destinationType);
		}
	}

}
