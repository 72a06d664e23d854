using System;
using System.Collections.Generic;
using System.Linq;
using FenleLio.Math;
using FenleLio.Framework;

namespace FenleLio.ProductModel
{
    /// <summary>
    /// Controller whose command is always the stored set point, independent of state.
    /// </summary>
    public class FixedController : ControllerBase
    {
        #region Constructors
        public FixedController( ) { }

        public FixedController(Guid guidOfTrackedStateVariable)
            : base(guidOfTrackedStateVariable, null, 0.0, false, false)
        {}
        public FixedController(Guid guidOfTrackedStateVariable, IEnumerable<IControlVariable> controlVariables)
            : base(guidOfTrackedStateVariable, controlVariables, 0.0, false, false)
        {}
        #endregion

        #region ControllerBase Interface

        public override ISystemOfEquations SystemOfEquations
        {
            // A new equations object is built on every access, copying the current control
            // variables.
            get { return new FixedControllerEquations(this); }
        }

        /// <summary>
        /// Indicates what kind of objective that the controller has
        /// </summary>
        public override bool HasDefinedObjective
        {
            // No objective is defined, so ObjectiveCompleted only changes through
            // SetObjectiveCompleted.
            get { return false; }
        }

        /// <summary>
        /// Indicates whether the objective set for the controller has been completed
        /// </summary>
        public override bool ObjectiveCompleted
        {
            get
            {
                return _objectiveCompleted;
            }
        }

        protected void SetObjectiveCompleted(bool value)
        {
            _objectiveCompleted = value;
        }
        #endregion

        #region IController Interface


        /// <summary>
        /// Ignores state and equationIndex; every control variable receives the same command.
        /// </summary>
        public override double ComputeCommandedValue(IState state, int equationIndex)
        {
            return _setPoint;
        }


        #endregion

        #region FixedControllerEquations

        public class FixedControllerEquations : IDifferentialEquation
        {
            #region Protected data members

            protected DifferentialState _state;
            protected IController _controller = null;

            #endregion

            #region IDifferentialEquation Interface

            public FixedControllerEquations() 
            {
                _controller = null;
                _state = new DifferentialState();
            }

            public FixedControllerEquations(FixedController controller)
            {
                _controller = controller;
                _state = new DifferentialState();
                // Copies each control variable so the solver state does not share instances with
                // the controller.
                foreach (IControlVariable controlVariable in _controller.ControlVariables)
                {
                    _state.AddStateVariable(new ControlVariable(controlVariable));
                }
            }

            public IRecordDescriptor StateDescriptor { get { return _state.StateDescriptor; } }
            public IList<double> StateVector { get { return _state.StateVector; } }
            public virtual IList<bool> IsComputed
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

            /// <summary>
            /// Sets each command equal to its current value so actuators start without a step.
            /// </summary>
            public virtual void Initialize(IList<double> initialStateVector)
            {
                Update(initialStateVector);
                for (int index = 0; index < _state.StateCount; index++)
                {
                    // Every state variable here was added as a ControlVariable, so the cast is
                    // expected to succeed.
                    IControlVariable controlVariable = _state.StateVariables[index] as IControlVariable;
                    controlVariable.CommandedValue = controlVariable.Value;
                }
            }

            public virtual void Update(IList<double> stateVector)
            {
                _state.Update(stateVector);
            }

            public virtual void Update(IState state)
            {
                _state.Update(state.StateVector);
            }

            public int Count { get { return _state.StateCount; } }

            /// <summary>
            /// Evaluating only reinitializes from the given vector; no rates are produced.
            /// </summary>
            public virtual bool Evaluate(IList<double> stateVector)
            {
                Initialize(stateVector);
                return true;
            }

            public IState CopyState()
            {
                return _state.Clone() as IState;
            }

            public IList<double> RateVector { get { return _state.RateVector; } }

            /// <summary>
            /// These equations have no solver of their own: they are evaluated as added equations of
            /// the body's system.
            /// </summary>
            public ISolver Solver
            {
                get { return null; }
            }

            public DifferentialEquationSolverType SolverType { get; set; }

            public int AddEquation(ISystemOfEquations addedEquation)
            {
                throw new NotSupportedException("Equations cannot be added to fixed controller equations.");
            }

            public void OverrideEquation(int equationIndex, ISystemOfEquations overridenEquation)
            {
                throw new NotSupportedException("Fixed controller equations cannot be overridden.");
            }
            #endregion

            /// <summary>
            /// This event is signaled if the equations end up in an inconsistent state.  This is not to be confused
            /// with the Evaluate method returning false.  When an inconsistent state occurs, the solver cannot 
            /// continue to process any further.  An example of when this event is signaled is when an equation of state
            /// is evaluated at a point that is outside of the region that the underlying model is valid.
            /// </summary>
            public event System.EventHandler InConsistentState;
            private void RaiseInConsistentState()
            {
                if (InConsistentState != null)
                {
                    InConsistentState(this, EventArgs.Empty);
                }
            }

            #region Evaluate Method

            /// <summary>
            /// Control variables are assumed to sit contiguously in the solver state starting at
            /// equationIndex, one per local state entry.
            /// </summary>
            public virtual bool Evaluate(IState state, int equationIndex)
            {
                IDifferentialState diffState = state as IDifferentialState;
                if (null == diffState)
                    throw new ArgumentException("State must implement IDifferentialState");


                // Compute the commanded value
                double commandValue = _controller.ComputeCommandedValue(state, equationIndex);

                // Iterate over the state vector and evaluate the control variable
                for (int index = 0; index < _state.StateCount; index++)
                {
                    // Find the location of the control variable in the state vector 
                    int vectorLocation = equationIndex + index;
                    // Grab the control variable
                    IControlVariable cvStateVariable = diffState.StateVariables[vectorLocation] as IControlVariable;
                    // Set the commanded value on the control variable (input to actuator to simulate)
                    cvStateVariable.CommandedValue = commandValue;
                    // Get the rate variable
                    IStateVariable rateVariable = diffState.RateVariables[vectorLocation];
                    // Gen the new rate value from the actuator/controlVariable
                    diffState.RateVariables[vectorLocation].Value = cvStateVariable.Actuator.Evaluate(cvStateVariable, rateVariable.Value);
                }

                // Always reports success; InConsistentState is never raised here.
                return true;
            }
            #endregion

        }
        #endregion

    }
}
