/*
 * Two silhouette options; with no explicit values, ApproxViaSections is 0 and TrueViaClipper is 1.
 */
namespace Norsavan.ProductModel
{
    public enum SilhouetteType
    {
        ApproxViaSections, TrueViaClipper
    }
}
