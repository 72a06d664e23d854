using FenleLio.Framework;
using FenleLio.Framework.Business;
using FenleLio.Math;

namespace Norsavan.ProductModel
{
    /// <summary>
    /// Describes a collection of maneuvering coefficients (maneuvering derivatives).
    /// </summary>
    public interface IManeuveringCoefficients : IPersistable, IFenleLioSerializable, IImmutable
    {
        /// <summary>
        /// Gets or sets the array of Froude number values.
        /// </summary>
        double[] Fn { get; set; }

        /// <summary>
        /// Gets or sets the sway-surge coupling (abs(Lwl)^-2)
        /// </summary>
        double[,] Sur { get; set; }

        /// <summary>
        ///  Gets or sets the sway effect on sway (abs(Lwl)^-2)
        /// </summary>
        double[,] Swy { get; set; }

        /// <summary>
        /// Gets or sets the roll effect on sway (abs(Lwl)^-3)
        /// </summary>
        double[,] Rol { get; set; }

        /// <summary>
        /// Gets or sets the yaw sway-sway coupling (abs(Lwl)^-4)
        /// </summary>
        double[,] Yaw { get; set; }

        /// <summary>
        /// Gets or sets the Fn resistance polynomial.
        /// </summary>
        IPolynomial FnResist { get; set; }

        /// <summary>
        /// Gets or sets the draught arm.
        /// </summary>
        double DraughtArm { get; set; }

        /// <summary>
        /// Evaluates the maneuvering coefficient.
        /// </summary>
        /// <param name="motion">The type of motion commanded.</param>
        /// <param name="term">The maneuvering term: Sur, Swy, Rol, Yaw</param>
        /// <param name="fn">The Froude number at which the evaluation should be performed.</param>
        /// <returns>The evaluated value.</returns>
        double Evaluate(MotionType motion, ManeuveringCoefficients.Terms term, double fn);
    }
}
