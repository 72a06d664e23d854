using static FenleLio.Framework.Utilities.ReflectionComparison;

namespace FenleLio.Framework.Business;

/// <summary>
/// An object that represents a type with filtering information based on the values of the objects properties.
/// </summary>
public class ObjectQualifier : PersistableBase
{
	#region Private Classes
	/// <summary>
	/// Carrier that persists the qualifiers as plain string pairs, because the live map holds
	/// PropertyInfo values that cannot be written directly.
	/// </summary>
	class QualifiersSerializer : IFenleLioSerializable
	{
		#region Private Methods
		public void PreDeserialize()
		{
		}
		#endregion

		#region Public IQualifier Members
		public IDictionary<string, string> Qualifiers => _qualifiers;
		#endregion

		#region Constructors
		public QualifiersSerializer()
		{
			_qualifiers = [];
		}

		/// <summary>
		/// The given dictionary is kept by reference, not copied.
		/// </summary>
		public QualifiersSerializer(Dictionary<string, string> kvp)
		{
			_qualifiers = kvp;
		}
		#endregion

		#region IPersistable Members
		public void DeserializeSimpleTypeMembers(IFenleLioSimpleTypeReader reader)
		{
		}

		public void DeserializeCompoundTypeMembers(IFenleLioCompoundTypeReader reader)
		{
			_qualifiers.Clear();
			reader.ReadGenericDictionary("Qualifiers", _qualifiers);
		}

		public void PostDeserialize()
		{
		}

		public void SerializeSimpleTypeMembers(IFenleLioSimpleTypeWriter writer)
		{
		}

		public void SerializeCompoundTypeMembers(IFenleLioCompoundTypeWriter writer)
		{
			writer.WriteGenericDictionary("Qualifiers", _qualifiers);
		}
		#endregion

		#region Private Fields
		Dictionary<string, string> _qualifiers;
		#endregion
	}
	#endregion

	#region Private Methods
	/// <summary>
	/// Converts a persisted string back to the property's own type so that AddQualifier's
	/// exact-type check passes.
	/// </summary>
	private void ParseAndAddQualifierInvariantCulture(string qualKey, string qualValue)
	{
		// Both key and value must be non-empty; either one missing throws.
		if (string.IsNullOrEmpty(qualValue) || string.IsNullOrEmpty(qualKey))
		{
			throw new ArgumentException("Attribute cannot be null.");
		}

		// This needs QualifiedType to be set already, which is why the type is read as a simple
		// member before the compound qualifiers.
		PropertyInfo pi = QualifiedType!.GetProperty(qualKey)!;
		if (pi != null)
		{
			object? qualifier = null;
			// The switch goes on the bare type name, so any type not listed is kept as a string.
			// AddQualifier then rejects it unless the property really is a string.
			switch (pi.PropertyType.Name)
			{
				case nameof(String):
				default:
					qualifier = qualValue;
					break;
				case nameof(UInt32):
					// When parsing fails the qualifier stays null and the entry is dropped without
					// error. For example, "abc" on an Int32 property is lost.
					if (RoundTrip.TryParseRoundTrip(qualValue, out uint uInt32))
					{
						qualifier = uInt32;
					}

					break;
				case nameof(Int32):
					if (RoundTrip.TryParseRoundTrip(qualValue, out int int32))
					{
						qualifier = int32;
					}

					break;
				case nameof(Decimal):
					if (RoundTrip.TryParseRoundTrip(qualValue, out decimal dec))
					{
						qualifier = dec;
					}

					break;
				case nameof(Double):
					if (RoundTrip.TryParseRoundTrip(qualValue, out double dbl))
					{
						qualifier = dbl;
					}

					break;
				case nameof(Boolean):
					if (RoundTrip.TryParseRoundTrip(qualValue, out bool boolean))
					{
						qualifier = boolean;
					}

					break;
			}

			if (qualifier != null)
				AddQualifier(qualKey, qualifier);
		}
	}
	#endregion

