/*
 * A drag component with no state of its own. It defaults the similitude number to 1.0 and the type
 * to Froude, and each persistence override only passes through to the base.
 */
using FenleLio.Framework;

namespace Norsavan.ProductModel
{
    [System.ComponentModel.TypeConverter(typeof(DragComponentConverter))]
    public class FormDrag : DragComponentImpl, IDragComponent
    {
        public FormDrag()
        {
            // The fields are set directly, so no property-changed notification fires while
            // constructing.
            _similitudeNumber = 1.0;
            _similitudeType = SimilitudeType.Froude;
        }

        #region Persistence
        public override void DeserializeSimpleTypeMembers(IFenleLioSimpleTypeReader reader)
        {
            base.DeserializeSimpleTypeMembers(reader);
         }

        public override void DeserializeCompoundTypeMembers(IFenleLioCompoundTypeReader reader)
        {
            base.DeserializeCompoundTypeMembers(reader);
        }
    
        public override void SerializeSimpleTypeMembers(IFenleLioSimpleTypeWriter writer)
        {
            base.SerializeSimpleTypeMembers(writer);
        }

        public override void SerializeCompoundTypeMembers(IFenleLioCompoundTypeWriter writer)
        {
            base.SerializeCompoundTypeMembers(writer);
        }

        #endregion
    }
}
