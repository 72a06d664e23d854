/*
 * Wraps an existing PropertyDescriptor so that its category, description and display name can come
 * from an embedded resource set instead of fixed attribute text. The constructor works out these
 * three strings once. It reads a GlobalizedPropertyAttribute, picks a resource base name and opens
 * a ResourceManager only if the component's assembly embeds a matching .resources file. Any string
 * still empty is taken from the standard Category, Description or DisplayName attribute, and at
 * read time from the wrapped descriptor. Every other member forwards to the wrapped descriptor, so
 * values, read-only state and serialization behave as before.
 */
using System;
using System.Text;
using System.ComponentModel;
using System.Resources;
using System.Reflection;

namespace FenleLio.Framework
{
	/// <summary>
	/// A class to provide a globalized PropertyDescriptor that will look up the values in the appropriate resource set
	/// </summary>
	public class GlobalizedPropertyDescriptor : PropertyDescriptor
	{
		/// <summary>
		/// All forwarding overrides read from this descriptor, so it must stay the one passed to
		/// the constructor.
		/// </summary>
		private PropertyDescriptor _basePropertyDescriptor;
		private string _category = null;
		private string _description = null;
		private string _displayName = null;
		/// <summary>
		/// Stays null when the property has no GlobalizedPropertyAttribute or the assembly has no
		/// matching resources; the attribute's literal text is then used.
		/// </summary>
		private ResourceManager _rm = null;

		/// <summary>
		/// Constructor gets basePropertyDescriptor
		/// </summary>
		/// <param name="basePropertyDescriptor"></param>
		public GlobalizedPropertyDescriptor(PropertyDescriptor basePropertyDescriptor)
            : base(basePropertyDescriptor)
		{
			_basePropertyDescriptor = basePropertyDescriptor;
			
			_displayName = null;
			_description = null;
			_category = null;

            // The attribute indexer yields null for an absent attribute, and the as casts keep
            // that null, so each attribute below is checked before use.
            GlobalizedPropertyAttribute globalizedPropertyAttribute = basePropertyDescriptor.Attributes[typeof(GlobalizedPropertyAttribute)] as GlobalizedPropertyAttribute;
            CategoryAttribute categoryAttribute = basePropertyDescriptor.Attributes[typeof(CategoryAttribute)] as CategoryAttribute;
            DescriptionAttribute descriptionAttribute = basePropertyDescriptor.Attributes[typeof(DescriptionAttribute)] as DescriptionAttribute;
            DisplayNameAttribute displayNameAttribute = basePropertyDescriptor.Attributes[typeof(DisplayNameAttribute)] as DisplayNameAttribute;

			//If globalized val=GloablizedPropertyAttribute, set up resource manager for the string values
            if (globalizedPropertyAttribute != null)
            {
                // A base name set on the property attribute is used as is; only a null one
                // triggers the search below.
                string baseName = globalizedPropertyAttribute.BaseName;
                //The BaseName has not been pre-set, so we need to use introspection to find the BaseName of the object that was declared by the GlobalizedTypeAttribute
                if (globalizedPropertyAttribute.BaseName == null)
                {
                    // Inherited attributes are included, but the type check is exact, so
                    // subclasses of GlobalizedTypeAttribute are not matched; if several match, the
                    // last one returned wins.
                    object[] attrs = basePropertyDescriptor.ComponentType.GetCustomAttributes(true);
                    foreach (Attribute attr in attrs)
                    {
                        if (attr.GetType().Equals(typeof(GlobalizedTypeAttribute)))
                        {
                            baseName = ((GlobalizedTypeAttribute)attr).BaseName;
                        }
                    }
                    if (baseName == null)
                    {
                        // Example: a component type Gauge in namespace Demo.Ui gives the base name
                        // "Demo.Ui.Gauge", probed as "Demo.Ui.Gauge.resources".
                        baseName = basePropertyDescriptor.ComponentType.Namespace + "." + basePropertyDescriptor.ComponentType.Name;
                    }
                }

                // The manifest probe keeps _rm null when the resource file is absent, since a
                // ResourceManager with no resources throws on GetString.
                Assembly asm = basePropertyDescriptor.ComponentType.Assembly;

                //If there are no resoruce managers we just aren't going to be able to globalize them.
                if (asm.GetManifestResourceInfo(baseName + ".resources") == null)
                {
                    _rm = null;
                }
                else
                {
                    _rm = new ResourceManager(baseName, basePropertyDescriptor.ComponentType.Assembly);
                }
            }

            if ( globalizedPropertyAttribute != null )
            {
                // A resource key is used only when a manager exists and the key is non-empty;
                // otherwise the attribute's plain text is taken. A missing key makes GetString
                // return null, which the fallbacks below then handle.
                _category = _rm == null || string.IsNullOrEmpty(globalizedPropertyAttribute.CategoryKey) ? globalizedPropertyAttribute.Category : _rm.GetString(globalizedPropertyAttribute.CategoryKey);
                _description = _rm == null || string.IsNullOrEmpty(globalizedPropertyAttribute.DescriptionKey) ? globalizedPropertyAttribute.Description : _rm.GetString(globalizedPropertyAttribute.DescriptionKey);
                _displayName = _rm == null || string.IsNullOrEmpty(globalizedPropertyAttribute.DisplayNameKey) ? globalizedPropertyAttribute.DisplayName : _rm.GetString(globalizedPropertyAttribute.DisplayNameKey);
            }

            // Standard attributes only fill strings that are still null or empty, so globalized
            // text takes precedence.
            if ( string.IsNullOrEmpty(_category) && categoryAttribute != null )
            {
                _category = categoryAttribute.Category;
            }

            if ( string.IsNullOrEmpty(_description) && descriptionAttribute != null )
            {
                _description = descriptionAttribute.Description;
            }

            if ( string.IsNullOrEmpty(_displayName) && displayNameAttribute != null )
            {
                _displayName = displayNameAttribute.DisplayName;
            }
        }

