using System;
using System.Collections;
using System.Collections.Generic;
using System.IO.Compression;
using System.Linq;
using System.Reflection;
using System.Runtime.InteropServices;
using System.Xml;

namespace FenleLio.Framework
{
    /// <summary>
    /// Reads simple members from attributes of the current element and compound members from child
    /// elements, moving forward only. Each compound read expects the cursor on the element's start
    /// tag and leaves it past that element.
    /// </summary>
    public class FenleLioXmlReader : IFenleLioSimpleTypeReader, IFenleLioCompoundTypeReader, IDisposable
    {
        private IDatabase? _database;

        public IDatabase? Database { get { return _database; } }
        /// <summary>
        /// When set, every Mutability read is forced to Mutable regardless of the stored state.
        /// Nested readers inherit the setting.
        /// </summary>
        private bool _makeAllObjectsMutable;

        private System.Xml.XmlReader? _reader;
        public System.Xml.XmlReader? XmlReader { get { return _reader; } }

        /// <summary>
        /// Copied into every subtree reader in DeserializeInstance and the collection readers.
        /// </summary>
        [NoAutoInitialize]
        private bool _skipPrePostDeserialize;

        /// <summary>
        /// The ListDelimeter setter writes into this array in place. Every later split therefore
        /// uses the new character, while the "||" escape handling stays tied to '|'.
        /// </summary>
        private char[] _attributeListDelimeter = { '|' }; // member var so we don't reallocate a new array for each list access.
        /// <summary>
        /// A list token equal to this marker stands for an empty string. Plain empty tokens are
        /// discarded by the split in GetAttributeListTokens.
        /// </summary>
        const string _nullString = "(NULL)";
        /// <summary>
        /// Escape for a literal "(NULL)" item, turned back into _nullString after splitting.
        /// </summary>
        const string _doubleNullString = "(NULL)(NULL)";

        #region construction

        public FenleLioXmlReader(IDatabase? database, System.Xml.XmlReader xmlReader)
        {
            _database = database;
            _reader = xmlReader;
        }

        public FenleLioXmlReader(IDatabase? database, System.Xml.XmlReader xmlReader, bool makeAllObjectsMutable)
            : this(database, xmlReader)
        {
            _makeAllObjectsMutable = makeAllObjectsMutable;
        }

        /// <summary>
        /// Every nested read (instances, dictionaries, collections) gets its reader from here. A
        /// derived reader type that overrides this keeps its own type in nested reads.
        /// </summary>
        protected virtual FenleLioXmlReader? CreateSubtreeReader(IDatabase? database, System.Xml.XmlReader xmlReader, bool makeAllObjectsMutable)
        {
            return new FenleLioXmlReader(database, xmlReader, makeAllObjectsMutable);
        }

        #endregion
        #region low-level

        /// <summary>
        /// Reads one instance from the element under the cursor through a subtree reader. Any
        /// exception is swallowed: the element is skipped and false returned, so one bad instance
        /// does not derail the caller's read.
        /// </summary>
        protected bool DeserializeInstance(IFenleLioSerializable instance)
        {
            bool retVal = true;
            try
            {
                // Note: Since deserialization is a forward reading process, we can optimize by 
                // streaming a subtree. If we make a substream but don't fully read it, it
                // will chew through some CPU cycles skipping the unread elements. If there are
                // lots of smaller elements this will have a significant but not trivial penalty.

                using (FenleLioXmlReader subreader = CreateSubtreeReader(Database, XmlReader.ReadSubtree(), _makeAllObjectsMutable)) // Use a chunk of stream for the reader
                {
                    // The flag and the mutability setting are carried into every nested reader, so
                    // they hold for the whole depth of the read.
                    subreader._skipPrePostDeserialize = _skipPrePostDeserialize;
                    // A subtree reader starts before its root node, so this first Read is what
                    // puts it on the instance's start tag. Attribute reads before this would find
                    // nothing.
                    subreader.XmlReader.Read(); // Advance onto the instance's start tag.

                    // With _skipPrePostDeserialize set, a hook is still called unless its method
                    // is marked with NoPrePostDeserializeAttribute. Without the flag, both hooks
                    // always run.
                    if (_skipPrePostDeserialize)
                    {
                        object[] attrs = instance.GetType().GetMethod(nameof(IFenleLioSerializable.PreDeserialize)).GetCustomAttributes(typeof(NoPrePostDeserializeAttribute), true);
                        if (attrs == null || attrs.Length == 0)
                        {
                            instance.PreDeserialize();
                        }
                    }
                    else
                    {
                        instance.PreDeserialize();
                    }

                    instance.DeserializeSimpleTypeMembers(subreader);
                    // DeserializeSimpleTypeMembers may leave the cursor on an attribute.
                    // MoveToElement puts it back on the element so the Read below steps into child
                    // content, not past an attribute.
                    subreader.XmlReader.MoveToElement(); // Back to the element itself, so we can test for compound types...

                    // For an empty element such as <X/>, the subtree holds no more nodes. Read
                    // returns false and compound members are not read at all.
                    if (subreader.XmlReader.Read())
                    {
                        if (subreader.XmlReader.IsStartElement())
                        {
                            instance.DeserializeCompoundTypeMembers(subreader);
                        }
                    }

                    if (_skipPrePostDeserialize)
                    {
                        object[] attrs = instance.GetType().GetMethod(nameof(IFenleLioSerializable.PostDeserialize)).GetCustomAttributes(typeof(NoPrePostDeserializeAttribute), true);
                        if (attrs == null || attrs.Length == 0)
                        {
                            instance.PostDeserialize();
                        }
                    }
                    else
                    {
                        instance.PostDeserialize();
                    }
                }
                // Disposing the subtree reader leaves this reader on the instance's end tag, or on
                // the element itself when it was empty. This Read moves past it so the caller's
                // next lookup starts at the following sibling.
                XmlReader.Read(); // Advance past end node, as we previously only "approached" it in the subtree.
            }
            catch
            {
                // Something failed. Make sure we read to the next valid element. XmlReader.Read() can throw
                // after a failed read operation, so we should catch it here to make the reader more robust.
                XmlReader.Skip();
                retVal = false;
            }

            return retVal;
        }

