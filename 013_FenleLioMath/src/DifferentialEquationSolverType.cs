namespace FenleLio.Math
{
    /// <summary>
    /// The type of ODE solver to instantiate.
    /// </summary>
    public enum DifferentialEquationSolverType
    {
        /// <summary>
        /// The multi-stepping Adams-Bashforth ODE
        /// </summary>
        AdamsBashforth,
        /// <summary>
        /// The multi-stepping Adams-Bashforth-Moulton ODE
        /// </summary>
        AdamsBashforthMoulton,
        /// <summary>
        /// The single-stepping standard Euler ODE
        /// </summary>
        StandardEuler,
        /// <summary>
        /// The Heun second-order method ODE
        /// </summary>
        ModifiedEuler,
        /// <summary>
        /// The 4th-order Runge-Kutta single-stepping ODE
        /// with a fixed time-step size
        /// </summary>
        RungeKutta,
        /// <summary>
        /// The Dormand-Prince 5(4) single-stepping ODE with
        /// adaptive time-step size to help maintain a
        /// solution error tolerance.
        /// </summary>
        AdaptiveRungeKutta,
        /// <summary>
        /// The Newton-Raphson single-stepping ODE with
        /// adaptive time-step size to help maintain a
        /// solution error tolerance.
        /// </summary>
        NewtonRaphson
    }
}