		/// <summary>
		/// Overrides the Category property of the base class
		/// </summary>
		public override string Category
		{
			get
			{
                // An empty cached value defers to the wrapped descriptor on each read rather than
                // being fixed at construction.
                if (String.IsNullOrEmpty(_category))
                    return _basePropertyDescriptor.Category;
                return _category;
			}
		}

		/// <summary>
		/// Overrides the Description property of the base class
		/// </summary>
		public override string Description
		{
			get
			{
                if (String.IsNullOrEmpty(_description))
                    return _basePropertyDescriptor.Description;
                return _description;
			}
		}

		/// <summary>
		/// Overrides the DisplayName property of the base class
		/// </summary>
		public override string DisplayName
		{
			get
			{
                if (String.IsNullOrEmpty(_displayName))
                    return _basePropertyDescriptor.DisplayName;
                return _displayName;
			}
		}
    
        /// <summary>
        /// Inherited methods for my property descriptor
        /// </summary>
        public override bool CanResetValue(object component)
        {
            // From here on each member simply delegates, so behaviour other than the three display
            // strings is identical to the wrapped descriptor.
            return _basePropertyDescriptor.CanResetValue(component);
        }
        public override Type ComponentType
        {
            get { return _basePropertyDescriptor.ComponentType; }
        }
        public override object GetValue(object component)
        {
            return _basePropertyDescriptor.GetValue(component);
        }
        public override bool IsReadOnly
        {
            get { return _basePropertyDescriptor.IsReadOnly; }
        }
        public override string Name
        {
            get { return _basePropertyDescriptor.Name; }
        }
        public override Type PropertyType
        {
            get { return _basePropertyDescriptor.PropertyType; }
        }
        public override void ResetValue(object component)
        {
            _basePropertyDescriptor.ResetValue(component);
        }
        public override void SetValue(object component, object value)
        {
            _basePropertyDescriptor.SetValue(component, value);
        }
        public override bool ShouldSerializeValue(object component)
        {
            return _basePropertyDescriptor.ShouldSerializeValue(component);
        }
	}
}
