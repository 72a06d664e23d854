using FenleLio.Geometry;
using FenleLio.ProductModel;

namespace Norsavan.ProductModel
{
    /// <summary>
    /// Describes a roll damping strategy, which evaluates the damping given the own-ship speed.
    /// </summary>
    public interface IRollDamping
    {
        /// <summary>Retrieves the roll damping moment (ρ•g•V•GM•b44).</summary>
        /// <param name="speed">The speed at which the evaluation is performed.</param>
        /// <param name="omegaE">The encounter wave frequency radial (rad/s) at which the evaluation is performed.</param>
        /// <param name="amp">The maximum roll amplitude (rad) at which the evaluation is performed; required for SimpleNonlinear.</param>
        /// <returns>The summed damping moment at conditions.</returns>
        double GetDamping(double speed, double omegaE, double amp = double.NaN);

        /// <summary>Gets a value indicating whether this roll damping method is nonlinear, and therefore requires explicit time-stepping.</summary>
        bool IsNonlinear { get; }

        /// <summary>Gets the roll damping method type, determined by the experimental database used to initialize the object.</summary>
        RollDampingType Method { get; }
    }
}