	#region Constructors
	/// <summary>
	/// Initialize a new ObjectQualifier instance.
	/// </summary>
	public ObjectQualifier()
	{
		_targetType = null;
		_qualifiers = [];
	}

	/// <summary>
	/// Initialize a new ObjectQualifier instance.
	/// </summary>
	/// <param name="targetType">The targeted type for filtering information.</param>
	public ObjectQualifier(Type targetType)
	{
		_targetType = targetType;
		_qualifiers = [];
	}

	/// <summary>
	/// Initialize a new ObjectQualifier instance.
	/// </summary>
	/// <param name="targetType">The targeted type for filtering information.</param>
	/// <param name="qualifers">An existing list of qualification information.</param>
	public ObjectQualifier(Type targetType, Dictionary<string, object> qualifers)
	{
		_targetType = targetType;
		_qualifiers = [];
		// Entries whose value type does not exactly match the property type are skipped without
		// error, because AddQualifier returns false for them.
		foreach (string key in qualifers.Keys)
		{
			AddQualifier(key, qualifers[key]);
		}
	}
	#endregion

	#region Public Methods
	/// <summary>
	/// Retreive the target Type of this ObjectQualifier instance.
	/// </summary>
	public Type? QualifiedType => _targetType;

	/// <summary>
	/// Check if a given type matches this qualifiers type.
	/// </summary>
	/// <param name="type">Type to be tested.</param>
	/// <returns></returns>
	public bool IsTypeOf(Type type)
	{
		// Make sure we test both to see if the type is ancestor of the qualified type
		// and if the qualified type is an interface against the tested type.
		if (_targetType == type ||
				type.IsAssignableFrom(_targetType))
			return true;

		// True when the tested type equals the target type or is a base class or interface of it.
		return false;
	}

	/// <summary>
	/// Add a qualifying property value.
	/// </summary>
	/// <param name="propertyName">Name of the property.</param>
	/// <param name="propertyValue">Value of Qualifying propery.</param>
	/// <returns>Flag to indicate if the qualifier was successfully added.</returns>
	public bool AddQualifier(string propertyName, object propertyValue)
	{
		// Do we already contain this qualifier
		if (!_qualifiers.ContainsKey(propertyName))
		{
			// Check to make sure the property name exists as well as the type
			PropertyInfo pi = _targetType!.GetProperty(propertyName)!;
			// The match must be exact: a boxed int for a long property, or a derived instance for
			// a base-typed property, is rejected.
			if (pi != null && pi.PropertyType == propertyValue.GetType())
			{
				// The PropertyInfo is cached with the value so that matching need not look it up
				// again.
				_qualifiers.Add(propertyName, new KeyValuePair<PropertyInfo, object?>(pi, propertyValue));
				return true;
			}
		}
		// False for a duplicate name, an unknown property or a type mismatch. An existing
		// qualifier is never overwritten.
		return false;
	}

	/// <summary>
	/// Remove a qualifier from this ObjectQualifier instance.
	/// </summary>
	/// <param name="propertyName">Name of the qauilifier to remove.</param>
	/// <returns>Flag indicating sucess or failue.</returns>
	public bool RemoveQualifier(string propertyName)
	{
		return _qualifiers.Remove(propertyName);
	}

	/// <summary>
	/// Retrieve the number of qualifier in this ObjecctQualifier instance.
	/// </summary>
	public int QualifierCount => _qualifiers.Count;

	/// <summary>
	/// Retrieve the list of qualified properties.
	/// </summary>
	public string[] GetQualiferKeys()
	{
		var arr = new string[_qualifiers.Count];
		_qualifiers.Keys.CopyTo(arr, 0);
		return arr;
	}

