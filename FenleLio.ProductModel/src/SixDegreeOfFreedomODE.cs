/*
 * Integrates the six-degree-of-freedom motion of a dynamic rigid body with a RungeKutta45 solver
 * unless SolverType is changed. The required order is Body, then Initialize, which builds the mass
 * data and state, then Evaluate; Evaluate throws if either is missing, and setting Body clears the
 * mass data again. Each Evaluate updates the state from the solver vector, lets an active motion
 * constraint align it, and sums forces, torques and added mass from the force models. It then
 * subtracts velocity-coupling terms from the mass-scaled loads and solves for six accelerations,
 * or leaves that step to the motion constraint. The accelerations go into rate variables 7 to 12,
 * after which overridden and added equations run unless the body uses custom user-defined motions.
 */
using System;
using System.Collections.Generic;
using FenleLio.Framework;
using FenleLio.Framework.Business;
using FenleLio.HPC;
using FenleLio.Geometry;
using FenleLio.Math;


namespace FenleLio.ProductModel
{
    public class SixDegreeOfFreedomODE : DifferentialEquation<EulerDynamicState>, IRigidBodySystemOfEquations, ICloneable
    {
        [NoAutoInitialize]
        private IDynamicRigidBody _body;
        /// <summary>
        /// Rebuilt from the body in Initialize and set to null by the Body setter.
        /// </summary>
        [NoAutoInitialize]
        private MassMatrix _massMatrix ;
        /// <summary>
        /// Reciprocal of the body mass; scales forces, torques and any added mass.
        /// </summary>
        [NoAutoInitialize]
        private double _massInverse ;
        /// <summary>
        /// 6x6 matrix solved against the right-hand side; Initialize creates it as Matrix(6, 6,
        /// 1.0) and overwrites rows and columns 3 to 5 with the normalized inertia tensor.
        /// </summary>
        [NoAutoInitialize]
        private Matrix _normMassInertia;

        /// <summary>
        /// Sizes the right-hand side, the acceleration vector and the added-mass matrix.
        /// </summary>
        private const int _degreesOfFreedom = 6; 

        [NoAutoInitialize]
        private ColumnVector _accelerations;  // saved to avoid reallocation
        [NoAutoInitialize]
        private ColumnVector _rhs;
        /// <summary>
        /// Reused by each Evaluate to hold the velocity-coupling terms of the translational and
        /// rotational equations.
        /// </summary>
        [NoAutoInitialize]
        private Vector3d _inertialForce;
        [NoAutoInitialize]
        private Vector3d _inertialTorque;



        [NoAutoInitialize]
        private List<IForceModel> _forceModels;
        /// <summary>
        /// Leaves the body null, so Body must be assigned before Initialize.
        /// </summary>
        public SixDegreeOfFreedomODE() : base()
        {
            CreateSolver(DifferentialEquationSolverType.RungeKutta45);
            _body = null;
            _massMatrix = null;
            _massInverse = 0.0;
            _rhs = new ColumnVector(_degreesOfFreedom);
            _accelerations = new ColumnVector(_degreesOfFreedom);
            _inertialForce = new Vector3d();
            _inertialTorque = new Vector3d();
            _forceModels = new List<IForceModel>();
        }

        public SixDegreeOfFreedomODE(IDynamicRigidBody body) : base() 
        {
            CreateSolver(DifferentialEquationSolverType.RungeKutta45);
            // Goes through the Body setter, so a null body throws ArgumentException here.
            Body = body;
            _rhs = new ColumnVector(_degreesOfFreedom);
            _accelerations = new ColumnVector(_degreesOfFreedom);
            _inertialForce = new Vector3d();
            _inertialTorque = new Vector3d();
            _forceModels = new List<IForceModel>();
        }


