/*
 * Sums the forces and moments that a list of force models apply to one rigid body at a given
 * state, and returns them with their Jacobian so that a solver can drive the state toward static
 * equilibrium. Evaluate does the main work. It loads the state vector, resets every model's
 * synchronization, then evaluates each model and adds up force, moment and Jacobian. It keeps the
 * last results for the Jacobian and Resultant properties. A Newton-Raphson solver is built with
 * this object as its equation set, and its iteration events are raised again from here. Initialize
 * clears the force models, so models must be added after it and before solving.
 */
using System;
using System.Collections.Generic;
using FenleLio.Framework; using FenleLio.Framework.Business;
using FenleLio.Math;
using FenleLio.Geometry;

namespace FenleLio.ProductModel
{    
    /// <summary>
    /// This class computes the applied forces and moments as a function of position and orientation
    /// for a given configuration of rigid  bodies.
    /// </summary>
    public class SixDOFStaticEquilibriumEquations : FenleLio.Framework.PersistableBase, FenleLio.Math.IDifferentiableEquation, IRigidBodySystemOfEquations
    {
        #region Declarations
        /// <summary>
        /// Body whose center of mass seeds the state in Initialize; while it is null, Evaluate
        /// leaves its outputs zeroed and still returns true.
        /// </summary>
        [NoAutoInitialize] private IRigidBody _body;
        /// <summary>
        /// State shared by Evaluate, both Update overloads, IsComputed, StateVector and CopyState;
        /// Initialize replaces it with a new instance.
        /// </summary>
        [NoAutoInitialize] private EulerStaticState _state;
        /// <summary>
        /// Results of the last Evaluate that ran with a body; null until then, and the properties
        /// fall back to a new 6x6 matrix and a 6-element column vector.
        /// </summary>
        [NoAutoInitialize] private Matrix _jacobian;
        [NoAutoInitialize] private ColumnVector _resultant;
        /// <summary>
        /// Solver paired with this equation set; CreateSolver subscribes to its IterationCompleted
        /// event.
        /// </summary>
        [NoAutoInitialize] private IDifferentiableEquationSolver _solver;
        [NoAutoInitialize] private List<IForceModel> _forceModels;
        /// <summary>
        /// Holds the type of the solver actually built, which CreateSolver always sets to
        /// NewtonRaphson.
        /// </summary>
        [NoAutoInitialize] private DifferentialEquationSolverType _solverType;
        #endregion

        #region Constructors
        /// <summary>
        /// Constructs
        /// </summary>
        public SixDOFStaticEquilibriumEquations()
        {
            _body = null;
            _state = new EulerStaticState();
            // CreateSolver runs here, so the solver is handed this object before _forceModels is
            // assigned.
            CreateSolver(DifferentialEquationSolverType.NewtonRaphson);
            _jacobian = null;
            _resultant = null;
            _forceModels = new List<IForceModel>();
        }

        public SixDOFStaticEquilibriumEquations(IRigidBody body)
        {
            _state = new EulerStaticState();
            CreateSolver(DifferentialEquationSolverType.NewtonRaphson);
            _body = body;
            _jacobian = null;
            _resultant = null;
            _forceModels = new List<IForceModel>();
        }
        #endregion

        #region Methods
        /// <summary>
        /// This method is used to enable and disable degrees of freedom
        /// </summary>
        /// <param name="enabledDegreesOfFreedom"></param>
        public void EnableDegreesOfFreedom(IList<Boolean> enabledDegreesOfFreedom)
        {
            // Each of the six flags drives two entries of IsComputed, at positions i+1 and i+7,
            // and entry 0 is never changed; for example flag 2 sets entries 3 and 9, so IsComputed
            // needs at least 13 entries.
            if (enabledDegreesOfFreedom.Count != 6)
            {
                throw new ArgumentException("Length of array must be 6", nameof(enabledDegreesOfFreedom));
            }
            IList<Boolean> sIsComputed = _state.IsComputed;
            for (Int32 i = 0; i < 6; i++)
            {
                Int32 ip = i + 1;
                sIsComputed[ip] = enabledDegreesOfFreedom[i];
                sIsComputed[ip + 6] = enabledDegreesOfFreedom[i];
            }
            // The edited list is assigned back through the state's IsComputed setter.
            _state.IsComputed = sIsComputed;
        }
        #endregion

