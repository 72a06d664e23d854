using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Threading;
using FenleLio.Framework;
using FenleLio.Framework.Business;
using FenleLio.Math;
using DisplayNameAttribute = FenleLio.Framework.DisplayNameAttribute;

namespace FenleLio.ProductModel
    {
    /// <summary>
    /// Class defining a simulation of the concept.
    /// </summary>
    [TypeConverter(typeof(SortedGlobalizedObjectConverter))]
    public class DynamicSimulation : SimulationBase, IDynamicSimulation
    {
        /// <summary>
        /// Public struct for progress reports.
        /// </summary>
        public struct DynamicSimulationProgress
            {            
            /// <summary>
            /// Last time step completed.
            /// </summary>
            public double _lastTimeStep;
            }

        /// <summary>
        /// Constructor.
        /// </summary>
        public DynamicSimulation() : base()
            {            
            _time = 0.0;
            _timeBegin = 0.0;
            _timeEnd = 0.0;
            _timeStep = 1.0;
            }

        /// <summary>
        /// Constructor.
        /// </summary>
        public DynamicSimulation(IList<double> initState, IConcept concept, bool bEuler) : base()
            {
            _time = 0.0;
            _timeBegin = 0.0;
            _timeEnd = 0.0;
            _timeStep = 1.0;

            if (bEuler) // implies use of the euler ODE
                {
                EulerDynamicState state = new EulerDynamicState();
                IRigidBody body = new SixDOFDynamicRigidBody<SixDegreeOfFreedomODE>(concept);

                //
                //  Ensure proper type of vehicle state is being created.
                //
                if (initState.Count == 17)      // quaternions
                    {
                    QuaternionDynamicState tempState = new QuaternionDynamicState();
                    tempState.Update(initState);
                    state.Update(tempState);
                    }
                else
                    {
                    state.Update(initState);
                    }

                ((IRigidBody)body).InitialState = (IDynamicState)state;
                AddBody("Concept Body", body);
                }
            else
                {
                IRigidBody body = new SixDOFDynamicRigidBody<SixDegreeOfFreedomQuaternionODE>(concept);
                QuaternionDynamicState state = new QuaternionDynamicState();

                //
                //  Create dynamic simulation using an initial state from an euler ODE
                //  if there are 13 states.
                //
                if (initState.Count == 13) // euler angles
                    {
                    EulerDynamicState tempState = new EulerDynamicState();
                    tempState.Update(initState);
                    state.Update(tempState);
                    }
                else
                    {
                    // assume we have 17 states!!!
                    state.Update(initState);
                    }

                ((IRigidBody)body).InitialState = (IDynamicState)state;
                AddBody("Concept Body", body);
                }
            }
        
        /// <summary>
        /// Property that gets/sets the begin time for the simulation.
        /// </summary>
        [Unit(BaseDimension.Time)]
        [TypeConverter(typeof(UnitConverter))]
        [DisplayName("Begin Time"), Category("Simulation Parameters"), Description("The begin time for the simulation."), PropertyOrder(30)]
        public double BeginTime
            {
            get
                {
                return _timeBegin;
                }
            
            set
                {
                _timeBegin = value;
                RaiseNotifyPersistablePropertyChanged("BeginTime");
                }
            }

        /// <summary>
        /// Property that gets/sets the end time for the simulation.
        /// </summary>
        [Unit(BaseDimension.Time)]
        [TypeConverter(typeof(UnitConverter))]
        [DisplayName("End Time"), Category("Simulation Parameters"), Description("The end time for the simulation."), PropertyOrder(40)]
        public double EndTime
            {
            get
                {
                return _timeEnd;
                }
            
            set
                {
                _timeEnd = value;
                RaiseNotifyPersistablePropertyChanged("EndTime");
                }
            }

        /// <summary>
        /// Property that gets/sets the time step for the simulation.
        /// </summary>
        [Unit(BaseDimension.Time)]
        [TypeConverter(typeof(UnitConverter))]
        [DisplayName("Time Step"), Category("Simulation Parameters"), Description("The time step for the simulation. The value must be greater than 0."), PropertyOrder(50)]
        public double TimeStep
            {
            get
                {
                return _timeStep;
                }
            
            set
                {
                if (value <= 0.0)
                    {
                    throw new ArgumentOutOfRangeException("Time step must be greater than 0.");
                    }

                _timeStep = value;
                RaiseNotifyPersistablePropertyChanged("TimeStep");
                }
            }
        
        /// <summary>
        /// Utility to initialize the simulation run properties based on the persistable parameters.
        /// </summary>
        protected override void InitializeSimulationRun()
            {
            // begin simulation run
            base.InitializeSimulationRun();
            // Time is reset here, so every run starts at the begin time whatever the previous run
            // left behind.
            _time = _timeBegin;
            }
        
        /// <summary>
        /// Worker thread.
        /// </summary>
        protected override void DoWork(object sender, DoWorkEventArgs e)
            {
            AutoResetEvent resetEvent = null;
            // The caller must pass an AutoResetEvent as the argument, because pausing blocks on
            // it.
            if ((null == e) || ((resetEvent = e.Argument as AutoResetEvent) == null))
                {
                throw new InvalidOperationException("Null reset event in DoWork handler.");
                }

            // The tolerance lets a step that lands on the end time within floating-point error
            // still run.
            while (CalcNextTimeStep() < _timeEnd + MathUtil.EffZero)
                {
                // advance to the next time step and capture the result.
                StepSafely();
                        
                // get the most recent status.
                SimulationStatus status = CurrentStatus;
                // The worker blocks here until another thread signals the event; while it waits,
                // no further steps run.
                if ((SimulationStatus.RecordingPaused == status) || (SimulationStatus.RecordingSynchronousPaused == status))
                    {
                    // MULTI-USER: Only wait if we've been instructed to.
                    resetEvent.WaitOne();
                    }

                // Status is checked only after a step completes, so a stop request takes effect
                // between steps.
                if (SimulationStatus.Stopping == status)
                    {
                    // Set the completion status for this simulation to complete.
                    this.UpdateSimulationDisposition( SimulationCompletion.Aborted, null, null, this, false );

                    e.Cancel = true;
                    return;
                    }
                }

            // Set the completion status for this simulation to complete.
            bool bOptimization = false;
            foreach (IRigidBody body in this.Bodies)
                {
                // If any body defines an objective, the run is reported as pending optimization
                // instead of completed.
                if (body.HasDefinedObjective)
                    {
                    bOptimization = true;
                    break;
                    }
                }

            this.UpdateSimulationDisposition(bOptimization ? SimulationCompletion.PendingOptimization : SimulationCompletion.Completed, null, null, this, false);

            e.Result = null;
            }

        /// <summary>
        /// Utility to calculate the next time step.
        /// </summary>
        /// <returns>The next time step.</returns>
        private double CalcNextTimeStep()
            {
            // The step index is rebuilt from the begin time and rounded, so error does not pile up
            // across steps. For example, with begin 0, step 0.1 and time 0.30000000000000004, the
            // index is 3 and the next time is 0.4.
            int iIndex = (int)System.Math.Round((_time - _timeBegin) / _timeStep);
            return _timeBegin + (iIndex + 1) * _timeStep;
            }

        /// <summary>
        /// Utility to advance a single time step.
        /// </summary>
        protected override void StepSafely()
            {
            base.StepSafely();

            DynamicSimulationProgress progress = new DynamicSimulationProgress();
            foreach (IRigidBody body in this.Bodies)
                {
                IList<double> stateVector = body.SystemOfEquations.StateVector;
                // Element 0 of the state vector carries the time, and it is overwritten before
                // each body update.
                stateVector[0] = _time;
                ((IRigidBody)body).Update(stateVector, _timeStep);
                }

            progress._lastTimeStep = _time;
            // When the end time equals the begin time, this divides by zero and the value cast to
            // int is undefined.
            ReportProgressChanged((int)System.Math.Round(100.0 * (_time - _timeBegin) / (_timeEnd - _timeBegin)), progress);

            // update time
            _time = CalcNextTimeStep();
            }
        
        /// <summary>
        /// Method to serialize simple type members to file using a custom strategy.
        /// </summary>
        /// <param name="writer">Custom writer to serialize this class.</param>
        public override void SerializeSimpleTypeMembers(IFenleLioSimpleTypeWriter writer)
            {
            // Call the base class first to write the version attribute.
            base.SerializeSimpleTypeMembers(writer);

            writer.WriteValue("beginTime", _timeBegin);
            writer.WriteValue("endTime", _timeEnd);
            writer.WriteValue("timeStep", _timeStep);
            }
            
        /// <summary>
        /// Method to deserialize simple type members from a file using a custom strategy.
        /// </summary>
        /// <param name="reader">Custom reader to deserialize this class.</param>
        public override void DeserializeSimpleTypeMembers(IFenleLioSimpleTypeReader reader)
            {
            // Call the base class first to read the version attribute.
            base.DeserializeSimpleTypeMembers(reader);
            
            double value;
            if (reader.ReadValue("beginTime", out value))
                {
                _timeBegin = value;
                }
                
            if (reader.ReadValue("endTime", out value))
                {
                _timeEnd = value;
                }
                
            if (reader.ReadValue("timeStep", out value))
                {
                // The stored time step is read without the greater-than-zero check that the
                // TimeStep setter applies.
                _timeStep = value;
                }

            }
        
        /// <summary>
        /// Persisted time.
        /// </summary>
        [NoAutoInitialize()]
        private double _time;

        /// <summary>
        /// Begin time.
        /// </summary>
        private double _timeBegin;

        /// <summary>
        /// End time.
        /// </summary>
        private double _timeEnd;
        
        /// <summary>
        /// Time step.
        /// </summary>
        private double _timeStep;
        }
    }
