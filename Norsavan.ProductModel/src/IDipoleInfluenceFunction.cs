using FenleLio.Geometry;

namespace Norsavan.ProductModel
{
    /// <summary>
    /// A class that can compute the influence of dipoles.
    /// </summary>
    /// <seealso cref="IDipolePanel"/>
    public interface IDipoleInfluenceFunction
    {
        /// <summary>
        /// Gets the dipole potential at the specified point from the given source panel.
        /// </summary>
        /// <param name="panel">The source panel</param>
        /// <param name="p">The field point</param>
        /// <returns>The dipole potential.</returns>
        double DipolePotential(IInfluencePanelProperties panel, Point3DVal p);

        /// <summary>
        /// Gets the dipole velocity at the specified point from the given source panel.
        /// </summary>
        /// <param name="panel">The source panel</param>
        /// <param name="p">The field point</param>
        /// <returns>The velocity.</returns>
        Vector3DVal DipoleVelocity(IInfluencePanelProperties panel, Point3DVal p);
    }
}
