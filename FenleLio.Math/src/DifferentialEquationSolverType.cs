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
        NewtonRaphson,
        /// <summary>
        /// Newton-Raphson solution of a system in three unknowns.
        /// </summary>
        NewtonRaphson3D,
        /// <summary>
        /// Names the product model uses: the classical fourth order Runge-Kutta, the embedded
        /// Runge-Kutta 4(5), and the standard Euler method.
        /// </summary>
        RungeKutta4 = RungeKutta,
        RungeKutta45 = AdaptiveRungeKutta,
        Euler = StandardEuler,
        /// <summary>
        /// Further methods the product model names; without a solver of their own here they are
        /// solved with Runge-Kutta.
        /// </summary>
        ImprovedEuler = NewtonRaphson3D + 1,
        ImprovedEuler2,
        ThirdOrderConsistent,
        Verlet,
        /// <summary>
        /// The fourth order numerical ODE method, as part 018 names it: the classical Runge-Kutta.
        /// </summary>
        NumericalOde4 = RungeKutta
    }
}
