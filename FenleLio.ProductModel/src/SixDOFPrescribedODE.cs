/*
 * Drives a body's motion from a prescribed function of time rather than from forces. Initialize
 * and every Evaluate call ask the IPrescribedODEFunction for two sets of values at the time held
 * in element 0 of the state vector. They then feed the six positions from the state, with entries
 * 1 to 6 of those sets as velocities and accelerations, into the EulerDynamicState. Force models
 * are still reset, pre-evaluated and evaluated against the current state each step. Change events
 * of the prescribed function are passed on as this object's own; the subscription is dropped in
 * PreDeserialize and restored in PostDeserialize, and the latest solver step size is kept and
 * persisted.
 */
using System;
using System.Collections.Generic;
using FenleLio.Framework;
using FenleLio.HPC;
using FenleLio.Geometry;
using FenleLio.Math;


namespace FenleLio.ProductModel
{
   
    public class SixDOFPrescribedODE : DifferentialEquation<EulerDynamicState>, IRigidBodySystemOfEquations, ICloneable
    {

        [NoAutoInitialize]
        private IRigidBody _body;
        [NoAutoInitialize]        
        private IList<IForceModel> _forcemodels;


        [NoAutoInitialize]
        private IPrescribedODEFunction _ode;

        /// <summary>
        /// Last step size reported by the solver; it is passed on to
        /// EvaluateDispVelocitiesAccelerations and persisted as "dt".
        /// </summary>
        private double _dt; 

        void _ode_PersistableStateChanged(object sender, EventArgs e)
        {
            this.RaiseNotifyPersistableStateChanged(); 
        }

        private void UnsubscribeEvents()
        {
            if (_ode != null)
            {
                _ode.PersistableStateChanged -= _ode_PersistableStateChanged; 
            }
        }

        private void SubscribeEvents()
        {
            if (_ode != null)
            {
                _ode.PersistableStateChanged += _ode_PersistableStateChanged; 
            }
        }

        /// <summary>
        /// Starts with a Verlet solver and a constant six-value function of zeros, so _ode is not
        /// null after construction.
        /// </summary>
        public SixDOFPrescribedODE() : base()
        {
            CreateSolver(DifferentialEquationSolverType.Verlet);
            _forcemodels = new List<IForceModel>();
            _ode = CustomODEFunctionFactory.Constant6DOF(new double[6]); 
            this.SubscribeEvents(); 
        }

        public IPrescribedODEFunction PrescribedODEFunction
        {
            get
            {
                return _ode;
            }
            set
            {
                // Null is rejected, so the setter cannot leave the object without a prescribed
                // function.
                if (value == null)
                {
                    throw new ArgumentNullException("PrescribedODEFunction cannot be null"); 
                }
                if (value != _ode)
                {
                    // Detaches from the old function before the swap, otherwise the old function
                    // would keep raising changes on this object.
                    UnsubscribeEvents();  
                    _ode = value;
                    this.SubscribeEvents();
                    this.RaiseNotifyPersistablePropertyChanged("PrescribedODEFunction");
                }
            }
        }

