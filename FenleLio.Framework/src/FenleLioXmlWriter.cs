/*
 * Serializes objects to XML through a wrapped XmlWriter. Scalar values become attributes on the
 * element that is currently open, while collections, dictionaries and nested serializable objects
 * become child elements. Scalars go through RoundTrip text conversion and then
 * WriteAttributeValueString; list-valued attributes join element texts with one delimiter
 * character and double any delimiter found inside an element. WriteSerializableInstance is the
 * recursive entry point: it opens an element and lets the instance write its simple members and
 * then its compound members back through this writer, or writes only a moniker for a referenceable
 * instance. Because XmlWriter accepts attributes only before an element's first child content,
 * every method writes its type attributes before any child element, and Dispose closes the wrapped
 * XmlWriter.
 */
using System;
using System.Collections.Generic;
using System.Collections;
using System.Linq;
using System.Text;
using System.Xml;
using System.Globalization;
using FenleLio.Framework;



namespace FenleLio.Framework {

    /// <summary>
    /// Provides the ability to write out simple and compound data elements
    /// </summary>
    public class FenleLioXmlWriter :
      IFenleLioSimpleTypeWriter,
      IFenleLioCompoundTypeWriter,
      System.IDisposable {

        /// <summary>
        /// May be null. Its only use in this class is to supply the Guid against which moniker text
        /// is produced.
        /// </summary>
        IDatabase _database;
        public IDatabase Database {
            get { return _database; }
        }
        
        /// <summary>
        /// Every write goes to this wrapped output, and Dispose closes it, so this object owns it
        /// once constructed.
        /// </summary>
        private System.Xml.XmlWriter _writer;
        public System.Xml.XmlWriter XmlWriter {
            get { return _writer; }
        }
        /// <summary>
        /// One-element array that holds the list delimiter. It is '|' unless a subclass changes it
        /// through the protected ListDelimeter setter, and it is used both to join and to escape
        /// the elements of list-valued attributes.
        /// </summary>
        private char[] _attributeListDelimeter = new char[] { '|' };

        /// <summary>
        /// Neither argument is checked here. A null XmlWriter is caught when a write method runs
        /// its own check, and a null database makes moniker writes use Guid.Empty.
        /// </summary>
        public FenleLioXmlWriter(IDatabase database, System.Xml.XmlWriter xmlWriter) { 
            _database = database;
            _writer = xmlWriter;
        }


        #region Private/Protected Methods

        /// <summary>
        /// Converts one value to its attribute text. With escapeNull set, a null becomes the marker
        /// (NULL), and a real value whose text is exactly (NULL) becomes (NULL)(NULL), so the two
        /// stay distinguishable; without it, a null becomes an empty string. Booleans are
        /// lowercased here, which matches the bool WriteValue overload.
        /// </summary>
        private static string ConvertToRoundTripString(object value, bool escapeNull = false) {
            if (null == value) {
                return escapeNull ? "(NULL)" : string.Empty;
            } else {
                if (value.GetType().Equals(typeof(bool))) {
                    string ss = RoundTrip.ToRoundTripString((bool)value).ToLower();
                    return ss;
                }
                string s = RoundTrip.ConvertToRoundTripString(value);
                if (escapeNull && "(NULL)" == s) // gotta escape it!
                    s = "(NULL)(NULL)";
                return s;
            }
        }
        /// <summary>
        /// Collapses a run of consecutive null items into one item element that carries a
        /// thNullCount attribute, then resets the counter so the next run starts from zero. With
        /// items A, null, null, B the output is A's element, then an element with thNullCount 2,
        /// then B's element. Nothing is written when the count is zero.
        /// </summary>
        private void WriteNullCount(string itemName, ref int nullCount) {
            if (null == XmlWriter) throw new ArgumentNullException("writer");
            if (0 != nullCount) {
                XmlWriter.WriteStartElement(itemName);
                this.WriteValue("thNullCount", nullCount);
                XmlWriter.WriteEndElement();
                nullCount = 0;
            }
        }

        /// <summary>
        /// Writes one dictionary key or value as its own element. A round-trippable value goes into
        /// a KVPData attribute, with KVPType in front of it when writeTypeData is set. An
        /// IFenleLioSerializable value is written as a nested instance. Any other type writes
        /// nothing at all.
        /// </summary>
        private void WriteKeyOrValue(string elemName, object obj, bool writeTypeData) {
            // A null key or value with type data requested produces an element whose only
            // attribute is an empty KVPType. The dictionary writer always requests type data for
            // null entries, so nulls from there take this branch.
            if (null == obj && writeTypeData) {
                XmlWriter.WriteStartElement(elemName);
                this.WriteAttributeValueString("KVPType", "");
                XmlWriter.WriteEndElement();
            } else if (RoundTrip.CanRoundTrip(obj.GetType())) {
                string s = ConvertToRoundTripString(obj);
                XmlWriter.WriteStartElement(elemName);
                if (writeTypeData)
                    this.WriteValue("KVPType", obj.GetType());
                this.WriteValue("KVPData", s);
                XmlWriter.WriteEndElement();
            } else if (obj is IFenleLioSerializable) {
                // A serializable key or value becomes a nested instance, and writeTypeData is
                // passed on as its thType flag. A referenceable instance with a valid moniker
                // writes only the moniker.
                this.WriteSerializableInstance(elemName, obj as IFenleLioSerializable, writeTypeData);
            }
        }
        /// <summary>
        /// Returns the exact runtime type shared by every non-null element. It returns null when
        /// the collection is null, empty or all null, or when it holds two different runtime types;
        /// a subclass counts as a different type. For elements 1, 2 and null the result is Int32,
        /// but for 1 and "a" it is null. The scan stops at the first mismatch.
        /// </summary>
        private static Type CommonCollectionType<T>(ICollection<T> coll) {
            Type commonType = null;
            if (coll != null) {
                foreach (T t in coll) {
                    // The cast to object lets the null test compile for an unconstrained T;
                    // value-type elements never pass it as null.
                    if (null != (object)t) {
                        if (null != commonType) {
                            if (t.GetType() != commonType) {
                                commonType = null;
                                break;
                            }
                        } else {
                            commonType = t.GetType();
                        }
                    }
                }
            }
            return commonType;
        }
        /// <summary>
        /// Picks the object to lock while enumerating: the non-generic ICollection SyncRoot when
        /// there is one, otherwise a fresh object so the lock statement always has a non-null
        /// target. Callers pass the result of an 'as' cast, so a collection that implements only
        /// the generic interfaces arrives as null and gets a fresh object.
        /// </summary>
        protected object GetLockObject(ICollection collection) {
            object lockObject = null;
            if (null != collection) lockObject = collection.SyncRoot;
            if (null == lockObject) lockObject = new object();
            return lockObject;
        }
        #endregion



        #region IFenleLioSimpleTypeWriter Members

        /// <summary>
        /// Returns a new array on each call, so a caller that alters it cannot change the delimiter
        /// this writer uses.
        /// </summary>
        public char[] ListDelimeterArray {
            get { return new char[] { this.ListDelimeter }; }
        }
        public char ListDelimeter {
            get { return _attributeListDelimeter[0]; }
            // Changes the shared delimiter in place. The new character applies to every later
            // list-valued write, including the escaping step.
            protected set { _attributeListDelimeter[0] = value; }
        }

        /// <summary>
        /// Common sink for all scalar writes. XmlWriter accepts an attribute only while an
        /// element's start tag is still open, so a caller must have opened an element and not yet
        /// written any child content. A null value is rejected here; the overloads that allow null
        /// map it to an empty string before calling this.
        /// </summary>
        protected void WriteAttributeValueString(string name, string value) {
            if (null == XmlWriter) throw new System.NullReferenceException("XmlWriter not initialized");
            if (String.IsNullOrEmpty(name)) throw new System.ArgumentException("Cannot be null or empty.", "name");
            if (null == value) throw new System.ArgumentNullException("Cannot be null", "value");
            // XmlWriter escapes markup characters such as quotes and ampersands in the attribute
            // text.
            XmlWriter.WriteAttributeString(name, value.ToString(System.Globalization.CultureInfo.InvariantCulture));
        }

        public void WriteValue(string name, byte value) {
            this.WriteAttributeValueString(name, RoundTrip.ToRoundTripString(value));
        }
        public void WriteValue(string name, sbyte value) {
            this.WriteAttributeValueString(name, RoundTrip.ToRoundTripString(value));
        }
        public void WriteValue(string name, short value) {
            this.WriteAttributeValueString(name, RoundTrip.ToRoundTripString(value));
        }
        public void WriteValue(string name, ushort value) {
            this.WriteAttributeValueString(name, RoundTrip.ToRoundTripString(value));
        }
        public void WriteValue(string name, int value) {
            this.WriteAttributeValueString(name, RoundTrip.ToRoundTripString(value));
        }
        public void WriteValue(string name, uint value) {
            this.WriteAttributeValueString(name, RoundTrip.ToRoundTripString(value));
        }
        public void WriteValue(string name, long value) {
            this.WriteAttributeValueString(name, RoundTrip.ToRoundTripString(value));
        }
        public void WriteValue(string name, ulong value) {
            this.WriteAttributeValueString(name, RoundTrip.ToRoundTripString(value));
        }
        public void WriteValue(string name, char value) {
            this.WriteAttributeValueString(name, RoundTrip.ToRoundTripString(value));
        }
        public void WriteValue(string name, float value) {
            this.WriteAttributeValueString(name, RoundTrip.ToRoundTripString(value));
        }
        public void WriteValue(string name, double value) {
            this.WriteAttributeValueString(name, RoundTrip.ToRoundTripString(value));
        }
        /// <summary>
        /// The text is lowercased so that it matches the form ConvertToRoundTripString produces for
        /// booleans inside objects and lists.
        /// </summary>
        public void WriteValue(string name, bool value) {
            this.WriteAttributeValueString(name, RoundTrip.ToRoundTripString(value).ToLower());
        }
        public void WriteValue(string name, System.Decimal value) {
            this.WriteAttributeValueString(name, RoundTrip.ToRoundTripString(value));
        }
        public void WriteValue(string name, System.Guid value) {
            this.WriteAttributeValueString(name, RoundTrip.ToRoundTripString(value));
        }
        public void WriteValue(string name, System.DateTime value) {
            this.WriteAttributeValueString(name, RoundTrip.ToRoundTripString(value));
        }
        /// <summary>
        /// A null type is written as an empty attribute instead of being rejected.
        /// </summary>
        public void WriteValue(string name, System.Type value) {
            if (null == value) 
                this.WriteAttributeValueString(name, String.Empty);
            else
                this.WriteAttributeValueString(name, RoundTrip.ToRoundTripString(value));
        }
        public void WriteValue(string name, string value) {
            if (null == value) 
                this.WriteAttributeValueString(name, String.Empty);
            else
                this.WriteAttributeValueString(name, value);
        }
        /// <summary>
        /// Boxes the value and passes it to the object overload, so the result tells whether an
        /// attribute was written.
        /// </summary>
        public bool WriteValue<T>(string name, T value) {
            return WriteValue(name, value as object);
        }
        /// <summary>
        /// Returns false and writes nothing when RoundTrip cannot convert the value's runtime type.
        /// A null value always succeeds and is written as an empty attribute.
        /// </summary>
        public bool WriteValue(string name, object value) {
            if (null == value) {
                this.WriteAttributeValueString(name, String.Empty);
            } else if (!(RoundTrip.CanRoundTrip(value.GetType()))) {
                // Can't handle it.
                return false;
            } else {
                // Conversion here uses no null escaping; null values have already been handled
                // above.
                this.WriteAttributeValueString(name, ConvertToRoundTripString(value as object));
            }
            return true;
        }
        /// <summary>
        /// Only the state of the Mutability value is written, through the generic path, so whether
        /// anything is written depends on RoundTrip handling MutabilityState.
        /// </summary>
        public void WriteValue(string name, Mutability value) {
            this.WriteValue<MutabilityState>(name, value.State);
        }

        /// <summary>
        /// A Nullable without a value is written as an empty attribute and reported as success. A
        /// present value goes through the object overload and can still return false.
        /// </summary>
        public bool WriteValue<T>(string name, Nullable<T> value) where T : struct {
            if (value.HasValue) {
                return this.WriteValue(name, value.Value as object);
            } else {
                this.WriteValue(name, String.Empty);
                return true;
            }
        }
        /// <summary>
        /// Joins the element texts into one attribute, separated by the list delimiter, after
        /// escaping each text. A null collection and an empty one both produce an empty attribute.
        /// The typed overloads that follow repeat this join-and-escape pattern for their own
        /// element types.
        /// </summary>
        public void WriteValueCollection(string name, ICollection<byte> collection) {
            if (null == collection) this.WriteAttributeValueString(name, String.Empty);
            else {
                StringBuilder sb = new StringBuilder();
                // The 'as' cast yields null for a collection without the non-generic interface,
                // and GetLockObject then supplies a fresh object.
                System.Object lockObject = GetLockObject(collection as System.Collections.ICollection);
                lock (lockObject) {
                    // The first element is appended without a delimiter and each later one after a
                    // delimiter, so three elements give text1|text2|text3 with no trailing
                    // delimiter.
                    if (0 < collection.Count) {
                        sb.Append(EscapeListDelimeter(RoundTrip.ToRoundTripString(collection.ElementAt(0))));
                        for (int i = 1; i < collection.Count; i++) {
                            sb.AppendFormat("{0}{1}", this.ListDelimeter, EscapeListDelimeter(RoundTrip.ToRoundTripString(collection.ElementAt(i))));
                        }
                    }
                }
                this.WriteAttributeValueString(name, sb.ToString());
            }
        }
        public void WriteValueCollection(string name, ICollection<sbyte> collection) {
            if (null == collection) this.WriteAttributeValueString(name, String.Empty);
            else {
                StringBuilder sb = new StringBuilder();
                System.Object lockObject = GetLockObject(collection as System.Collections.ICollection);
                lock (lockObject) {
                    if (0 < collection.Count) {
                        sb.Append(EscapeListDelimeter(RoundTrip.ToRoundTripString(collection.ElementAt(0))));
                        for (int i = 1; i < collection.Count; i++) {
                            sb.AppendFormat("{0}{1}", this.ListDelimeter, EscapeListDelimeter(RoundTrip.ToRoundTripString(collection.ElementAt(i))));
                        }
                    }
                }
                this.WriteAttributeValueString(name, sb.ToString());
            }
        }
        public void WriteValueCollection(string name, ICollection<short> collection) {
            if (null == collection) this.WriteAttributeValueString(name, String.Empty);
            else {
                StringBuilder sb = new StringBuilder();
                System.Object lockObject = GetLockObject(collection as System.Collections.ICollection);
                lock (lockObject) {
                    if (0 < collection.Count) {
                        sb.Append(EscapeListDelimeter(RoundTrip.ToRoundTripString(collection.ElementAt(0))));
                        for (int i = 1; i < collection.Count; i++) {
                            sb.AppendFormat("{0}{1}", this.ListDelimeter, EscapeListDelimeter(RoundTrip.ToRoundTripString(collection.ElementAt(i))));
                        }
                    }
                }
                this.WriteAttributeValueString(name, sb.ToString());
            }
        }
        public void WriteValueCollection(string name, ICollection<ushort> collection) {
            if (null == collection) this.WriteAttributeValueString(name, String.Empty);
            else {
                StringBuilder sb = new StringBuilder();
                System.Object lockObject = GetLockObject(collection as System.Collections.ICollection);
                lock (lockObject) {
                    if (0 < collection.Count) {
                        sb.Append(EscapeListDelimeter(RoundTrip.ToRoundTripString(collection.ElementAt(0))));
                        for (int i = 1; i < collection.Count; i++) {
                            sb.AppendFormat("{0}{1}", this.ListDelimeter, EscapeListDelimeter(RoundTrip.ToRoundTripString(collection.ElementAt(i))));
                        }
                    }
                }
                this.WriteAttributeValueString(name, sb.ToString());
            }
        }
        public void WriteValueCollection(string name, ICollection<int> collection) {
            if (null == collection) this.WriteAttributeValueString(name, String.Empty);
            else {
                StringBuilder sb = new StringBuilder();
                System.Object lockObject = GetLockObject(collection as System.Collections.ICollection);
                lock (lockObject) {
                    if (0 < collection.Count) {
                        sb.Append(EscapeListDelimeter(RoundTrip.ToRoundTripString(collection.ElementAt(0))));
                        for (int i = 1; i < collection.Count; i++) {
                            sb.AppendFormat("{0}{1}", this.ListDelimeter, EscapeListDelimeter(RoundTrip.ToRoundTripString(collection.ElementAt(i))));
                        }
                    }
                }
                this.WriteAttributeValueString(name, sb.ToString());
            }
        }
        public void WriteValueCollection(string name, ICollection<uint> collection) {
            if (null == collection) this.WriteAttributeValueString(name, String.Empty);
            else {
                StringBuilder sb = new StringBuilder();
                System.Object lockObject = GetLockObject(collection as System.Collections.ICollection);
                lock (lockObject) {
                    if (0 < collection.Count) {
                        sb.Append(EscapeListDelimeter(RoundTrip.ToRoundTripString(collection.ElementAt(0))));
                        for (int i = 1; i < collection.Count; i++) {
                            sb.AppendFormat("{0}{1}", this.ListDelimeter, EscapeListDelimeter(RoundTrip.ToRoundTripString(collection.ElementAt(i))));
                        }
                    }
                }
                this.WriteAttributeValueString(name, sb.ToString());
            }
        }
        public void WriteValueCollection(string name, ICollection<long> collection) {
            if (null == collection) this.WriteAttributeValueString(name, String.Empty);
            else {
                StringBuilder sb = new StringBuilder();
                System.Object lockObject = GetLockObject(collection as System.Collections.ICollection);
                lock (lockObject) {
                    if (0 < collection.Count) {
                        sb.Append(EscapeListDelimeter(RoundTrip.ToRoundTripString(collection.ElementAt(0))));
                        for (int i = 1; i < collection.Count; i++) {
                            sb.AppendFormat("{0}{1}", this.ListDelimeter, EscapeListDelimeter(RoundTrip.ToRoundTripString(collection.ElementAt(i))));
                        }
                    }
                }
                this.WriteAttributeValueString(name, sb.ToString());
            }
        }
        public void WriteValueCollection(string name, ICollection<ulong> collection) {
            if (null == collection) this.WriteAttributeValueString(name, String.Empty);
            else {
                StringBuilder sb = new StringBuilder();
                System.Object lockObject = GetLockObject(collection as System.Collections.ICollection);
                lock (lockObject) {
                    if (0 < collection.Count) {
                        sb.Append(EscapeListDelimeter(RoundTrip.ToRoundTripString(collection.ElementAt(0))));
                        for (int i = 1; i < collection.Count; i++) {
                            sb.AppendFormat("{0}{1}", this.ListDelimeter, EscapeListDelimeter(RoundTrip.ToRoundTripString(collection.ElementAt(i))));
                        }
                    }
                }
                this.WriteAttributeValueString(name, sb.ToString());
            }
        }
        public void WriteValueCollection(string name, ICollection<char> collection) {
            if (null == collection) this.WriteAttributeValueString(name, String.Empty);
            else {
                StringBuilder sb = new StringBuilder();
                System.Object lockObject = GetLockObject(collection as System.Collections.ICollection);
                lock (lockObject) {
                    if (0 < collection.Count) {
                        sb.Append(EscapeListDelimeter(RoundTrip.ToRoundTripString(collection.ElementAt(0))));
                        for (int i = 1; i < collection.Count; i++) {
                            sb.AppendFormat("{0}{1}", this.ListDelimeter, EscapeListDelimeter(RoundTrip.ToRoundTripString(collection.ElementAt(i))));
                        }
                    }
                }
                this.WriteAttributeValueString(name, sb.ToString());
            }
        }
        public void WriteValueCollection(string name, ICollection<float> collection) {
            if (null == collection) this.WriteAttributeValueString(name, String.Empty);
            else {
                StringBuilder sb = new StringBuilder();
                System.Object lockObject = GetLockObject(collection as System.Collections.ICollection);
                lock (lockObject) {
                    if (0 < collection.Count) {
                        sb.Append(EscapeListDelimeter(RoundTrip.ToRoundTripString(collection.ElementAt(0))));
                        for (int i = 1; i < collection.Count; i++) {
                            sb.AppendFormat("{0}{1}", this.ListDelimeter, EscapeListDelimeter(RoundTrip.ToRoundTripString(collection.ElementAt(i))));
                        }
                    }
                }
                this.WriteAttributeValueString(name, sb.ToString());
            }
        }
        public void WriteValueCollection(string name, ICollection<double> collection) {
            if (null == collection) this.WriteAttributeValueString(name, String.Empty);
            else {
                StringBuilder sb = new StringBuilder();
                System.Object lockObject = GetLockObject(collection as System.Collections.ICollection);
                lock (lockObject) {
                    if (0 < collection.Count) {
                        sb.Append(EscapeListDelimeter(RoundTrip.ToRoundTripString(collection.ElementAt(0))));
                        for (int i = 1; i < collection.Count; i++) {
                            sb.AppendFormat("{0}{1}", this.ListDelimeter, EscapeListDelimeter(RoundTrip.ToRoundTripString(collection.ElementAt(i))));
                        }
                    }
                }
                this.WriteAttributeValueString(name, sb.ToString());
            }
        }
        public void WriteValueCollection(string name, ICollection<bool> collection) {
            if (null == collection) this.WriteAttributeValueString(name, String.Empty);
            else {
                StringBuilder sb = new StringBuilder();
                System.Object lockObject = GetLockObject(collection as System.Collections.ICollection);
                lock (lockObject) {
                    if (0 < collection.Count) {
                        sb.Append(EscapeListDelimeter(RoundTrip.ToRoundTripString(collection.ElementAt(0))));
                        for (int i = 1; i < collection.Count; i++) {
                            sb.AppendFormat("{0}{1}", this.ListDelimeter, EscapeListDelimeter(RoundTrip.ToRoundTripString(collection.ElementAt(i)).ToLower()));
                        }
                    }
                }
                this.WriteAttributeValueString(name, sb.ToString());
            }
        }
        public void WriteValueCollection(string name, ICollection<Decimal> collection) {
            if (null == collection) this.WriteAttributeValueString(name, String.Empty);
            else {
                StringBuilder sb = new StringBuilder();
                System.Object lockObject = GetLockObject(collection as System.Collections.ICollection);
                lock (lockObject) {
                    if (0 < collection.Count) {
                        sb.Append(EscapeListDelimeter(RoundTrip.ToRoundTripString(collection.ElementAt(0))));
                        for (int i = 1; i < collection.Count; i++) {
                            sb.AppendFormat("{0}{1}", this.ListDelimeter, EscapeListDelimeter(RoundTrip.ToRoundTripString(collection.ElementAt(i))));
                        }
                    }
                }
                this.WriteAttributeValueString(name, sb.ToString());
            }
        }
        public void WriteValueCollection(string name, ICollection<System.Guid> collection) {
            if (null == collection) this.WriteAttributeValueString(name, String.Empty);
            else {
                StringBuilder sb = new StringBuilder();
                System.Object lockObject = GetLockObject(collection as System.Collections.ICollection);
                lock (lockObject) {
                    if (0 < collection.Count) {
                        sb.Append(EscapeListDelimeter(RoundTrip.ToRoundTripString(collection.ElementAt(0))));
                        for (int i = 1; i < collection.Count; i++) {
                            sb.AppendFormat("{0}{1}", this.ListDelimeter, EscapeListDelimeter(RoundTrip.ToRoundTripString(collection.ElementAt(i))));
                        }
                    }
                }
                this.WriteAttributeValueString(name, sb.ToString());
            }
        }
        public void WriteValueCollection(string name, ICollection<DateTime> collection) {
            if (null == collection) this.WriteAttributeValueString(name, String.Empty);
            else {
                StringBuilder sb = new StringBuilder();
                System.Object lockObject = GetLockObject(collection as System.Collections.ICollection);
                lock (lockObject) {
                    if (0 < collection.Count) {
                        sb.Append(EscapeListDelimeter(RoundTrip.ToRoundTripString(collection.ElementAt(0))));
                        for (int i = 1; i < collection.Count; i++) {
                            sb.AppendFormat("{0}{1}", this.ListDelimeter, EscapeListDelimeter(RoundTrip.ToRoundTripString(collection.ElementAt(i))));
                        }
                    }
                }
                this.WriteAttributeValueString(name, sb.ToString());
            }
        }

        /// <summary>
        /// Use this routine to escape the list delimeter before it is added to the serialization stream
        /// </summary>
        private string EscapeListDelimeter(string instring) {
            // Doubles every delimiter inside an element's text so a list can be split only at
            // single delimiters. With '|', the texts a|b and c join to a||b|c. The input must not
            // be null.
            return instring.Replace(String.Format("{0}", this.ListDelimeter), String.Format("{0}{0}", this.ListDelimeter));
        }


        /// <summary>
        /// This writes out the complete collection as a single attribute, the items separated by the list delimeter.
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="name">The name of the attribute.</param>
        /// <param name="collection"></param>
        public void WriteValueCollection<T>(string name, ICollection<T> collection) {
            // Unlike the typed overloads, this one converts elements with ConvertToRoundTripString
            // and null escaping, so a null element becomes the marker (NULL) rather than an empty
            // field. For element texts a|b, null and c the attribute is a||b|(NULL)|c.
            if (null == collection) this.WriteAttributeValueString(name, String.Empty);
            else {
                StringBuilder sb = new StringBuilder();
                System.Object lockObject = GetLockObject(collection as System.Collections.ICollection);
                lock (lockObject) {
                    if (0 < collection.Count) {
                        sb.Append(EscapeListDelimeter(ConvertToRoundTripString(collection.ElementAt(0), true)));
                        for (int i = 1; i < collection.Count; i++) {
                            sb.AppendFormat("{0}{1}", this.ListDelimeter, EscapeListDelimeter(ConvertToRoundTripString(collection.ElementAt(i), true)));
                        }
                    }
                }
                this.WriteAttributeValueString(name, sb.ToString());
            }
        }

        /// <summary>
        /// This writes out the complete collection as a single attribute, the items separated by the list delimeter.
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="name">The name of the attribute.</param>
        /// <param name="collection"></param>
        public void WriteValueCollection<T>(string name, ICollection<T?> collection) where T : struct {
            // Each element is boxed. An element without a value boxes to null and is written as
            // (NULL); one with a value is converted as its underlying type.
            if (null == collection) this.WriteAttributeValueString(name, String.Empty);
            else {
                StringBuilder sb = new StringBuilder();
                System.Object lockObject = GetLockObject(collection as System.Collections.ICollection);
                lock (lockObject) {
                    if (0 < collection.Count) {
                        sb.Append(EscapeListDelimeter(ConvertToRoundTripString(collection.ElementAt(0), true)));
                        for (int i = 1; i < collection.Count; i++)  {
                            sb.AppendFormat("{0}{1}", this.ListDelimeter, EscapeListDelimeter(ConvertToRoundTripString(collection.ElementAt(i), true)));
                        }
                    }
                }
                this.WriteAttributeValueString(name, sb.ToString());
            }
        }

        /// <summary>
        /// Only monikers that also implement IFenleLioMonikerIO can be written. Any others throw.
        /// The text is produced against this writer's database Guid, or Guid.Empty when there is no
        /// database.
        /// </summary>
        public void WriteValue(string name, IFenleLioMoniker value) {
            // A null moniker also fails this cast, so it throws the same ArgumentException.
            IFenleLioMonikerIO mio = value as IFenleLioMonikerIO;
            if (null == mio) {
                throw new System.ArgumentException("This moniker cannot be serialized");
            }
            WriteAttributeValueString(name, mio.ToRoundTripStringButYouHadBetterKnowWhatYouAreDoing_AreYouSure(null == this.Database ? Guid.Empty : this.Database.Guid));
        }

        #endregion

        #region IFenleLioCompoundTypeWriter Members
        /// <summary>
        /// Writes the dictionary as one element with an item child for each entry, and each item
        /// holds a Key child and a Value child. When every non-null key shares one runtime type,
        /// that type is declared once as KVPKeyType on the dictionary element, and KVPValueType
        /// works the same way for values; the entries then leave out their own type data.
        /// </summary>
        public void WriteGenericDictionary<TKey, TValue>(string dictionaryName, string itemName, IDictionary<TKey, TValue> dictionary) {
            if (null == XmlWriter) throw new System.ArgumentNullException("writer");
            if (System.String.IsNullOrEmpty(dictionaryName)) throw new System.ArgumentException("Cannot be null or empty", "dictionaryName");
            if (null == dictionary) throw new System.ArgumentNullException("dictionary");

            XmlWriter.WriteStartElement(dictionaryName);

            // Write the key and value types if all of the keys and/or values are of the same type ********
            Type keyType = CommonCollectionType(dictionary.Keys);
            // These attributes must be written before the first item element, because XmlWriter
            // rejects attributes once child content has started.
            if (null != keyType) {
                this.WriteValue("KVPKeyType", keyType);
            }
            Type valueType = CommonCollectionType(dictionary.Values);
            if (null != valueType) {
                this.WriteValue("KVPValueType", valueType);
            }
            // Only a dictionary that also implements the non-generic ICollection gives a shared
            // SyncRoot; otherwise the lock is on a fresh object.
            System.Object lockObject = GetLockObject(dictionary as ICollection);
            lock (lockObject) { 
                foreach (KeyValuePair<TKey, TValue> kv in dictionary) {
                    XmlWriter.WriteStartElement(itemName);
                    // Type data is requested for a null key, since no type can be read from it,
                    // and for every key when the keys have no common type. For keys 1 and 2
                    // neither case holds, and the Key elements carry only KVPData. For keys 1 and
                    // "a", each Key carries its own KVPType. Values follow the same rule with the
                    // common value type.
                    WriteKeyOrValue("Key", kv.Key, null == (object)kv.Key || null == keyType);
                    WriteKeyOrValue("Value", kv.Value, null == (object)kv.Value || null == valueType);
                    XmlWriter.WriteEndElement();
                }
            }
            XmlWriter.WriteEndElement();
        }

        /// <summary>
        /// Writes a collection element, an optional ListType attribute, and then one child per
        /// item. Non-null items become full or moniker-only instances, and runs of nulls become
        /// thNullCount elements. A null collection writes an empty collection element instead of
        /// throwing, unlike the dictionary, round-trippable and simple-type collection writers in
        /// this class.
        /// </summary>
        public void WriteGenericCollection<T>(string collectionName, string itemName, ICollection<T> collection) where T : IFenleLioSerializable {
            if (null == XmlWriter)
                throw new System.ArgumentNullException("writer");
            if (System.String.IsNullOrEmpty(collectionName))
                throw new System.ArgumentException("Cannot be null or empty", "collectionName");

            XmlWriter.WriteStartElement(collectionName);
            if (null != collection) {
                System.Object lockObject = GetLockObject(collection as System.Collections.ICollection);
                Type listType = CommonCollectionType(collection);
                // ListType is an attribute of the collection element, so it must come before any
                // item element is opened.
                if (null != listType) {
                    this.WriteValue("ListType", listType);
                }
                int nullCount = 0;
                lock (lockObject) {
                    foreach (T t in collection) {
                        if (null == (object)t) ++nullCount;
                        else {
                            // The pending run of nulls is flushed before each non-null item, so
                            // item order is kept in the output and each count stands in the place
                            // of that many nulls.
                            this.WriteNullCount(itemName, ref nullCount);
                            // An item gets its own thType only when the items do not share one
                            // common type.
                            this.WriteSerializableInstance(itemName, t as IFenleLioSerializable, null == listType);
                        }
                    }
                    // Flushes any trailing run of nulls. An all-null collection produces no
                    // ListType and a single count element.
                    this.WriteNullCount(itemName, ref nullCount);
                }
            }
            XmlWriter.WriteEndElement();
        }

        /// <summary>
        /// Each item becomes its own element, with its text in a 'value' attribute written by the
        /// generic WriteValue. The bool result is not checked, so an item that RoundTrip cannot
        /// convert still gets an element, one with no value attribute. A null item gets an empty
        /// value attribute.
        /// </summary>
        public void WriteGenericRoundTrippableTypeCollection<T>(string collectionName, string itemName, ICollection<T> collection) {
            if (null == XmlWriter) throw new System.ArgumentNullException("writer");
            if (System.String.IsNullOrEmpty(collectionName)) throw new System.ArgumentException("Cannot be null or empty", "listName");
            if (null == collection) throw new System.ArgumentNullException("list");

            System.Object lockObject = GetLockObject(collection as System.Collections.ICollection);
            XmlWriter.WriteStartElement(collectionName);
            
            // The ListType attribute belongs on the collection element, so it is written before
            // the first item element is opened.
            Type listType = CommonCollectionType(collection);
            if (null != listType) {
                this.WriteValue("ListType", listType);
            }

            lock (lockObject) {
                foreach (T t in collection) {
                    XmlWriter.WriteStartElement(itemName);
                    this.WriteValue("value", t);
                    XmlWriter.WriteEndElement();
                }
            }
            XmlWriter.WriteEndElement();
        }
        /// <summary>
        /// Writes the whole collection as one delimiter-joined attribute, named itemName, on the
        /// collection element rather than as child elements. Because T is an open type parameter,
        /// the call binds at compile time to the generic WriteValueCollection&lt;T&gt;, not to the
        /// typed overloads. Elements therefore go through null-escaped ConvertToRoundTripString
        /// even when T is int.
        /// </summary>
        public void WriteGenericSimpleTypeCollection<T>(string collectionName, string itemName, ICollection<T> collection) {
            if (null == XmlWriter) throw new System.ArgumentNullException("writer");
            if (System.String.IsNullOrEmpty(collectionName)) throw new System.ArgumentException("Cannot be null or empty", "listName");
            if (null == collection) throw new System.ArgumentNullException("list");

            System.Object lockObject = GetLockObject(collection as System.Collections.ICollection);
            XmlWriter.WriteStartElement(collectionName);
            // When the collection has a SyncRoot, the inner call locks that same object again. C#
            // lock is reentrant on the same thread, so the nesting does not deadlock.
            lock (lockObject) {
                this.WriteValueCollection(itemName, collection);
            }
            XmlWriter.WriteEndElement();
        }


        /// <summary>
        /// Shorthand that always asks for the thType attribute on instances that are written in
        /// full.
        /// </summary>
        public void WriteSerializableInstance(string name, IFenleLioSerializable instance) {
            this.WriteSerializableInstance(name, instance, true);
        }

        /// <summary>
        /// A referenceable instance with a valid moniker is written as an element that holds only
        /// thMoniker; no thType and no members follow, so the members of a referenced object are
        /// not written inline. Any other instance, including null, gets an element with an optional
        /// thType followed by its members.
        /// </summary>
        public void WriteSerializableInstance(string elementName, IFenleLioSerializable instance, bool writeType) {
            if (null == XmlWriter) throw new System.ArgumentNullException("writer");
            if (System.String.IsNullOrEmpty(elementName)) throw new System.ArgumentException("Cannot be null or empty", "elementName");
            // If this is something which happens to be referencable, only write out th (thdb) moniker; otherwise, write out the full object 
            if (instance is IReferenceable) {
                // A null or invalid moniker falls through to full serialization below.
                IFenleLioMoniker mo = (instance as IReferenceable).Moniker;
                if (null != mo && mo.IsValid) {
                    XmlWriter.WriteStartElement(elementName);
                    this.WriteValue("thMoniker", mo);
                    XmlWriter.WriteEndElement();
                    return;
                }
            }
            XmlWriter.WriteStartElement(elementName);
            if (writeType) {
                // A null instance with writeType set still produces an element, marked by an empty
                // thType.
                if (null != instance)
                    WriteValue("thType", instance.GetType());
                else
                    WriteValue("thType", "");
            }
            if (null != instance) {
                // Simple members must come first because they are written as attributes, and
                // XmlWriter accepts attributes only before the compound members open child
                // elements.
                instance.SerializeSimpleTypeMembers(this);
                instance.SerializeCompoundTypeMembers(this);
            }
            XmlWriter.WriteEndElement();
        }

        /// <summary>
        /// Writes a child element that holds only text. XmlWriter escapes the text, and null text
        /// is rejected rather than turned into an empty element.
        /// </summary>
        public void WriteString(string elementName, string stringVal) {
            if (null == XmlWriter)
                throw new System.ArgumentNullException("writer");
            if (System.String.IsNullOrEmpty(elementName))
                throw new System.ArgumentException("Cannot be null or empty", "elementName");
            if (null == stringVal)
                throw new System.ArgumentException("Cannot be null", "stringVal");

            XmlWriter.WriteElementString(elementName, stringVal);
        }

        /// <summary>
        /// The bytes are passed to SerializationHelper.ToBase64 and the result is written through
        /// WriteString, so WriteString's checks on the writer and the element name apply.
        /// </summary>
        public void WriteBLOB(string elementName, System.Byte[] blob) {
            if (null == blob)
                throw new System.ArgumentException("Cannot be null", "blob");

            string base64blob = SerializationHelper.ToBase64(blob);
            WriteString(elementName, base64blob);
        }
        #endregion
        #region IDisposable Members

        /// <summary>
        /// Closes the XmlWriter given to the constructor, so after disposal neither this object nor
        /// the caller can write to that XmlWriter.
        /// </summary>
        public void Dispose() {
            XmlWriter.Close();
        }

        #endregion
    }
}
