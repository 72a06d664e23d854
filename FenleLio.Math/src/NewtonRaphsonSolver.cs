/*
 * Solves a system of equations for the state values that drive its error vector to zero, using
 * Newton-Raphson iteration on the Jacobian that the system supplies. Each Step asks the system for
 * the error and Jacobian at the current state. It solves the linearised system over the state
 * variables flagged as computed, caps each correction by a per-state limit, scales it by a damping
 * factor and writes the new state back with Update. Solve repeats Step until no state moves by
 * more than the tolerance or the iteration limit is reached. Between steps it clamps states to
 * their extents and lowers a state's damping when its steps oscillate.
 */
using System;
using System.Collections;
using System.Collections.Generic;

using System.Linq;
using FenleLio.Framework;
using static System.Math;

namespace FenleLio.Math
{
    [PersistableAttribute(AutoInitializePersistableMembers = true)]
    public class NewtonRaphsonSolver : IDifferentiableEquationSolver
    {
        #region Data Members

        /// <summary>
        /// Upper bound on Solve iterations; Solve(object) overwrites it when passed an int.
        /// </summary>
        protected int _maxSteps = 32;
        /// <summary>
        /// Convergence threshold on each state's change per iteration; when the Jacobian is
        /// singular it is also the minimum row or column 1-norm that is kept.
        /// </summary>
        private double _solutionTolerance = MathUtil.EffZero;
        /// <summary>
        /// Working list of state values, re-read from the system at each Step and pushed back to it
        /// through Update.
        /// </summary>
        protected IList<double> _stateVector;
        /// <summary>
        /// Per-state cap on the magnitude of one Newton correction; in the upcrossing pass it is
        /// also the size of each nudge.
        /// </summary>
        protected IList<double> _maxStateVectorDeltas;
        /// <summary>
        /// When true, Step first nudges computed states until every diagonal Jacobian entry is zero
        /// or negative.
        /// </summary>
        protected bool _upcrossingsOnly;

        private IDifferentiableEquation _systemOfEquations;
        private int _degreesOfFreedom;
        /// <summary>
        /// Per-state flag set when the last pass clamped that state into its descriptor extent;
        /// Solve reallocates it, and Step allocates it only if still null.
        /// </summary>
        private bool[] _statesExceededExtent;
        /// <summary>
        /// Base damping that Solve copies into each state's damping and uses as the reference for
        /// the damping floor; the argument-free Step ignores it.
        /// </summary>
        private double _damping;

        #endregion // Data Members


        #region Constructors

        /// <summary>
        /// Uses the state the system already holds, and sets each correction limit to
        /// double.MaxValue so corrections are not capped. Throws for a null or empty system.
        /// </summary>
        public NewtonRaphsonSolver(IDifferentiableEquation equations)
        {
            if (equations == null)
            {
                throw new ArgumentNullException("System of equations must not be null.");
            }
            else if (equations.Count == 0)
            {
                throw new InvalidOperationException("Number of equations must be greater than zero");
            }

            _degreesOfFreedom = equations.Count;
            _systemOfEquations = equations;
            _stateVector = _systemOfEquations.StateVector;
            _maxStateVectorDeltas = new List<double>(_stateVector.Count);
            for (var i = 0; i < _stateVector.Count; i++)
            {
                _maxStateVectorDeltas.Add(double.MaxValue);
            }
            _damping = 1.0;
        }

