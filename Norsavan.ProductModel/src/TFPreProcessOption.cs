/*
 * Three preprocessing choices with explicit values 0 to 2, where None is the zero default.
 */
namespace Norsavan.ProductModel
{
    public enum TFPreProcessOption
    {
        None = 0,
        IntPeriods = 1,
        SkipPeriods = 2
    }
}
