/*
 * Holds a terrain mesh and a time, and raises changes to the mesh as its own persistable-state
 * changes. GetStateful builds a time-stamped snapshot as a new instance around a new Mesh made
 * from the current one, and the new instance subscribes to its own mesh. Elevation is 0.0 at every
 * point. SetTime only reports whether t differs from the stored time and does not store it. Only
 * the mesh is serialized, and the change handler is removed before deserialization and added back
 * after it, because reading replaces the mesh object.
 */
using System;

using FenleLio.Framework;
using FenleLio.Geometry;

namespace FenleLio.ProductModel
{
    ///<inheritdoc/>
    public class TerrainSystem : PersistableBase, ITerrainSystemExtended
    {
        Mesh _terrain;
        /// <summary>
        /// The time is NaN unless set through GetStateful. Since NaN never equals itself, SetTime
        /// on such a system returns true even when passed NaN.
        /// </summary>
        double _time = double.NaN;

        public TerrainSystem()
        {
            _terrain = null;
        }

        public TerrainSystem(IMesh terrain)
        {
            // The subscription needs the mesh to derive from LightWeightPersistableBase; otherwise
            // the null cast result throws.
            _terrain = new Mesh(terrain);
            (_terrain as LightWeightPersistableBase).PersistableStateChanged += new EventHandler(_terrain_PersistableStateChanged);
        }

        /// <summary>
        /// Used only by GetStateful; the source system keeps its own mesh and time.
        /// </summary>
        TerrainSystem(TerrainSystem terrain, double newTime)
        {
            _terrain = new Mesh(terrain._terrain as IMesh);
            (_terrain as LightWeightPersistableBase).PersistableStateChanged += new EventHandler(_terrain_PersistableStateChanged);
            _time = newTime;
        }

        void _terrain_PersistableStateChanged(object sender, EventArgs e)
        {
            RaiseNotifyPersistableStateChanged();
        }

        #region ITerrainSystem Members

        /// <inheritdoc/>
        public bool SetTime(double t)
        {
            if (_time == t)
                return false;

            return true; // Doesn't actually change anything for now.
        }

        /// <inheritdoc/>
        public ITerrainSystem GetStateful(double t)
        {
            return new TerrainSystem(this, t);
        }

        /// <inheritdoc/>
        public double Time { get { return _time; } }  

        #endregion

        /// <inheritdoc/>
        public double EvaluateTerrainElevation(double x, double y)
        {
            return 0.0;
        }

        #region IPersistable Members

        /// <inheritdoc/>
        public override void SerializeSimpleTypeMembers(IFenleLioSimpleTypeWriter writer)
        {
            base.SerializeSimpleTypeMembers(writer);
        }

        /// <inheritdoc/>
        public override void SerializeCompoundTypeMembers(IFenleLioCompoundTypeWriter writer)
        {
            base.SerializeCompoundTypeMembers(writer);
            writer.WriteSerializableInstance("TerrainSurface", (IFenleLioSerializable)_terrain);
        }

        /// <inheritdoc/>
        public override void DeserializeSimpleTypeMembers(IFenleLioSimpleTypeReader reader)
        {
            base.DeserializeSimpleTypeMembers(reader);
        }

        /// <inheritdoc/>
        public override void DeserializeCompoundTypeMembers(IFenleLioCompoundTypeReader reader)
        {
            base.DeserializeCompoundTypeMembers(reader);
            // A fresh Mesh is filled in place and adopted only if reading succeeds; otherwise the
            // current mesh stays.
            Mesh terrain = new Mesh();
            if (reader.ReadSerializableInstance("TerrainSurface", (IFenleLioSerializable)terrain))
                _terrain = terrain;
        }

        #endregion

        /// <inheritdoc/>
        public override void PreDeserialize()
        {
            // This must run before DeserializeCompoundTypeMembers replaces the mesh, or the
            // handler stays attached to the old one.
            if (_terrain != null)
                (_terrain as LightWeightPersistableBase).PersistableStateChanged -= new EventHandler(_terrain_PersistableStateChanged);
        }

        /// <inheritdoc/>
        public override void PostDeserialize()
        {
            if (_terrain != null)
                (_terrain as LightWeightPersistableBase).PersistableStateChanged += new EventHandler(_terrain_PersistableStateChanged);
        }
    }
}
