using System.Collections.Generic;
using FenleLio.Framework;

namespace FenleLio.ProductModel
{
    /// <summary>
    /// This type is the base type for any view that records and manages the state of a simulation world.
    /// </summary>
    /// <remarks>
    /// Instances of this base class are owned by a concept and their mementos may be serialized as part of
    /// the concept's persistable record.
    /// </remarks>
    public class SimulationView : ViewBase<ISimulationViewMemento>, ISimulationView
    {
        /// <summary>
        /// Constructor.
        /// </summary>
        public SimulationView()
            : base()
        { }

        /// <summary>
        /// Constructor.
        /// </summary>
        ///<param name="owningConcept"> See <see cref="ReferenceableBase.OwningConcept" />.</param>
        ///<param name="simulationViewMementos"> See <see cref="ViewBase{T}.Items" />.</param>
        ///<param name="notes"> See <see cref="ViewBase{T}.Notes" />.</param>
        public SimulationView(IConcept owningConcept,
            IEnumerable<ISimulationViewMemento> simulationViewMementos,
            IEnumerable<INote> notes = null)
            : base(owningConcept, simulationViewMementos, notes)
        { }

        /// <summary>
        /// Called automatically after the view has been deserialized.
        /// </summary>
        public override void PostDeserialize()
        {
            base.PostDeserialize();
            // reattach owner view to the memento
            foreach (var item in _items)
            {
                // Owner links are not serialized with the mementos, so each one is pointed back at
                // this view after loading.
                item.OwningView = this;
            }
        }

        /// <summary>
        /// Implements the <see cref="ISimulationView{TOwner}.CreateSimulationEnvironment" /> operation.
        /// </summary>
        ///<param name="prototypeEnvironment"><see cref="ISimulationView.CreateSimulationEnvironment" /> </param>
        public virtual IEnvironment CreateSimulationEnvironment(IEnvironment prototypeEnvironment)
        {
            // Each call returns a clone, so changes made in one simulation do not reach the
            // prototype or other simulations.
            return prototypeEnvironment.Clone() as IEnvironment;
        }
    }

    /// <summary>
    /// This type is the view type that records and manages the state of a simulation world associated with a
    /// concept of type <typeparamref name="TOwner" />.
    /// </summary>
    /// <typeparam name="TOwner">Constrains the evaluation type argument of the concept that owns the simulation world.</typeparam>
    /// <remarks>
    /// Instances of this base class are owned by a concept and their mementos may be serialized as part of
    /// the concept's persistable record.
    /// </remarks>
    public class SimulationView<TOwner> : SimulationView, ISimulationView<TOwner> where TOwner: IConcept
    {
        /// <summary>
        /// Constructor intended for XMLSerialization serializer only.
        /// </summary>
        public SimulationView()
            : base()
        { }

        /// <summary>
        /// Constructor.
        /// </summary>
        ///<param name="owningConcept"> See <see cref="ReferenceableBase.OwningConcept" />.</param>
        ///<param name="simulationViewMementos"> See <see cref="ViewBase{T}.Items" />.</param>
        ///<param name="notes"> See <see cref="ViewBase{T}.Notes" />.</param>
        public SimulationView(TOwner owningConcept,
            IEnumerable<ISimulationViewMemento> simulationViewMementos,
            IEnumerable<INote> notes = null)
            : base(owningConcept, simulationViewMementos, notes)
        { }

        /// <summary>
        /// Reveals the owner of the view with its real type.
        /// </summary>
        public TOwner OwningConcept
        {
            // The owner is resolved through the late-bound moniker and cast to TOwner; a concept
            // of another type throws.
            get { return (TOwner)((LateBoundObject<IConcept>)_owningConceptMoniker).Data; }
        }

        System.Collections.ICollection IView.Items
        { 
            get
            { 
                // The untyped items property returns the same backing collection as the typed one.
                return _items;
            }
        }
    }
}
