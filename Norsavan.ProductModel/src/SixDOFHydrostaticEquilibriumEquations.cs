using System;
using System.Collections.Generic;
using System.Linq;
using FenleLio.Framework;
using FenleLio.Geometry;
using FenleLio.Math;
using FenleLio.ProductModel;

namespace Norsavan.ProductModel
{
    /// <summary>
    /// System of equations describing the six degree of freedom hydrostatic equilibrium of a rigid body.
    /// </summary>
    public class SixDOFHydrostaticEquilibriumEquations : PersistableBase, IDifferentiableEquation, IRigidBodySystemOfEquations
    {
        /// <summary>The Rigid Body.</summary>
        [NoAutoInitialize]
        private IRigidBody _body;
        /// <summary>The static equilibrium state of the rigid body.</summary>
        [NoAutoInitialize]
        private EulerHydrostaticState _state;
        /// <summary>Jacobian of the last evaluation.</summary>
        [NoAutoInitialize]
        private Matrix _jacobian;
        /// <summary>Resultant of the last evaluation.</summary>
        [NoAutoInitialize]
        private ColumnVector _resultant;

        /// <summary>Solver for the system.</summary>
        [NoAutoInitialize]
        private IDifferentiableEquationSolver _solver;
        /// <summary> Forces for the system</summary>
        [NoAutoInitialize]
        private List<IForceModel> _forceModels;

        /// <summary>Solution type for the rigid body.</summary>
        [NoAutoInitialize]
        private DifferentialEquationSolverType _solverType;

        /// <summary>
        /// Constructor. Performs basic initialization.
        /// </summary>
        public SixDOFHydrostaticEquilibriumEquations()
        {
            _body = null;
            _state = new EulerHydrostaticState();
            CreateSolver(DifferentialEquationSolverType.NewtonRaphson);
            _jacobian = null;
            _resultant = null;
            _forceModels = new List<IForceModel>();
        }

        /// <summary>
        /// Constructor associating the system of equations with the target rigid body. The
        /// state is initialized at the body's center of mass.
        /// </summary>
        /// <param name="body"></param>
        public SixDOFHydrostaticEquilibriumEquations(IRigidBody body)
        {
            _state = new EulerHydrostaticState(new Vector3DVal(body.CenterOfMass), new Vector3DVal());
            CreateSolver(DifferentialEquationSolverType.NewtonRaphson);
            _body = body;
            _jacobian = null;
            _resultant = null;
            _forceModels = new List<IForceModel>();
        }

        /// <summary>
        /// Each flag of the six-element list is written to two slots of the state's IsComputed
        /// list, index i+1 and i+7, so the same degree of freedom is switched on or off in both
        /// halves together; slot 0 is never touched here. For example, flag 2 sets entries 3 and 9.
        /// </summary>
        public void EnableDegreesOfFreedom(IList<bool> enabledDegreesOfFreedom)
        {
            // Anything other than exactly six flags is rejected before the state is changed.
            if (enabledDegreesOfFreedom.Count != 6)
            {
                throw new ArgumentException("Length of array must be 6", "enabledDegreesOfFreedom");
            }

            IList<bool> isComputeds = _state.IsComputed;
            for (int i = 0; i < 6; i++)
            {
                int j = i + 1;
                isComputeds[j] = enabledDegreesOfFreedom[i];
                isComputeds[j + 6] = enabledDegreesOfFreedom[i];
            }
            // The list is assigned back so the state sees the change even if IsComputed returns a
            // copy.
            _state.IsComputed = isComputeds;
        }


