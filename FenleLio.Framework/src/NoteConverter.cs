/*
 * Gives notes short display text: an INote array becomes "{Notes}", and a single note becomes
 * "{Note, Titled: X}" with its title, e.g. "{Note, Titled: Setup}".
 */
using System;
using System.ComponentModel;
using System.Globalization;

namespace FenleLio.Framework
{
  public class NoteConverter : SortedGlobalizedObjectConverter
  {
    public override object ConvertTo(ITypeDescriptorContext context, CultureInfo culture, object value, Type destinationType)
    {
      // The array case is tested before the single-note case; other values go to the base
      // converter.
      if (destinationType == typeof(string) && value is INote[])
      {
        return $"{{Notes}}";
      }
      if (destinationType == typeof(string) && value is INote)
      {
        var note = value as INote;
        return $"{{Note, Titled: { note.Title}}}";
      }
      return base.ConvertTo(context, culture, value, destinationType);
    }
  }
}
