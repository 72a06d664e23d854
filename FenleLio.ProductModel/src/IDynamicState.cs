using FenleLio.Framework;
using FenleLio.Geometry;
using FenleLio.Math;

namespace FenleLio.ProductModel;

/// <summary>
/// Represents the state of a rigid body simulation.
/// </summary>
public interface IDynamicState : IStaticState, IDifferentialState
{
    /// <summary>
    /// Gets the affine transformation matrix that transforms a point
    /// from the maneuvering (projectile) frame to the world frame.
    /// </summary>
    /// <value>
    /// The maneuvering to world.
    /// </value>
    AffineMatrix3DVal ManeuveringToWorld { get; }

    /// <summary>
    /// Gets or sets the time.
    /// </summary>
    /// <value>
    /// The time.
    /// </value>
    double Time { get; set; }

    /// <summary>
    /// Gets the position rate with respect to the inertial frame.
    /// </summary>
    /// <value>
    /// The position rate.
    /// </value>
    Vector3DVal PositionRate { get; }

    /// <summary>
    /// Gets the euler orientation rates (not angular velocity).
    /// </summary>
    /// <value>
    /// The orientation rate.
    /// </value>
    Vector3DVal OrientationRate { get; }

    /// <summary>
    /// Gets the component velocities (see <see cref="U"/>, etc.).
    /// </summary>
    /// <value>
    /// The linear velocity.
    /// </value>
    Vector3DVal Velocity { get; }

    /// <summary>
    /// Gets the component angular velocitites (see <see cref="P"/>, etc.).
    /// </summary>
    /// <value>
    /// The angular velocity.
    /// </value>
    Vector3DVal AngularVelocity { get; }

    /// <summary>
    /// Gets the component accelerations (see <see cref="Udot"/>, etc.).
    /// </summary>
    /// <value>
    /// The acceleration.
    /// </value>
    Vector3DVal Acceleration { get; }

    /// <summary>
    /// Gets the component angular accelerations (see <see cref="Pdot"/>, etc.)
    /// </summary>
    /// <value>
    /// The angular acceleration.
    /// </value>
    Vector3DVal AngularAcceleration { get; }

    /// <summary>
    /// Gets or sets the U velocity component.
    /// </summary>
    /// <value>
    /// The U.
    /// </value>
    double U { get; set; }

    /// <summary>
    /// Gets or sets the V velocity component.
    /// </summary>
    /// <value>
    /// The V.
    /// </value>
    double V { get; set; }

    /// <summary>
    /// Gets or sets the W velocity component.
    /// </summary>
    /// <value>
    /// The W.
    /// </value>
    double W { get; set; }

    /// <summary>
    /// Gets or sets the P angular velocity component.
    /// </summary>
    /// <value>
    /// The P.
    /// </value>
    double P { get; set; }

    /// <summary>
    /// Gets or sets the Q angular velocity component.
    /// </summary>
    /// <value>
    /// The Q.
    /// </value>
    double Q { get; set; }

    /// <summary>
    /// Gets or sets the R angular velocity component.
    /// </summary>
    /// <value>
    /// The R.
    /// </value>
    double R { get; set; }

    /// <summary>
    /// Gets or sets the Udot acceleration component.
    /// </summary>
    /// <value>
    /// The Udot.
    /// </value>
    double Udot { get; set; }

    /// <summary>
    /// Gets or sets the Vdot acceleration component.
    /// </summary>
    /// <value>
    /// The Vdot.
    /// </value>
    double Vdot { get; set; }

    /// <summary>
    /// Gets or sets the Wdot acceleration component.
    /// </summary>
    /// <value>
    /// The Wdot.
    /// </value>
    double Wdot { get; set; }

    /// <summary>
    /// Gets or sets the Pdot angular acceleration component.
    /// </summary>
    /// <value>
    /// The Pdot.
    /// </value>
    double Pdot { get; set; }