        /// <summary>
        /// Evaluate the vector of Equations representing the equilibrium conditions and the state of the 
        /// rigid body.
        /// </summary>
        public bool Evaluate(IList<double> state, IList<double> forcesAndMoments, IMatrix forceAndMomentJacobian)
        {
            try
            {
                // The state is updated before the size checks, so a badly sized call can still
                // have moved the state before it throws.
                _state.Update(state);

                // Perform argument checks
                if ((forcesAndMoments.Count != _state.StateCount) || (state.Count != _state.StateCount))
                {
                    throw new ArgumentException("Force and moment collection argument is not the correct size.");
                }

                // The Jacobian is laid out with one row per state variable and one column per
                // force or moment entry.
                if ((forceAndMomentJacobian.Columns != forcesAndMoments.Count) || (forceAndMomentJacobian.Rows != state.Count))
                {
                    throw new ArgumentException("Force and moment Jacobian argument is not the correct size.");
                }

                // Zero the accumulators
                for (int i = 0; i < forcesAndMoments.Count; i++)
                {
                    // The outputs are zeroed first so that, with no body attached, the caller gets
                    // zeros and the method still reports success.
                    forcesAndMoments[i] = 0;
                    for (int j = 0; j < state.Count; j++)
                    {
                        forceAndMomentJacobian[j, i] = 0;
                    }
                }

                // Accumulate
                Vector3DVal forces = new Vector3DVal();
                Vector3DVal moments = new Vector3DVal();
                // Local contributions are summed in a fresh matrix so the caller's Jacobian is
                // written only once, after every model has been evaluated.
                IMatrix localJacobian = new Matrix(state.Count, forcesAndMoments.Count);
                Axis2Placement localCofToWorld = new Axis2Placement();
                if (_body != null)
                {
                    // Reset synchronization for the force model.
                    // Reset the center of flotation for the state.
                    foreach (IForceModel forceModel in _forceModels)
                    {
                        // Every model is reset before any is evaluated. The center of flotation
                        // comes from the last hydrostatic model in the list, so this pass must
                        // finish before the evaluation pass below, which uses
                        // WorldToCenterOfFlotation.
                        forceModel.ResetSynchronization();
                        IHydrostaticForceModel hydroModel = forceModel as IHydrostaticForceModel;
                        if (hydroModel != null)
                        {
                            _state.CenterOfFlotation = hydroModel.LastBodyCF;
                        }
                    }

                    // Every entry in the force model list is cast to IStaticForceModel here, so a
                    // model that does not implement it makes the cast throw, and Evaluate then
                    // returns false.
                    foreach (IStaticForceModel forceModel in _forceModels)
                    {
                        forceModel.Evaluate(_state.WorldToCenterOfFlotation, _state, out Vector3DVal localForces, out Vector3DVal localMoments, out IMatrix localPartial);
                        forces += localForces;
                        moments += localMoments;

                        if (forceModel.HasJacobian)
                        {
                            // Only models that report a Jacobian add to it; the rest contribute
                            // forces and moments alone.
                            localJacobian = localJacobian.Add(localPartial);
                        }
                    }

                    // Load the result
                    forcesAndMoments[0] = forces.X;
                    forcesAndMoments[1] = forces.Y;
                    forcesAndMoments[2] = forces.Z;
                    forcesAndMoments[3] = moments.X;
                    forcesAndMoments[4] = moments.Y;
                    forcesAndMoments[5] = moments.Z;
                    for (int row = 0; row < forceAndMomentJacobian.Rows; row++)
                    {
                        for (int column = 0; column < forceAndMomentJacobian.Columns; column++)
                        {
                            forceAndMomentJacobian[row, column] = localJacobian[row, column];
                        }
                    }
                    // Copies are kept so that Jacobian and Resultant remain valid after the caller
                    // reuses its buffers.
                    _jacobian = new Matrix(forceAndMomentJacobian);
                    _resultant = new ColumnVector(forcesAndMoments);
                }
            }
            catch (Exception ex)
            {
                // Any failure is written to the console and turned into a false return, so callers
                // must check the result.
                Console.WriteLine(ex.Message);
                return false;
            }
            return true;
        }

        /// <summary>
        /// Pre evaluation step. No work is required for the static system.
        /// </summary>
        public void PreEvaluate()
        {
        }

