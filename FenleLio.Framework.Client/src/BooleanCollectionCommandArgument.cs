/*
 * Collection argument holding bool values. Every constructor only forwards its name, prompt, count
 * limits, defaults and attributes to CollectionCommandArgumentBase<bool>, which does all storing,
 * parsing and validation.
 */
using System;
using System.Collections.Generic;

namespace FenleLio.Framework.Client
{
    /// <summary>
    /// Boolean argument
    /// </summary>
    public class BooleanCollectionCommandArgument :
        CollectionCommandArgumentBase<bool>
    {
        /// <summary>
        /// Name and prompt stay empty, the minimum count is 1 and the maximum is 0, which the base
        /// treats as no upper limit.
        /// </summary>
        public BooleanCollectionCommandArgument()
            : base()
        {

        }

        public BooleanCollectionCommandArgument(string name, string prompt)
            : base(name, prompt)
        {

        }

        public BooleanCollectionCommandArgument(string name, string prompt, int minCount, int maxCount)
            : base(name, prompt, minCount, maxCount)
        {

        }

        /// <summary>
        /// Defaults are copied into both the default and reset lists and HasDefault is set, but
        /// Values itself starts empty.
        /// </summary>
        public BooleanCollectionCommandArgument(string name, string prompt, IEnumerable<bool> defaultValues)
            : base(name, prompt, defaultValues)
        {
        }

        public BooleanCollectionCommandArgument(string name, string prompt, int minCount, int maxCount, IEnumerable<bool> defaultValues)
            : base(name, prompt, minCount, maxCount, defaultValues)
        {
        }

        public BooleanCollectionCommandArgument(string name, string prompt,
            IEnumerable<bool> defaultValue, IEnumerable<Attribute> attributes)
            : base(name, prompt, defaultValue, attributes) { }

        /// <summary>
        /// Attributes are added after the defaults are stored, and the count limits are applied
        /// last.
        /// </summary>
        public BooleanCollectionCommandArgument(string name, string prompt, int minCount, int maxCount,
            IEnumerable<bool> defaultValue, IEnumerable<Attribute> attributes)
            : base(name, prompt, minCount, maxCount, defaultValue, attributes) { }
    }
}
