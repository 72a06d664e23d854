/*
 * Leaf node holding a simulation whose completion it forwards as its own SimulationCompleted
 * event. The handler follows the held simulation. It is detached before the data is replaced or
 * deserialized. It is attached again after a new value is set, or after PostDeserialize once the
 * data is bound.
 */
using FenleLio.Framework.Business;
using FenleLio.Framework;

namespace FenleLio.ProductModel
{
    public class SimulationLeafTaxon : LeafTaxon<ISimulation>, ISimulationTaxon
    {
        #region Public Events
        public event SimulationCompletedEventHandler SimulationCompleted;
        #endregion
        #region Constructors
        public SimulationLeafTaxon() : base()
        {
            // no overrides
        }
        #endregion
        #region Event Handlers
        public virtual void OnSimulationCompleted(object sender, SimulationEventArgs e)
        {
            RaiseSimulationCompleted();
        }
        #endregion
        #region Other private methods
        private void RaiseSimulationCompleted()
        {
            if (SimulationCompleted != null)
                SimulationCompleted(this, new SimulationEventArgs());
        }
        #endregion
        #region Properties
        /// <summary>
        /// Get the data that this leaf taxon represents.  The type is externally settable
        /// to support subtyping within the data hierarchy.
        /// </summary>
        public override ISimulation Data
        {
            get { return base.Data; }
            set
            {
                // Removing a newly built delegate works because delegates compare equal when
                // target and method match. Detaching first stops the old simulation from still
                // raising this leaf's event.
                if (this._data != null && _data.IsBound)
                    ((ISimulation)_data.Data).SimulationCompleted -= new SimulationCompletedEventHandler(OnSimulationCompleted);
                _data.Data = (IPersistable)value;
                // A null value leaves the leaf with no subscription.
                if (value != null)
                    ((ISimulation)_data.Data).SimulationCompleted += new SimulationCompletedEventHandler(OnSimulationCompleted);
            }
        }
        #endregion

        public override void SerializeCompoundTypeMembers(IFenleLioCompoundTypeWriter writer)
        {
            base.SerializeCompoundTypeMembers(writer);
        }

        public override void DeserializeCompoundTypeMembers(IFenleLioCompoundTypeReader reader)
        {
            // Detaches before the base reads new data; otherwise the previous simulation would
            // keep its handler to this leaf.
            if (this.Data != null)
                ((ISimulation)_data.Data).SimulationCompleted -= new SimulationCompletedEventHandler(OnSimulationCompleted);
            base.DeserializeCompoundTypeMembers(reader);
        }

        public override void PostDeserialize()
        {
            base.PostDeserialize();
            // Reattaches only when the reloaded data is bound, pairing with the removal in
            // DeserializeCompoundTypeMembers.
            if (this._data != null && _data.IsBound)
                ((ISimulation)_data.Data).SimulationCompleted += new SimulationCompletedEventHandler(OnSimulationCompleted);
        }
    }
}
