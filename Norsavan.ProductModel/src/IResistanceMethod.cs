using FenleLio.ProductModel;

namespace Norsavan.ProductModel
{
    /// <summary>
    /// Methods used to compute viscous and residual resistance.
    /// </summary>
    public interface IResistanceMethod
    {
        /// <summary>Evaluates the resistance of the vessel at the given speed (and wetted area of project).</summary>
        /// <param name="speed">The speed at which to evaluate.</param>
        /// <param name="fp">The fluid properties.</param>
        double Evaluate(double speed, FluidProperties fp);

        /// <summary>Evaluates the wetted surface area for Lackenby computation.</summary>
        /// <remarks>May return NaN if not applicable to this  IResistanceMethod implementation.</remarks>
        double EvaluateWettedSurfaceArea();
    }
}
