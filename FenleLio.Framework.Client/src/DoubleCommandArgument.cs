/*
 * Single double argument on CommandArgumentBase<double>. When a UnitAttribute is on the argument's
 * property descriptor and the converter found is a DoubleConverter, parsing and formatting go
 * through UnitConverter instead.
 */
using System;
using System.Collections.Generic;

namespace FenleLio.Framework.Client
{
    /// <summary>
    /// Double argument
    /// </summary>
    public class DoubleCommandArgument : CommandArgumentBase<double>
    {
        public DoubleCommandArgument()
            : base()
        {

        }

        public DoubleCommandArgument(string name, string prompt)
            : base(name, prompt)
        {

        }
        
        public DoubleCommandArgument(string name, string prompt, double defaultValue)
            : base(name, prompt, defaultValue)
        {
        }

        public DoubleCommandArgument(string name, string prompt, double defaultValue,
            IEnumerable<Attribute> attributes)
            : base(name, prompt, defaultValue, attributes) { }
    }
}
