using System;

namespace Pritatia.Utilities
{
    /// <summary>
    /// Enum checks by name.
    /// </summary>
    public static class EnumHelper
    {
        /// <summary>True when the text names a member of the enum type.</summary>
        public static bool IsDefined(Type enumType, string name, bool ignoreCase)
        {
            if (string.IsNullOrEmpty(name))
                return false;
            foreach (string member in Enum.GetNames(enumType))
            {
                if (string.Equals(member, name.Trim(), ignoreCase ? StringComparison.OrdinalIgnoreCase : StringComparison.Ordinal))
                    return true;
            }
            return false;
        }
    }
}
