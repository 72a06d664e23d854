using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Text;

using FenleLio.Framework;
using FenleLio.Framework.Utilities;
using FenleLio.Math;

namespace FenleLio.ProductModel
{
    /// <summary>
    /// A Convenience for configurating FenleLio models that persists and can be displayed in a tree in a graphical user interface.
    /// ConfigurationTuples are a persistable triple (string, string, bool) with the first element being the AssemblyQualifiedTypeName for the class
    /// associated with the data, the second containing the the propertyname/propertyvalue pairs for the runtime properties of the element, and the bool
    /// that is a property that specifies whether or not the tuple is enabled.
    /// </summary>
    [TypeConverter(typeof(SortedGlobalizedObjectConverter))]
    public class ConfigurationTuple : PersistableBase
    {
        private PersistableTuple<string, string, bool> _dataTuple;

        /// <summary>
        /// Default persistable constructor.
        /// </summary>
        public ConfigurationTuple()
        {
            _dataTuple = new PersistableTuple<string, string, bool>();
        }

        /// <summary>
        /// Construct a Configuration Tuple with an assembly qualified type name, property value settings, and indication of whether the configuration is enabled.
        /// </summary>
        /// <param name="assemblyQualifiedTypeName">The fully assembly qualified type for the type that the tuple controls.</param>
        /// <param name="propertyKeyValuePairs">Property settings encoded in a string value. Settings imply properties that will be configured on the object
        /// created with the specified data type. A nominal populated string would look like the following:
        /// "Property1=Value|Property2=60|PropertyAsEnum=EnumValue" 
        /// This implies that the data type specified has Property1 is a string that will be set, Property2 is an integer, and PropertyAsEnum is an enum value for a type specified.
        /// Property settings should be considered case sensitive.
        /// </param>
        /// <param name="enabled">If true, configuration will be used when instantiating objects.</param>
        public ConfigurationTuple(string assemblyQualifiedTypeName, string propertyKeyValuePairs = null, bool enabled = true)
        {
            // A null settings string is stored as empty, so PropertySettings only returns null if
            // it is later set to null or read from stored data.
            _dataTuple = new PersistableTuple<string, string, bool>(assemblyQualifiedTypeName, propertyKeyValuePairs != null ? propertyKeyValuePairs : string.Empty, enabled);
        }

        /// <summary>
        /// Copy constructor.
        /// </summary>
        /// <param name="other"></param>
        public ConfigurationTuple(ConfigurationTuple other)
        {
            // The tuple is cloned rather than shared, so changing the copy's settings or enabled
            // flag leaves the original untouched. The copy starts with its own mutability state,
            // not the source's.
            _dataTuple = other._dataTuple.Clone() as PersistableTuple<string, string, bool>;
        }

        /// <summary>
        /// ParseKeyValuePairs will take the result of PropertySettings and turn it into an enumerable of KeyValuePairs, with the
        /// string associated with the Key property of each KeyValuePair being the property's name in the containing data type, and the value string containing
        /// the property's value.
        /// </summary>
        /// <param name="propertyKeyValuePairs">Property settings encoded in a string value. Settings imply properties that will be configured on the object
        /// created with the specified data type. A nominal populated string would look like the following:
        /// "Property1=Value|Property2=60|PropertyAsEnum=EnumValue" 
        /// Property settings should be considered case sensitive.
        /// </param>
        /// <returns>Returns an enumerable of KeyValuePairs whose Key strings represent property names and Value strings represents the new value that should be set by type converter.</returns>
        public static IEnumerable<KeyValuePair<string,string>> ParseKeyValuePairs(string propertyKeyValuePairs)
        {
            if (!string.IsNullOrEmpty(propertyKeyValuePairs))
            {
                // Empty segments, such as those from "a=1||b=2" or a trailing '|', are dropped.
                // There is no escaping, so a value that contains '|' gets split into separate
                // entries.
                string[] tokenPair = propertyKeyValuePairs.Split(new char[] { '|' }, StringSplitOptions.RemoveEmptyEntries);
                foreach (string iterPair in tokenPair)
                {
                    // The first '=' splits the pair, so in "A=x=y" the key is "A" and the value is
                    // "x=y". A segment with no '=' is skipped without any error.
                    int equals = iterPair.IndexOf('=');
                    if (equals >= 0)
                    {
                        // Only the key is trimmed. Whitespace in the value is kept as written, so
                        // "A = 5" gives the value " 5".
                        string key = iterPair.Substring(0, equals).Trim();
                        // Equals found at the last index gives an empty value, not a skipped
                        // entry.
                        string value = iterPair.Substring(equals + 1);
                        yield return new KeyValuePair<string,string>(key, value);
                    }
                }
            }
        }

        /// <summary>
        /// CreatePropertySettingsString is static utility function to create a PropertySettings string ready to be passed to the constructor of a ConfigurationTuple
        /// from a list of property name value KeyValuePairs. The key should be the field name of the property, the value should be the value of the property.
        /// </summary>
        /// <param name="propertySettings">An enumerable collection of property settings that will be formatted into the string representation.</param>
        /// <returns>Returns the formatted property string.</returns>
        public static string CreatePropertySettingsString(IEnumerable<KeyValuePair<string, object>> propertySettings)
        {
            StringBuilder builder = new StringBuilder();
            foreach (KeyValuePair<string, object> iterProp in propertySettings)
            {
                // Each value goes through ToString with no escaping, so a value containing '|' or
                // '=' will not parse back unchanged. A null value throws here.
                builder.AppendFormat("{0}={1}|", iterProp.Key, iterProp.Value.ToString());
            }
            if (builder.Length > 0)
            {
                // This removes the trailing separator, so {A:1, B:2} gives "A=1|B=2". An empty
                // input gives an empty string.
                builder.Remove(builder.Length - 1, 1);
            }
            return builder.ToString();
        }

