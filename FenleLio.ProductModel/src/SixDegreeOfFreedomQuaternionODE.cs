/*
 * Computes the rates for a six-degree-of-freedom rigid body whose attitude is held as a
 * quaternion, and by default solves them with a fourth-order Runge-Kutta solver. The order of
 * calls matters. The body must be set first. Initialize then builds the mass data and clears the
 * force models, and Evaluate refuses to run until both have happened. Each Evaluate call loads the
 * solver's vector into the shared state, sums the force model outputs, subtracts the coupling
 * terms from rotation, solves the mass system or hands it to the body's motion constraint, and
 * writes the accelerations into the state's rate variables.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using FenleLio.Framework;
using FenleLio.Math;
using FenleLio.Geometry;

namespace FenleLio.ProductModel
{
    /// <summary>
    /// A Six Degree of Freedom (SixDOF) ordinary differential equation using Angular Velocity and Quaternions for attitude.
    /// </summary>
    public class SixDegreeOfFreedomQuaternionODE : DifferentialEquation<QuaternionDynamicState>, IRigidBodySystemOfEquations
    {
        #region Constructors

        /// <summary>
        /// Constructor.
        /// </summary>
        public SixDegreeOfFreedomQuaternionODE()
        {
            // The parameterless path leaves the body unset, so Body and then Initialize must be
            // called before Evaluate.
            CreateSolver(DifferentialEquationSolverType.RungeKutta4);
            _body = null;

            _massMatrix = null;
            _massInverse = 0.0;
            // Both vectors hold six entries: three translational and then three rotational, in the
            // same order as the mass matrix rows.
            _rhs = new ColumnVector(_degreesOfFreedom);
            _accelerations = new ColumnVector(_degreesOfFreedom);
            _inertialForce = new Vector3d();
            _inertialTorque = new Vector3d();
            _forceModels = new List<IForceModel>();
        }

        /// <summary>
        /// Each actuator's first-order time constant follows the solver step, so a control input
        /// settles within about one step instead of lagging behind it.
        /// </summary>
        protected override void OnSolverStepSizeChanged(object sender, StepSizeChangedEventArgs e)
        {
            // Set any actuator first order time constants equal to the step size, so they will respond dynamically.
            foreach (IStateVariable sv in _state.StateVariables)
            {
                if (sv is IControlVariable)
                {
                    (sv as IControlVariable).Actuator.TimeConstant = e.NewStepSize;
                }
            }
        }

        /// <summary>
        /// Constructor.
        /// </summary>
        /// <param name="body">The rigid body to constrain to SixDOF motion.</param>
        public SixDegreeOfFreedomQuaternionODE(IDynamicRigidBody body)
        {
            CreateSolver(DifferentialEquationSolverType.RungeKutta4);
            // This assignment goes through the Body setter, so a null body throws
            // ArgumentException here and the mass fields start cleared.
            Body = body;

            _rhs = new ColumnVector(_degreesOfFreedom);
            _accelerations = new ColumnVector(_degreesOfFreedom);
            _inertialForce = new Vector3d();
            _inertialTorque = new Vector3d();
            _forceModels = new List<IForceModel>();
        }
        #endregion

        #region Methods
        /// <summary>
        /// Evaluate the differential equation from the current state.
        /// </summary>
        /// <returns>True if evaluated properly, false otherwise.</returns>
        public override bool Evaluate(IList<double> stateVector)
        {
            // The two checks enforce the call order: a body must be attached, and Initialize must
            // have built the mass data since the body was last set.
            if (_body == null)
            {
                throw new InvalidOperationException("Cannot evaluate a SixDegreeOfFreedomQuaternionODE without a rigid body");
            }

            if (_massMatrix == null || _normMassInertia == null)
            {
                throw new InvalidOperationException("You must call Initialize() on a SixDegreeOfFreedomQuaternionODE before calling Evaluate()!");
            }

            //
            //  Update the state vector and normalize.
            //
            _state.Update(stateVector);

            // The state is aligned to the constraint before any force model reads it, so forces
            // are computed from the constrained motion.
            if (_body.HasMotionConstraints)
            {
                _body.MotionConstraint.AlignState(_state);
            }

            //
            //  Build Force and Torque Vectors.
            //  
            foreach (IForceModel iFM in _forceModels)
            {
                // Synchronization is reset on every model before any of them is evaluated in this
                // pass.
                iFM.ResetSynchronization();
            }

            Vector3DVal force = new();
            Vector3DVal torque = new();
            IMatrix totalAddedMassMatrix = new Matrix(_degreesOfFreedom, _degreesOfFreedom);
            bool bHasAddedMass = false;

            if (_body != null)
            {
                foreach (IForceModel dfm in _forceModels)
                {
                    IDynamicForceModel iDynamicFM = dfm as IDynamicForceModel;
                    Vector3DVal modelForce;
                    Vector3DVal modelTorque;
                    if (null != iDynamicFM)
                    {
                        // Dynamic models can also return an added-mass matrix. It is summed only
                        // when the model reports HasAddedMass, and the sum later changes which
                        // mass system is solved.
                        iDynamicFM.Evaluate(CoordinateFrame.CenterOfMass, _state, out modelForce, out modelTorque, out IMatrix addedMass);
                        if (iDynamicFM.HasAddedMass)
                        {
                            totalAddedMassMatrix = totalAddedMassMatrix.Add(addedMass);
                            bHasAddedMass = true;
                        }
                    }
                    else
                    {
                        dfm.Evaluate(CoordinateFrame.CenterOfMass, _state, out modelForce, out modelTorque);
                    }

                    force += modelForce;
                    torque += modelTorque;
                }
            }

            // Force and torque are both scaled by 1/mass. The added-mass sum is scaled the same
            // way below, so the whole system M·a = rhs is divided through by mass.
            Vector3DVal accelerationForNonAddedMass = force * _massInverse;
            Vector3DVal angularAccelerationForNonAddedMass = torque * _massInverse;

            // These three lines give ω × v, with ω = (P, Q, R) and v = (U, V, W). For example, X =
            // Q·W − R·V. This is the body-frame transport term, subtracted from F/m in rhs.
            _inertialForce.X = -_state.V * _state.R + _state.W * _state.Q;
            _inertialForce.Y = -_state.W * _state.P + _state.U * _state.R;
            _inertialForce.Z = -_state.U * _state.Q + _state.V * _state.P;

            // All but moments in newton-meters (and no products of inertia)
            _inertialTorque.X = (_normMassInertia[5, 5] - _normMassInertia[4, 4]) * _state.Q * _state.R;
            // The diagonal gyroscopic terms of ω × (Iω), using entries 3 to 5 as the x, y and z
            // inertia. For example, Y = (Izz − Ixx)·R·P.
            _inertialTorque.Y = (_normMassInertia[3, 3] - _normMassInertia[5, 5]) * _state.R * _state.P;
            _inertialTorque.Z = (_normMassInertia[4, 4] - _normMassInertia[3, 3]) * _state.P * _state.Q;

            // Now calc all cross moment due to angular acceleration...
            if (bHasAddedMass || _massMatrix.HasNonZeroCrossMoments)
            {
                // The product-of-inertia terms are added only when some added mass is present or
                // the body has cross moments. Otherwise these entries would contribute nothing.
                _inertialTorque.X += -_normMassInertia[3, 5] * _state.P * _state.Q + _normMassInertia[4, 5] * (_state.R * _state.R - _state.Q * _state.Q) + _normMassInertia[3, 4] * _state.R * _state.P;
                _inertialTorque.Y += -_normMassInertia[3, 4] * _state.Q * _state.R + _normMassInertia[3, 5] * (_state.P * _state.P - _state.R * _state.R) + _normMassInertia[4, 5] * _state.P * _state.Q;
                _inertialTorque.Z += -_normMassInertia[4, 5] * _state.R * _state.P + _normMassInertia[3, 4] * (_state.Q * _state.Q - _state.P * _state.P) + _normMassInertia[3, 5] * _state.Q * _state.R;
            }

            //
            //  Build DE Right Hand Side (rhs)
            //
            _rhs[0] = accelerationForNonAddedMass.X - _inertialForce.X;
            _rhs[1] = accelerationForNonAddedMass.Y - _inertialForce.Y;
            _rhs[2] = accelerationForNonAddedMass.Z - _inertialForce.Z;
            _rhs[3] = angularAccelerationForNonAddedMass.X - _inertialTorque.X;
            _rhs[4] = angularAccelerationForNonAddedMass.Y - _inertialTorque.Y;
            _rhs[5] = angularAccelerationForNonAddedMass.Z - _inertialTorque.Z;

            IMatrix totalMassInertia;
            if (bHasAddedMass)
            {
                // With added mass, the system matrix becomes the scaled added mass plus the stored
                // inertia matrix. Without it, the stored matrix is reused directly.
                totalMassInertia = totalAddedMassMatrix.ScalarMultiply(_massInverse).Add(_normMassInertia);
            }
            else
            {
                totalMassInertia = _normMassInertia;
            }

            // Solve EOM
            if (_body.HasMotionConstraints)
            {
                // A constrained body computes its own accelerations from rhs, the system matrix
                // and its mass, in place of the plain linear solve.
                _accelerations = _body.MotionConstraint.ComputeAccelerations(_state, _rhs, totalMassInertia, _body.Mass);
            }
            else
            {
                _accelerations = new ColumnVector(totalMassInertia.Solve(_rhs));
            }

            // INSTEAD OF A DOT PRODUCT, WE'LL HAVE TO FILL IT IN VARIABLE BY VARIABLE
            _state.RateVariables[1 * 8 + 0].Value = _state.StateVariables[1 * 8 + 0].IsComputed ? _accelerations[0] : 0.0;
            _state.RateVariables[1 * 8 + 1].Value = _state.StateVariables[1 * 8 + 1].IsComputed ? _accelerations[1] : 0.0;
            _state.RateVariables[1 * 8 + 2].Value = _state.StateVariables[1 * 8 + 2].IsComputed ? _accelerations[2] : 0.0;

            _state.RateVariables[1 * 8 + 3].Value = _state.StateVariables[1 * 8 + 3].IsComputed ? _accelerations[3] : 0.0;
            _state.RateVariables[1 * 8 + 4].Value = _state.StateVariables[1 * 8 + 4].IsComputed ? _accelerations[4] : 0.0;
            _state.RateVariables[1 * 8 + 5].Value = _state.StateVariables[1 * 8 + 5].IsComputed ? _accelerations[5] : 0.0;

            // EVALUATE LATE-BOUND STATES (OVERRIDEN)
            if (HasOverridenEquations && !_body.HasMotionConstraints || HasOverridenEquations && _body.HasMotionConstraints && _body.MotionConstraintType != MotionConstraintType.CustomUserDefinedMotions)
            {
                // Overridden equations run unless the body has a CustomUserDefinedMotions
                // constraint. The condition reduces to HasOverridenEquations && (no constraint ||
                // type != CustomUserDefinedMotions).
                EvaluateOverridenEquations();
            }

            // EVALUATE LATE-BOUND STATES (ADDITIONAL)
            if (HasAddedEquations && !_body.HasMotionConstraints || HasAddedEquations && _body.HasMotionConstraints && _body.MotionConstraintType != MotionConstraintType.CustomUserDefinedMotions)
            {
                // Added equations follow the same rule as the overridden ones, and they run after
                // them.
                EvaluateAddedEquations();
            }

            return true;
        }

        /// <summary>
        /// Evaluate preevaluate constructs to initially seed states and parameters.
        /// </summary>
        public void PreEvaluate()
        {
            // The state is aligned before any force model pre-evaluates, so seeded values come
            // from a constrained state.
            if (_body.HasMotionConstraints)
            {
                _body.MotionConstraint.AlignState(_state);
            }

            foreach (IForceModel model in ForceModels)
            {
                if (model is IDynamicForceModel && (model as IDynamicForceModel).RequiresPreEvaluation)
                {
                    (model as IDynamicForceModel).PreEvaluate(_state);
                }
            }
        }
        #endregion

        #region Properties
        [Browsable(false), Description("Do not set the solver directly, set the SolverType property")]
        public override ISolver Solver 
        {
            get
            {
                return _solver;
            }
        }

        [Description("Property used to change the differential solver used by this ODE.")]
        public override DifferentialEquationSolverType SolverType
        {
            get
            {
                return base.SolverType;
            }

            set
            {
                // A new solver is created only when the type actually changes. Setting the same
                // type keeps the existing solver and raises no notification.
                if (_solverType != value)
                {
                    CreateSolver(value);
                    RaiseNotifyPersistablePropertyChanged("SolverType");
                }
            }
        }

        /// <summary>
        /// Initialize the differential equation with an array of initial states.
        /// </summary>
        /// <param name="initialStateVector">An array of initial states for the differential equation.</param>
        public override void Initialize(IList<double> initialStateVector)
        {
            // The state is rebuilt at the body's center of mass. Clearing the lists means any
            // ForceModels assigned before Initialize are lost, so they have to be set afterward.
            _state = new QuaternionDynamicState(new Vector3DVal(_body.CenterOfMass));
            _addedEquations.Clear();
            _forceModels.Clear();

            _massMatrix = new MassMatrix(_body);
            // A zero mass gives an infinite inverse here rather than throwing an exception.
            _massInverse = 1.0 / _massMatrix.Mass;
            _normMassInertia = new Matrix(_degreesOfFreedom, _degreesOfFreedom, 1.0);
            // Only rows and columns 3 to 5 are overwritten, using the body's tensor shifted by 3.
            // For example, [4,5] takes tensor [1,2]. The translational block keeps the value it
            // was constructed with.
            for (int i = 3; i < _degreesOfFreedom; i++)
            {
                for (int j = 3; j < _degreesOfFreedom; j++)
                {
                    _normMassInertia[i, j] = _massMatrix.NormalizedInertiaTensor[i - 3, j - 3];
                }
            }

            base.Initialize(initialStateVector);
        }
        /// <summary>
        /// Create a copy of the current state.
        /// </summary>
        public override IState CopyState()
        {
            return new QuaternionDynamicState((IDynamicState)_state);
        }

        /// <summary>
        /// Property gets and sets the forces that are modeled on the rigid body.
        /// </summary>
        public IList<IForceModel> ForceModels
        {
            get
            {
                return _forceModels;
            }

            set
            {
                // Assigning the list to itself returns early, because clearing it first and then
                // adding from itself would empty it. Any other list has its items copied in, and
                // the caller's list object is not kept.
                if (ReferenceEquals(value, _forceModels))
                    return;
                _forceModels.Clear();
                _forceModels.AddRange(value);
            }
        }

        /// <summary>
        /// Property that gets and sets the rigid body that is 6-DOF constrained.
        /// </summary>
        public IRigidBody Body
        {
            get
            {
                return _body;
            }

            set
            {
                // Any body that is not an IDynamicRigidBody, including null, is rejected.
                // Accepting a body discards the mass data, so Evaluate throws until Initialize
                // runs again.
                if (value is IDynamicRigidBody)
                {
                    _body = value as IDynamicRigidBody;
                    _massInverse = 0.0;
                    _massMatrix = null;
                    _normMassInertia = null;
                }
                else
                {
                    throw new System.ArgumentException("Body must implement IDynamicRigidBody.");
                }
            }
        }
        #endregion

        #region Fields

        [NoAutoInitialize]
        private IDynamicRigidBody _body;
        [NoAutoInitialize]
        private MassMatrix _massMatrix;
        [NoAutoInitialize]
        private double _massInverse;
        [NoAutoInitialize]
        private Matrix _normMassInertia; 
        /// <summary>
        /// Six degrees of freedom: indices 0 to 2 are translation and 3 to 5 are rotation,
        /// throughout every matrix and vector here.
        /// </summary>
        private const int _degreesOfFreedom = 6;
        [NoAutoInitialize]
        private ColumnVector _accelerations;
        [NoAutoInitialize]
        private ColumnVector _rhs;
        [NoAutoInitialize]
        private Vector3d _inertialForce;
        [NoAutoInitialize]
        private Vector3d _inertialTorque;
        [NoAutoInitialize]
        private List<IForceModel> _forceModels;

        #endregion
    }
}