        #region thread management

        /// <summary>
        /// Uses the collection's SyncRoot when it has one. A collection that is not an ICollection
        /// gets a fresh object on every call, and that lock orders nothing with other threads.
        /// </summary>
        protected object GetLockObject(System.Collections.ICollection? collection)
        {
            object? lockObj = null;
            if (collection != null)
            {
                lockObj = collection.SyncRoot;
            }

            if (lockObj == null)
            {
                lockObj = new object();
            }

            return lockObj;
        }

        #endregion

        #region collections and enumeration parsing utility methods

        /// <summary>
        /// Unlike _attributeListDelimeter, this hands out a fresh one-element array on each get, so
        /// callers may keep or change it freely.
        /// </summary>
        public char[] ListDelimeterArray { get { return new char[] { ListDelimeter }; } }

        public char ListDelimeter
        {
            get { return _attributeListDelimeter[0]; }
            protected set { _attributeListDelimeter[0] = value; }
        }

        protected string[]? GetAttributeListTokens(string name)
        {
            // attr list elements are delimited by |, a doubled || stands for a literal |
            string? attrText = GetAttributeValueString(name);
            // A missing attribute and an empty one both give null here. Callers therefore cannot
            // tell an empty list from an absent one, and they leave the target collection
            // untouched in both cases.
            if (string.IsNullOrEmpty(attrText)) { return null; }  // empty string output -- don't process. -- return null, don't clear output.

            // otherwise output some values:
            var tokens = attrText.Replace("||", "\x1B").Split(_attributeListDelimeter, StringSplitOptions.RemoveEmptyEntries);
            // Unescape delimiters, map the NULL markers back to empty and literal strings
            for (int i = 0; i < tokens.Length; i++)
            {
                // Worked example: "a||b|(NULL)|(NULL)(NULL)" becomes "a\x1Bb|(NULL)|(NULL)(NULL)",
                // splits into three tokens, and ends as "a|b", "" and "(NULL)". Empty entries are
                // dropped by the split, so an empty string item only survives when written as
                // "(NULL)".
                tokens[i] = tokens[i].Replace("\x1B", "|");
                if (_nullString == tokens[i]) { tokens[i] = string.Empty; }
                else if (_doubleNullString == tokens[i]) { tokens[i] = _nullString; }
            }

            return tokens;
        }

        /// <summary>
        /// Returns null when the attribute is absent. A null reader or an empty name throws.
        /// </summary>
        protected string? GetAttributeValueString(string name)
        {
            if (XmlReader == null)
            {
                throw new System.NullReferenceException("XmlReader not initialized");
            }

            if (string.IsNullOrEmpty(name))
            {
                throw new System.ArgumentException("Cannot be null or empty.", nameof(name));
            }

            return XmlReader.GetAttribute(name);
        }

        #endregion

        #endregion
        #region IFenleLioReadHelper Members

        /// <summary>
        /// Looked up by nameof through reflection in ReadKeyOrValue with NonPublic | Static
        /// binding, then closed over the stored type. Its name, staticness and accessibility must
        /// stay matched to that lookup.
        /// </summary>
        [Obfuscation(Exclude = true, Feature = "renaming", ApplyToMembers = true)]
        private static bool ReflectionCallTryParseRoundTripString<T>(string tmpData, out T t) => RoundTrip.TryParseRoundTripString<T>(tmpData, out t);

        /// <summary>
        /// Reads one Key or Value element of a dictionary item. A KVPType attribute overrides
        /// actualType. A stored type not assignable to T fails with default. Otherwise the text
        /// comes from KVPData, or the element is read as a serializable instance.
        /// </summary>
        private bool ReadKeyOrValue<T>(string elemName, out T? t, Type? actualType)
        {
            // The current element is tested first because ReadToFollowing searches forward from
            // the current node. It would skip a Key or Value the cursor already sits on.
            if (XmlReader.Name == elemName || XmlReader.ReadToFollowing(elemName)) // skip whitespace, get to the element.
            {
                // If this element has an explicit type, use it.
                Type? tmp;
                if (!this.ReadValue("KVPType", out tmp))
                {
                    // If it has no explicit type, fall back on what the key or value type is on the dictionary.
                    tmp = actualType;
                }

                if (tmp != null && !typeof(T).IsAssignableFrom(tmp))
                {
                    // The stored type must be usable as the key or value type of the dictionary.
                    t = default(T);
                    return false;
                }

                string? type;
                // KVPData is only consulted when a type is known, either from KVPType or from the
                // dictionary-level key or value type. With neither, the element is treated as a
                // serializable instance.
                if (tmp != null && this.ReadValue("KVPData", out type))
                {
                    // Example: for an IDictionary<string, object> whose Value carries KVPType int,
                    // parsing with T = object would not yield an int. The helper is instead
                    // invoked with T = int and the boxed result is cast to object.
                    if (typeof(T) != tmp)
                    {
                        // Value types will fail unless we exactly match T and the serialized type. We can try to reflection invoke
                        // the right overload of ReadValue, or we can invoke RoundTrip.TryParseRoundTrip and specify the round-trip
                        // type at that level and fix the return type by casting it.

                        MethodInfo roundTripMethodInfo = GetType().GetMethod(nameof(ReflectionCallTryParseRoundTripString), BindingFlags.NonPublic | BindingFlags.Static);
                        roundTripMethodInfo = roundTripMethodInfo!.MakeGenericMethod(tmp); // We need to actually invoke this with T = tmp. It does not have that templatized type info otherwise.
                        // MethodBase.Invoke copies out-parameter values back into the argument
                        // array. After the call objs[1] holds the parsed value, boxed as the
                        // stored type.
                        object?[] objs = new object?[] { type, null };
                        if ((bool)roundTripMethodInfo.Invoke(null, objs)!)
                        {
                            t = (T?)objs[1]; // LH objects modified to return the value we want in [1]!
                            return true;
                        }
                    }
                    else if (RoundTrip.TryParseRoundTripString<T>(type, out t))
                    {
                        return true;
                    }
                }
                else
                {
                    IFenleLioSerializable? inst;
                    if (ReadAndCreateSerializableInstance(elemName, tmp, out inst))
                    {
                        t = (T?)inst;
                        return true;
                    }
                }
                // When no type is known and nothing could be read, the entry counts as read with a
                // default value rather than as a failure.
                if (tmp == null)
                {
                    t = default(T);
                    return true;
                }
            }

            t = default(T);
            return false;
        }

