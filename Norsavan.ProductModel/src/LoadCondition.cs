using System.ComponentModel;
using FenleLio.Geometry;
using FenleLio.Math;
using FenleLio.Framework;
using FenleLio.ProductModel;

namespace Norsavan.ProductModel
{
    /// <summary>
    /// Implementation of a load condition for an arbitrary vessel.
    /// </summary>

    [TypeConverter(typeof(SortedGlobalizedObjectConverter))]
    public class LoadCondition : MassMatrix, ILoadCondition
    {
        private string _LoadConditionName;

        /// <summary>
        /// Default constructor.
        /// </summary>
        public LoadCondition()
        {
            // Starts as an empty string rather than null. The load-condition proxy treats an empty
            // name as "no name of its own" and falls back to the wrapped concept's name.
            _LoadConditionName = string.Empty;
        }

        /// <summary>
        /// Copy constructor.
        /// </summary>
        /// <param name="other"></param>
        public LoadCondition(ILoadCondition other)
            :base(other)
        {
            // The base copies the mass properties, then the name is copied. A null other would
            // throw here, because it is dereferenced.
            _LoadConditionName = other.LoadConditionName;
        }


        /// <summary>
        /// Constructor taking the load condition name of the load condition and the mass distribution.
        /// </summary>
        /// <param name="LoadConditionName"></param>
        /// <param name="deltaMassProperties"></param>
        public LoadCondition(string LoadConditionName, IMass deltaMassProperties)
            : base(deltaMassProperties)
        {
            _LoadConditionName = LoadConditionName;
        }



        #region ILoadCondition Members



        public string LoadConditionName
        {
            get { return _LoadConditionName; }
            set
            {
                _LoadConditionName = value;
                // Raises the change event on every set, even when the value is unchanged. The
                // proxy listens to this event and re-raises it so the owner knows the state needs
                // saving.
                RaiseNotifyPersistableStateChanged();
            }
        }

        #endregion

        #region IFenleLioSerializable Members

        /// <summary>
        /// Serialize the object's simple type members to the serialized object.
        /// </summary>
        /// <param name="writer"></param>
        public override void SerializeSimpleTypeMembers(IFenleLioSimpleTypeWriter writer)
        {
            // The base members go first so the write order matches the read order in
            // DeserializeSimpleTypeMembers.
            base.SerializeSimpleTypeMembers(writer);

            // The key "LoadConditionName" must stay identical to the key read back below, or saved
            // names will not reload.
            writer.WriteValue("LoadConditionName", _LoadConditionName);
        }

        /// <summary>
        /// Deserialize the object's simple type members from the deserialized object.
        /// </summary>
        /// <param name="reader"></param>
        public override void DeserializeSimpleTypeMembers(IFenleLioSimpleTypeReader reader)
        {
            base.DeserializeSimpleTypeMembers(reader);

            reader.ReadValue("LoadConditionName", out _LoadConditionName);
        }


        #endregion
    }
}
