/*
 * Gives a step attenuation: 1 for sections with x below TransitionX and 0 from TransitionX onward,
 * independent of the maneuvering state. TransitionX defaults to 0 and is persisted under the key
 * "Xtransition".
 */
using System.ComponentModel;
using FenleLio.Framework;
using FenleLio.Math;

namespace Norsavan.ProductModel
{
    [TypeConverter(typeof(CrossFlowSimpleAttenuationConverter))]
    public class CrossFlowSimpleAttenuation :
        CrossFlowAttenuationBase, ICrossFlowDragAttenuation
    {
        double _xTransition;

        public CrossFlowSimpleAttenuation() : base()
        {
            _xTransition = 0;
        }

        [Unit(BaseDimension.Length)]
        [TypeConverter(typeof(UnitConverter))]
        [FenleLio.Framework.DisplayName("Transition X Location")]
        [Category(FenleLio.ProductModel.Language.Strings._Category_EFD)]
        [Description("The X location of assumed separation point, in body frame.")]
        [PropertyOrder(2)]
        public double TransitionX
        {
            get
            {
                return _xTransition;
            }
            set
            {
                _xTransition = value;
                // Raises a change notification so the owning model records the edit.
                RaiseNotifyPersistableStateChanged();
            }
        }

        public double Evaluate(double x, ManeuveringState state)
        {
            // The comparison is strict: with TransitionX 10, x 9.9 gives 1 and x 10 gives 0.
            if (x < _xTransition)
                return 1.0;
            return 0.0;
        }
        public override void SerializeSimpleTypeMembers(IFenleLioSimpleTypeWriter writer)
        {
            base.SerializeSimpleTypeMembers(writer);
            writer.WriteValue("Xtransition", _xTransition);
        }

        public override void DeserializeSimpleTypeMembers(IFenleLioSimpleTypeReader reader)
        {
            base.DeserializeSimpleTypeMembers(reader);
            // Reads the same key that is written above; the field is overwritten directly, with no
            // change notification.
            reader.ReadValue("Xtransition", out _xTransition);
        }
    }
}
