/*
 * Evaluates cross-flow drag attenuation from an imported table when the drift angle lies inside
 * the table's drift-angle extent, and from the Hooft formula otherwise. Initialize loads the table
 * file and computes that extent once, and Evaluate tests each state's drift angle against the
 * stored extent. Both the extent and the table are persisted, so a deserialized instance can
 * evaluate without calling Initialize again.
 */
using System.ComponentModel;
using FenleLio.Math;
using FenleLio.Framework;

namespace Norsavan.ProductModel
{
    [TypeConverter(typeof(CrossFlowCombinedAttenuationConverter))]
    public class CrossFlowCombinedAttenuation :
        CrossFlowAttenuationBase, ICrossFlowDragAttenuation
    {
        CrossFlowExternalAttenuation _extatt;
        Extent1d _extattExtents;
        public CrossFlowCombinedAttenuation() { }

        public void Initialize(string externalAttFile)
        {
            _extatt = new CrossFlowExternalAttenuation();
            _extatt.ImportData(externalAttFile);
            _extattExtents = _extatt.ComputeDriftAngleExtents();
        }

        public double Evaluate(double x, ManeuveringState state)
        {
            // The extent comes from Initialize or from deserialization, so one of them must run
            // before the first call.
            if (_extattExtents.ContainsValue(state.DriftAngle))
                return _extatt.Evaluate(x, state);
            else
            {
                // A new Hooft instance is built for each out-of-range call; it holds no data and
                // only reads fields of the state.
                CrossFlowHooftAttenuation hooft = new();
                return hooft.Evaluate(x, state);
            }
        }

        public override void SerializeCompoundTypeMembers(IFenleLioCompoundTypeWriter writer)
        {
            base.SerializeCompoundTypeMembers(writer);
            writer.WriteSerializableInstance("_extattExtents", _extattExtents);
            writer.WriteSerializableInstance("_extatt", _extatt);
        }

        public override void DeserializeCompoundTypeMembers(IFenleLioCompoundTypeReader reader)
        {
            base.DeserializeCompoundTypeMembers(reader);
            if (reader.ReadAndCreateInstance("_extattExtents", out IFenleLioSerializable o))
                _extattExtents = (Extent1d)o;
            if (reader.ReadAndCreateInstance("_extatt", out o))
                _extatt = (CrossFlowExternalAttenuation)o;
        }
    }
}