        /// <summary>
        /// Each control variable gets the new step size as its actuator time constant.
        /// </summary>
        protected override void OnSolverStepSizeChanged(object sender, StepSizeChangedEventArgs e)
        {
            foreach (var v in this._state.StateVariables)
            {
                if (v is IControlVariable)
                {                  
                    (v as IControlVariable).Actuator.TimeConstant = e.NewStepSize;
                }
            }
            
        }

        /// <summary>
        /// Read-only here; the solver is replaced through SolverType.
        /// </summary>
        [System.ComponentModel.Browsable(false)]
        [System.ComponentModel.Description("Do not set the solver directly, set the SolverType property")]
        public override FenleLio.Math.ISolver Solver
        {
            get
            {
                return base.Solver;
            }
        }

        [System.ComponentModel.Description("Property used to change the differential solver used by this ODE.")]
        public override DifferentialEquationSolverType SolverType
        {
            get
            {
                return base.SolverType;
            }
            set
            {
                // The solver is rebuilt and a change raised only when the requested type differs
                // from the current one.
                if (_solverType != value)
                {
                    this.CreateSolver(value);
                    this.RaiseNotifyPersistablePropertyChanged("SolverType");
                }
            }
        }

        public override bool Evaluate(IList<double> stateVector)
        {
            

            if (_body == null)
            {
                throw new System.InvalidOperationException("Cannot evaluate a SixDegreeOfFreedomODE without a rigid body");
                
            }
            // Initialize sets these, and assigning Body clears them.
            if (_massMatrix == null || _normMassInertia == null)
            {
                throw new System.InvalidOperationException("You must call Initialize() on a SixDegreeOfFreedomODE before calling Evaluate()!"); 
            }

            
            this._state.Update(stateVector);


            // The constraint may adjust the state before any force is computed from it.
            if (_body.HasMotionConstraints)
            {
                _body.MotionConstraint.AlignState(this._state);
            }

            Vector3DVal forces = new Vector3DVal();
            Vector3DVal torques = new Vector3DVal();

            IMatrix addedMass = new Matrix(_degreesOfFreedom, _degreesOfFreedom);
            bool hasAdded = false;

            // All models are reset before any is evaluated.
            foreach (var forcemodel in _forceModels)
            {
                forcemodel.ResetSynchronization();
            }

            if (_body != null)
            {
                foreach (IForceModel f in _forceModels)
                {
                    Vector3DVal F;
                    Vector3DVal T;
                    // Dynamic models also return an added-mass matrix; hasAdded records whether
                    // any contributed, so an all-zero sum is not scaled or added later.
                    IDynamicForceModel dfm = f as IDynamicForceModel;
                    if (dfm != null)
                    {
                        IMatrix M;
                        dfm.Evaluate(CoordinateFrame.CenterOfMass, this._state, out F, out T, out M);
                        if (dfm.HasAddedMass)
                        {

                            addedMass = addedMass.Add(M);
                            hasAdded = true;
                        }
                    }
                    else
                    {
                        f.Evaluate(CoordinateFrame.CenterOfMass, this._state, out F, out T);
                    }
                    forces += F;
                    torques += T;
                }
            }

            
            // Torques are scaled by the same 1/mass as forces, so the whole system is solved in
            // mass-divided form; with mass 4, a force of 10 along X gives 2.5.
            Vector3DVal computedDispRates = forces * _massInverse;            
            Vector3DVal computedRotRates = torques * _massInverse;

            // The zero matrix is left as it is when nothing was added.
            IMatrix addedNormalizedInertialTerm = (hasAdded) ? addedMass.ScalarMultiply(_massInverse) : addedMass;

            
            // These three lines form the cross product of the body rates (P, Q, R) with the
            // velocities (U, V, W); e.g. V = 2, R = 0.5, W = 0 and Q = 1 give X = -1, which the
            // right-hand side then subtracts.
            _inertialForce.X = -this._state.V * this._state.R + this._state.W * this._state.Q;
            _inertialForce.Y = -this._state.W * this._state.P + this._state.U * this._state.R;
            _inertialForce.Z = -this._state.U * this._state.Q + this._state.V * this._state.P;

            // Gyroscopic terms from the diagonal of the normalized inertia block at indices 3 to
            // 5; e.g. entries [4,4] = 1 and [5,5] = 3 with Q = 2 and R = 1 give X = (3 - 1) * 2 *
            // 1 = 4.
            _inertialTorque.X = ( _normMassInertia[5, 5] - _normMassInertia[4, 4]) * this._state.Q * this._state.R;
            _inertialTorque.Y = (_normMassInertia[3, 3] - _normMassInertia[5, 5]) * this._state.R * this._state.P;
            _inertialTorque.Z = (_normMassInertia[4, 4] - _normMassInertia[3, 3]) * this._state.P * this._state.Q;

            // Product-of-inertia terms from the off-diagonal entries [3,4], [3,5] and [4,5] are
            // added only when the mass matrix reports nonzero cross moments.
            if (_massMatrix.HasNonZeroCrossMoments)
            {
                _inertialTorque.X += -_normMassInertia[3, 5] * this._state.P * this._state.Q + _normMassInertia[4, 5]
                    * (this._state.R * this._state.R - this._state.Q * this._state.Q)  + _normMassInertia[3, 4] * this._state.R * this._state.P;

                _inertialTorque.Y += -_normMassInertia[3, 4] * this._state.Q * this._state.R + _normMassInertia[3, 5]
                    * (this._state.P * this._state.P - this._state.R * this._state.R)  + _normMassInertia[4, 5] * this._state.P * this._state.Q;

                _inertialTorque.Z += -_normMassInertia[4, 5] * this._state.R * this._state.P + _normMassInertia[3, 4] 
                    * (this._state.Q * this._state.Q - this._state.P * this._state.P) + _normMassInertia[3, 5] * this._state.Q * this._state.R;
            }

            // Entries 0 to 2 are translational and 3 to 5 rotational, matching the row order of
            // the inertia matrix.
            _rhs[0] = computedDispRates.X - _inertialForce.X;
            _rhs[1] = computedDispRates.Y - _inertialForce.Y;
            _rhs[2] = computedDispRates.Z - _inertialForce.Z;

            _rhs[3] = computedRotRates.X - _inertialTorque.X;
            _rhs[4] = computedRotRates.Y - _inertialTorque.Y;
            _rhs[5] = computedRotRates.Z - _inertialTorque.Z;
            

            IMatrix tempMatrix;
            // Added mass joins the mass-normalized inertia on the left-hand side only when some
            // model contributed it.
            if (hasAdded)
            {
                tempMatrix = _normMassInertia.Add(addedNormalizedInertialTerm);
            }
            else
            {
                tempMatrix = _normMassInertia;
            }
          
            // With active constraints, the constraint computes the accelerations from the
            // right-hand side, the combined matrix and the body mass; otherwise the linear system
            // is solved directly.
            if (_body.HasMotionConstraints)
            {
                _accelerations = _body.MotionConstraint.ComputeAccelerations(this._state, _rhs, tempMatrix, _body.Mass);
            }
            else
            {
                _accelerations = new ColumnVector(tempMatrix.Solve(_rhs));
            }
                        
            // State variables 7 to 12 carry the six accelerations as their rates; any of them not
            // marked IsComputed gets a zero rate, so the solver does not change it through this
            // equation.
            this._state.RateVariables[7].Value = this._state.StateVariables[7].IsComputed ? _accelerations[0] : 0;
            this._state.RateVariables[8].Value = this._state.StateVariables[8].IsComputed ? _accelerations[1] : 0;
            this._state.RateVariables[9].Value = this._state.StateVariables[9].IsComputed ? _accelerations[2] : 0;
            this._state.RateVariables[10].Value = this._state.StateVariables[10].IsComputed ? _accelerations[3] : 0;
            this._state.RateVariables[11].Value = this._state.StateVariables[11].IsComputed ? _accelerations[4] : 0;
            this._state.RateVariables[12].Value = this._state.StateVariables[12].IsComputed ? _accelerations[5] : 0;

            // Reduces to: overridden equations exist and the body's motion constraint type is not
            // CustomUserDefinedMotions; the same test guards the added equations below.
            if ((HasOverridenEquations && !_body.HasMotionConstraints) ||
                (HasOverridenEquations &&
                  _body.HasMotionConstraints &&
                  _body.MotionConstraintType != MotionConstraintType.CustomUserDefinedMotions))
            {
                            
                EvaluateOverridenEquations();
            }


            if ((HasAddedEquations && !_body.HasMotionConstraints) ||
              (HasAddedEquations &&
                _body.HasMotionConstraints &&
                _body.MotionConstraintType != MotionConstraintType.CustomUserDefinedMotions))
            {
                EvaluateAddedEquations();
            }

            return true;      
        }