        /// <summary>
        /// An element with a thMoniker attribute is a reference and is resolved through
        /// BindToObject instead of being created. A bound object that is not IFenleLioSerializable
        /// gives a null instance with BindToObject's result.
        /// </summary>
        private bool ReadAndCreateSerializableInstance(string name, Type? type, out IFenleLioSerializable? serializableInstance)
        {
            if (string.IsNullOrEmpty(name)) { throw new System.ArgumentException("Cannot be null or empty", nameof(name)); }
            serializableInstance = null;
            const string thMonikerPropType = "thMoniker";
            if (name == XmlReader.Name && XmlReader.IsStartElement()) // point at a "Value" element.
            {
                object? o = null;
                IFenleLioMoniker? thMoniker = null;

                if (ReadValue(thMonikerPropType, out thMoniker) && thMoniker != null)
                {
                    object? o2 = null;
                    bool retVal = thMoniker.BindToObject(out o2);
                    serializableInstance = o2 as IFenleLioSerializable;
                    return retVal; // The element is a reference; resolve it through the moniker.
                }

                if (SerializationHelper.ReadAndCreateDefaultInstance(this, type!, out o))
                {
                    if (o == null) // found a "null" instance -- we're done here...
                    {
                        // No DeserializeInstance runs for a null instance, so its tag has to be
                        // consumed here.
                        XmlReader.Read(); // Advance past the "null" instance tag.
                        return true;
                    }

                    serializableInstance = o as IFenleLioSerializable;
                    // ReadInstance consumes the element, success or not.
                    return ReadInstance(serializableInstance!);
                }
            }
            return false;
        }

        /// <summary>
        /// When we know the actual type for this element, use this function, rather than the
        /// other one, to ensure we don't stomp objects of derived types declared with containment
        /// types of base kinds.
        /// </summary>
        public bool ReadInstance(IFenleLioSerializable instance)
        {
            if (XmlReader == null)
            {
                throw new System.NullReferenceException("XmlReader not initialized");
            }

            if (instance == null)
            {
                throw new System.ArgumentNullException(nameof(instance));
            }

            return DeserializeInstance(instance);
        }

        #region Inline types

        /// <summary>
        /// The inline readers return false when the attribute is absent or its text does not parse
        /// as the requested type.
        /// </summary>
        public bool ReadValue(string name, out byte value)
        {
            return RoundTrip.TryParseRoundTrip(GetAttributeValueString(name), out value);
        }
        public bool ReadValue(string name, out sbyte value)
        {
            return RoundTrip.TryParseRoundTrip(GetAttributeValueString(name), out value);
        }

        public bool ReadValue(string name, out short value)
        {
            return RoundTrip.TryParseRoundTrip(GetAttributeValueString(name), out value);
        }

        public bool ReadValue(string name, out ushort value)
        {
            return RoundTrip.TryParseRoundTrip(GetAttributeValueString(name), out value);
        }

        public bool ReadValue(string name, out int value)
        {
            return RoundTrip.TryParseRoundTrip(GetAttributeValueString(name), out value);
        }

        public bool ReadValue(string name, out uint value)
        {
            return RoundTrip.TryParseRoundTrip(GetAttributeValueString(name), out value);
        }

        public bool ReadValue(string name, out long value)
        {
            return RoundTrip.TryParseRoundTrip(GetAttributeValueString(name), out value);
        }

        public bool ReadValue(string name, out ulong value)
        {
            return RoundTrip.TryParseRoundTrip(GetAttributeValueString(name), out value);
        }

        public bool ReadValue(string name, out char value)
        {
            return RoundTrip.TryParseRoundTrip(GetAttributeValueString(name), out value);
        }

        public bool ReadValue(string name, out float value)
        {
            return RoundTrip.TryParseRoundTrip(GetAttributeValueString(name), out value);
        }

        public bool ReadValue(string name, out double value)
        {
            return RoundTrip.TryParseRoundTrip(GetAttributeValueString(name), out value);
        }

        public bool ReadValue(string name, out bool value)
        {
            return RoundTrip.TryParseRoundTrip(GetAttributeValueString(name), out value);
        }

        public bool ReadValue(string name, out decimal value)
        {
            return RoundTrip.TryParseRoundTrip(GetAttributeValueString(name), out value);
        }

        public bool ReadValue(string name, out Guid value)
        {
            return RoundTrip.TryParseRoundTrip(GetAttributeValueString(name), out value);
        }

        public bool ReadValue(string name, out DateTime value)
        {
            return RoundTrip.TryParseRoundTrip(GetAttributeValueString(name), out value);
        }

        public bool ReadValue(string name, out Type? value)
        {
            return RoundTrip.TryParseRoundTrip(GetAttributeValueString(name), out value);
        }

        /// <summary>
        /// Absent gives an empty string and false. A present but empty attribute gives an empty
        /// string and true.
        /// </summary>
        public bool ReadValue(string name, out string value)
        {
            value = GetAttributeValueString(name)!;
            if (value == null)
            {
                value = string.Empty;
                return false;
            }
            return true;
        }

        public bool ReadValue<T>(string name, out T value)
        {
            string? attrValue = GetAttributeValueString(name);
            // Strings take the raw attribute text and bypass round-trip parsing.
            if (typeof(T).Equals(typeof(string)))
            {
                if (attrValue == null) { value = (T)(object)string.Empty; return false; }
                value = (T)(object)attrValue;
                return true;
            }

            return RoundTrip.TryParseRoundTripString(attrValue!, out value);
        }

