using FenleLio.Framework.Business;
using FenleLio.Framework;

namespace FenleLio.ProductModel
{
    public class SimulationTaxonomy : RootTaxon<SimulationCompositeTaxon, SimulationLeafTaxon>, ISimulationTaxonomy
    {
        #region Public Events
        public event SimulationCompletedEventHandler SimulationCompleted;
        #endregion
        #region Constructors
        public SimulationTaxonomy()
        {
            // no change from base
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
            // Listeners see the taxonomy as the sender, whichever node actually completed.
            if (SimulationCompleted != null)
                SimulationCompleted(this, new SimulationEventArgs());
        }
        #endregion
        #region Methods
        /// <summary>
        /// Leaves created through the taxonomy are hooked up the same way as leaves that are
        /// appended or inserted.
        /// </summary>
        public override ILeafTaxon CreateLeafTaxon(string name, IPersistable data, bool makeImmutable)
        {
            LeafTaxon leaf = (LeafTaxon)base.CreateLeafTaxon(name, data, makeImmutable);

            ISimulationTaxon simulation = (leaf.Data as ISimulationTaxon);
            if (simulation != null) simulation.SimulationCompleted += new SimulationCompletedEventHandler(OnSimulationCompleted);
            return leaf;
        }

        public override void AppendChildTaxon(ITaxon newChild)
        {
            base.AppendChildTaxon(newChild);

            ISimulationTaxon simChild = (newChild as ISimulationTaxon);
            if (simChild != null) simChild.SimulationCompleted += new SimulationCompletedEventHandler(OnSimulationCompleted);
        }

        /// <summary>
        /// Inserted children must be subscribed just like appended ones, or their completions would
        /// be lost.
        /// </summary>
        public override void InsertChildTaxon(ITaxon refTaxon, ITaxon newChild)
        {
            base.InsertChildTaxon(refTaxon, newChild);

            ISimulationTaxon simChild = (newChild as ISimulationTaxon);
            if (simChild != null) simChild.SimulationCompleted += new SimulationCompletedEventHandler(OnSimulationCompleted);
        }

        public override ILeafTaxon CreateLeafFromPath(string fullName, IPersistable data)
        {
            ILeafTaxon leaf = base.CreateLeafFromPath(fullName, data);

            ISimulation simulation = (leaf.Data as ISimulation);
            if (simulation != null) simulation.SimulationCompleted += new SimulationCompletedEventHandler(OnSimulationCompleted);
            return leaf;
        }
        #endregion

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
