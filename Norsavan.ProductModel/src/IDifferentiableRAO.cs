/*
 * Lets an RAO data set return its derivative of the requested order as the same type.
 */
namespace Norsavan.ProductModel
{
    public interface IDifferentiableRAO<RAOType>
        where RAOType : RAODataSet
    {
        #region Methods

        RAOType Derivative(int order);

        #endregion Methods
    }
}
