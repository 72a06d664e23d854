/*
 * Lets an implementer copy state from a value of its type parameter.
 */
namespace Norsavan.ProductModel
{
    public interface ICopyable<RAOType>
    {
        void Copy(RAOType rao);
    }
}
