using System;
using System.Collections.Generic;
using System.ComponentModel;

namespace FenleLio.Framework.Business
{
	/// <summary>
	/// This is a wrapper property descriptor which allows you to default any or all the values of a property
	/// </summary>
	public class AnnotatedPropertyDescriptor : GlobalizedPropertyDescriptor
	{
		/// <summary>
		/// This is a wrapper property descriptor which allows you to default any or all the values of a property
		/// </summary>
		public AnnotatedPropertyDescriptor(PropertyDescriptor descriptor) : base(descriptor)
		{
			// The wrapped descriptor supplies every value that has no annotation, so it must not
			// be null.
			_originalDescriptor = descriptor;
		}

		/// <summary>
		/// This is a wrapper property descriptor which allows you to default any or all the values of a property
		/// </summary>
		public AnnotatedPropertyDescriptor(PropertyDescriptor descriptor, object customComponent) : base(descriptor)
		{
			_originalDescriptor = descriptor;
			// When set, this component replaces the one callers pass to GetValue, SetValue,
			// ResetValue and the value-changed handlers.
			_component = customComponent;
		}

		private PropertyDescriptor _originalDescriptor;
		public PropertyDescriptor OriginalDescriptor { get { return _originalDescriptor; } }

		#region component / attributes

		private object _component;
		/// <summary>
		/// Default component to use when getting and setting values
		/// </summary>
		public object ComponentOverride
		{ 
			get 
			{ 
				return _component; 
			} 
			set 
			{ 
				_component = value; 
			} 
		}

		private List<Attribute> _attributes;
		/// <summary>
		/// Attributes to be used instead of / in addition to the original attributes (see IsAnnotated fields)
		/// </summary>
		public override AttributeCollection Attributes 
		{
			get 
			{
				List<Attribute> newAttributes = new List<Attribute>();

				// When AnnotatedAttributes is set it replaces the original list as the starting
				// set; annotated values are then layered on top of it.
				foreach (Attribute attrib in (System.Collections.IEnumerable)_attributes ?? _originalDescriptor.Attributes)
				{
					// Any attribute whose kind is annotated here is dropped so that only the
					// annotated copy ends up in the result. ReadOnly and Localizable attributes
					// are not dropped, so an annotated one is added alongside any original.
					if (
						typeof(CategoryAttribute).IsInstanceOfType(attrib) && IsCategoryAnnotated ||
						typeof(TypeConverterAttribute).IsInstanceOfType(attrib) && IsConverterAnnotated ||
						typeof(DescriptionAttribute).IsInstanceOfType(attrib) && IsDescriptionAnnotated ||
						typeof(DisplayNameAttribute).IsInstanceOfType(attrib) && IsDisplayNameAnnotated ||
						typeof(BrowsableAttribute).IsInstanceOfType(attrib) && IsIsBrowsableAnnotated ||
						typeof(DefaultValueAttribute).IsInstanceOfType(attrib) && IsDefaultValueAnnotated
						) continue;

					newAttributes.Add(attrib);
				}

				if (IsCategoryAnnotated)
					newAttributes.Add(new CategoryAttribute(_category));

				if (IsConverterAnnotated)
					newAttributes.Add(new TypeConverterAttribute(_converter.GetType()));

				if (IsDescriptionAnnotated)
					newAttributes.Add(new DescriptionAttribute(_description));

				if (IsDisplayNameAnnotated)
					newAttributes.Add(new DisplayNameAttribute(_displayName));

				if (IsIsBrowsableAnnotated)
					newAttributes.Add(new BrowsableAttribute(_isBrowsable));

				if (IsIsReadOnlyAnnotated)
					newAttributes.Add(new ReadOnlyAttribute(_isReadOnly));

				if (IsIsLocalizableAnnotated)
					newAttributes.Add(new LocalizableAttribute(_isLocalizable));

				// A null default value counts as "not annotated", so null cannot be used as an
				// annotated default.
				if (IsDefaultValueAnnotated)
					newAttributes.Add(new DefaultValueAttribute(_defaultValue));

				return new AttributeCollection(newAttributes.ToArray());
			} 
		}