        #region IComputesApliedLoads Members
        /// <summary>
        /// Computes the forces and moments given a state vector.
        /// </summary>
        public bool Evaluate(IList<Double> state, IList<Double> forcesAndMoments, IMatrix forceAndMomentJacobian)
        {
            try
            {
                // The state is updated before the size checks, so a call that fails them still
                // leaves the new values in _state.
                _state.Update(state);
                // Input and output lengths must both equal the state count, and the Jacobian needs
                // one row per state entry and one column per output.
                if (forcesAndMoments.Count != _state.StateCount || state.Count != _state.StateCount)
                {
                    throw new ArgumentException("Force and moment collection argument is not the correct size.");
                }
                if ((forceAndMomentJacobian.Columns != forcesAndMoments.Count) || (forceAndMomentJacobian.Rows != state.Count))
                {
                    throw new ArgumentException("Force and moment Jacobian argument is not the correct size.");
                }
                // Outputs are zeroed first, so with no body the call returns true with all-zero
                // forces and Jacobian.
                for (Int32 k = 0; k < forcesAndMoments.Count; k++)
                {
                    forcesAndMoments[k] = 0.0D;
                    for (Int32 l = 0; l < state.Count; l++)
                    {
                        forceAndMomentJacobian[l, k] = 0.0D;
                    }
                }
                Vector3DVal force = new Vector3DVal();
                Vector3DVal moment = new Vector3DVal();
                // Sized like the caller's matrix; a model that returns a null Jacobian adds
                // nothing to it.
                IMatrix jacobian = new Matrix(state.Count, forcesAndMoments.Count);
                
                // System Placement is always zero
                Axis2Placement sysP = new Axis2Placement();
                
                // All resets finish before any model is evaluated. Each model must implement
                // IStaticForceModel, otherwise the cast throws, is caught below and Evaluate
                // returns false.
                if (_body != null)
                {
                    foreach(var model in _forceModels)
                    {
                        ((IStaticForceModel)model).ResetSynchronization();
                    }
                    
                    foreach(var model in _forceModels)
                    {
                        Vector3DVal fTemp; Vector3DVal mTemp; IMatrix jTemp;
                        ((IStaticForceModel)model).Evaluate(sysP, _state, out fTemp, out mTemp, out jTemp);
                        force = force + fTemp;
                        moment = moment + mTemp;
                        if(jTemp != null)
                            jacobian = jacobian.Add(jTemp);
                    }
                    
                    // Only entries 0 to 5 are written, force X, Y, Z and then moment X, Y, Z; any
                    // further entries keep their zero.
                    forcesAndMoments[0] = force.X;
                    forcesAndMoments[1] = force.Y;
                    forcesAndMoments[2] = force.Z;
                    forcesAndMoments[3] = moment.X;
                    forcesAndMoments[4] = moment.Y;
                    forcesAndMoments[5] = moment.Z;
                    for (Int32 l2 = 0; l2 < forceAndMomentJacobian.Rows; l2++)
                    {
                        for (Int32 c = 0; c < forceAndMomentJacobian.Columns; c++)
                        {
                            forceAndMomentJacobian[l2, c] = jacobian[l2, c];
                        }
                    }
                    _jacobian = new Matrix(forceAndMomentJacobian);
                    _resultant = new ColumnVector(forcesAndMoments);
                }
            }
            catch (Exception we)
            {
                // Any exception, including the size checks above, is written to the console and
                // reported as false instead of propagating.
                Console.WriteLine(we.Message);
                return false;
            }
            return true;
        }

        public IMatrix Jacobian
        {
            get
            {
                if (_jacobian != null)
                {
                    return _jacobian;
                }
                return new Matrix(6, 6);
            }
        }

        public IMatrix Resultant
        {
            get
            {
                if (_resultant != null)
                {
                    return _resultant;
                }
                return new ColumnVector(6);
            }
        }
        #endregion

        #region IDifferentiableEquation Members
        public IRecordDescriptor StateDescriptor
        {
            get 
            {
                return _state.StateDescriptor; 
            }
        }
        #endregion

        public IList<Boolean> IsComputed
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

        #region ISolvableSystemOfEquations Members
        /// <summary>
        /// This is the current state vector.
        /// </summary>
        public IList<Double> StateVector
        {
            get 
            { 
                return _state.StateVector;
            }
        }

        /// <summary>
        /// Supplies a 6-entry output and a 6x6 Jacobian and then discards them, so the size checks
        /// make it return false unless the state count is 6; the results stay readable through
        /// Jacobian and Resultant.
        /// </summary>
        public Boolean Evaluate(IList<Double> stateVector)
        {
            List<Double> forces = new List<double>{0,0,0,0,0,0};
            Matrix forceJac = new Matrix(6,6);
            return Evaluate(stateVector, forces, forceJac);
        }

