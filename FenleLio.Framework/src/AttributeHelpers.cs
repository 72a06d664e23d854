/*
 * Declares attributes that other code reads by reflection. Some are plain markers with no data,
 * opting types, fields or methods out of automatic initialization, round-trip testing or
 * deserialization hooks. Others carry data: display names, format strings, localization keys and
 * base names, property order, protobuf subclass field IDs and string semantics.
 * AutoInitializeToValueAttribute acts by itself, writing its stored value into a field, and
 * PropertyOrderPair sorts property names by order number and then by name.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;

namespace FenleLio.Framework
{
	/// <summary>
	/// Marker with no data; its meaning lies wholly in the code that checks for it, as with the
	/// other parameterless attributes below.
	/// </summary>
	[AttributeUsage (AttributeTargets.Class)]
	public class NoAutoRoundTripTestAttribute : Attribute
	{
		public NoAutoRoundTripTestAttribute ()
		{
		}
	}

	[AttributeUsage (AttributeTargets.Class | AttributeTargets.Struct | AttributeTargets.Field)]
	public class NoAutoInitializeAttribute : Attribute
	{
		public NoAutoInitializeAttribute ()
		{
		}
	}

	[AttributeUsage (AttributeTargets.Method)]
	public class NoPrePostDeserializeAttribute : Attribute
	{
		public NoPrePostDeserializeAttribute () 
		{
		}
	}

	[AttributeUsage (AttributeTargets.Class)]
	public class NoCollectionInitializeAttribute : Attribute
	{
		public NoCollectionInitializeAttribute () 
		{ 
		}
	}

	[AttributeUsage (AttributeTargets.Field)]
	public class AutoInitializeToValueAttribute : Attribute
	{
		public AutoInitializeToValueAttribute (string key, object value) 
		{ 
			_key = key;
			_value = value;
		}
		public string Key { get { return _key; } }
		/// <summary>
		/// Virtual so a subclass can supply the value another way; this version writes the
		/// constructor's value into obj through reflection, so fi must belong to obj's type and the
		/// value must be assignable to the field, or SetValue throws.
		/// </summary>
		public virtual void SetFieldValue (object obj, System.Reflection.FieldInfo fi)
		{
			fi.SetValue (obj, _value);
		}

		private object _value;
		/// <summary>
		/// The empty default is always overwritten by the constructor, which stores whatever key it
		/// receives, null included.
		/// </summary>
		private string _key = string.Empty;
	}

	[AttributeUsage (AttributeTargets.Property)]
	public class DisplayNameAttribute : Attribute
	{
		public DisplayNameAttribute (string displayName)
		{
			_displayName = displayName;
		}
		public string DisplayName { get { return _displayName; } }

		private string _displayName;
	}

	/// <summary>
	/// Allowed on every listed target, so a format string can attach to nearly any declaration.
	/// </summary>
	[AttributeUsage (AttributeTargets.Class | AttributeTargets.Struct | AttributeTargets.Enum | 
		AttributeTargets.Constructor | AttributeTargets.Method | AttributeTargets.Property | AttributeTargets.Field | 
		AttributeTargets.Event | AttributeTargets.Interface | AttributeTargets.Parameter | 
		AttributeTargets.Delegate | AttributeTargets.ReturnValue | AttributeTargets.Assembly |	AttributeTargets.Module)]
	public class FormatStringAttribute : Attribute
	{
		public FormatStringAttribute(string formatString)
		{
			_formatString = formatString;
		}
		public string FormatString { get { return _formatString; } }

		private string _formatString;
	}

	/// <summary>
	/// Every setting is an optional named property; both literal text and the matching *Key values
	/// are kept, and nothing here chooses between them.
	/// </summary>
	[AttributeUsage (AttributeTargets.Property)]
	public class GlobalizedPropertyAttribute : Attribute
	{
		public GlobalizedPropertyAttribute () { }

		public string BaseName { get { return _baseName; } set { _baseName = value; } }
		public string Category { get { return _category; } set { _category = value; } }
		public string Description { get { return _description; } set { _description = value; } }
		public string DisplayName { get { return _displayName; } set { _displayName = value; } }
		/// <summary>
		/// Order is 0 when not set.
		/// </summary>
		public int Order { get { return _order; } set { _order = value; } }

		public string CategoryKey { get { return _categoryKey; } set { _categoryKey = value; } }
		public string DescriptionKey { get { return _descriptionKey; } set { _descriptionKey = value; } }
		public string DisplayNameKey { get { return _displayNameKey; } set { _displayNameKey = value; } }

		private string _baseName;
		private string _category;
		private string _description;
		private string _displayName;
		private int _order;

		private string _categoryKey;
		private string _descriptionKey;
		private string _displayNameKey;
	}

	[AttributeUsage (AttributeTargets.Class | AttributeTargets.Interface)]
    public class GlobalizedTypeAttribute : Attribute
    {
        public GlobalizedTypeAttribute() { }

		public string BaseName { get { return _baseName; } set { _baseName = value; } }

		private string _baseName;
	}

	[AttributeUsage (AttributeTargets.Property)]
	public class PropertyOrderAttribute : Attribute
	{
		public PropertyOrderAttribute (int order) { _order = order; }
		public int Order { get { return _order; } }
		private int _order;
	}

	public class PropertyOrderPair : IComparable
	{
		public PropertyOrderPair (string name, int order) { _order = order; _name = name; } 

		/// <summary>
		/// Lower order sorts first; equal orders fall back to string.Compare on the names, which is
		/// culture-sensitive. E.g. ("b",1) precedes ("a",2), and ("a",2) precedes ("b",2). A null
		/// or non-pair argument throws rather than sorting anywhere.
		/// </summary>
		public int CompareTo (object obj) 
		{ 
			PropertyOrderPair item = obj as PropertyOrderPair;
			if (null == item) 
			{
				throw new ArgumentException ("Comparison other could not be cast as a PropertyOrderPair");
			}
			int otherOrder = item._order;
			if (otherOrder == _order)
			{
				string otherName = item._name;
				return string.Compare (_name, otherName);
			}
			else if (otherOrder > _order)
			{
				return -1;
			}
			return 1;
		} 
		public string Name { get { return _name; } }
		public int Order { get { return _order; } }

		private string _name;
		private int _order;
	}

	[AttributeUsage (AttributeTargets.Struct | AttributeTargets.Class)]
	public class ProtoContractSubclassFieldIDAttribute : Attribute
	{
		public ProtoContractSubclassFieldIDAttribute (int fieldID)  { FieldID = fieldID; }
		public int FieldID { get; set; }
	}
	
    public class StringSemanticAttribute: Attribute
    {
        /// <summary>
        /// Also chained by the semantic-only overload, so both start with an empty auxiliary
        /// dictionary.
        /// </summary>
        public StringSemanticAttribute ()
        {
            _semantic = StringSemantic.None;
            _auxiliaryInformation = new Dictionary<string, string> ();
        }
        public StringSemanticAttribute (StringSemantic semantic): this () 
        { 
            _semantic = semantic; 
        }
        /// <summary>
        /// Copies the given entries, so later changes to the caller's dictionary do not reach the
        /// attribute; null yields an empty dictionary.
        /// </summary>
        public StringSemanticAttribute (StringSemantic semantic, 
                                        IDictionary<string, string> auxiliaryInformation)
        {
            _semantic = semantic;
            if (null == auxiliaryInformation)
            {
                _auxiliaryInformation = new Dictionary<string,string> ();
            }
            else
            {
                _auxiliaryInformation = new Dictionary<string,string> (auxiliaryInformation);
            }
        }

        public StringSemantic Semantic { get { return _semantic; } }
        /// <summary>
        /// Returns the live dictionary, so callers can change the attribute's auxiliary data in
        /// place.
        /// </summary>
        public Dictionary<string, string> AuxiliaryInformation { get { return _auxiliaryInformation; } }
        private StringSemantic _semantic;
        private Dictionary<string, string> _auxiliaryInformation;
    }
}
