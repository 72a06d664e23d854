using System;
using System.ComponentModel;
using System.Reflection;

namespace Pritatia.Utilities
{
    /// <summary>
    /// Helpers for enumerations shown in lists.
    /// </summary>
    public static class EnumUtilities
    {
        /// <summary>
        /// False for a value marked [Browsable(false)] and for a negative value (a "none" entry);
        /// true otherwise.
        /// </summary>
        public static bool IsVisible(Enum value)
        {
            if (value == null)
                return false;
            if (Convert.ToInt64(value) < 0)
                return false;
            FieldInfo field = value.GetType().GetField(value.ToString());
            if (field == null)
                return true;
            BrowsableAttribute browsable = (BrowsableAttribute)Attribute.GetCustomAttribute(field, typeof(BrowsableAttribute));
            return browsable == null || browsable.Browsable;
        }
    }
}
