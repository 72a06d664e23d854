using System.ComponentModel;

using FenleLio.Framework;
using FenleLio.Math;
using FenleLio.Geometry;

namespace FenleLio.ProductModel
{
    /// <summary>
    /// Represents support for general constraints of various 6-DOF quantities (total 6).
    /// </summary>
    [TypeConverter(typeof(SortedGlobalizedObjectConverter))]
    public interface ISixDOFMotionConstraints : IPersistable
    {
        /// <summary>
        /// Gets a value indicating whether this <see cref="ISixDOFMotionConstraints"/> has motion constraints.
        /// </summary>
        /// <value>
        ///   <c>true</c> if this instance has motion constraints; otherwise, <c>false</c>.
        /// </value>
        bool HasMotionConstraints { get; }

        /// <summary>
        /// Aligns the dynamic state into the constrained region, if it violates the constraints.
        /// </summary>
        /// <param name="dynamicState">State of the dynamic.</param>
        void AlignState(IDynamicState dynamicState);

        /// <summary>
        /// Computes the accelerations for the specified dynamic state via a constrained motion algorithm.
        /// </summary>
        /// <param name="dynamicState">State of the dynamic.</param>
        /// <param name="rhs">The RHS (applied force and moment variables).</param>
        /// <param name="massMatrix">The mass matrix (i.e., M4).</param>
        /// <param name="mass">The mass (required for determining constraint forces and moments).</param>
        /// <returns>A column vector with accelerations consistent with the constraints.</returns>
        ColumnVector ComputeAccelerations(IDynamicState dynamicState, ColumnVector rhs, IMatrix massMatrix, double mass = 1);

        /// <summary>
        /// Gets the constraint force (evaluated at each timestep).
        /// </summary>
        /// <value>
        /// The constraint force.
        /// </value>
        Vector3DVal ConstraintForce { get; }

        /// <summary>
        /// Gets the constraint moment (evaluated at each timestep).
        /// </summary>
        /// <value>
        /// The constraint moment.
        /// </value>
        Vector3DVal ConstraintMoment { get; }

        /// <summary>
        /// Initializes the constraints state specified by the given dynamic state.
        /// </summary>
        /// <param name="dynamicState">State of the dynamic.</param>
        void Initialize(IDynamicState dynamicState);

        /// <summary>
        /// Resets the specific constraint.
        /// </summary>
        /// <param name="index">The index of the constraint.</param>
        void ResetConstraint(int index);

        /// <summary>
        /// Sets the constraint.
        /// </summary>
        /// <param name="index">The index of the constraint.</param>
        /// <param name="constraintType">Type of the constraint.</param>
        /// <param name="constraint">The constraint specification.</param>
        /// <param name="notifyChanged">A flag indicating whether the change will notify change of this object's state (controls re-initialization).</param>
        void SetConstraint(int index, ConstraintType constraintType, IConstraint constraint, bool notifyChanged = true);
    }
}