    /// <summary>
    /// Gets or sets the Qdot angular acceleration component.
    /// </summary>
    /// <value>
    /// The Qdot.
    /// </value>
    double Qdot { get; set; }

    /// <summary>
    /// Gets or sets the Rdot angular acceleration component.
    /// </summary>
    /// <value>
    /// The Rdot.
    /// </value>
    double Rdot { get; set; }

    /// <summary>
    /// Gets Xdot euler angle rate component.
    /// </summary>
    /// <value>
    /// The Xdot.
    /// </value>
    double Xdot { get; }

    /// <summary>
    /// Gets Ydot euler angle rate component.
    /// </summary>
    /// <value>
    /// The Ydot.
    /// </value>
    double Ydot { get; }

    /// <summary>
    /// Gets Zdot euler angle rate component.
    /// </summary>
    /// <value>
    /// The Zdot.
    /// </value>
    double Zdot { get; }

    /// <summary>
    /// Gets EulerPhi euler angle rate component.
    /// </summary>
    /// <value>
    /// The phi dot.
    /// </value>
    double PhiDot { get; }

    /// <summary>
    /// Gets EulerTheta euler angle rate component.
    /// </summary>
    /// <value>
    /// The theta dot.
    /// </value>
    double ThetaDot { get; }

    /// <summary>
    /// Gets EulerPsi euler angle rate component.
    /// </summary>
    /// <value>
    /// The psi dot.
    /// </value>
    double PsiDot { get; }

    /// <summary>
    /// Gets the drift angle for an axisymmetric body.
    /// </summary>
    /// <value>
    /// The drift angle.
    /// </value>
    double DriftAngle { get; }

    /// <summary>
    /// Converts angular velocity to Euler rates.
    /// </summary>
    /// <param name="angularVelocity">The angular velocity vector.</param>
    /// <returns>The equivalent Euler angle rates expressed in the maneuering frame.</returns>
    Vector3DVal ConvertAngularVelocityToEulerRates(Vector3DVal angularVelocity);

    /// <summary>
    /// Converts angular velocity to Euler rates.
    /// </summary>
    /// <param name="p">The angular velocity component about the body X axis.</param>
    /// <param name="q">The angular velocity component about the body Y axis.</param>
    /// <param name="r">The angular velocity component about the body Z axis.</param>
    /// <returns>The equivalent Euler angle rates expressed in the maneuering frame.</returns>
    Vector3DVal ConvertAngularVelocityToEulerRates(double p, double q, double r);

    /// <summary>
    /// Converts Euler rates to angular velocity.
    /// </summary>
    /// <param name="eulerRates">The Euler rates.</param>
    /// <returns>The equivalent angular velocity.</returns>
    Vector3DVal ConvertEulerRatesToAngularVelocity(Vector3DVal eulerRates);

    /// <summary>
    /// Converts Euler rates to angular velocity.
    /// </summary>
    /// <param name="phiDot">The phi rate.</param>
    /// <param name="thetaDot">The theta rate.</param>
    /// <param name="psiDot">The psi rate.</param>
    /// <returns>The equivalent angular velocity.</returns>
    Vector3DVal ConvertEulerRatesToAngularVelocity(double phiDot, double thetaDot, double psiDot);

    /// <summary>
    /// Computes the velocity at the given body point.
    /// </summary>
    /// <param name="bodyPoint">The body point.</param>
    /// <returns>The velocity at the point.</returns>
    Vector3DVal ComputeVelocityAtPoint(Point3DVal bodyPoint);

    /// <summary>
    /// Computes the acceleration at the given body point.
    /// </summary>
    /// <param name="bodyPoint">The body point.</param>
    /// <param name="includeInertialTerms">Should the kinematic terms be included.</param>
    /// <returns>The acceleration at the point.</returns>
    Vector3DVal ComputeAccelerationAtPoint(Point3DVal bodyPoint, bool includeInertialTerms = true);

    /// <summary>
    /// Updates this instance from the specified new state.
    /// </summary>
    /// <param name="newState">The new state.</param>
    void Update(IState newState);
}