		/// <summary>
		/// Attributes to be used instead of / in addition to the original attributes
		/// </summary>
		public List<Attribute> AnnotatedAttributes { get { return _attributes; } set { _attributes = value; } }
		/// <summary>
		/// returns true if AnnotatedAttributes has been set and the Attributes property will return the AnnotatedAttributes instead of / in addition to the OriginalDescriptor's
		/// </summary>
		public bool IsAttributesAnnotated { get { return _attributes != null; } }
		public void UnAnnotateAttributes()
		{
			_attributes = null;
		}
		#endregion

		#region category
		private string _category;
		/// <summary>
		/// Is the category of the property
		/// </summary>
		public override string Category 
		{
			get 
			{
				// Setting an empty string still counts as an annotation; only null falls back to
				// the original.
				return _category ?? _originalDescriptor.Category;
			}
		}
		/// <summary>
		/// Is the category of the property if IsCategoryAnnotated
		/// </summary>
		public string AnnotatedCategory { get { return _category; } set { _category = value; } }
		/// <summary>
		/// returns true if Category should be retrieved from AnnotatedCategory, otherwise it is retrieved from the OriginalDescriptor
		/// </summary>
		public bool IsCategoryAnnotated { get { return _category != null; } }
		public void UnAnnotateCategory()
		{
			_category = null;
		}
		#endregion

		#region converter
		private TypeConverter _converter;
		/// <summary>
		/// The TypeConverter of the property
		/// </summary>
		public override TypeConverter Converter 
		{
			get 
			{ 
				return _converter ?? _originalDescriptor.Converter; 
			}
		}
		/// <summary>
		/// Is the TypeConverter of the property if IsConverterAnnotated
		/// </summary>
		public TypeConverter AnnotatedConverter { get { return _converter; } set { _converter = value; } }
		/// <summary>
		/// returns true if Converter should be retrieved from AnnotatedConverter, otherwise it is retrieved from the OriginalDescriptor
		/// </summary>
		public bool IsConverterAnnotated { get { return _converter != null; } }
		public void UnAnnotateConverter()
		{
			_converter = null;
		}
		#endregion

		#region description
		private string _description;
		/// <summary>
		/// Is the description of the property
		/// </summary>
		public override string Description
		{
			get
			{ 
				return _description ?? _originalDescriptor.Description;
			}
		}
		/// <summary>
		/// Is the description of the property if IsDescriptionAnnotated
		/// </summary>
		public string AnnotatedDescription { get { return _description; } set { _description = value; } }
		/// <summary>
		/// returns true if Description should be retrieved from AnnotatedDescription, otherwise it is retrieved from the OriginalDescriptor
		/// </summary>
		public bool IsDescriptionAnnotated { get { return _description != null; } }
		public void UnAnnotateDescription()
		{
			_description = null;
		}
		#endregion
		#region displayName
		private string _displayName;
		/// <summary>
		/// Is the DisplayName of the property if IsDisplayNameAnnotated
		/// </summary>
		public string AnnotatedDisplayName
		{
			get 
			{ 
				// No DisplayName override reads this field; it takes effect only through the
				// DisplayNameAttribute added in Attributes.
				return _displayName; 
			} 
			set 
			{ 
				_displayName = value; 
			} 
		}
		/// <summary>
		/// returns true if _displayName is set
		/// </summary>
		public bool IsDisplayNameAnnotated 
		{
			get 
			{ 
				return _displayName != null; 
			} 
		}

