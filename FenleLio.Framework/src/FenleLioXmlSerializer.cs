/*
 * Writes an object that implements IFenleLioSerializable to XML and reads it back, using the XML
 * name of the configured type as the tag of the instance element. The constructor fixes that type.
 * Each Serialize overload wraps its target in a FenleLioXmlWriter and writes one instance element
 * inside a document. Each Deserialize overload builds a FenleLioXmlReader through the overridable
 * CreateReader, moves to the first element with that tag, then creates a default instance and
 * fills it. A missing element or a failed read gives null rather than an exception.
 */
using System;
using System.IO;
using System.Text;
using System.Xml;
using System.Xml.Serialization;
using System.Reflection;
using System.Globalization;

namespace FenleLio.Framework
{
    public class FenleLioXmlSerializer
    {
        /// <summary>
        /// Set only in the constructor, so it always implements IFenleLioSerializable. It also
        /// fixes the root element name used when writing and reading.
        /// </summary>
        private Type _type;
        /// <summary>
        /// The type name appears as the tag name for an element that contains a serialized instance of an object.  It ensures
        /// that types are immediately identifiable.  The type name must be geneated by the system in a predictable way so that
        /// deserializers can find the XmlElement tags corresponding to their type.
        /// </summary>
        public static string GetTypeNameForXml(Type type)
        {
            string name;
            // Array names recurse on the element type: int[] gives "Int32", then "ArrayOfInt32".
            // Nested arrays and generics compose the same way.
            if (type.IsArray)
            {
                string elementTypeName = GetTypeNameForXml(type.GetElementType());
                // The first letter is upper-cased with the invariant culture, so the same type
                // yields the same tag on every machine.
                name = "ArrayOf" + char.ToUpper(elementTypeName[0], CultureInfo.InvariantCulture) + elementTypeName.Substring(1);
            }
            else if (type.IsGenericType && !type.IsGenericTypeDefinition)
            {
                // The arity suffix is cut off, so "List`1" becomes "List". Each argument is then
                // appended: List<string> gives "ListOfString", and Dictionary<string,int[]> gives
                // "DictionaryOfStringArrayOfInt32".
                name = XmlConvert.EncodeLocalName(type.Name.Substring(0, type.Name.IndexOf('`'))) + "Of";
                foreach (Type a in type.GetGenericArguments())
                {
                    name += a.IsArray || a.IsGenericType ? GetTypeNameForXml(a) : CodeIdentifier.MakePascal(XmlConvert.EncodeLocalName(a.Name));
                }
            }
            else
            {
                // Non-generic types and open generic definitions use the escaped Name. For open
                // definitions the arity suffix is kept and escaped.
                name = XmlConvert.EncodeLocalName(type.Name);
            }

            return name;
        }

        public static XmlTextWriter GetStandardXmlFileTextWriter(string filename)
        {
            // The writer is indented UTF-8. The caller owns it and must close it to flush the
            // file.
            XmlTextWriter xtw = new XmlTextWriter(filename, Encoding.UTF8);
            xtw.Formatting = Formatting.Indented;
            return xtw;
        }

        /// <summary>
        /// Rejecting other types here lets every later call rely on _type implementing the
        /// interface.
        /// </summary>
        public FenleLioXmlSerializer(Type t)
        {
            if (!typeof(IFenleLioSerializable).IsAssignableFrom(t))
            {
                throw new ArgumentException("FenleLioXmlSerialize can only serialize objects that support IFenleLioSerializable");
            }
            _type = t;
        }

        public void Serialize(Stream stream, object o)
        {
            if (!(o is IFenleLioSerializable it))
            {
                throw new ArgumentException("FenleLioXmlSerialize can only serialize objects that support IFenleLioSerializable");
            }

            // This overload writes indented output. The TextWriter overload uses XmlWriter.Create
            // with default settings, so its output is not indented.
            XmlTextWriter xmlWriter = new XmlTextWriter(stream, Encoding.UTF8);
            xmlWriter.Formatting = Formatting.Indented;

            using (FenleLioXmlWriter writer = new FenleLioXmlWriter(null, xmlWriter))
            {
                writer.XmlWriter.WriteStartDocument();
                writer.WriteSerializableInstance(GetTypeNameForXml(_type), it, false);
                writer.XmlWriter.WriteEndDocument();
            }
        }

        public void Serialize(TextWriter tw, object o)
        {
            if (!(o is IFenleLioSerializable it))
            {
                throw new ArgumentException("FenleLioXmlSerialize can only serialize objects that support IFenleLioSerializable");
            }

            using (FenleLioXmlWriter xhw = new FenleLioXmlWriter(null, XmlWriter.Create(tw)))
            {
                xhw.XmlWriter.WriteStartDocument();
                xhw.WriteSerializableInstance(GetTypeNameForXml(_type), it, false);
                xhw.XmlWriter.WriteEndDocument();
            }
        }

        public void Serialize(XmlWriter xmlWriter, object o)
        {
            if (!(o is IFenleLioSerializable it))
            {
                throw new ArgumentException("FenleLioXmlSerialize can only serialize objects that support IFenleLioSerializable");
            }

            // Unlike the other overloads, this wrapper is not disposed, so the caller's XmlWriter
            // is left for the caller to flush and close.
            FenleLioXmlWriter xhw = new FenleLioXmlWriter(null, xmlWriter);
            xhw.XmlWriter.WriteStartDocument();
            xhw.WriteSerializableInstance(GetTypeNameForXml(_type), it, false);
            xhw.XmlWriter.WriteEndDocument();
        }

        private object Deserialize(FenleLioXmlReader reader)
        {
            // The created object must be exactly _type. If the helper yields a derived type, the
            // result is null.
            if (SerializationHelper.ReadAndCreateDefaultInstance(reader, _type, out object o) && (o.GetType().Equals(_type)))
            {
                if (!(o is IFenleLioSerializable obj))
                {
                    reader.XmlReader.Read();
                    return null;
                }

                // The filled instance is returned only if ReadInstance reports success; otherwise
                // the result is null.
                if (reader.ReadInstance(obj))
                {
                    return o;
                }
            }
            return null;
        }

        public object Deserialize(Stream stream)
        {
            using (FenleLioXmlReader reader = CreateReader(stream))
            {
                // ReadToFollowing finds the first element with this tag anywhere in the input, not
                // just at the root. If there is none, the result is null.
                if (reader.XmlReader.ReadToFollowing(GetTypeNameForXml(_type)))
                {
                    return Deserialize(reader);
                }
                return null;
            }
        }

        public object Deserialize(TextReader tr)
        {
            using (FenleLioXmlReader reader = CreateReader(tr))
            {
                if (reader.XmlReader.ReadToFollowing(GetTypeNameForXml(_type)))
                {
                    return Deserialize(reader);
                }
                return null;
            }
        }

        /// <summary>
        /// Ignoring whitespace lets the indented output of the Serialize overloads read back
        /// cleanly. Subclasses can override this to change reader settings. Any source other than a
        /// Stream or TextReader gives null.
        /// </summary>
        protected virtual FenleLioXmlReader CreateReader(Object dataSource)
        {
            XmlReaderSettings settings = new XmlReaderSettings
            {
                IgnoreWhitespace = true
            };

            if (dataSource is Stream stream)
            {
                return new FenleLioXmlReader(null, XmlReader.Create(stream, settings));
            }

            if (dataSource is TextReader textReader)
            {
                return new FenleLioXmlReader(null, XmlReader.Create(textReader, settings));
            }

            return null;
        }
    }
}