        public void Initialize(IList<Double> initialStateVector)
        {
            // Builds the new state from the body's center of mass, so _body must be non-null and
            // implement IMass; clearing the models right after means any models added earlier are
            // lost.
            _state = new EulerStaticState(new Vector3DVal(((IMass)(_body)).CenterOfMass));
            _forceModels.Clear();
            this.Update(initialStateVector);
            // The solver is initialized last, once this object's state holds the initial vector.
            Solver.Initialize(initialStateVector);
        }

        public void Update(System.Collections.Generic.IList<double> stateVector)
        {
            _state.Update(stateVector);
        }

        public void Update(IState state)
        {
            _state.Update(state.StateVector);
        }

        public int Count
        {
            get { return _state.StateCount; }
        }

        public ISolver Solver
        {
            get
            {
                return _solver;
            }
            set
            {
                // Only IDifferentiableEquationSolver implementations are accepted; any other value
                // throws ArgumentException.
                if(value is IDifferentiableEquationSolver)
                {
                    _solver = (IDifferentiableEquationSolver)value;
                }
                else
                {
                    throw new ArgumentException("Solver must support IDifferentiableEquationSolver");
                }
            }
        }
        #endregion

        #region NETWORK ATTRIBUTE
        public virtual DifferentialEquationSolverType SolverType
        {
            get { return _solverType; }
            set
            {
                // Setting the current value again keeps the existing solver and its subscription.
                if (_solverType != value)
                {
                    CreateSolver(value);
                }
            }
        }
        #endregion

        protected virtual void CreateSolver(DifferentialEquationSolverType solverType)
        {
            // Unsubscribing stops a replaced solver from still raising this object's
            // IterationCompleted.
            if (_solver != null)
            {
                _solver.IterationCompleted -= OnSolverIterationCompleted;
            }
            _solverType = solverType;
            // Both branches build a Newton-Raphson solver, so any requested type leaves SolverType
            // reading NewtonRaphson.
            if (solverType == DifferentialEquationSolverType.NewtonRaphson)
            {
                _solver = new NewtonRaphsonSolver(this);
                _solverType = DifferentialEquationSolverType.NewtonRaphson;
            }
            else
            {
                _solver = new NewtonRaphsonSolver(this);
                _solverType = DifferentialEquationSolverType.NewtonRaphson;
            }
            _solver.IterationCompleted += OnSolverIterationCompleted;
        }

        public event EventHandler<IterationCompletedEventArgs> IterationCompleted;

        /// <summary>
        /// Raises the solver's iteration event again with this object as sender, passing the event
        /// args unchanged.
        /// </summary>
        private void OnSolverIterationCompleted(object sender, IterationCompletedEventArgs e)
        {
            IterationCompleted?.Invoke(this, e);
        }

        public IState CopyState()
        {
            return new EulerStaticState(_state);
        }

        #region IDifferentiableEquation Members
        /// <summary>
        /// Single-equation evaluation, adding equations and overriding equations are not supported
        /// and always throw.
        /// </summary>
        public bool Evaluate(IState state, int equationIndex)
        {
            throw new System.NotSupportedException();
        }

        #endregion

        #region ISystemOfEquations Members
        public int AddEquation(ISystemOfEquations addedEquation)
        {
            throw new System.NotSupportedException();
        }

        public void OverrideEquation(int equationIndex, ISystemOfEquations overridenEquation)
        {
            throw new System.NotSupportedException();
        }
        #endregion

        #region IRigidBodySystemOfEquations Members
        public IRigidBody Body
        {
            get
            {
                return _body;
            }
            set
            {
                _body = value;
            }
        }

        public IList<IForceModel> ForceModels
        {
            get
            {
                return _forceModels;
            }
            set
            {
                // Assigning the list to itself returns early, because Clear would otherwise empty
                // the source before AddRange copied from it; any other list is copied into the
                // existing one, so the getter's list keeps its identity.
                if (ReferenceEquals(value, _forceModels))
                {
                    return;
                }
                _forceModels.Clear();
                _forceModels.AddRange(value);
            }
        }
        #endregion


        public event EventHandler InConsistentState;

        private void RaiseInConsistentState()
        {
            if(InConsistentState!=null)
            {
                InConsistentState(this, EventArgs.Empty);
            }
        }

        public void PreEvaluate()
        {

        }
    }
}
