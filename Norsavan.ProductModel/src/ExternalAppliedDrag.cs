/*
 * A drag component that adds one persisted value, a nondimensionalization factor defaulting to
 * 1.0, to the base table and similitude settings, and writes it after the base's simple members.
 */
using FenleLio.Framework;

namespace Norsavan.ProductModel
{
    [System.ComponentModel.TypeConverter(typeof(DragComponentConverter))]
    public class ExternalAppliedDrag : DragComponentImpl, IDragComponent
    {
        private double _nonDimensionalizationFactor;

        public ExternalAppliedDrag() 
        {
            // These go through the property setters, so 1.0 passes the positive check and each
            // assignment raises a property-changed notification during construction.
            SimilitudeNumber = 1.0;
            SimilitudeType = SimilitudeType.Froude;
            _nonDimensionalizationFactor = 1.0;
        }

        public double Nondimensionalization
        {
            get => _nonDimensionalizationFactor;
            set
            {
                // Any value is accepted here, zero and negative included, unlike SimilitudeNumber.
                _nonDimensionalizationFactor = value;
                RaiseNotifyPersistablePropertyChanged("Nondimensionalization");
            }
        }

        #region Persistence
        public override void DeserializeSimpleTypeMembers(IFenleLioSimpleTypeReader reader)
        {
            base.DeserializeSimpleTypeMembers(reader);
            double parseddouble = 0.0;
            if (reader.ReadValue("nonDimensionalizationFactor", out parseddouble))
                _nonDimensionalizationFactor = parseddouble;
        }
       
        public override void SerializeSimpleTypeMembers(IFenleLioSimpleTypeWriter writer)
        {
            base.SerializeSimpleTypeMembers(writer);
            writer.WriteValue("nonDimensionalizationFactor", _nonDimensionalizationFactor);
        }
        #endregion
    }
}
