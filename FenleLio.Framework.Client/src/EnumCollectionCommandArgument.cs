/*
 * Collection argument whose element type is Enum, built on CollectionCommandArgumentBase<Enum>.
 * Every constructor requires defaults, so HasDefault is always true, and the count limits and
 * attributes are only passed through.
 */
using System;
using System.Collections.Generic;

namespace FenleLio.Framework.Client
{
    /// <summary>
    /// Enum for automatic genericness
    /// </summary>
    public class EnumCollectionCommandArgument :
        CollectionCommandArgumentBase<Enum>
    {
        public EnumCollectionCommandArgument(string name, string prompt, 
            IEnumerable<Enum> defaultValues) : 
            base(name, prompt, defaultValues)
        {
        }

        /// <summary>
        /// A default list longer than maxCount is kept as given, since the cap is only checked
        /// against Values when input is added.
        /// </summary>
        public EnumCollectionCommandArgument(string name, string prompt, int minCount, int maxCount, 
            IEnumerable<Enum> defaultValues) : 
            base(name, prompt, minCount, maxCount, defaultValues)
        {
        }

        public EnumCollectionCommandArgument(string name, string prompt,
            IEnumerable<Enum> defaultValue, IEnumerable<Attribute> attributes) :
            base(name, prompt, defaultValue, attributes) { }
            
        public EnumCollectionCommandArgument(string name, string prompt, int minCount, int maxCount,
            IEnumerable<Enum> defaultValue, IEnumerable<Attribute> attributes) :
            base(name, prompt, minCount, maxCount, defaultValue, attributes) { }
    }
}