        /// <summary>
        /// _body must be set; the constraint aligns the state before the force models pre-evaluate
        /// against it.
        /// </summary>
        public void PreEvaluate()
        {
            if (_body.HasMotionConstraints)
            {
                _body.MotionConstraint.AlignState(this._state);
            }
            foreach (var f in this.ForceModels)
            {
                IDynamicForceModel fm = f as IDynamicForceModel;
                if (fm != null && fm.RequiresPreEvaluation)
                {
                    fm.PreEvaluate(this._state);
                }
                IDynamicForceModelDataService fms = f as IDynamicForceModelDataService;
                if (fms != null && fms.RequiresPreEvaluation)
                {
                    fms.PreEvaluate(this._state);
                }
            }
        }

        public override void Initialize(IList<double> initialStateVector)
        {
            // Added equations and force models are cleared, so force models must be assigned after
            // Initialize.
            _state = new EulerDynamicState(new Vector3DVal(_body.CenterOfMass));
            _addedEquations.Clear();
            _forceModels.Clear();
            _massMatrix = new MassMatrix(_body);
            // A mass of 4 gives 0.25.
            _massInverse = 1.0 / _massMatrix.Mass;

            _normMassInertia = new Matrix(6, 6, 1.0);
            // Indices j - 3 and k - 3 map rows and columns 3 to 5 onto the tensor's 0 to 2; e.g.
            // [4,5] takes tensor entry [1,2].
            for (int j = 3; j < 6; j++)
            {
                for (int k = 3; k < 6; k++)
                {
                    _normMassInertia[j, k] = _massMatrix.NormalizedInertiaTensor[j - 3, k - 3];
                }
            }

            // Base initialization runs last, after the state and mass data exist.
            base.Initialize(initialStateVector);
        }
       

        public override FenleLio.Math.IState CopyState()
        {
            return new EulerDynamicState(this._state);
        }

        
        public new IRigidBody Body
        {
            get
            {
                return _body;
            }
            set
            {
                // Only an IDynamicRigidBody is accepted, and null fails this test too; mass data
                // is cleared so Evaluate throws until Initialize runs again.
                if (value is IDynamicRigidBody)
                {
                    _body = value as IDynamicRigidBody;
                    _massInverse = 0;
                    _massMatrix = null;
                    _normMassInertia = null;
                    
                }
                else
                {
                    throw new System.ArgumentException("Body must implement IDynamicRigidBody.");
                }
            }
        }

        /// <summary>
        /// The setter copies entries into the existing list instead of keeping the caller's list.
        /// Assigning the list to itself returns early, because clearing it first would lose its
        /// entries. A null value clears the list and then throws from AddRange.
        /// </summary>
        public IList<IForceModel> ForceModels
        {
            get
            {
                return this._forceModels; 
            }
            set
            {
                if (ReferenceEquals(value, this._forceModels))
                    return;
                this._forceModels.Clear();
                this._forceModels.AddRange(value);
            }
        }

    }
}
