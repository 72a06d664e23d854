using System;
using System.Collections.Generic;
using System.Runtime.Serialization;
using System.ComponentModel.Design.Serialization;
using System.Reflection;
using System.IO;
using ProtoBuf;
using ProtoBuf.Meta;

namespace FenleLio.Framework.Data
{
    /// <summary>
    /// Attempts to wrap the binary serialization calls in a Try/Catch
    /// argument so that we can call the serializer ins the Serialize
    /// function without getting an error. This turned out to be necessary
    /// because of an error with the empty RawMatScalar system diff
    /// segment not parsing correctly.
    /// </summary>
    public static class BinarySerializationHelper
    {
        /// <summary>
        /// The cache holds one separate model per root type, so the same type reached from two
        /// roots is registered in both models. The dictionary is not locked.
        /// </summary>
        static Dictionary<Type, RuntimeTypeModel> _cachedTypes = new Dictionary<Type, RuntimeTypeModel>();

        static RuntimeTypeModel GetTypeModel(Type tp)
        {
            RuntimeTypeModel model = null;

            if (_cachedTypes.ContainsKey(tp))
            {
                model = _cachedTypes[tp];
            }
            else
            {
                // AutoCompile lets protobuf-net compile the serializer after the first use, rather
                // than only reflecting over the type.
                model = RuntimeTypeModel.Create("GetTypeModel");
                model.AutoCompile = true;
                AddTypeToRuntimeTypeModel(model, tp);
                _cachedTypes.Add(tp, model);
            }

            return model;
        }

        static void AddTypeToRuntimeTypeModel(RuntimeTypeModel rtm, Type tp)
        {
            // See if we're already in? This is slow, but only happens once per type.
            foreach (MetaType meta in rtm.GetTypes())
            {
                if (tp == meta.Type)
                {
                    return;
                }
            }

            Type origType = tp;
            Type subType = tp;

            // This loop will take us up the object hierarchy until we hit 
            // one with the ProtoContractSubclassFieldID attribute.

            do
            {
                // The loop walks base types up to object and registers each base that carries a
                // subclass field ID. The most-derived type is attached as a subtype of that base
                // under the ID. For example, with C : B : A, where only A is tagged with ID 5, the
                // result is A.AddSubType(5, C).
                tp = tp.BaseType;
                object[] customAttributes = tp.GetCustomAttributes(typeof(ProtoContractSubclassFieldIDAttribute), false);
                ProtoContractSubclassFieldIDAttribute sfid = (null != customAttributes && 0 < customAttributes.Length) ? customAttributes[0] as ProtoContractSubclassFieldIDAttribute : null;
                if (null != sfid)
                {
                    // Add(tp, true) applies the type's own protobuf attributes to the base.
                    rtm.Add(tp, true).AddSubType(sfid.FieldID, subType);
                    subType = tp;
                }
            } while (typeof(object) != tp);

            // Now check type parameters
            if (origType.IsGenericType)
            {
                foreach (Type t in origType.GetGenericArguments())
                {
                    // Generic arguments are registered recursively, so a List<X> also registers
                    // the hierarchy of X.
                    AddTypeToRuntimeTypeModel(rtm, t);
                }
            }

        }

        /// <summary>
        /// Return true if this type supports binary serialization using
        /// ProtoBuf (e.g. has ProtoContract attributes).
        /// </summary>
        /// <param name="type"></param>
        /// <returns></returns>
        public static bool SupportsBinarySerialization(Type type)
        {
            object[] att=type.GetCustomAttributes(typeof(ProtoContractAttribute),false);
            return null!=att && 0!=att.Length;
        }

        /// <summary>
        /// Writes an object as a BLOB in the given data archive, but
        /// won't barf if it can't. Returns false if it can't. This entire
        /// fuction should be a giant hack, except...
        /// </summary>
        /// <param name="writer"></param>
        /// <param name="name"></param>
        /// <param name="theObject"></param>
        /// <returns></returns>
        public static bool WriteBinarySerializableObject(IFenleLioCompoundTypeWriter writer, string name, object theObject)
        {
            bool ret = true;
            try
            {

                using (MemoryStream strm = new MemoryStream())
                {
                    Type type=theObject.GetType();
                    // The 4-byte big-endian length prefix lets the reader know where the object
                    // ends, even though the BLOB may carry trailing bytes.
                    GetTypeModel(type).SerializeWithLengthPrefix(strm, theObject,type,PrefixStyle.Fixed32BigEndian,0);
                    // GetBuffer returns the whole backing array, so the BLOB can be longer than
                    // the data, padded with zeros after it.
                    writer.WriteBLOB(name, strm.GetBuffer());
                }
            }
            catch (SerializationException)
            {
                // Only SerializationException is caught; a null object or any other exception
                // still propagates to the caller.
                ret = false; // Can't do it, so just skip it.
            }
            return ret;
        }

        /// <summary>
        /// Reads an object from a BLOB in the given data archive, but
        /// won't barf if it can't.
        /// </summary>
        /// <param name="reader"></param>
        /// <param name="name"></param>
        /// <param name="theObject"></param>
        /// <returns></returns>
        public static bool ReadBinarySerializableObject<T>(IFenleLioCompoundTypeReader reader, string name, out T theObject)
        {
            bool ret = true;
            theObject = default(T);

            try
            {
                byte[] bytes = null;

                // A missing, null or empty BLOB leaves theObject at default(T) and still returns
                // true.
                if (reader.ReadBLOB(name, out bytes) && null != bytes && 0 != bytes.Length)
                {
                    MemoryStream strm = new MemoryStream();
                    strm.Write(bytes, 0, bytes.Length);
                    strm.Position = 0;
                    RuntimeTypeModel typeModel=GetTypeModel(typeof(T));
                    theObject = (T)typeModel.DeserializeWithLengthPrefix(strm,null,typeof(T),PrefixStyle.Fixed32BigEndian,0);
                }
            }
            catch (SerializationException)
            {
                // Because ret stays true even on failure, callers cannot tell a failed read apart
                // from a default value.
                ret = true; // Honestly, it's no problem if we can't read it. This isn't the end of the world.
            }

            return ret;
        }

    }
}