        /// <summary>
        /// Loads initialValues into the system before reading its state, and caps each correction
        /// at 1.0 per iteration until SetMaxSolutionStepSize changes it. The number of initial
        /// values must equal the number of equations.
        /// </summary>
        public NewtonRaphsonSolver(IDifferentiableEquation equations, IList<double> initialValues)
        {
            if (equations == null)
            {
                throw new ArgumentNullException("System of equations must not be null.");
            }
            if (initialValues == null)
            {
                throw new ArgumentNullException("List of initial values must not be null.");
            }
            if (initialValues.Count != equations.Count)
            {
                throw new InvalidOperationException("Degrees of freedom cannot be greater than number of equations.");
            }

            _degreesOfFreedom = equations.Count;
            _systemOfEquations = equations;
            _systemOfEquations.Update(initialValues);
            _stateVector = _systemOfEquations.StateVector;
            _maxStateVectorDeltas = new List<double>(_stateVector.Count);
            for (var i = 0; i < _stateVector.Count; i++)
            {
                _maxStateVectorDeltas.Add(1.0);
            }
            _damping = 1.0;
        }


        #endregion // Constructors


        #region Properties

        /// <summary>
        /// Pushes the new state into the system, then re-reads StateVector so the solver works on
        /// the list the system now exposes.
        /// </summary>
        public void SetInitialState(IList<double> initialState)
        {
            if (initialState.Count != _systemOfEquations.Count)
            {
                throw new ArgumentException(string.Format("Length of array must be {0}: time + state", _systemOfEquations.Count), "initialState");
            }

            _systemOfEquations.Update(initialState);

            _stateVector = _systemOfEquations.StateVector;
        }


        public int MaxIterations
        {
            get { return _maxSteps; }
            set { _maxSteps = value; }
        }

        /// <summary>
        /// Copies the list, so later changes to the caller's list do not affect the limits; exactly
        /// one limit per state variable is required.
        /// </summary>
        public void SetMaxSolutionStepSize(IList<double> maxSolutionSteps)
        {
            if (maxSolutionSteps.Count != _stateVector.Count)
            {
                throw new ArgumentException("Number of maximum solution step size limits does not match the number of state variables");
            }
            this._maxStateVectorDeltas = new List<double>(maxSolutionSteps);
        }

        /// <summary>
        /// Gets or sets the solution error tolerance at which detect convergence and stop iterating.
        /// </summary>
        /// <value>The solution tolerance.</value>
        public double SolutionTolerance
        {
            get { return _solutionTolerance; }
            // Stored as an absolute value, so -1e-6 and 1e-6 give the same tolerance.
            set { _solutionTolerance = Abs(value); }
        }

        public int DegreesOfFreedom
        {
            get { return _degreesOfFreedom; }
        }

        public double Damping
        {
            get { return _damping; }
            set { _damping = value; }
        }

        public bool UpcrossingsOnly
        {
            get { return _upcrossingsOnly; }
            set { _upcrossingsOnly = value; }
        }

        #endregion // Properties


        #region Solver

