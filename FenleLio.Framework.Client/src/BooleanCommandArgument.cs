/*
 * Single bool argument built entirely on CommandArgumentBase<bool>. Because bool is a value type,
 * the base null check never fails, so any bool given to SetValue is stored and marks the argument
 * complete.
 */
using System;
using System.Collections.Generic;

namespace FenleLio.Framework.Client
{
    /// <summary>
    /// Boolean argument
    /// </summary>
    public class BooleanCommandArgument : CommandArgumentBase<bool>
    {
        public BooleanCommandArgument()
            : base()
        {

        }

        public BooleanCommandArgument(string name, string prompt)
            : base(name, prompt)
        {

        }
        
        public BooleanCommandArgument(string name, string prompt, bool defaultValue)
            : base(name, prompt, defaultValue)
        {
        }

        public BooleanCommandArgument(string name, string prompt, bool defaultValue, 
            IEnumerable<Attribute> attributes)
            : base(name, prompt, defaultValue, attributes) { }
    }
}
