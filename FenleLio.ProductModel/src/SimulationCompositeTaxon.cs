/*
 * Relays simulation-completed notifications up a tree of taxa. When a child taxon, a child
 * taxonomy or a leaf created from a path carries a simulation event, this node subscribes to it
 * and raises its own SimulationCompleted in turn. A completion anywhere below therefore reaches
 * every listener on this node.
 */
using FenleLio.Framework.Business;
using FenleLio.Framework;

namespace FenleLio.ProductModel
{
    public class SimulationCompositeTaxon : CompositeTaxon, ISimulationTaxon
    {
        #region Public Events
        public event SimulationCompletedEventHandler SimulationCompleted;
        #endregion
        #region Constructors
        public SimulationCompositeTaxon() : base() { }
        #endregion
        #region Event Handlers
        /// <summary>
        /// The incoming sender and arguments are dropped; listeners see this node as sender and a
        /// new SimulationEventArgs.
        /// </summary>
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
        #region Methods
        /// <summary>
        /// Subscription follows the base append and applies only to children implementing
        /// ISimulationTaxon; other children are attached without relaying.
        /// </summary>
        public override void AppendChildTaxon(ITaxon child)
        {
            base.AppendChildTaxon(child);

            ISimulationTaxon simChild = null;
            if (child is ISimulationTaxon) simChild = (child as ISimulationTaxon);
            if (simChild != null) simChild.SimulationCompleted += new SimulationCompletedEventHandler(OnSimulationCompleted);
        }

        public override void AppendChildTaxonomy(ITaxonomy child)
        {
            base.AppendChildTaxonomy(child);

            ISimulationTaxon simChild = (child as ISimulationTaxon);
            if (simChild != null) simChild.SimulationCompleted += new SimulationCompletedEventHandler(OnSimulationCompleted);
        }

        public override ILeafTaxon CreateLeafFromPath(string fullName, IPersistable data)
        {
            ILeafTaxon leaf = base.CreateLeafFromPath(fullName, data);

            // Only leaves whose data is an ISimulation are subscribed; the leaf is returned either
            // way.
            ISimulation simulation = (leaf.Data as ISimulation);
            if (simulation != null) simulation.SimulationCompleted += new SimulationCompletedEventHandler(OnSimulationCompleted);
            return leaf;
        }
        #endregion

        /// <summary>
        /// Only delegates to the base, so this type adds nothing to what is written.
        /// </summary>
        public override void SerializeCompoundTypeMembers(IFenleLioCompoundTypeWriter writer)
        {
            base.SerializeCompoundTypeMembers(writer);
        }

        public override void DeserializeCompoundTypeMembers(IFenleLioCompoundTypeReader reader)
        {
            base.DeserializeCompoundTypeMembers(reader);
        }
    }
}