	/// <summary>
	/// Check if a given qualifier exists.
	/// </summary>
	/// <param name="propertyName">Name of the qualifier in question.</param>
	/// <returns>Flag indicating existance of the qualifier.</returns>
	public bool ContainsQualifier(string propertyName)
	{
		return _qualifiers.ContainsKey(propertyName);
	}

	/// <summary>
	/// Retrieve the value of a given qualifier.
	/// </summary>
	/// <param name="propertyName">Name of the qualifier to return.</param>
	/// <returns>The value of the returned qualifier.</returns>
	public object? GetQualifierValue(string propertyName)
	{
		if (_qualifiers.ContainsKey(propertyName))
		{
			// Returns null both for an absent qualifier and for a stored null, so callers cannot
			// tell them apart.
			return _qualifiers[propertyName].Value;
		}

		return null;
	}
	#endregion

	#region IPersistable Members
	/// <summary>
	/// Deserialize the values from a serializaiton stream
	/// into this instance.
	/// </summary>
	/// <param name="reader">Serialziation stream to populate from.</param>
	public override void DeserializeSimpleTypeMembers(IFenleLioSimpleTypeReader reader)
	{
		base.DeserializeSimpleTypeMembers(reader);
		reader.ReadValue("qualifiedType", out _targetType!);
	}

	/// <summary>
	/// Deserialize the values from a serializaiton stream
	/// into this instance.
	/// </summary>
	/// <param name="reader">Serialziation stream to populate from.</param>
	public override void DeserializeCompoundTypeMembers(IFenleLioCompoundTypeReader reader)
	{
		base.DeserializeCompoundTypeMembers(reader);
		// Old qualifiers are cleared even when the stream holds no "Qualifiers" entry.
		_qualifiers.Clear();
		if (reader.ReadAndCreateInstance<QualifiersSerializer>("Qualifiers", out IFenleLioSerializable? qual))
		{
			if (qual is QualifiersSerializer qs)
			{
				foreach (KeyValuePair<string, string> qualData in qs.Qualifiers)
				{
					if (!(string.IsNullOrEmpty(qualData.Key) || string.IsNullOrEmpty(qualData.Value)))
					{
						ParseAndAddQualifierInvariantCulture(qualData.Key, qualData.Value);
					}
				}
			}
		}
	}

	/// <summary>
	/// Serialize the values of this instance into a serialization stream.
	/// </summary>
	/// <param name="writer">Serialization stream to be written to.</param>
	public override void SerializeSimpleTypeMembers(IFenleLioSimpleTypeWriter writer)
	{
		base.SerializeSimpleTypeMembers(writer);
		writer.WriteValue("qualifiedType", _targetType);
	}

	/// <summary>
	/// Serialize the values of this instance into a serialization stream.
	/// </summary>
	/// <param name="writer">Serialization stream to be written to.</param>
	public override void SerializeCompoundTypeMembers(IFenleLioCompoundTypeWriter writer)
	{
		base.SerializeCompoundTypeMembers(writer);
		var kvp = new Dictionary<string, string>();
		foreach (KeyValuePair<string, KeyValuePair<PropertyInfo, object?>> item in _qualifiers)
		{
			// Each value is stored as a round-trip string so that
			// ParseAndAddQualifierInvariantCulture can parse it back to the same value.
			kvp.Add(item.Key, RoundTrip.ConvertToRoundTripString(item.Value.Value)!);
        }
		var qual = new QualifiersSerializer(kvp);
		writer.WriteSerializableInstance("Qualifiers", qual, false);
	}
	#endregion

	#region Private Fields
	/// <summary>
	/// The target type is excluded from auto-initialization because it comes either from the
	/// constructor or from deserialization.
	/// </summary>
	[NoAutoInitialize]
	Type? _targetType;  // The type of objects that are to be filtered
	[NoAutoInitialize]
	Dictionary<string, KeyValuePair<PropertyInfo, object?>> _qualifiers;  // A list of property names with corresponding values to filter
	#endregion
}
