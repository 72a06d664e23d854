using System;

namespace FenleLio.ProductModel
{
    /// <summary>
    /// Converter for calculation motion
    /// </summary>
    public class VelocityRecordConverter : System.ComponentModel.ExpandableObjectConverter
    {
        public override object ConvertTo(System.ComponentModel.ITypeDescriptorContext context, 
            System.Globalization.CultureInfo culture, object value, Type destinationType)
        {
            // Only conversion to string is handled here; any other target type goes to the base
            // converter.
            if (destinationType == typeof(System.String))
            {
                string returnString = string.Empty;
                try
                {
                    // If value is null or not a VelocityRecord, this unboxing cast throws, the
                    // empty catch swallows the error, and an empty string is returned.
                    VelocityRecord record = (VelocityRecord)value;
                    returnString = string.Format("{0},{1},{2},{3},{4},{5},{6},{7},{8},{9}", 
                        record.T, record.U, record.V, record.W, 
                        record.P, record.Q, record.R, record.Xdot, record.Ydot, record.Psidot);
                }
                catch { }
                return returnString;
            }
            return base.ConvertTo(context, culture, value, destinationType);
        }
    }

}