        /// <summary>
        /// Current Jacobian.
        /// </summary>
        public IMatrix Jacobian => _jacobian ?? new Matrix(6, 6);

        /// <summary>
        /// Current resultant.
        /// </summary>
        public IMatrix Resultant => _resultant ?? new ColumnVector(6);

        /// <summary>
        /// Gets the descriptor for the record.
        /// </summary>
        public IRecordDescriptor StateDescriptor => _state.StateDescriptor;

        /// <summary>
        /// A flag indicating whether the state variable is to be computed or not.
        /// </summary>
        public IList<bool> IsComputed
        {
            get 
            { 
                return _state.IsComputed; 
            }
            set
            {
                _state.IsComputed = value;
            }
        }

        public IList<double> StateVector => _state.StateVector;

        /// <summary>
        /// Evaluate the vector of Equations representing the equilibrium conditions and the state of the 
        /// rigid body.
        /// </summary>
        public bool Evaluate(IList<double> stateVector)
        {
            // Scratch buffers are sized for six force and moment entries, so the call fails the
            // size check unless the state also holds six entries.
            List<double> forcesAndMoments = new List<double>() { 0, 0, 0, 0, 0, 0 };
            Matrix localJacobian = new Matrix(6, 6);
            return Evaluate(stateVector, forcesAndMoments, localJacobian);
        }

        /// <summary>
        /// Initializes the static state to the target vector.
        /// </summary>
        public void Initialize(IList<double> initialStateVector)
        {
            // The body must be set before this is called; both the center of mass and the center
            // of flotation start at its center of mass.
            Initialize(initialStateVector, new Vector3DVal(Body.CenterOfMass), new Vector3DVal(Body.CenterOfMass));
        }

        /// <summary>
        /// Initializes the static state to the target vector, with the inital
        /// center of mass and center of flotation set to the specified value.
        /// </summary>
        public void Initialize(IList<double> initialStateVector, Vector3DVal centerOfMass)
        {
            // Initializing clears the force models, so they must be added again afterwards.
            _forceModels.Clear();
            // The center of flotation is seeded with the center of mass.
            _state = new EulerHydrostaticState(centerOfMass, centerOfMass);
            Update(initialStateVector);
            // The solver gets the same starting vector as the state so that the two agree.
            Solver.Initialize(initialStateVector);
        }

        /// <summary>
        /// Initializes the static state to the target vector, with the inital
        /// center of mass and center of flotation set to the specified values.
        /// </summary>
        public void Initialize(IList<double> initialStateVector, Vector3DVal centerOfMass, Vector3DVal centerOfFlotation)
        {
            _forceModels.Clear();
            _state = new EulerHydrostaticState(centerOfMass, centerOfFlotation);
            Update(initialStateVector);
            Solver.Initialize(initialStateVector);
        }

        /// <summary>
        /// Update the state of the system to the target vector.
        /// </summary>
        public void Update(IList<double> stateVector)
        {
            _state.Update(stateVector);
        }

        /// <summary>
        /// Update the state of the system to the target state.
        /// </summary>
        public void Update(IState state)
        {
            _state.Update(state);
        }

        /// <summary>
        /// Number of state variables in the body.
        /// </summary>
        public int Count => _state.StateCount;

        /// <summary>
        /// Solver used to solve the system.
        /// </summary>
        public ISolver Solver
        {
            get
            {
                return _solver;
            }
            set
            {
                // Only solvers that can use the Jacobian are accepted; anything else throws and
                // leaves the current solver in place.
                if (value is IDifferentiableEquationSolver)
                {
                    _solver = (IDifferentiableEquationSolver)value;
                }
                else
                {
                    throw new ArgumentException("Solver must support IDifferentiableEquationSolver");
                }
            }
        }

