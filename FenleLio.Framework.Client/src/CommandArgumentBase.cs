using System;
using System.Collections.Generic;
using System.ComponentModel;

namespace FenleLio.Framework.Client
{
    /// <summary>
    /// Base class for all sorts of command arguments like files.
    /// </summary>
    public abstract class CommandArgumentBase
    {
        protected string _name;
        /// <summary>
        /// This is the text prompt presented to the user to indicate that they should
        /// enter this value.
        /// </summary>
        protected string _prompt;
        protected bool _isNullAllowed;
        /// <summary>
        /// Set only by the constructors that take a default.
        /// </summary>
        protected bool _hasDefault;
        protected bool _isComplete;
        /// <summary>
        /// This value is a collection of attributes that can be assigned to the argument, which
        /// will then be conveyed to the commands run using the argument.
        /// </summary>
        protected List<Attribute> _attributes;
        protected IInteractiveAgent _interactiveAgent;

        public CommandArgumentBase()
        {
            _attributes = new List<Attribute>();
            _hasDefault = false;
            _interactiveAgent = null;
            _isComplete = false;
            _isNullAllowed = false;
            _name = string.Empty;
            _prompt = string.Empty; 
        }

        public CommandArgumentBase(string name, string prompt) : this()
        {
            _name = name;
            _prompt = prompt;
        }

        public string Name
        {
            get { return _name; }
            set { _name = value; }
        }

        public virtual string Prompt
        {
            get { return _prompt; }
        }

        public virtual bool IsComplete
        {
            get { return _isComplete; }
        }

        /// <summary>
        /// Returns the attributes currently assigned to the argument.  If there are
        /// no attributes, returns an empty array.
        /// </summary>
        public virtual Attribute[] Attributes
        {
            get { return _attributes.ToArray(); }
            set
            {
                _attributes.Clear(); 
                _attributes.AddRange(value);
            }
        }

        public virtual bool HasDefault
        {
            get { return _hasDefault; }
        }

        public bool HasInteractiveAgent
        {
            get { return (_interactiveAgent != null); }
        }

        public bool IsNullAllowed
        {
            get { return _isNullAllowed; }
        }

        /// <summary>
        /// This returns the converter appropriate for the type as well as the 
        /// context for use of the converter.
        /// </summary>
        /// <param name="converter">A type converter appropriate to the type being held by this instance.</param>
        /// <returns>A context appropriate to use the converter to set the values.</returns>
        protected ITypeDescriptorContext GetTypeDescriptorContext(out TypeConverter converter)
        {
            // The converter is the one found on the argument's property descriptor, so attributes
            // on the argument can change it.
            ITypeDescriptorContext context =
                new ArgumentTypeDescriptorContext(this as ICommandArgument);
            converter = context.PropertyDescriptor.Converter;
            // An argument without a converter attribute of its own takes the one its Value
            // property is tagged with (e.g. TaxonConverter), as the property grid provider does.
            if (!_attributes.Exists(a => a is TypeConverterAttribute))
            {
                PropertyDescriptor valueProperty = TypeDescriptor.GetProperties(this)["Value"];
                TypeConverterAttribute valueConverter = valueProperty == null ? null :
                    valueProperty.Attributes[typeof(TypeConverterAttribute)] as TypeConverterAttribute;
                Type converterType = valueConverter == null || string.IsNullOrEmpty(valueConverter.ConverterTypeName) ?
                    null : Type.GetType(valueConverter.ConverterTypeName);
                if (converterType != null && typeof(TypeConverter).IsAssignableFrom(converterType))
                    converter = (TypeConverter)Activator.CreateInstance(converterType);
            }
            return context;
        }

        /// <summary>
        /// No code shown here raises these events.
        /// </summary>
        public event CancelEventHandler Changing;
        public event EventHandler Changed;
    }
}
