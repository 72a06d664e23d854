using System.ComponentModel;
using FenleLio.Framework;

namespace Norsavan.ProductModel
{
    /// <summary>
    /// This drag component computes the wind drag produced by the relatively wind flow over the exposed
    /// surfaces of the hull and appendages, whether submerged or in air.
    /// </summary>
    [TypeConverter(typeof(DragComponentConverter))]
    public class WindDrag : DragComponentImpl
    {

        /// <summary>
        /// Construct a wind drag instance.
        /// </summary>
        public WindDrag() : base()
        {
            // Similitude number 1 with Froude type means the data are treated as full scale.
            _similitudeNumber = 1.0;
            _similitudeType = SimilitudeType.Froude;
        }

        #region Serialization

            /// <summary>
            /// De-serializes the data by calling the parent class. 
            /// </summary>
            /// <param name="reader"></param>
            public override void DeserializeSimpleTypeMembers(IFenleLioSimpleTypeReader reader)
            {
                // The serialization overrides only pass through to the base, so no extra state is
                // stored for this type.
                base.DeserializeSimpleTypeMembers(reader);
            }

            /// <summary>
            /// De-serializes the properties with compound data types.
            /// </summary>
            /// <param name="reader"></param>
            public override void DeserializeCompoundTypeMembers(IFenleLioCompoundTypeReader reader)
            {
                base.DeserializeCompoundTypeMembers(reader);
            }

            /// <summary>
            /// This override needs to call the parent class serialization routines to insure
            /// all data is stored.
            /// </summary>
            /// <param name="writer"></param>
            public override void SerializeSimpleTypeMembers(IFenleLioSimpleTypeWriter writer)
            {
                // Any field added to this class must be written here and read back in the matching
                // deserialize method.
                base.SerializeSimpleTypeMembers(writer);
            }

            /// <summary>
            /// This override needs to call the parent class serialization routines to insure
            /// all data is stored.
            /// </summary>
            /// <param name="writer"></param>
            public override void SerializeCompoundTypeMembers(IFenleLioCompoundTypeWriter writer)
            {
                base.SerializeCompoundTypeMembers(writer);
            }

        #endregion
    }
}