        /// <summary>
        /// Gets or sets the actual solver type for the system.
        /// NewtonRaphson is recognized as the default solver.
        /// </summary>
        public virtual DifferentialEquationSolverType SolverType
        {
            get { return _solverType; }
            set
            {
                // Setting the same type again keeps the existing solver and its subscribers.
                if (_solverType != value)
                {
                    CreateSolver(value);
                }
            }
        }

        /// <summary>
        /// Create a solver of the target type.
        /// </summary>
        /// <param name="solverType"></param>
        protected virtual void CreateSolver(DifferentialEquationSolverType solverType)
        {
            // Unsubscribe from an existing solver
            if (_solver != null)
            {
                // Unsubscribing first stops a replaced solver from still forwarding iteration
                // events.
                _solver.IterationCompleted -= OnSolverIterationCompleted;
            }

            _solverType = solverType;
            if (_solverType == DifferentialEquationSolverType.NewtonRaphson)
            {
                _solver = new NewtonRaphsonSolver(this);
                _solverType = DifferentialEquationSolverType.NewtonRaphson;
            }
            else
            {
                // Every requested type currently ends up as Newton-Raphson, so SolverType reads
                // back NewtonRaphson whatever was set.
                _solver = new NewtonRaphsonSolver(this);
                _solverType = DifferentialEquationSolverType.NewtonRaphson;
            }
            _solver.IterationCompleted += OnSolverIterationCompleted;
        }


        public event EventHandler<IterationCompletedEventArgs> IterationCompleted;

        /// <summary>
        ///     Raises the <see cref="E:IterationCompleted"/> event.
        /// </summary>
        /// <param name="e">The <see cref="IterationCompletedEventArgs"/> instance containing the event data.</param>
        private void OnSolverIterationCompleted(object sender, IterationCompletedEventArgs e)
        {
            if (IterationCompleted != null)
            {
                IterationCompleted(this, e);
            }
        }

        /// <summary>
        /// Creates a deep copy of the <see cref="ISystemOfEquations.State"/>.
        /// </summary>
        public IState CopyState()
        {
            return new EulerHydrostaticState(_state);
        }

        /// <summary>
        /// The six equilibrium equations are solved together, so no single equation is evaluated
        /// alone (as in <see cref="SixDOFStaticEquilibriumEquations"/>).
        /// </summary>
        public bool Evaluate(IState state, int equationIndex)
        {
            throw new NotSupportedException("The hydrostatic equilibrium equations are evaluated together.");
        }

        /// <summary>
        /// The system is fixed at the six rigid body equations; no equation can be added.
        /// </summary>
        public int AddEquation(ISystemOfEquations addedEquation)
        {
            throw new NotSupportedException("The hydrostatic equilibrium system takes no added equations.");
        }

        /// <summary>
        /// The system is fixed at the six rigid body equations; none can be replaced.
        /// </summary>
        public void OverrideEquation(int equationIndex, ISystemOfEquations overridenEquation)
        {
            throw new NotSupportedException("The hydrostatic equilibrium system takes no replaced equations.");
        }

        /// <summary>
        /// Associated rigid body.
        /// </summary>
        public IRigidBody Body
        {
            get { return _body; }
            set { _body = value; }
        }

        /// <summary>
        /// Forces for the rigid body.
        /// </summary>
        public IList<IForceModel> ForceModels
        {
            get {return _forceModels; }
            set
            {
                // The contents are copied into the existing list, so later changes to the list
                // that was passed in are not seen.
                _forceModels.Clear();
                _forceModels.AddRange(value);
            }
        }

        /// <summary>
        /// Event triggerd when the body is in an INCONSISTENT state.
        /// </summary>
        public event EventHandler InConsistentState;

        /// <summary>
        /// Raises the InConsistentState event.
        /// </summary>
        private void RaiseInConsistentState()
        {
            if (InConsistentState != null)
            {
                InConsistentState(this, EventArgs.Empty);
            }
        }
    }
}
