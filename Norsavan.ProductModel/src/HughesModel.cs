/*
 * A resistance model that adds no state or behavior to ResistanceModel. Its constructor is empty
 * and each persistence override only calls the base, so it reads and writes exactly what the base
 * does.
 */
namespace Norsavan.ProductModel
{
    [System.ComponentModel.TypeConverter(typeof(ResistanceModelConverter))]
    public class HughesModel : ResistanceModel
    {
 
        /// <summary>
        /// Empty, so every member keeps the base class's initial values.
        /// </summary>
        public HughesModel()
        {      
        }

        #region Persistence
        public override void DeserializeSimpleTypeMembers(FenleLio.Framework.IFenleLioSimpleTypeReader reader)
        {
            base.DeserializeSimpleTypeMembers(reader);
        }

        public override void DeserializeCompoundTypeMembers(FenleLio.Framework.IFenleLioCompoundTypeReader reader)
        {
            base.DeserializeCompoundTypeMembers(reader);
        }

        public override void SerializeSimpleTypeMembers(FenleLio.Framework.IFenleLioSimpleTypeWriter writer)
        {
            base.SerializeSimpleTypeMembers(writer);
        }

        public override void SerializeCompoundTypeMembers(FenleLio.Framework.IFenleLioCompoundTypeWriter writer)
        {
            base.SerializeCompoundTypeMembers(writer);
        }
        #endregion
    }
}