        public bool ReadValue(string name, Type valType, out object? value)
        {
            string? attrValue = GetAttributeValueString(name);
            // Same string special case as the generic overload, chosen by valType at run time.
            if (valType.Equals(typeof(string)))
            {
                if (attrValue == null) { value = (string.Empty); return false; }
                value = attrValue;
                return true;
            }

            return RoundTrip.TryParseRoundTripString(attrValue!, valType, out value);
        }

        /// <summary>
        /// The returned success reflects the attribute read even when the stored state is
        /// overridden by _makeAllObjectsMutable.
        /// </summary>
        public bool ReadValue(string name, out Mutability value)
        {
            MutabilityState protectionState = MutabilityState.Mutable;
            bool success = ReadValue<MutabilityState>(name, out protectionState);
            if (_makeAllObjectsMutable)
            {
                // Want to deep copy and deserialize immutable objects normally, but as mutable copies. We will force all 
                // sub-objects to be mutable after deserialization. This caters to a workflow where we prepare data and then
                // shuttle it across a wire for remote recreation from storage.
                value = new Mutability(MutabilityState.Mutable);
                return success;
            }
            else
            {
                value = new Mutability(protectionState);
                return success;
            }
        }

        /// <summary>
        /// Absent gives null and false. An empty attribute gives null and true, which is how a null
        /// value reads back.
        /// </summary>
        public bool ReadValue<T>(string name, out T? value) where T : struct
        {
            string? attrValue = GetAttributeValueString(name);
            if (attrValue == null)
            { // attribute not present:
                value = null;
                return false;
            }
            else if (attrValue.Equals(string.Empty))
            { // attribute is empty:
                value = null;
                return true;
            }
            return RoundTrip.TryParseRoundTripString(attrValue, out value);
        }

        #endregion
        #region Inline type List parsing

        /// <summary>
        /// Shared by all list readers below. A missing or empty attribute returns false and leaves
        /// the collection as it was. Otherwise the collection is cleared first. The first token
        /// that fails to parse returns false and keeps the items added before it.
        /// </summary>
        public bool ReadValueCollection(string name, ICollection<byte> collection)
        {
            if (collection == null) { throw new System.ArgumentNullException("Collection cannot be null"); }

            string[]? tokens = GetAttributeListTokens(name);
            if (tokens == null)
            {  // Not present: Don't Clear to mitigate damage.
                return false;
            }

            lock (GetLockObject(collection as ICollection))
            {
                collection.Clear();
                byte result;
                foreach (string token in tokens)
                {
                    if (RoundTrip.TryParseRoundTrip(token, out result))
                    {
                        collection.Add(result);
                    }
                    else
                    {
                        return false;
                    }
                }
            }
            return true;
        }

        public bool ReadValueCollection(string name, ICollection<sbyte> collection)
        {
            if (collection == null) { throw new System.ArgumentNullException("Collection cannot be null"); }

            string? [] tokens = GetAttributeListTokens(name);
            if (tokens == null)
            {  // Not present: Don't Clear to mitigate damage.
                return false;
            }
            lock (GetLockObject(collection as ICollection))
            {
                collection.Clear();
                sbyte result;
                foreach (string? token in tokens)
                {
                    if (RoundTrip.TryParseRoundTrip(token, out result))
                    {
                        collection.Add(result);
                    }
                    else
                    {
                        return false;
                    }
                }
            }
            return true;
        }

        public bool ReadValueCollection(string name, ICollection<Int16> collection)
        {
            if (collection == null) { throw new System.ArgumentNullException("Collection cannot be null"); }

            string? [] tokens = GetAttributeListTokens(name);
            if (tokens == null)
            {  // Not present: Don't Clear to mitigate damage.
                return false;
            }
            lock (GetLockObject(collection as ICollection))
            {
                collection.Clear();
                Int16 result;
                foreach (string? token in tokens)
                {
                    if (RoundTrip.TryParseRoundTrip(token, out result))
                    {
                        collection.Add(result);
                    }
                    else
                    {
                        return false;
                    }
                }
            }
            return true;
        }

        public bool ReadValueCollection(string name, ICollection<UInt16> collection)
        {
            if (collection == null) { throw new System.ArgumentNullException("Collection cannot be null"); }

            string? [] tokens = GetAttributeListTokens(name);
            if (tokens == null)
            {  // Not present: Don't Clear to mitigate damage.
                return false;
            }
            lock (GetLockObject(collection as ICollection))
            {
                collection.Clear();
                UInt16 result;
                foreach (string? token in tokens)
                {
                    if (RoundTrip.TryParseRoundTrip(token, out result))
                    {
                        collection.Add(result);
                    }
                    else
                    {
                        return false;
                    }
                }
            }
            return true;
        }

        public bool ReadValueCollection(string name, ICollection<int> collection)
        {
            if (collection == null) { throw new System.ArgumentNullException("Collection cannot be null"); }

            string? [] tokens = GetAttributeListTokens(name);
            if (tokens == null)
            {  // Not present: Don't Clear to mitigate damage.
                return false;
            }
            lock (GetLockObject(collection as ICollection))
            {
                collection.Clear();
                int result;
                foreach (string? token in tokens)
                {
                    if (RoundTrip.TryParseRoundTrip(token, out result))
                    {
                        collection.Add(result);
                    }
                    else
                    {
                        return false;
                    }
                }
            }
            return true;
        }

