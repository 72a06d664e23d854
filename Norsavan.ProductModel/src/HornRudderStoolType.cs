/*
 * Enumerates two horn rudder stool values: Full is zero, Modified is one.
 */
namespace Norsavan.ProductModel
{
    public enum HornRudderStoolType : int
    {
        Full,
        Modified
    }
}
