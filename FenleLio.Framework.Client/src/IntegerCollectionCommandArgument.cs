/*
 * Collection argument holding int values on CollectionCommandArgumentBase<int>, with constructors
 * that only forward settings. Since int cannot be null, entries are never rejected by the base
 * check, and MaxCount alone decides whether AddValue stores one.
 */
using System;
using System.Collections.Generic;

namespace FenleLio.Framework.Client
{
    /// <summary>
    /// Integer argument
    /// </summary>
    public class IntegerCollectionCommandArgument : CollectionCommandArgumentBase<int>
    {
        public IntegerCollectionCommandArgument()
            : base()
        {

        }

        public IntegerCollectionCommandArgument(string name, string prompt)
            : base(name, prompt)
        {

        }

		/// <summary>
		/// The limits are stored as given and are not checked against each other.
		/// </summary>
		public IntegerCollectionCommandArgument(string name, string prompt, int minCount, int maxCount)
			: base(name, prompt, minCount, maxCount)
		{
			
		}

        /// <summary>
        /// Defaults go into the default and reset lists only; Values stays empty until input
        /// arrives, and Reset copies the reset list back into the defaults.
        /// </summary>
        public IntegerCollectionCommandArgument(string name, string prompt, IEnumerable<int> defaultValues)
            : base(name, prompt, defaultValues)
        {
        }

		public IntegerCollectionCommandArgument(string name, string prompt, int minCount, int maxCount, IEnumerable<int> defaultValues)
			: base(name, prompt, minCount, maxCount, defaultValues)
		{
		}

        public IntegerCollectionCommandArgument(string name, string prompt,
            IEnumerable<int> defaultValue, IEnumerable<Attribute> attributes)
            : base(name, prompt, defaultValue, attributes) { }
			
		public IntegerCollectionCommandArgument(string name, string prompt, int minCount, int maxCount,
			IEnumerable<int> defaultValue, IEnumerable<Attribute> attributes)
			: base(name, prompt, minCount, maxCount, defaultValue, attributes) { }
    }
}
