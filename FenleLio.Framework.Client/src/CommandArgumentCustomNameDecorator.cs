using System;
using System.Collections.Generic;
using System.ComponentModel;

namespace FenleLio.Framework.Client
{
    /// <summary>
    /// This decorator allows this argument to have a custom name that can be different from the
    /// name provided by the decorated argument.  In essense, this class allows the user to look
    /// at it and see one name but also by examing adds an attribute so that the original name shows
    /// up on the data and is accessible via binding mechanics.
    /// </summary>
    public class CommandArgumentCustomNameDecorator : CommandArgumentDecoratorBase
    {
        private string _prefix;
        private string _separator;
        private string _decoration;

        /// <summary>
        /// This constructor is the most general as it allows the prefix and the separator to be set.
        /// Passing in the prefix as null (or missing the second argument) results in no prefix name.
        /// Passing in the separator as null (or missing it) results in the default separator ":".
        /// </summary>
        /// <param name="innerArgument">Argument within which we will decorate.</param>
        /// <param name="prefix">A string that will be prepended to the argument name when
        /// it's written out.  When this is read back in, it will have the decoration removed.</param>
        /// <param name="separator">Used to separate the prefix from the argument name.
        /// Uses ":" as a default.</param>
        public CommandArgumentCustomNameDecorator(
            ICommandArgument innerArgument, string prefix = null, string separator = ":")
            : base(innerArgument)
        {
            // A null or empty prefix makes the decoration empty, so Name falls back to the inner
            // argument's name.
            _prefix = prefix;
            _separator = separator;

            // With prefix "Beam" and separator ":" the decoration is "Beam:", so inner name
            // "Width" is shown as "Beam:Width".
            _decoration = string.IsNullOrEmpty(_prefix) ? 
                string.Empty : string.Format("{0}{1}", _prefix, _separator);
        }

        public string Prefix
        {
            get { return _prefix; }
        }

        public string Separator
        {
            get { return _separator; }
        }

        public string Decoration
        {
            get { return _decoration; }
        }

        public override string Name
        {
            get
            {
                if (string.IsNullOrEmpty(_prefix)) return base.Name;
                else return string.Format("{0}{1}{2}", _prefix, _separator, base.Name);

            }
            set
            {
                // The setter drops as many leading characters as the decoration has and does not
                // check that they match it. With decoration "Beam:", the value "Beam:Width" stores
                // "Width". A value shorter than the decoration makes Substring throw.
                int decoratorLength = _decoration.Length;
                if (decoratorLength > 0)
                {
                    base.Name = value.Substring(decoratorLength);
                }
                else
                {
                    base.Name = value;
                }
            }
        }

        public override Attribute[] Attributes
        {
            get
            {
                // Adds a DisplayNameAttribute that holds the inner argument's undecorated name.
                // Binding code can then still reach the original name while users see the prefixed
                // one.
                return new List<Attribute>(base.Attributes)
                {
                    new DisplayNameAttribute(_innerArgument.Name)
                }.ToArray();
            }

            set
            {
                base.Attributes = value;
            }
        }
    }
}
