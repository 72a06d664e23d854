/*
 * A scenario for a ship concept that carries a settable initial static state.
 */
using FenleLio.ProductModel;

namespace Norsavan.ProductModel
{
    public interface IStaticShipScenario : IScenario<IShipConcept>
    {
        IStaticState InitialState { get; set; }
    }
}
