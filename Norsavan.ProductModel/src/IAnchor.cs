using FenleLio.ProductModel;

namespace Norsavan.ProductModel
{
    /// <summary>
    /// A component that holds a vessel or structure to the sea bed (drag anchors, suction piles).
    /// </summary>
    public interface IAnchor : IComponent
    {
    }
}