        public void Step()
        {
            // Full Newton step with damping 1.0 for every state.
            Step(1.0);
        }
        public void Step(double damping)
        {
            // Expands one damping value into a per-state list.
            Step(new List<double>(Enumerable.Repeat<double>(damping, _stateVector.Count)));
        }
        /// <summary>
        /// Does one iteration of the Newton-Raphson method.
        /// </summary>
        public void Step(IList<double> damping)
        {
            // Any exception is written to the console and rethrown; the finally block still pushes
            // the working state to the system, so changes made before the failure are kept.
            try
            {
                if (_systemOfEquations != null && _systemOfEquations.Count > 0)
                {
                    // Returns early unless every entry of IsComputed is false, in which case it
                    // carries on and solves.
                    var anyComputed = true;
                    foreach (bool isComputed in _systemOfEquations.IsComputed)
                    {
                        if (isComputed)
                        {
                            anyComputed = false;
                            break;
                        }

                    }
                    if (anyComputed)
                    {
                        // nothing to do
                        return;
                    }

                    _stateVector = _systemOfEquations.StateVector;
                    var errorVector = new double[_degreesOfFreedom];
                    IMatrix jacobianMatrix = new Matrix(_degreesOfFreedom, _degreesOfFreedom);

                    // Evaluate fills errorVector and the Jacobian for the current state; both are
                    // sized by the degrees of freedom.
                    var result = _systemOfEquations.Evaluate(_stateVector, errorVector, jacobianMatrix);
                    if (!result)
                    {
                        throw new InvalidOperationException("System of equations failed to evaluate successfully.");
                    }

                    if (_upcrossingsOnly)
                    {
                        //if all state variables aren't forcing the system away from equilibrium, then nudge them a little bit
                        //make sure that upcrossings aren't altered so that they become downcrossings

                        var descriptor = _systemOfEquations.StateDescriptor;
                        if (_statesExceededExtent == null)
                        {
                            _statesExceededExtent = new bool[_stateVector.Count];
                        }
                        // At most 16 passes. stateSigns is taken once from the first error vector,
                        // and a zero error counts as positive.
                        var iter = 0;
                        var stateSigns = new double[errorVector.Length];
                        for (var j = 0; j < errorVector.Length; j++)
                        {
                            stateSigns[j] = System.Math.Sign(errorVector[j]) == 0 ? 1 : System.Math.Sign(errorVector[j]);
                        }
                        bool allCorrect;
                        do
                        {
                            allCorrect = true;
                            for (var i = 0; i < _stateVector.Count; i++)
                            {
                                if (_systemOfEquations.IsComputed[i])
                                {
                                    allCorrect &= jacobianMatrix[i, i] <= 0;
                                    // A computed state with a positive diagonal entry moves by its
                                    // step limit against its error sign; for example, error 0.3
                                    // with limit 0.5 shifts it by -0.5. A state with a zero or
                                    // negative entry stays put.
                                    _stateVector[i] += jacobianMatrix[i, i] <= 0 ? 0 : (-_maxStateVectorDeltas[i] * (stateSigns[i]));
                                    _statesExceededExtent[i] = false;
                                    // The clamp keeps a nudge inside the descriptor extent and
                                    // records that it happened.
                                    if (descriptor[i] is IStateVariableDescriptor sv && sv.Extent.IsValid)
                                    {
                                        if (!sv.Extent.ContainsValue(_stateVector[i]))
                                        {
                                            _stateVector[i] = sv.Extent.ClampValue(_stateVector[i]);
                                            _statesExceededExtent[i] = true;
                                        }
                                    }
                                }
                            }
                            // Re-evaluates only when some state was nudged, so the error and
                            // Jacobian used below match the final nudged state.
                            if (!allCorrect && !_systemOfEquations.Evaluate(_stateVector, errorVector, jacobianMatrix))
                            {
                                throw new InvalidOperationException("System of equations failed to evaluate successfully.");
                            }
                            iter++;
                        } while (!allCorrect && iter < 16);
                    }
                    IMatrix err = new ColumnVector(errorVector);
                    List<int> computedState = new List<int>();
                    List<int> computedEquation = new List<int>();

                    // Singular case: keeps only equations whose row, and states whose column, has
                    // a 1-norm above the tolerance and is flagged computed, then solves the
                    // reduced system. The same IsComputed entry is read by row index for equations
                    // and by column index for states.
                    if (Framework.MathUtil.IsZero(jacobianMatrix.Determinant))
                    {
                        for (var i = 0; i < jacobianMatrix.Rows; i++)
                        {
                            if (new RowVector(jacobianMatrix.ExtractRow(i)).Norm1 > SolutionTolerance && _systemOfEquations.IsComputed[i])
                            {
                                computedEquation.Add(i);
                            }
                        }
                        for (var i = 0; i < jacobianMatrix.Columns; i++)
                        {
                            if (new ColumnVector(jacobianMatrix.ExtractColumn(i)).Norm1 > SolutionTolerance && _systemOfEquations.IsComputed[i])
                            {
                                computedState.Add(i);
                            }
                        }

                        if (computedEquation.Count == 0 || computedState.Count == 0)
                        {
                            throw new InvalidOperationException("Singular Jacobian matrix in Newton-Raphson solver.");
                        }
                        jacobianMatrix = (Matrix)jacobianMatrix.Submatrix(computedEquation, computedState);
                        err = new ColumnVector(err.Submatrix(computedEquation, 0, 0).ExtractColumn(0));

                        //Transpose-multiply to get square matrix when its not square (has more columns than rows)
                        if (!jacobianMatrix.IsSquare || MathUtil.IsZero(jacobianMatrix.Determinant))
                        {
                            // Solving (JᵀJ)x = Jᵀe gives the least-squares correction when the
                            // reduced Jacobian is rectangular or still singular.
                            IMatrix jacTrans = jacobianMatrix.Transpose();
                            jacobianMatrix = jacTrans.MatrixMultiply(jacobianMatrix);
                            err = jacTrans.MatrixMultiply(err);

                        }

                        // solution[i] belongs to state computedState[i], not to state i.
                        var solution = new ColumnVector(jacobianMatrix.Solve(err).ExtractColumn(0));
                        for (var i = 0; i < computedState.Count; i++)
                        {
                            if (_systemOfEquations.IsComputed[computedState[i]])
                            {
                                // Keeps the sign and caps the magnitude. For example, solution -3
                                // with limit 1 and damping 0.5 gives dv = -1, so the state rises
                                // by 0.5. A null damping list applies dv in full.
                                var dv = Sign(solution[i]) * System.Math.Min(Abs(solution[i]), this._maxStateVectorDeltas[computedState[i]]);
                                _stateVector[computedState[i]] -= damping == null ? dv : damping[computedState[i]] * dv;
                            }
                        }

                    }
                    else // non-zero determinant
                    {
                        // Regular case: keeps computed states, using the same indices for rows and
                        // columns.
                        for (var i = 0; i < jacobianMatrix.Columns; i++)
                        {
                            if (_systemOfEquations.IsComputed[i])
                            {
                                computedState.Add(i);
                            }
                        }
                        if (computedState.Count == 0)
                        {
                            throw new InvalidOperationException("Singular Jacobian matrix in Newton-Raphson solver.");
                        }

                        jacobianMatrix = (Matrix)jacobianMatrix.Submatrix(computedState, computedState);
                        err = new ColumnVector(err.Submatrix(computedState, 0, 0).ExtractColumn(0));
                        // The reduced matrix can be singular even when the full one is not, so it
                        // is checked again before solving.
                        if (!jacobianMatrix.IsSquare || jacobianMatrix.Determinant == 0)
                        {
                            throw new InvalidOperationException("Singular Jacobian matrix in Newton-Raphson solver.");
                        }
                        var solution = new ColumnVector(jacobianMatrix.Solve(err).ExtractColumn(0));
                        for (var i = 0; i < computedState.Count; i++)
                        {
                            if (_systemOfEquations.IsComputed[computedState[i]])
                            {
                                // Same capped, damped update as in the singular branch.
                                var dv = Sign(solution[i]) * System.Math.Min(Abs(solution[i]), this._maxStateVectorDeltas[computedState[i]]);
                                _stateVector[computedState[i]] -= damping == null ? dv : damping[computedState[i]] * dv;
                            }
                        }
                    }
                }
            }
            catch (Exception e)
            {
                System.Console.WriteLine(e.Message);
                throw;
            }
            finally
            {
                // update the equation so it copies the state vector data
                ((ISystemOfEquations)_systemOfEquations).Update(_stateVector);
            }
        }

