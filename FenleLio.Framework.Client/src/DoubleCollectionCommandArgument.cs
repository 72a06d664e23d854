/*
 * Collection argument holding double values on CollectionCommandArgumentBase<double>; the
 * constructors only choose what the base stores. Because double cannot be null, the base per-value
 * check never rejects an entry, so the count limits alone decide what is kept.
 */
using System;
using System.Collections.Generic;

namespace FenleLio.Framework.Client
{
    /// <summary>
    /// Double argument
    /// </summary>
    public class DoubleCollectionCommandArgument :
        CollectionCommandArgumentBase<double>
    {
        public DoubleCollectionCommandArgument()
            : base()
        {

        }

        public DoubleCollectionCommandArgument(string name, string prompt)
            : base(name, prompt)
        {

        }
		
		/// <summary>
		/// minCount is how many values ParseValue needs before IsComplete turns true; a maxCount of
		/// 0 or less means no cap.
		/// </summary>
		public DoubleCollectionCommandArgument(string name, string prompt, int minCount, int maxCount)
			: base(name, prompt, minCount, maxCount)
		{
			
		}

        public DoubleCollectionCommandArgument(string name, string prompt, IEnumerable<double> defaultValues)
            : base(name, prompt, defaultValues)
        {
        }

		/// <summary>
		/// The count limits are set after the defaults are stored, so they restrict later input,
		/// not the default list.
		/// </summary>
		public DoubleCollectionCommandArgument(string name, string prompt, int minCount, int maxCount, IEnumerable<double> defaultValues)
			: base(name, prompt, minCount, maxCount, defaultValues)
		{
		}

        public DoubleCollectionCommandArgument(string name, string prompt,
            IEnumerable<double> defaultValue, IEnumerable<Attribute> attributes)
            : base(name, prompt, defaultValue, attributes) { }
			
		public DoubleCollectionCommandArgument(string name, string prompt, int minCount, int maxCount,
			IEnumerable<double> defaultValue, IEnumerable<Attribute> attributes)
			: base(name, prompt, minCount, maxCount, defaultValue, attributes) { }
    }
}
