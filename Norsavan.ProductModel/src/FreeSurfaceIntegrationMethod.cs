/*
 * Enumerates two free-surface integration method values, numbered zero and one.
 */
namespace Norsavan.ProductModel
{
    public enum FreeSurfaceIntegrationMethod : int
    {
        ExplicitImplicit,
        EplicitExplicit
    }
}