        public bool Solve(object solverData)
        {
            // Only a boxed int is accepted; it becomes the iteration limit before solving. Any
            // other type returns false without iterating.
            if (solverData.GetType() == typeof(int))
            {
                this.MaxIterations = ((System.Int32)solverData);
                return Solve();
            }
            return false;
        }

        public bool Solve()
        {
            var convergenceTest = true;
            var steps = 0;

            // Per-state damping starts at the base damping and can only shrink during this call.
            var stateDamping = new List<double>(Enumerable.Repeat<double>(_damping, _stateVector.Count));
            // Seeding with double.MaxValue means a state's first move never counts as an
            // oscillation.
            var prevStep = new List<double>(Enumerable.Repeat<double>(double.MaxValue, _stateVector.Count));
            _statesExceededExtent = new bool[_stateVector.Count];
            try
            {

                // steps is incremented only while convergenceTest is true, because &&
                // short-circuits. With a limit of 32, converging on iteration 32 leaves steps at
                // 32 and returns true. Never converging ends with steps at 33 and returns false.
                while (convergenceTest && (steps++ < _maxSteps))
                {
                    var prevState = new List<double>(_stateVector.Count);
                    // Snapshot of the state before this step, used to measure each state's change.
                    prevState.AddRange(_stateVector);
                    this.Step(stateDamping);

                    convergenceTest = false;

                    // test all the state variable extents and if the solver went outside it should be stopped
                    var stateDescriptor = _systemOfEquations.StateDescriptor;
                    // Clamps each state into its valid extent after the step, so the change
                    // measured below includes the clamp.
                    for (var i = 0; i < _stateVector.Count; i++)
                    {
                        _statesExceededExtent[i] = false;
                        if (stateDescriptor[i] is IStateVariableDescriptor sv && sv.Extent.IsValid)
                        {
                            if (!sv.Extent.ContainsValue(_stateVector[i]))
                            {
                                _stateVector[i] = sv.Extent.ClampValue(_stateVector[i]);
                                _statesExceededExtent[i] = true;
                            }
                        }
                    }



                    for (var i = 0; i < prevState.Count; i++)
                    {
                        var delta = _stateVector[i] - prevState[i];

                        // Any state moving by more than the tolerance keeps the loop going; a
                        // smaller move leaves prevStep unchanged.
                        if (Abs(delta) > SolutionTolerance)
                        {
                            convergenceTest = true;
                            // A step at least as large as the previous one, in the opposite
                            // direction, counts as oscillation and cuts that state's damping by
                            // 20%, floored at a tenth of the base. With base 1.0 the damping goes
                            // 0.8, 0.64 and never drops below 0.1.
                            if (Abs(delta) >= Abs(prevStep[i]) && Sign(delta) != Sign(prevStep[i]))
                            {
                                stateDamping[i] = Max(stateDamping[i] * 0.8, 0.1 * _damping);
                            }
                            prevStep[i] = delta;
                        }

                    }

                    // Raised after every iteration, including the last, with the clamped state.
                    RaiseIterationCompleted();
                }

                if (steps > _maxSteps)
                {
                    return false;
                }
            }
            catch (Exception e)
            {
                // Any exception, including a singular Jacobian thrown by Step, is logged and
                // reported as false; the finally block still pushes the state reached so far.
                System.Console.WriteLine(e.Message);
                return false;
            }
            finally
            {
                // update the equation so it copies the state vector data
                ((ISystemOfEquations)_systemOfEquations).Update(_stateVector);
            }
            return true;
        }

        /// <summary>
        /// Returns a copy of the current state vector.
        /// </summary>
        /// <value>The state vector.</value>
        public IList<double> StateVector
        {
            // Reads straight from the system of equations, not from the solver's working list.
            get { return _systemOfEquations.StateVector; }
        }

        #endregion // Solver


        #region Event Members

        public event EventHandler<IterationCompletedEventArgs> IterationCompleted;
        public void RaiseIterationCompleted()
        {
            // Subscribers receive the solver's working state list.
            IterationCompleted?.Invoke(this, new IterationCompletedEventArgs(_stateVector));
        }
        #endregion // Event Members

        #region ISolver Members


        public void Initialize(IList<double> initialStateVector)
        {
            SetInitialState(initialStateVector);
        }

        #endregion
    }
}