        public bool ReadValueCollection(string name, ICollection<UInt32> collection)
        {
            if (collection == null) { throw new System.ArgumentNullException("Collection cannot be null"); }

            string? [] tokens = GetAttributeListTokens(name);
            if (tokens == null)
            {  // Not present: Don't Clear to mitigate damage.
                return false;
            }
            lock (GetLockObject(collection as ICollection))
            {
                collection.Clear();
                UInt32 result;
                foreach (string? token in tokens)
                {
                    if (RoundTrip.TryParseRoundTrip(token, out result))
                    {
                        collection.Add(result);
                    }
                    else
                    {
                        return false;
                    }
                }
            }
            return true;
        }
        public bool ReadValueCollection(string name, ICollection<Int64> collection) 
        {
            if (collection == null) { throw new System.ArgumentNullException("Collection cannot be null"); }

            string? [] tokens = GetAttributeListTokens(name);
            if (tokens == null)
            {  // Not present: Don't Clear to mitigate damage.
                return false;
            }
            lock (GetLockObject(collection as ICollection))
            {
                collection.Clear();
                Int64 result;
                foreach (string? token in tokens)
                {
                    if (RoundTrip.TryParseRoundTrip(token, out result))
                    {
                        collection.Add(result);
                    }
                    else
                    {
                        return false;
                    }
                }
            }
            return true;
        }

        public bool ReadValueCollection(string name, ICollection<UInt64> collection) 
        {
            if (collection == null) { throw new System.ArgumentNullException("Collection cannot be null"); }

            string? [] tokens = GetAttributeListTokens(name);
            if (tokens == null)
            {  // Not present: Don't Clear to mitigate damage.
                return false;
            }
            lock (GetLockObject(collection as ICollection))
            {
                collection.Clear();
                UInt64 result;
                foreach (string? token in tokens)
                {
                    if (RoundTrip.TryParseRoundTrip(token, out result))
                    {
                        collection.Add(result);
                    }
                    else
                    {
                        return false;
                    }
                }
            }
            return true;
        }

        public bool ReadValueCollection(string name, ICollection<char> collection) 
        {
            if (collection == null) { throw new System.ArgumentNullException("Collection cannot be null"); }

            string? [] tokens = GetAttributeListTokens(name);
            if (tokens == null)
            {  // Not present: Don't Clear to mitigate damage.
                return false;
            }
            lock (GetLockObject(collection as ICollection))
            {
                collection.Clear();
                char result;
                foreach (string? token in tokens)
                {
                    if (RoundTrip.TryParseRoundTrip(token, out result))
                    {
                        collection.Add(result);
                    }
                    else
                    {
                        return false;
                    }
                }
            }
            return true;
        }

        public bool ReadValueCollection(string name, ICollection<float> collection)
        {
            if (collection == null) { throw new System.ArgumentNullException("Collection cannot be null"); }

            string? [] tokens = GetAttributeListTokens(name);
            if (tokens == null)
            {  // Not present: Don't Clear to mitigate damage.
                return false;
            }
            lock (GetLockObject(collection as ICollection))
            {
                collection.Clear();
                float result;
                foreach (string? token in tokens)
                {
                    if (RoundTrip.TryParseRoundTrip(token, out result))
                    {
                        collection.Add(result);
                    }
                    else
                    {
                        return false;
                    }
                }
            }
            return true;
        }

        public bool ReadValueCollection(string name, ICollection<double> collection) 
        {
            if (collection == null) { throw new System.ArgumentNullException("Collection cannot be null"); }

            string? [] tokens = GetAttributeListTokens(name);
            if (tokens == null)
            {  // Not present: Don't Clear to mitigate damage.
                return false;
            }
            lock (GetLockObject(collection as ICollection))
            {
                collection.Clear();
                double result;
                foreach (string? token in tokens)
                {
                    if (RoundTrip.TryParseRoundTrip(token, out result))
                    {
                        collection.Add(result);
                    }
                    else
                    {
                        return false;
                    }
                }
            }
            return true;
        }

        public bool ReadValueCollection(string name, ICollection<bool> collection) 
        {
            if (collection == null) { throw new System.ArgumentNullException("Collection cannot be null"); }

            string? [] tokens = GetAttributeListTokens(name);
            if (tokens == null)
            {  // Not present: Don't Clear to mitigate damage.
                return false;
            }
            lock (GetLockObject(collection as ICollection))
            {
                collection.Clear();
                bool result;
                foreach (string? token in tokens)
                {
                    if (RoundTrip.TryParseRoundTrip(token, out result))
                    {
                        collection.Add(result);
                    }
                    else
                    {
                        return false;
                    }
                }
            }
            return true;
        }

        public bool ReadValueCollection(string name, ICollection<decimal> collection) 
        {
            if (collection == null) { throw new System.ArgumentNullException("Collection cannot be null"); }

            string? [] tokens = GetAttributeListTokens(name);
            if (tokens == null)
            {  // Not present: Don't Clear to mitigate damage.
                return false;
            }
            lock (GetLockObject(collection as ICollection))
            {
                collection.Clear();
                decimal result;
                foreach (string? token in tokens)
                {
                    if (RoundTrip.TryParseRoundTrip(token, out result))
                    {
                        collection.Add(result);
                    }
                    else
                    {
                        return false;
                    }
                }
            }
            return true;
        }

        public bool ReadValueCollection(string name, ICollection<Guid> collection) 
        {
            if (collection == null) { throw new System.ArgumentNullException("Collection cannot be null"); }

            string? [] tokens = GetAttributeListTokens(name);
            if (tokens == null)
            {  // Not present: Don't Clear to mitigate damage.
                return false;
            }
            lock (GetLockObject(collection as ICollection))
            {
                collection.Clear();
                Guid result;
                foreach (string? token in tokens)
                {
                    if (RoundTrip.TryParseRoundTrip(token, out result))
                    {
                        collection.Add(result);
                    }
                    else
                    {
                        return false;
                    }
                }
            }
            return true;
        }

        public bool ReadValueCollection(string name, ICollection<DateTime> collection) 
        {
            if (collection == null) { throw new System.ArgumentNullException("Collection cannot be null"); }

            string? [] tokens = GetAttributeListTokens(name);
            if (tokens == null)
            {  // Not present: Don't Clear to mitigate damage.
                return false;
            }

            lock (GetLockObject(collection as ICollection))
            {
                collection.Clear();
                DateTime result;
                foreach (string? token in tokens)
                {
                    if (RoundTrip.TryParseRoundTrip(token, out result))
                    {
                        collection.Add(result);
                    }
                    else
                    {
                        return false;
                    }
                }
            }
            return true;
        }

