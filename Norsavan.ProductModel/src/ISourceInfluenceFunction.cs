using FenleLio.Geometry;

namespace Norsavan.ProductModel
{
    /// <summary>
    /// Evaluates the field of a source panel at a point, so that panels can switch influence
    /// formulation without changing.
    /// </summary>
    public interface ISourceInfluenceFunction
    {
        /// <summary>
        /// Get the potential at the field point location due to this source 
        /// </summary>
        /// <param name="panel"></param>
        /// <param name="p"></param>
        /// <returns></returns>
        double SourcePotential(IInfluencePanelProperties panel, Point3DVal p);

        /// <summary>
        /// Get the velocity at a field point location due to this source
        /// </summary>
        /// <returns>The velocity.</returns>
        Vector3DVal SourceVelocity(IInfluencePanelProperties panel, Point3DVal p);

    }
}
