using FenleLio.Framework;

namespace FenleLio.ProductModel
{
    ///<summabstract>
    ///An InstanceAttribute has an uuid and stores a pointer. This class also has a name.
    ///</summabstract>
    ///<remarks>
    ///This class is particular in that <see cref="NamedReferenceObjectAttribute"/> may specify a reference to a one or more specific
    /// products, but this attribute does not need to be associated with any product at all.
    ///</remarks>
    public class NamedReferenceObjectAttribute<TData> : InstanceAttributeBase<TData>
        where TData : class, IPersistable 
    {
        /// <summary>
        /// Unlike the base attribute, it carries a name and is not required to belong to any
        /// product.
        /// </summary>
        string _name;

        public NamedReferenceObjectAttribute()
        {
            _name = string.Empty;
        }

        public NamedReferenceObjectAttribute(string name, TData data)
            : base(data)
        {
            _name = name;
        }

        public string Name
        {
            get { return _name; }
        }

        /// <inheritdoc/>
        public override void DeserializeSimpleTypeMembers(IFenleLioSimpleTypeReader reader)
        {
            base.DeserializeSimpleTypeMembers(reader);
            // Overwritten whether or not the entry exists.
            reader.ReadValue("name", out _name);
        }

        /// <inheritdoc/>
        public override void DeserializeCompoundTypeMembers(IFenleLioCompoundTypeReader reader)
        {
            base.DeserializeCompoundTypeMembers(reader);
        }

        /// <inheritdoc/>
        public override void SerializeSimpleTypeMembers(IFenleLioSimpleTypeWriter writer)
        {
            base.SerializeSimpleTypeMembers(writer);
            writer.WriteValue("name", _name);
        }

        /// <inheritdoc/>
        public override void SerializeCompoundTypeMembers(IFenleLioCompoundTypeWriter writer)
        {
            base.SerializeCompoundTypeMembers(writer);
        }

        /// <inheritdoc/>
        public override void PostDeserialize()
        {
            base.PostDeserialize();
        }
    }
}
