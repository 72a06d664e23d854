/*
 * Root of the simulation tree. Like the composite and leaf nodes, it relays completion events from
 * appended or inserted children and from leaves it creates. It also holds an ordered list of post
 * processes, registered with AddPostProcess. When Process is called, it collects every leaf
 * descendant holding a simulation and runs each registered post process over that list.
 */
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
        /// <summary>
        /// Re-raises with this taxonomy as sender and fresh arguments, whichever descendant
        /// finished.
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
        public override ILeafTaxon CreateLeafTaxon(string name, IPersistable data, bool makeImmutable)
        {
            // The base result is cast to LeafTaxon, so it must be of that type; its data is then
            // checked for a simulation before subscribing.
            LeafTaxon leaf = (LeafTaxon)base.CreateLeafTaxon(name, data, makeImmutable);

            ISimulation simulation = (leaf.Data as ISimulation);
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
        /// Inserted children are subscribed the same way as appended ones.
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

        #region Post processes
        /// <summary>
        /// The post processes run by Process, in the order they were added; not stored with the
        /// taxonomy.
        /// </summary>
        [NoAutoInitialize]
        private List<IPostProcess> _postProcesses = new List<IPostProcess>();

        public IList<IPostProcess> PostProcesses
        {
            // Callers get a read-only wrapper over the live list, so it shows later additions but
            // cannot be changed through it.
            get { return _postProcesses.AsReadOnly(); }
        }

        public bool AddPostProcess(IPostProcess postProcess)
        {
            if (postProcess == null)
                throw new ArgumentNullException("postProcess");
            // A duplicate by equality is refused with false rather than run twice; adding the same
            // instance twice leaves one entry.
            if (_postProcesses.Contains(postProcess))
                return false;
            _postProcesses.Add(postProcess);
            return true;
        }

        public bool RemovePostProcess(IPostProcess postProcess)
        {
            // False when the post process was not registered.
            return _postProcesses.Remove(postProcess);
        }

        public void ClearPostProcesses()
        {
            _postProcesses.Clear();
        }

        /// <summary>
        /// Initializes each post process with the simulation leaves of this taxonomy and executes
        /// those that could be initialized. True when one or more could not be, and so stay
        /// unprocessed.
        /// </summary>
        public bool Process()
        {
            List<ILeafTaxon> simulations = new List<ILeafTaxon>();
            // Only leaves whose data is an ISimulation are collected; the same list is given to
            // every post process.
            foreach (ILeafTaxon leaf in GetLeafDescendents())
            {
                if (leaf.Data is ISimulation)
                    simulations.Add(leaf);
            }

            bool unprocessed = false;
            foreach (IPostProcess postProcess in _postProcesses)
            {
                // A post process that fails Initialize is skipped and the loop goes on with the
                // rest; with none registered the result is false.
                if (postProcess.Initialize(simulations))
                    postProcess.Execute();
                else
                    unprocessed = true;
            }
            return unprocessed;
        }
        #endregion

        /// <summary>
        /// Only delegates to the base.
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