        /// <summary>
        /// Same contract as the typed overloads, with parsing left to TryParseRoundTripString for
        /// T.
        /// </summary>
        public bool ReadValueCollection<T>(string name, ICollection<T> collection) 
        {
            if (collection == null) { throw new System.ArgumentNullException("Collection cannot be null"); }

            string?[]? tokens = GetAttributeListTokens(name);
            if (tokens == null)
            {  // Not present: Don't Clear to mitigate damage.
                return false;
            }

            lock (GetLockObject(collection as ICollection))
            {
                collection.Clear();
                T result;
                foreach (string? token in tokens)
                {
                    if (RoundTrip.TryParseRoundTripString(token, out result))
                    {
                        collection.Add(result);
                    }
                    else
                    {
                        return false;
                    }
                }
                return true;
            }
        }

        /// <summary>
        /// An empty token becomes a null item. Since "(NULL)" is turned into an empty token,
        /// "1|(NULL)|3" reads as 1, null, 3.
        /// </summary>
        public bool ReadValueCollection<T>(string name, ICollection<T?> collection) where T : struct
        {
            if (collection == null) { throw new System.ArgumentNullException("Collection cannot be null"); }

            string? [] tokens = GetAttributeListTokens(name);
            if (tokens == null)
            {  // Not present: Don't Clear to mitigate damage.
                return false;
            }

            lock (GetLockObject(collection as ICollection))
            {
                collection.Clear();
                T result;
                foreach (String? token in tokens)
                {
                    if (string.IsNullOrEmpty(token))
                    {
                        collection.Add(null);
                    }
                    else if (RoundTrip.TryParseRoundTripString(token, out result))
                    {
                        collection.Add(result);
                    }
                    else
                    {
                        return false;
                    }
                }
                return true;
            }
        }
        #endregion

        /// <summary>Reads a reference, as a moniker, from an element with the name specified.</summary>
        public bool ReadValue(string name, out IFenleLioMoniker? value)
        {
            value = null;

            string strValue = GetAttributeValueString(name)!;
            if (strValue == null) // Not present
            {
                return false;
            }
            else if (strValue.Length == 0) // empty element, but get out early w/o error code indicating persistent problem
            {
                // An empty attribute counts as read with no reference, so callers do not treat it
                // as an error.
                return true;
            }

            try
            {
                value = new FenleLioMoniker(strValue, Database is not null ? Database.Guid : Guid.Empty);
                if (value.IsValid) { return true; }
                value = null;
                return false;
            }
            catch
            {
                value = null;
                return false;
            }
        }

        /// <summary> Tells whether an attribute is present or not. </summary>
        public bool IsPresent(string name)
        {
            if (XmlReader == null)
            {
                throw new System.NullReferenceException("XmlReader not initialized");
            }

            if (string.IsNullOrEmpty(name))
            {
                throw new System.ArgumentException("Cannot be null or empty.", nameof(name));
            }

            // An empty attribute counts as absent here, whereas ReadValue for string returns true
            // for it.
            return (!string.IsNullOrEmpty(XmlReader.GetAttribute(name)));
        }

        /// <summary>
        /// Item keys and values come from Key and Value children of each itemName element. A key or
        /// value that cannot be read throws InvalidOperationException instead of returning false,
        /// and the dictionary keeps the entries added before it.
        /// </summary>
        public bool ReadGenericDictionary<TKey, TValue>(string dictionaryName, string itemName, IDictionary<TKey, TValue> dictionary)
        {
            if (XmlReader == null)
            {
                throw new System.NullReferenceException("XmlReader not initialized");
            }

            if (dictionary == null)
            {
                throw new System.ArgumentNullException(nameof(dictionary));
            }

            bool retVal = false;
            // The method must be called with the reader on the dictionary's start tag; otherwise
            // it returns false and the reader does not move.
            if (XmlReader.Name == dictionaryName && XmlReader.IsStartElement())
            {
                // Note: Since deserialization is a forward reading process, we can optimize by 
                // streaming a subtree. If we make a substream but don't fully read it, it
                // will chew through some CPU cycles skipping the unread elements. If there are
                // lots of smaller elements this will have a significant but not trivial penalty.

                // point at a "Dictionary" element.
                using (FenleLioXmlReader subreader = CreateSubtreeReader(Database, XmlReader.ReadSubtree(), _makeAllObjectsMutable)) // Use a chunk of stream for the reader
                {
                    subreader._skipPrePostDeserialize = _skipPrePostDeserialize;
                    subreader.XmlReader.Read(); // Advance past the "Dictionary" element.

                    Type? keyType;
                    // Absent dictionary-level types stay null. Each Key or Value then depends on
                    // its own KVPType.
                    if (!subreader.ReadValue("KVPKeyType", out keyType))
                    {
                        keyType = null;
                    }

                    Type? valueType;
                    if (!subreader.ReadValue("KVPValueType", out valueType))
                    {
                        valueType = null;
                    }

                    lock (GetLockObject(dictionary as ICollection))
                    {
                        // Needs to happen after we grabbed the key or value type, or we could stomp that off disk data.
                        dictionary.Clear(); // Strategy - rewrite previously loaded values.

                        // point cursor at next item:
                        while (subreader.XmlReader.ReadToFollowing(itemName))
                        {
                            TKey key;
                            if (subreader.ReadKeyOrValue<TKey>("Key", out key, keyType))
                            {
                                TValue value;
                                if (subreader.ReadKeyOrValue<TValue>("Value", out value, valueType))
                                {
                                    // IDictionary.Add rejects a key that is already present, so
                                    // duplicate keys in the data end the read with an exception.
                                    dictionary.Add(key, value);
                                }
                                else
                                {
                                    throw new System.InvalidOperationException("Could not read value for dictionary " + dictionaryName);
                                }
                            }
                            else
                            {
                                throw new System.InvalidOperationException("Could not read key for dictionary " + dictionaryName);
                            }
                        }
                    }
                    retVal = true;
                }
                XmlReader.Read(); // Advance past end node, as we previously only "approached" it in the subtree.
            }
            else retVal = false;
            return retVal;
        }

