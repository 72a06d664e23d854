using System.Collections.Generic;

using FenleLio.Geometry;
using FenleLio.Math;
using FenleLio.ProductModel;

namespace Norsavan.ProductModel
{
    /// <remarks>
    /// This is used to model a classic boundary value problem using a hybrid direct/indirect boundary integral equation
    /// method where the wet surface is discretized into panels (using B-splines or Quadrilaterals).  This model
    /// representation is described in:
    /// 
    /// * Lewis, R. I. (1989), Surface Vorticity Modeling of Separated Flows from Smooth Bodies and Cascades, Cambridge University Press.
    /// </remarks>
    /// <seealso cref="IDipoleInfluenceFunction"/>
    public interface IDipolePanel : IInfluencePanelProperties
    {
        /// <summary>
        /// Vortex strength solved for this panel in the boundary integral system.
        /// </summary>
        double VortexStrength { get; set; }

        /// <summary>
        /// Computes the influence at each field point in order, so the results line up with the
        /// input sequence.
        /// </summary>
        IEnumerable<Vector3DVal> DipoleInfluence(IEnumerable<Point3DVal> fieldPoints);

        Vector3DVal DipoleInfluence(Point3DVal fieldPoint);

        double DipolePotentialInfluence(Point3DVal fieldPoint);

        /// <summary>
        /// Free-stream velocity at the panel, used as the right-hand side of the boundary
        /// condition.
        /// </summary>
        Vector3DVal OnsetVelocity { get; set; }
    }
}
