using System.Collections.Generic;
using FenleLio.Framework;

namespace FenleLio.ProductModel
{
    public partial class SimulationView<TOwner, TBody> where TOwner : IConcept where TBody : IConcept
    {
        /// <summary>
        /// Gets the mementos of the view with their real type.
        /// </summary>
        public virtual ICollection<ISimulationViewMemento<TBody>> Items
        {
            get 
            { 
                // The as cast returns null when the backing collection is not a collection of
                // mementos of TBody.
                return _items as ICollection<ISimulationViewMemento<TBody>>;
            }
        }
    }
}