        /// <summary>
        /// Reads child items of the collection element into a cleared collection. The method must
        /// be called with the reader on the collection's start tag; otherwise it returns false
        /// without moving.
        /// </summary>
        public bool ReadGenericCollection<T>(string collectionName, string itemName, ICollection<T> collection) where T : IFenleLioSerializable
        {
            const string thNullCountProperty = "thNullCount";

            if (XmlReader == null)
            {
                throw new System.NullReferenceException("XmlReader not initialized");
            }

            if (string.IsNullOrEmpty(collectionName))
            {
                throw new System.ArgumentException("Cannot be null or empty", nameof(collectionName));
            }

            if (collection == null)
            {
                throw new System.ArgumentNullException(nameof(collection));
            }

            bool retVal = false;
            if (XmlReader.Name == collectionName && XmlReader.IsStartElement())
            {
                // Note: Since deserialization is a forward reading process, we can optimize by 
                // streaming a subtree. If we make a substream but don't fully read it, it
                // will chew through some CPU cycles skipping the unread elements. If there are
                // lots of smaller elements this will have a significant but not trivial penalty.

                // point at a "Value" element.
                using (FenleLioXmlReader subreader = CreateSubtreeReader(Database, XmlReader.ReadSubtree(), _makeAllObjectsMutable)) // Use a chunk of stream for the reader
                {
                    subreader._skipPrePostDeserialize = _skipPrePostDeserialize;
                    subreader.XmlReader.Read(); // Advance past the <Value> tag.

                    Type? type;
                    // Read through the outer reader, which shares its position with the subtree
                    // reader and is on the collection element at this point. A missing ListType,
                    // or one not assignable to T, falls back to T.
                    if (!ReadValue("ListType", out type) || type == null || !typeof(T).IsAssignableFrom(type))
                    {
                        type = typeof(T);
                    }

                    retVal = true;

                    lock (GetLockObject(collection as ICollection))
                    {
                        collection.Clear(); // Strategy - rewrite previously loaded values.

                        // The name test comes first so the item the cursor already sits on is not
                        // skipped by ReadToFollowing.
                        while (subreader.XmlReader.Name == itemName
                            || subreader.XmlReader.ReadToFollowing(itemName)) // skip whitespace, get to the element.
                        {
                            object? instance = null;
                            T? newInstance;
                            int cNullRefs = 0;

                            // An item carrying thNullCount is a placeholder for that many default
                            // entries. For example, thNullCount="3" adds three default(T) values,
                            // and "0" adds none.
                            if (ReadValue(thNullCountProperty, out cNullRefs)) // Was that an empty marker? if so, check for another empty marker.
                            {
                                for (int i = 0; cNullRefs != i; i++)
                                {
                                    collection.Add(default(T));
                                }
                                // Moves off the placeholder so the name test at the loop head does
                                // not match it again.
                                subreader.XmlReader.Read(); // Advance past the <Value/> empty tag.
                            }
                            else if (SerializationHelper.ReadAndCreateDefaultInstance(subreader, type, out instance))
                            {
                                if (instance == null)
                                {
                                    // a "null" instance -- we're done here...
                                    collection.Add(default(T)!); // suppresses compiler warning as T may be null...
                                    subreader.XmlReader.Read(); // Advance past the <Value></Value> empty tag.
                                }
                                else if (instance is T)
                                {
                                    // The boxed instance is filled, so a struct item keeps what was read.
                                    if (subreader.DeserializeInstance((IFenleLioSerializable)instance))
                                    {
                                        collection.Add((T)instance);
                                    }
                                }
                                else
                                {
                                    // An instance that is not a T is dropped. The Read is what
                                    // keeps the name test at the loop head from matching the same
                                    // item forever.
                                    subreader.XmlReader.Read(); // Advance past type mismatch, so we don't loop forever.
                                }
                            } // if our instance was empty, we need to skip it..
                            else
                            {
                                // Items read before the failure stay in the collection. The outer
                                // reader is still advanced past the end node below.
                                retVal = false;
                                break; // We failed to set up a serialized instance! Everything breaks from this point on...so Let's quit!!
                            }
                        }
                    }
                }
                XmlReader.Read(); // Advance past end node, as we previously only "approached" it in the subtree.
            }
            else retVal = false;
            return retVal;
        }

        /// <summary>
        /// Each item's "value" attribute is parsed as the list type. Items that fail to parse are
        /// skipped silently, and the method still returns true once positioned on the collection
        /// element.
        /// </summary>
        public bool ReadGenericRoundTrippableTypeCollection<T>(string collectionName, string itemName,
                                                                ICollection<T> collection)
        {
            if (XmlReader == null)
            {
                throw new System.NullReferenceException("XmlReader not initialized");
            }

            if (string.IsNullOrEmpty(collectionName))
            {
                throw new System.ArgumentException("Cannot be null or empty", nameof(collectionName));
            }

            if (collection == null)
            {
                throw new System.ArgumentNullException(nameof(collection));
            }

            bool retVal = false;
            if (XmlReader.Name == collectionName && XmlReader.IsStartElement())
            {
                // Note: Since deserialization is a forward reading process, we can optimize by 
                // streaming a subtree. If we make a substream but don't fully read it, it
                // will chew through some CPU cycles skipping the unread elements. If there are
                // lots of smaller elements this will have a significant but not trivial penalty.

                // point at a "Value" element.
                using (FenleLioXmlReader subreader = CreateSubtreeReader(Database, XmlReader.ReadSubtree(), _makeAllObjectsMutable)) // Use a chunk of stream for the reader
                {
                    subreader._skipPrePostDeserialize = _skipPrePostDeserialize;
                    subreader.XmlReader.Read(); // Advance onto the collection element.

                    Type? type;
                    if (!ReadValue("ListType", out type) || type == null || !typeof(T).IsAssignableFrom(type))
                    {
                        type = typeof(T);
                    }
                    // After the first Read the subtree reader is on the collection element itself.
                    // One more Read leaves it so the item search starts inside the collection.
                    if (subreader.XmlReader.Name != itemName)
                        subreader.XmlReader.Read(); // advance from enumerated list tag to item tag.

                    lock (GetLockObject(collection as ICollection))
                    {
                        collection.Clear(); // Strategy - rewrite previously loaded values.

                        while (subreader.XmlReader.Name == itemName
                            || subreader.XmlReader.ReadToFollowing(itemName)) // skip whitespace, get to the element.
                        {
                            string? data = subreader.GetAttributeValueString("value");
                            object? instance = null;
                            if (RoundTrip.TryParseRoundTripString(data!, type, out instance))
                            {
                                collection.Add((T)instance!);
                            } // if our instance was empty, we need to skip it...
                            // Moves off the item just handled, so the name test at the loop head
                            // cannot match it twice.
                            subreader.XmlReader.Read();
                        }
                    }
                    retVal = true;
                }
                XmlReader.Read(); // Advance past end node, as we previously only "approached" it in the subtree.
            }
            else retVal = false;
            return retVal;
        }