		public void UnAnnotateDisplayName ()
		{
			_displayName = null;
		}
		#endregion
		#region name
		private string _name;
		/// <summary>
		/// Is the name of the property
		/// </summary>
		public override string Name 
		{
			get 
			{
				// Name is annotated by field value alone; IsNameAnnotated does not cause a name
				// attribute to be added.
				return _name ?? _originalDescriptor.Name;
			}
		}
		/// <summary>
		/// Is the name of the property if IsNameAnnotated
		/// </summary>
		public string AnnotatedName { get { return _name; } set { _name = value; } }
		/// <summary>
		/// returns true if Name should be retrieved from AnnotatedName, otherwise it is retrieved from the OriginalDescriptor
		/// </summary>
		public bool IsNameAnnotated { get { return _name != null; } }
		public void UnAnnotateName()
		{
			_name = null;
		}
		#endregion

		#region isBrowsable
		private bool _isBrowsable;
		/// <summary>
		/// Is the IsBrowsable of the component if IsIsBrowsableAnnotated
		/// </summary>
		public override bool IsBrowsable
		{
			get 
			{ 
				// Value-type overrides need a separate flag because false cannot mean "not set".
				// UnAnnotateIsBrowsable clears the flag but keeps the stored value.
				if (!_isIsBrowsableAnnotated)
					return _originalDescriptor.IsBrowsable;
				else
					return _isBrowsable; 
			} 
		}
		/// <summary>
		/// Is the IsBrowsable value used if IsIsBrowsableAnnotated; setting it annotates IsBrowsable
		/// </summary>
		public bool AnnotatedIsBrowsable { get { return _isBrowsable; } set { _isBrowsable = value; _isIsBrowsableAnnotated = true; } }
		private bool _isIsBrowsableAnnotated = false;
		/// <summary>
		/// returns true if IsBrowsable should be retrieved from AnnotatedIsBrowsable, otherwise it is retrieved from the OriginalDescriptor
		/// </summary>
		public bool IsIsBrowsableAnnotated 
		{ 
			get 
			{ 
				return _isIsBrowsableAnnotated; 
			} 
		}
		/// <summary>
		/// Clears the IsIsBrowsableAnnotated
		/// </summary>
		public void UnAnnotateIsBrowsable()
		{
			_isIsBrowsableAnnotated = false;
		}
		#endregion

		#region isReadOnly
		private bool _isReadOnly;
		/// <summary>
		/// Is the IsReadOnly of the component if IsIsReadOnlyAnnotated
		/// </summary>
		public override bool IsReadOnly
		{ 
			get 
			{ 
				if (!_isIsReadOnlyAnnotated)
					return _originalDescriptor.IsReadOnly;
				else
					return _isReadOnly; 
			}
		}
		/// <summary>
		/// Is the IsReadOnly value used if IsIsReadOnlyAnnotated; setting it annotates IsReadOnly
		/// </summary>
		protected bool AnnotatedIsReadOnly { get { return _isReadOnly; } set { _isReadOnly = value; _isIsReadOnlyAnnotated = true; } }
		/// <summary>
		/// This flag is also set when GetValue fails, which turns the property read-only from then
		/// on.
		/// </summary>
		private bool _isIsReadOnlyAnnotated = false;
		/// <summary>
		/// returns true if IsReadOnly should be retrieved from AnnotatedIsReadOnly, otherwise it is retrieved from the OriginalDescriptor
		/// </summary>
		protected bool IsIsReadOnlyAnnotated 
		{ 
			get 
			{ 
				return _isIsReadOnlyAnnotated; 
			} 
		}
		/// <summary>
		/// Clears the IsIsReadOnlyAnnotated
		/// </summary>
		protected void UnAnnotateIsReadOnly()
		{
			_isIsReadOnlyAnnotated = false;
		}
		#endregion

