using System.Collections.Generic;
using FenleLio.Framework;

namespace FenleLio.ProductModel
{
    public partial class SimulationView<TOwner, TBody> : SimulationView<TOwner>, ISimulationView<TOwner, TBody> where TOwner : IConcept where TBody : IConcept
    {
        /// <summary>
        /// Constructor intended for XML serializer only.
        /// </summary>
        public SimulationView() : base()
        { }

        /// <summary>
        /// Initializes a new instance.
        /// </summary>
        /// <param name="owningConcept">See <see cref="ReferenceableBase.OwningConcept" />.</param>
        /// <param name="simulationViewMementos">See <see cref="ViewBase{T}.Items" />.</param>
        /// <param name="notes">See <see cref="ViewBase{T}.Notes" />.</param>
        public SimulationView(TOwner owningConcept, 
            IEnumerable<FenleLio.ProductModel.ISimulationViewMemento<TBody>> simulationViewMementos, 
            IEnumerable<INote> notes = null)
            : base(owningConcept, simulationViewMementos, notes)
        { }
    }
}