        public new IRigidBody Body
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
                return _forcemodels; 
            }
            set
            {
                _forcemodels = value; 
            }
        }



        /// <summary>
        /// initialStateVector holds the time in element 0 and six positions in elements 1 to 6.
        /// Added equations and force models are cleared, so force models have to be supplied after
        /// this call. _body must be set, because its center of mass seeds the new state.
        /// </summary>
        public override void Initialize(IList<double> initialStateVector)
        {
            _state = new EulerDynamicState(new Vector3DVal(_body.CenterOfMass));
            _addedEquations.Clear();
            _forcemodels.Clear();

            IList<double> rows = null;
            // rates and rows come from the same call and both are read at indices 1 to 6, so the
            // function must return at least seven entries in each.
            IList<double> rates = _ode.EvaluateRates(initialStateVector[0], out rows);
                               
            double[] initialPositions = new double[6];
            double[] initialVelocities = new double[6];
            double[] initialAccelerations = new double[6];

            // Index j + 1 skips element 0, which holds the time; e.g. j = 0 reads element 1.
            for (int j = 0; j < 6; j++)
            {
                initialPositions[j] = initialStateVector[j + 1];
                initialVelocities[j] = rates[j+1];
                initialAccelerations[j] = rows[j+1];
            }

            _state.UpdateFromInertialAccelerations(initialStateVector[0], initialPositions, initialVelocities, initialAccelerations);
        }
    
        /// <summary>
        /// This method is responsible for updating the derivatives of the system based on the stateVector.
        /// Since this ODE is a prescribed function, it assumes we are providing stateVector[0] = t.
        /// </summary>
        /// <param name="stateVector"></param>
        /// <returns></returns>
        public override bool Evaluate(IList<double> stateVector)
        {                        
            Vector3DVal forces = new Vector3DVal();
            Vector3DVal torques = new Vector3DVal();
                    
            IMatrix addedMass = new Matrix(6, 6);

            // The state is updated first so that force models evaluate against the current values.
            this._state.Update(stateVector);

            if (_body != null)
            {
                // Every model is reset before any is evaluated, so no model sees synchronization
                // left over from an earlier call.
                foreach (var f in this.ForceModels)
                {
                    f.ResetSynchronization(); 
                }


                foreach (IForceModel f in ForceModels)
                {
                    Vector3DVal F;
                    Vector3DVal T;
                   
                    // Dynamic models also return an added-mass matrix, which is summed only when
                    // HasAddedMass is set.
                    IDynamicForceModel dfm = f as IDynamicForceModel;
                    if (dfm != null)
                    {
                        IMatrix M;
                        dfm.Evaluate(CoordinateFrame.CenterOfMass, this._state, out F, out T, out M);
                        if (dfm.HasAddedMass)
                        {
                            addedMass = addedMass.Add(M);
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
            
            // Time is taken from element 0, matching the layout Initialize expects.
            this.EvaluateDispVelocitiesAccelerations(stateVector[0], this._dt);

            return true;
        }

        /// <summary>
        /// A model implementing both interfaces gets both PreEvaluate calls, each only when its own
        /// RequiresPreEvaluation is set.
        /// </summary>
        public void PreEvaluate()
        {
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

        private void EvaluateDispVelocitiesAccelerations(double t, double dt)
        {
            double inertialTime = t;

            // Positions come from a copy of the solver's current state vector, while velocities
            // and accelerations are taken from the prescribed function at time t rather than from
            // the integrated state.
            IList<double> stateVector = new List<double>(this.StateVector);

            
            IList<double> rows = null;

            IList<double> rates = _ode.EvaluateRates(inertialTime, out rows);


            double[] computedPositions = new double[6];
            double[] computedVelocities = new double[6];
            double[] computedAccelerations = new double[6];

            for (int j = 0; j < 6; j++)
            {
                computedPositions[j] = stateVector[j + 1];
                computedVelocities[j] = rates[j + 1];
                computedAccelerations[j] = rows[j + 1];
            }

            _state.UpdateFromInertialAccelerations(inertialTime, computedPositions, computedVelocities, computedAccelerations);

        }


        public override IState CopyState()
        {
            return new EulerDynamicState(this._state);
        }

        /// <summary>
        /// Also sets each control variable's actuator time constant to the new step size, then
        /// raises a persistable state change because _dt is persisted.
        /// </summary>
        protected override void OnSolverStepSizeChanged(object sender, StepSizeChangedEventArgs e)
        {

            _dt = e.NewStepSize; 
            foreach (var v in this._state.StateVariables)
            {
                if (v is IControlVariable)
                {
                    (v as IControlVariable).Actuator.TimeConstant = e.NewStepSize;
                }
            }

           
            this.RaiseNotifyPersistableStateChanged(); 
        }

  

        /// <summary>
        /// Unsubscribing here, paired with SubscribeEvents in PostDeserialize, lets
        /// DeserializeCompoundTypeMembers replace _ode without leaving a hook on the old function.
        /// </summary>
        public override void PreDeserialize()
        {
            base.PreDeserialize();
            this.UnsubscribeEvents();            
        }

        public override void SerializeCompoundTypeMembers(IFenleLioCompoundTypeWriter writer)
        {
            base.SerializeCompoundTypeMembers(writer);
            writer.WriteSerializableInstance("ODE", _ode as IFenleLioSerializable);
        }

        public override void DeserializeCompoundTypeMembers(IFenleLioCompoundTypeReader reader)
        {
            base.DeserializeCompoundTypeMembers(reader);
            IFenleLioSerializable instance;
            // The read instance replaces _ode only when it is an IPrescribedODEFunction; otherwise
            // the current function stays.
            if (reader.ReadAndCreateInstance("ODE", out instance) && instance is IPrescribedODEFunction)
            {
                _ode = (IPrescribedODEFunction)instance; 
            }
        }

        public override void SerializeSimpleTypeMembers(IFenleLioSimpleTypeWriter writer)
        {
            base.SerializeSimpleTypeMembers(writer);
            writer.WriteValue("dt", _dt); 
        }

        public override void DeserializeSimpleTypeMembers(IFenleLioSimpleTypeReader reader)
        {
            base.DeserializeSimpleTypeMembers(reader);
            reader.ReadValue("dt", out _dt);  
        }

        public override void PostDeserialize()
        {
            base.PostDeserialize();
            this.SubscribeEvents();
        }
    }
}
