using System;
using System.ComponentModel;
using System.Reflection;

namespace Pritatia
{
    /// <summary>
    /// Enum display helpers of the CFD and resistance forms.
    /// </summary>
    public static class EnumDisplay
    {
        private static FieldInfo Field(Enum value)
        {
            return value == null ? null : value.GetType().GetField(value.ToString(), BindingFlags.Public | BindingFlags.Static);
        }

        /// <summary>
        /// The text shown for an enum value: its description when it has one, else its name.
        /// </summary>
        public static string GetDisplayText(Enum value)
        {
            if (value == null)
                return string.Empty;
            FieldInfo field = Field(value);
            if (field != null)
            {
                DescriptionAttribute description = (DescriptionAttribute)Attribute.GetCustomAttribute(field, typeof(DescriptionAttribute));
                if (description != null && !string.IsNullOrEmpty(description.Description))
                    return description.Description;
            }
            return value.ToString();
        }

        /// <summary>
        /// True when an enum value is offered to the user: a defined member that is neither
        /// hidden (Browsable false) nor obsolete.
        /// </summary>
        public static bool IsOffered(Enum value)
        {
            FieldInfo field = Field(value);
            if (field == null)
                return false;
            BrowsableAttribute browsable = (BrowsableAttribute)Attribute.GetCustomAttribute(field, typeof(BrowsableAttribute));
            if (browsable != null && !browsable.Browsable)
                return false;
            return Attribute.GetCustomAttribute(field, typeof(ObsoleteAttribute)) == null;
        }
    }
}
