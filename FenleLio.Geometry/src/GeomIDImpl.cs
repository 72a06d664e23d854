/*
 * Ties a Guid identity to its owning geometry and keeps GeometryManager's registration in step as
 * that Guid is created, replaced or renewed. The public constructor registers the owner under the
 * field-initialized Guid. Deserialization removes the owner before reading, switches to the stored
 * Guid, and adds the owner back afterwards.
 */
using System;
using FenleLio.Framework;

namespace FenleLio.Geometry
{
    /// <summary>
    /// Holds the identity of an IGeometryID. For internal use only.
    /// </summary>
    public sealed class GeomIDImpl : LightWeightPersistableBase
    {
        #region Construction

        /// <summary>
        /// Default constructor builds a new Guid.
        /// </summary>
        private GeomIDImpl()
        {
        }

        public GeomIDImpl(IGeometryID geom)
        {
            _owner = geom;
            GeometryManager.Singleton.AddGeometry(_geomGuid, _owner);
        }
#endregion // Construction

        #region Data Members

        [NoAutoInitialize]
        private IGeometryID _owner;

        /// <summary>
        /// Field initializers run before any constructor body, so every instance, including one
        /// made by the private constructor, starts with a fresh Guid until one is read.
        /// </summary>
        private Guid _geomGuid = System.Guid.NewGuid();

        #endregion

        #region Operators and Properties

        /// <summary>
        /// Removes first, so the old key is not left registered, then re-adds the owner under the
        /// new key.
        /// </summary>
        private void ChangeGuid(Guid newGuid)
        {
            GeometryManager.Singleton.RemoveGeometry(_geomGuid);
            _geomGuid = newGuid;
            GeometryManager.Singleton.AddGeometry(_geomGuid, _owner);
        }

        public Guid GeomID
        {
            get { return _geomGuid; }
        }
        #endregion

        #region Serialization

        public override void SerializeSimpleTypeMembers(IFenleLioSimpleTypeWriter writer)
        {
            base.SerializeSimpleTypeMembers(writer);
            writer.WriteValue<Guid>("GeomID", _geomGuid);
        }

        public override void DeserializeSimpleTypeMembers(IFenleLioSimpleTypeReader reader)
        {
            base.DeserializeSimpleTypeMembers(reader);
            Guid value;
            // A missing entry keeps the current Guid.
            if (reader.ReadValue<Guid>("GeomID", out value))
            {
                ChangeGuid(value);
            }
        }

        public override void PreDeserialize()
        {
            base.PreDeserialize();

            GeometryManager.Singleton.RemoveGeometry(_owner);
        }

        public override void PostDeserialize()
        {
            base.PostDeserialize();

            GeometryManager.Singleton.AddGeometry(_owner);
        }

        public void OnOwnerClone()
        {
            // The clone gets a new Guid so that it does not share an identity with the original.
            _geomGuid = System.Guid.NewGuid();
            GeometryManager.Singleton.AddGeometry(_owner);
        }

        #endregion // Serialization
    }
}