        #region Properties
        /// <summary>
        /// The .NET Type of the underlying data.
        /// </summary>
        public Type DataType
        {
            get 
            { 
                // Type.GetType returns null for a name it cannot resolve, which is reported here
                // as an exception rather than as a null Type. A null or empty stored name fails
                // the same way.
                Type type = Type.GetType(_dataTuple.Item1);
                if (null == type)
                {
                    throw new InvalidProgramException(ExceptionStringHelper.FormatExceptionString(this, "Data type " + _dataTuple.Item1 + " not valid type"));
                }
                return type;
            }
        }

        /// <summary>
        /// The fully assembly qualified type of the data type represented by the Configuration data.
        /// </summary>
        public string DataTypeAssemblyQualifiedName
        {
            get { return _dataTuple.Item1; }
        }

        /// <summary>
        /// A string providing the settings or property configuration for the type associated with this configuration data.
        /// </summary>
        public string PropertySettings
        {
            get
            {
                return _dataTuple.Item2;
            }
            set
            {
                // Locked tuples reject all changes. The change notification is raised only after
                // the stored value has actually been updated.
                if (Mutability.IsImmutable)
                {
                    throw new InvalidOperationException(ExceptionStringHelper.FormatExceptionString(this, "Attempt to change state of an immutable object."));
                }
                _dataTuple.Item2 = value;
                RaiseNotifyPersistablePropertyChanged("PropertySettings");
            }
        }

        /// <summary>
        /// A boolean whether to use this configuration information.
        /// </summary>
        public bool IsEnabled
        {
            get
            {
                return _dataTuple.Item3;
            }
            set
            {
                if (Mutability.IsImmutable)
                {
                    throw new InvalidOperationException(ExceptionStringHelper.FormatExceptionString(this, "Attempt to change state of an immutable object."));
                }
                _dataTuple.Item3 = value;
                RaiseNotifyPersistablePropertyChanged("IsEnabled");
            }
        }
        #endregion Properties

        #region IPersistable implementation

        /// <summary>
        /// (Noninherited public method) Custom deserialization for this class. All types need to deserialize their members in a very specific way.
        /// </summary>
        /// <param name="reader">The type reader stream where the serialized info resides.</param>
        public override void DeserializeCompoundTypeMembers(IFenleLioCompoundTypeReader reader)
        {
            base.DeserializeCompoundTypeMembers(reader);
            // This reads into the existing tuple instance instead of replacing it, and the name
            // "DataTuple" must match the one used in SerializeCompoundTypeMembers.
            reader.ReadSerializableInstance("DataTuple", _dataTuple);
        }

        /// <summary>
        /// (Noninherited public method) Custom serialization. All types need to serialize their members in a very specific way.
        /// </summary>
        /// <param name="writer">The type writer stream where to serialize the info.</param>
        public override void SerializeCompoundTypeMembers(IFenleLioCompoundTypeWriter writer)
        {
            base.SerializeCompoundTypeMembers(writer);
            writer.WriteSerializableInstance("DataTuple", _dataTuple);
        }
        #endregion IPersistable implementation

        #region Immutability
        /// <summary>
        /// Will return true if instance can be made immutable.
        /// </summary>
        [Browsable(false)]
        public override bool CanMakeImmutable
        {
            get
            {
                return true;
            }
        }

        /// <summary>
        /// Makes this instance immutable and returns whether it is now immutable.
        /// </summary>
        /// <returns></returns>
        public override bool MakeImmutable()
        {
            // Locking cannot be undone from this class because it replaces the mutability state
            // outright. It always reports success.
            _mutability = new Mutability(MutabilityState.Immutable);
            return Mutability.IsImmutable;
        }
        #endregion Immutability

        #region descriptor management
        /// <summary>
        /// GetProperties when immutable will present read only property descriptors.
        /// </summary>
        /// <returns></returns>
        public override PropertyDescriptorCollection GetProperties()
        {
            return GetProperties(null);
        }

        /// <summary>
        /// GetProperties when immutable will present read only property descriptors.
        /// </summary>
        /// <returns></returns>
        public override PropertyDescriptorCollection GetProperties(Attribute[] attributes)
        {
            // While mutable, the normal descriptors are returned. Once locked, every descriptor is
            // wrapped as read-only, so property grids cannot edit it either.
            if (Mutability.IsMutable)
            {
                return base.GetProperties(attributes);
            }
            else
            {
                List<PropertyDescriptor> results = new List<PropertyDescriptor>();
                foreach (PropertyDescriptor iterDescriptor in base.GetProperties(attributes))
                {
                    //Not safe to provide a way to make settable because they are potentially shared by chaperoned objects that should have immutable configuration.
                    results.Add(new ReadOnlyPropertyDescriptor(iterDescriptor, null));
                }
                return new PropertyDescriptorCollection(results.ToArray());
            }
        }
        #endregion descriptor management
    }
}
