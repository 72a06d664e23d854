/*
 * Supplies a cross-flow drag attenuation that is the same number for every section position and
 * maneuvering state. The value defaults to 1.0, can be set through the Constant property or the
 * second constructor, and is persisted under the key "Constant".
 */
using System.ComponentModel;
using FenleLio.Framework;
using FenleLio.Math;

namespace Norsavan.ProductModel
{
    [TypeConverter(typeof(CrossFlowConstantAttenuationConverter))]
    public class CrossFlowConstantAttenuation :
        CrossFlowAttenuationBase, ICrossFlowDragAttenuation
    {
        double _constant;

        public CrossFlowConstantAttenuation() : base()
        {
            _constant = 1.0;
        }

        [Unit]
        [TypeConverter(typeof(UnitConverter))]
        [FenleLio.Framework.DisplayName("Cross Flog Drag Constant")]
        [Category(FenleLio.ProductModel.Language.Strings._Category_EFD)]
        [Description("The cross flow drag coefficient constant.")]
        [PropertyOrder(4)]
        public double Constant
        {
            get
            {
                return _constant;
            }
            set
            {
                _constant = value;
                // Notifies listeners so the owning model is marked as changed; both constructors
                // assign the field directly and raise nothing.
                RaiseNotifyPersistableStateChanged();
            }
        }

        public CrossFlowConstantAttenuation(double constant) : base()
        {
            _constant = constant;
        }

        /// <summary>
        /// Ignores both x and state: with Constant 0.7, every section gets 0.7.
        /// </summary>
        public double Evaluate(double x, ManeuveringState state)
        {
            return _constant;
        }
        public override void SerializeSimpleTypeMembers(IFenleLioSimpleTypeWriter writer)
        {
            base.SerializeSimpleTypeMembers(writer);
            writer.WriteValue("Constant", _constant);
        }

        public override void DeserializeSimpleTypeMembers(IFenleLioSimpleTypeReader reader)
        {
            base.DeserializeSimpleTypeMembers(reader);
            reader.ReadValue("Constant", out _constant);
        }
    }
}
