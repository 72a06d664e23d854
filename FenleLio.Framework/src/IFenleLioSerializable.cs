namespace FenleLio.Framework
{
    /// <summary>
    /// A persistable makes special provisioning for storing to compound types
    /// corrisponding to parent object/datum relationships and contentions.
    /// This class is the "born" version of the big framework
    /// models it attempts to replace.
    /// 
    /// This iteration is a mixture of the formal serializible models - IXmlSerializable
    /// being the primary exampl of this methodology. They all rely on streams to carry the 
    /// data hence when deserializing the objects must be created first by the
    /// serializer (formatter) and then the objects "hydrated" by the data in the serializer. 
    /// 
    /// The reason for this is that the stream provides the context to decide
    /// on the type of serializable initially created, but that the type so inflated is
    /// merely the "best guess" of the system for what the type should be. This enables some
    /// degree of potential "mashing up" of one type into another - even if the other type is
    /// potentially a subclass of the same base (as in HORFormDeflector serialization). 
    /// 
    /// But note that even though this interface and its semantics unify all the choices (serializable
    /// serializer, and reader on the serializer "inverted" by db2go) that this object must still
    /// be prepared for the "hydration" phase to inject the "real" type on the heap instead of the
    /// placeholder type(s) inserted by the initial create process of the serializer that creates the 
    /// house of cards suddenly made solid(er). I know - its messed up doesn't make sense to me either.
    /// 
    /// Really, Deserialize should be Hydrate and we need a Serialize that returns an object instead of 
    /// being void - Serialize should be "Dehydrate".
    /// </summary>
    public interface IFenleLioSerializable
    {
        /// <summary>
        /// Called before any read, so the object can get ready to be hydrated.
        /// </summary>
        void PreDeserialize();

        /// <summary>
        /// Simple members are read before compound members.
        /// </summary>
        void DeserializeSimpleTypeMembers(IFenleLioSimpleTypeReader reader);

        /// <summary>
        /// Reads the nested parts and collections.
        /// </summary>
        void DeserializeCompoundTypeMembers(IFenleLioCompoundTypeReader reader);

        /// <summary>
        /// Called after both read phases, so the object can fix up derived state.
        /// </summary>
        void PostDeserialize();

        /// <summary>
        /// The simple writer must mirror the simple reader.
        /// </summary>
        void SerializeSimpleTypeMembers(IFenleLioSimpleTypeWriter writer);

        /// <summary>
        /// The compound writer must mirror the compound reader.
        /// </summary>
        void SerializeCompoundTypeMembers(IFenleLioCompoundTypeWriter writer);
    }
}
