using FenleLio.Framework;
using FenleLio.Geometry;
using FenleLio.ProductModel;

namespace Norsavan.ProductModel
{
    /// <summary>
    /// Describes the abstract concept of a propulsion device.
    /// </summary>
    public interface IPropulsor : IComponent
    {
        /// <summary>
        /// Gets the type of propulsor.
        /// </summary>
        PropulsorType PropulsorType { get; }

        /// <summary>
        /// Gets the RPM control of the propulsor.
        /// </summary>
        IControl RPMControl { get; }

        /// <summary>Gets the analysis mesh.</summary>
        AnalysisMesh AnalysisMesh { get; }

        /// <summary>Computes the three-dimensional propeller thrust.</summary>
        /// <param name="shaftSpeed">The shaft speed in shaftspeed-units consistent with propeller diameter.</param>
        /// <param name="advance">The advance velocity of propeller in themselves.</param>
        /// <param name="phi">The hydrodynamic pitch angle (rad).</param>
        /// <param name="fluidProperties">The properties of the fluid.</param>
        /// <param name="kt">Returns the thrust coefficient.</param>
        Vector3DVal Thrust(double shaftSpeed, double advance, double phi, FluidProperties fluidProperties, out double kt);

        /// <summary>Computes the three-dimensional propeller thrust including a transverse wave slope.</summary>
        /// <param name="shaftSpeed">The shaft speed in shaftspeed-units consistent with propeller diameter.</param>
        /// <param name="advance">The axial advance velocity at the propeller.</param>
        /// <param name="phi">The hydrodynamic pitch angle (rad).</param>
        /// <param name="gamma">The local transverse wave slope angle (rad)</param>
        /// <param name="fluidProperties">The properties of the fluid.</param>
        /// <param name="kt">Returns the thrust coefficient.</param>
        Vector3DVal Thrust(double shaftSpeed, double advance, double phi, double gamma, FluidProperties fluidProperties, out double kt);

        /// <summary>Computes the three-dimensional propeller torque.</summary>
        /// <param name="shaftSpeed">The shaft speed in shaftspeed-units consistent with propeller diameter.</param>
        /// <param name="advance">The axial advance velocity at the propeller.</param>
        /// <param name="phi">The hydrodynamic pitch angle (rad).</param>
        /// <param name="fluidProperties">The properties of the fluid.</param>
        /// <param name="kq">Returns the torque coefficient.</param>
        Vector3DVal Torque(double shaftSpeed, double advance, double phi, FluidProperties fluidProperties, out double kq);

        /// <summary>Computes the area-submersion ratio of the propeller disk for the specified incident wave system.</summary>
        /// <param name="environement">The incident wavy environment.</param>
        /// <param name="propulsorToWorld">The propulsor to world transformation at the time of the perturbation.</param>
        double AreaSubmergedRatio(IWaveSystem environement, IAxis2Placement propulsorToWorld);

        /// <summary>Gets or sets the propeller diameter.</summary>
        double Diameter { get; set; }

        /// <summary>Gets or sets the diameter of the hub.</summary>
        /// <remarks>Required for velocimetry, but not strictly required for thrust and torque.</remarks>
        double HubDiameter { get; set; }

        /// <summary>Gets or sets the shaft rotation direction when viewed from aft.</summary>
        PropulsorRotation Rotation { get; set; }

        /// <summary>Gets the user coordinate of the center of the propeller.</summary>
        Point3DVal DiskCenter { get; }

        /// <summary>Gets or sets the wake fraction.</summary>
        double WakeFraction { get; set; }
        /// <summary>
        /// Gets or sets the thrust deduction; like WakeFraction it is a plain settable value of the
        /// propulsor, and no range or default is enforced by this contract, so each implementation
        /// decides how out-of-range input is treated.
        /// </summary>
        double ThrustDeduction { get; set; }

        /// <summary>Gets the Kt-Kq curves for this propulsor, if available.</summary>
        KtKqInterpolation KtKq { get; }
    }
}
