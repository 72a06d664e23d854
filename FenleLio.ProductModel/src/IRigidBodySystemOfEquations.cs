using FenleLio.Framework;
using FenleLio.Math;

namespace FenleLio.ProductModel
{
    /// <summary>
    /// Represents a system of equations to be propagated forward in its independent variable (e.g., time) using
    /// a numerical <see cref="ISolver" /> process.  Force model numerical data is updated in this class for
    /// the case of forces that are dependent on acceleration (or velocity by integration).
    /// </summary>
    /// <remarks>
    /// If states are dependent upon one another, then additional solvers must be used.  Flow solvers are the
    /// simplest form of solver, because they have no internal iterative method.  Composers of sets of equations
    /// are governed by the taxonomy in <see cref="ModelType"/>.  <see cref="ModelType.Additive" /> means a composite of ordinary
    /// differential equations governed by <see cref="SolverType.LSODERegular" />, or similar, and instance of this type
    /// must provide the column vector of derivatives to this solver in the specified order.  To integrate a system
    /// of equations that combines simultaneous and ordinary differential equations, a <see cref="ModelType.Multiplicative" />
    /// system should be used.  In this taxonomy, the inner solver will be a <see cref="SolverType.SimultaneousNewtonRaphson"/>.
    /// </remarks>
    public interface IRigidBodySystemOfEquations : ISystemOfEquations, IPersistable
    {
        /// <summary>
        /// Gets or sets the body.
        /// </summary>
        /// <value>
        /// The body.
        /// </value>
        IRigidBody Body { get; set; }

        /// <summary>
        /// Gets or sets the force models.
        /// </summary>
        /// <value>
        /// The force models.
        /// </value>
        IList<IForceModel> ForceModels { get; set; }

        /// <summary>
        /// Occurs when the system of equations is in an inconsistent state.
        /// </summary>
        event EventHandler InConsistentState;

        /// <summary>
        /// Performs pre-evaluation activity for the sysem of equations (mainly references to force models).
        /// </summary>
        void PreEvaluate();
    }
}
