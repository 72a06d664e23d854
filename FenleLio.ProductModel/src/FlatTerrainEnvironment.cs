/*
 * Presents a terrain environment backed by a terrain system and passes elevation queries and time
 * snapshots on to it. It subscribes to the state-changed event of the terrain system and raises
 * the event again as its own, so edits to the terrain mark the environment as changed.
 * PreDeserialize detaches the handler and PostDeserialize reattaches it, because
 * DeserializeCompoundTypeMembers can replace the terrain system with a new instance. Skipping
 * either step would leave the handler on the old object or missing from the new one. Initialize
 * and Evaluate do no work and report success.
 */
using System;
using System.Collections.Generic;
using System.Collections;
using System.ComponentModel;

using FenleLio.Framework;
using FenleLio.Framework.Business;

namespace FenleLio.ProductModel
{
    [TypeConverter(typeof(SortedGlobalizedObjectConverter))]
    public class FlatTerrainEnvironment : EntityBase, ITerrainEnvironment
    {
        private ITerrainSystemExtended _terrainSystem;

        public FlatTerrainEnvironment()
        {
            _terrainSystem = null;
        }

        public FlatTerrainEnvironment(ITerrainSystemExtended terrainSystem)
        {
            // The terrain system must implement IPersistableEvents. A null argument throws here,
            // because the event subscription dereferences the null cast result.
            _terrainSystem = terrainSystem;
            ((IPersistableEvents)_terrainSystem).PersistableStateChanged += new EventHandler(terrainSystem_PersistableStateChanged);
        }

        /// <summary>
        /// Raises a change in the terrain system again, so listeners to this environment see it as
        /// a change to the environment.
        /// </summary>
        void terrainSystem_PersistableStateChanged(object sender, EventArgs e)
        {
            RaiseNotifyPersistableStateChanged();
        }

        #region IEnvironment Members

        /// <inheritdoc/>
        public bool Initialize(IEnumerable<IEnvironment> environments)
        {
            return true;
        }

        /// This environment only offers one, constant state of terrain relief.
        public bool Evaluate(IEnvironmentState state)
        {
            return true;
        }

        /// <inheritdoc/>
        public override bool CanMakeImmutable
        {
            get { return true; }
        }

        /// <inheritdoc/>
        public override bool MakeImmutable()
        {
            // The mutability state is replaced with a new Original state, and the result is
            // whatever IsImmutable reports for that state.
            _mutability = new Mutability(MutabilityState.Original);
            return _mutability.IsImmutable;
        }

        ///<summabstract>
        ///Gets physicality dependent on the time.
        ///</summabstract>
        public ITerrainSystem GetStateful(double t)
        {
            // Returns a new snapshot from the terrain system for time t. Without a terrain system,
            // as after the default constructor, it throws InvalidOperationException.
            ITerrainSystemExtended terrainSystem = _terrainSystem;

            if (terrainSystem == null)
                throw new InvalidOperationException("Invalid terrain system in a terrain enviroment.");

            return terrainSystem.GetStateful(t);
        }

        #endregion

        /// <inheritdoc/>
        public double EvaluateTerrainHeight(double x, double y, double t)
        {
            // Time t is not used; elevation depends on x and y only. A terrain system must be set,
            // because this call has no null check.
            return _terrainSystem.EvaluateTerrainElevation(x, y);
        }

        /// <inheritdoc/>
        public double MaximuimElevation
        { get { return 0.0; } }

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
            // The cast needs the terrain system to implement IFenleLioSerializable.
            writer.WriteSerializableInstance("TerrainSystem", (IFenleLioSerializable)_terrainSystem);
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
            IFenleLioSerializable serializable;
            if (reader.ReadAndCreateInstance("TerrainSystem", out serializable))
                _terrainSystem = (ITerrainSystemExtended)serializable;
        }
        #endregion

        /// <inheritdoc/>
        public override void PreDeserialize()
        {
            // Removing a new delegate for the same method and target detaches the one added
            // earlier, because delegates compare equal by method and target.
            if (_terrainSystem != null)
                ((IPersistableEvents)_terrainSystem).PersistableStateChanged -= new EventHandler(terrainSystem_PersistableStateChanged);
        }

        /// <inheritdoc/>
        public override void PostDeserialize()
        {
            if (_terrainSystem != null)
                ((IPersistableEvents)_terrainSystem).PersistableStateChanged += new EventHandler(terrainSystem_PersistableStateChanged);
        }
    }
}