        /// <summary>
        /// The values come from an attribute named itemName on the collection element, not from
        /// child elements. The result of ReadValueCollection is discarded, so true only means the
        /// element was found.
        /// </summary>
        public bool ReadGenericSimpleTypeCollection<T>(string collectionName, string itemName, ICollection<T> collection)
        {
            if (XmlReader == null)
            {
                throw new System.NullReferenceException("XmlReader not initialized");
            }

            if (string.IsNullOrEmpty(collectionName))
            {
                throw new System.ArgumentException("Cannot be null or empty", nameof(collectionName));
            }

            if (collection == null)
            {
                throw new System.ArgumentNullException(nameof(collection));
            }

            bool retVal = false;
            if (XmlReader.Name == collectionName && XmlReader.IsStartElement())
            {
                this.ReadValueCollection<T>(itemName, collection);
                XmlReader.Read(); // Skip past the end element.

                retVal = true;
            }
            else { retVal = false; }
            return retVal;
        }


        /// <summary>
        /// Creation from the element's own type information is tried first. Only if that fails is a
        /// new T created and read from the same element.
        /// </summary>
        public bool ReadAndCreateInstance<T>(string name, out IFenleLioSerializable? serializableInstance) 
            where T : IFenleLioSerializable, new()
        {
            if (XmlReader == null)
            {
                throw new System.NullReferenceException("XmlReader not initialized");
            }

            if (string.IsNullOrEmpty(name))
            {
                throw new System.ArgumentException("Cannot be null or empty", nameof(name));
            }

            serializableInstance = null;
            if (XmlReader.Name == name && XmlReader.IsStartElement())
            {
                if (!ReadAndCreateInstance(name, out serializableInstance))
                {
                    serializableInstance = new T();
                    return ReadInstance(serializableInstance);
                }
                return true;
            }
            else return false;
        }

        /// <summary>
        /// A thMoniker attribute marks a reference, so no instance is created and false is
        /// returned.
        /// </summary>
        public bool ReadAndCreateDefaultInstance(string name, Type? defaultType, out object? instance) 
        {
            if (string.IsNullOrEmpty(name))
            {
                throw new System.ArgumentException("Cannot be null or empty", nameof(name));
            }

            instance = null;
            if (XmlReader.Name == name && XmlReader.IsStartElement()) // point at a "Value" element.
            {
                IFenleLioMoniker? thMoniker = null;
                if (ReadValue(nameof(thMoniker), out thMoniker))
                {
                    return false; // If we read a moniker, bail out, as we can't create instances for it. This should be caught elsewhere, but if we don't catch it we'll corrupt memory.
                }
                return SerializationHelper.ReadAndCreateDefaultInstance(this, defaultType!, out instance);
            }
            else return false;
        }

        /// <summary>
        /// No default type is passed, so creation depends on what the element itself records.
        /// </summary>
        public bool ReadAndCreateInstance(string name, out IFenleLioSerializable? serializableableInstance) 
        {
            return ReadAndCreateSerializableInstance(name, null, out serializableableInstance);
        }

        public bool ReadSerializableInstance(string name, IFenleLioSerializable instance) 
        {
            if (string.IsNullOrEmpty(name))
            {
                throw new System.ArgumentException("Cannot be null or empty", nameof(name));
            }

            if (XmlReader == null)
            {
                throw new System.NullReferenceException("XmlReader not initialized");
            }

            return XmlReader.Name == name && XmlReader.IsStartElement() && ReadInstance(instance);
        }

        /// <summary>
        /// ReadElementContentAsString returns the element's text and moves past its end tag. It
        /// throws on an element with child elements.
        /// </summary>
        public bool ReadString(string name, out string? BLOB) 
        {
            if (string.IsNullOrEmpty(name))
            {
                throw new System.ArgumentException("Cannot be null or empty", nameof(name));
            }

            if (XmlReader == null)
            {
                throw new System.NullReferenceException("XmlReader not initialized");
            }

            BLOB = null;
            if (XmlReader.Name == name && XmlReader.IsStartElement()) // point at a blob element.
            {
                BLOB = XmlReader.ReadElementContentAsString();
                return true;
            }
            return false;
        }

        /// <summary>Reads a BLOB from the element with the name specified.</summary>
        public bool ReadBLOB(string name, out byte[]? BLOB) 
        {
            BLOB = null;
            if (!ReadString(name, out string? blob))
            {
                return false;
            }
            // The element text is decoded as Base64.
            BLOB = SerializationHelper.FromBase64(blob!);
            return true;
        }

        /// <summary> Performs application defined tasks associated with freeing, releasing, or resetting unmanaged resources </summary>
        public void Dispose()
        {
            // Closing a subtree reader leaves its parent on the end tag of the subtree's root.
            // This is why each caller of ReadSubtree reads once more afterwards.
            XmlReader.Close();
        }

        #endregion
    }
}
