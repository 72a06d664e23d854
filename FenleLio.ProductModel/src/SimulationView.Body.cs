using System.Collections.Generic;
using System.Linq;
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
                // A read-only copy, since the backing collection holds the non-generic mementos;
                // items that are not mementos of TBody are left out.
                return _items.OfType<ISimulationViewMemento<TBody>>().ToList().AsReadOnly();
            }
        }
    }
}