		#region isLocalizable
		private bool _isLocalizable;
		/// <summary>
		/// Is the IsLocalizable of the component if IsIsLocalizableAnnotated
		/// </summary>
		public override bool IsLocalizable
		{
			get 
			{ 
				if (!_isIsLocalizableAnnotated)
					return _originalDescriptor.IsLocalizable;
				else
					return _isLocalizable; 
			}
		}
		/// <summary>
		/// Is the IsLocalizable value used if IsIsLocalizableAnnotated; setting it annotates IsLocalizable
		/// </summary>
		public bool AnnotatedIsLocalizable { get { return _isLocalizable; } set { _isLocalizable = value; _isIsLocalizableAnnotated = true; } }
		private bool _isIsLocalizableAnnotated = false;
		/// <summary>
		/// returns true if IsLocalizable should be retrieved from AnnotatedIsLocalizable, otherwise it is retrieved from the OriginalDescriptor
		/// </summary>
		public bool IsIsLocalizableAnnotated 
		{ 
			get 
			{ 
				return _isIsLocalizableAnnotated; 
			} 
		}
		/// <summary>
		/// Clears the IsIsLocalizableAnnotated
		/// </summary>
		public void UnAnnotateIsLocalizable()
		{
			_isIsLocalizableAnnotated = false;
		}
		#endregion

		#region defaultValue
		private object _defaultValue;
		/// <summary>
		/// Is the DefaultValue of the property if IsDefaultValueAnnotated
		/// </summary>
		public object AnnotatedDefaultValue
		{
			get 
			{ 
				return _defaultValue; 
			} 
			set 
			{ 
				_defaultValue = value; 
			} 
		}
		/// <summary>
		/// returns true if _defaultValue is set
		/// </summary>
		public bool IsDefaultValueAnnotated 
		{
			get 
			{ 
				return _defaultValue != null; 
			} 
		}

		public void UnAnnotateDefaultValue ()
		{
			_defaultValue = null;
		}
		#endregion

		#region non-annotable
		/// <summary>
		/// Is the ComponentType of the component
		/// </summary>
		public override Type ComponentType { get { return _originalDescriptor.ComponentType; } }

		/// <summary>
		/// Is the PropertyType of the component
		/// </summary>
		public override Type PropertyType { get { return _originalDescriptor.PropertyType; } }

		/// <summary>
		/// Is true if the value differs from the annotated DefaultValue, otherwise asks the original descriptor
		/// </summary>
		public override bool CanResetValue(object component)
		{
			if (IsDefaultValueAnnotated)
				return !Equals(GetValue(_component ?? component), _defaultValue);
			return _originalDescriptor.CanResetValue(_component ?? component);
		}

		/// <summary>
		/// Original descriptor's GetValue
		/// </summary>
		public override object GetValue(object component)
		{
			try
			{
				return _originalDescriptor.GetValue(_component ?? component);
			}
			catch (Exception e)
			{
				// A failed read marks the property read-only and returns the exception message as
				// the value, so callers see text instead of an exception.
				AnnotatedIsReadOnly = true;
				return e.Message;
			}
		}
		/// <summary>
		/// Resets to the default value or uses the original descriptor's implementation
		/// </summary>
		public override void ResetValue(object component)
		{
			if (IsDefaultValueAnnotated)
				SetValue(component, _defaultValue);
			else
				_originalDescriptor.ResetValue(_component ?? component);
		}

		/// <summary>
		/// Original Descriptor's SetValue
		/// </summary>
		public override void SetValue(object component, object value)
		{
			_originalDescriptor.SetValue(_component ?? component, value);
		}

		/// <summary>
		/// Returns !true if the default value is in play AND the value is the default value, otherwise calls the original descriptor
		/// </summary>
		public override bool ShouldSerializeValue(object component)
		{
			if (IsDefaultValueAnnotated)
				return !Equals(GetValue(component), _defaultValue);
			return _originalDescriptor.ShouldSerializeValue(_component ?? component);
		}

		/// <summary>
		/// Original descriptor's AddValueChanged
		/// </summary>
		public override void AddValueChanged(object component, EventHandler handler)
		{
			_originalDescriptor.AddValueChanged(_component ?? component, handler);
		}

		/// <summary>
		/// Original descriptor's RemoveValueChanged
		/// </summary>
		public override void RemoveValueChanged(object component, EventHandler handler)
		{
			_originalDescriptor.RemoveValueChanged(_component ?? component, handler);
		}
		#endregion
	}
}
