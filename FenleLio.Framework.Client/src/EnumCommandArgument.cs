/*
 * Single argument of type TEnum on CommandArgumentBase<TEnum>. Both constructors take a default,
 * so HasDefault is always set.
 */
using System;
using System.Collections.Generic;

namespace FenleLio.Framework.Client
{
    public class EnumCommandArgument<TEnum> : CommandArgumentBase<TEnum>
    {
        public EnumCommandArgument(string name, string prompt, TEnum defaultValue) :
            base(name, prompt, defaultValue)
        {
        }

        public EnumCommandArgument(string name, string prompt,
            TEnum defaultValue, IEnumerable<Attribute> attributes) :
            base(name, prompt, defaultValue, attributes) { }
    }
}
