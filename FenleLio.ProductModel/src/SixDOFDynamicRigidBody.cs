/*
 * Keeps a rigid body's selectable motion constraint in step with its MotionConstraintType and
 * passes the constraint's persistable-state changes on as the body's own. Once the body's system
 * of equations is initialized, it joins each child controller's system of equations into it.
 * Initialize chooses how many time steps pass between console time prints from the length of the
 * run, and ConsoleStatusUpdate counts steps against that interval. Serialization writes the
 * constraint type and console flag as simple members and the constraint instance as a compound
 * member. The simple read sets only the type field, so the constraint object itself comes back
 * through the compound read.
 */
#region Using Directives

using System;
using System.ComponentModel;
using System.Linq;
using FenleLio.Framework;
using FenleLio.Framework.Business;
using FenleLio.Math;

#endregion //Using Directives


namespace FenleLio.ProductModel
{
    /// <summary>
    /// This class implements a 6 degree of freedom dynamic rigid body. 
    /// </summary>

    [TypeConverter(typeof(FenleLio.Framework.SortedGlobalizedObjectConverter))]
    public class SixDOFDynamicRigidBody<T> : RigidBodyBase<T>, IDynamicRigidBody where T : class, IRigidBodySystemOfEquations, new()
    {

        /// <summary>
        /// Null means no constraint. The MotionConstraintType setter replaces it together with
        /// _motionConstraintType, while SetMotionConstraint and deserialization assign the two
        /// separately.
        /// </summary>
        protected ISixDOFMotionConstraints _motionConstraint;
        private MotionConstraintType _motionConstraintType;

        private bool _showRunningSimTime;
        /// <summary>
        /// Number of time steps between console time prints; the constructors set 10 and Initialize
        /// recalculates it from the run's step count.
        /// </summary>
        [NoAutoInitialize]
        private double _reportTimeInterval;
        /// <summary>
        /// Counts ConsoleStatusUpdate calls made while printing is on; Initialize resets it to
        /// zero.
        /// </summary>
        [NoAutoInitialize]
        private int _timeStepIteration;


        public SixDOFDynamicRigidBody() : base()
        {
            _reportTimeInterval = 10;
            _timeStepIteration = 0;
            _showRunningSimTime = true;
        }

        public SixDOFDynamicRigidBody(IConcept concept)
            : base(concept)
        {
            _reportTimeInterval = 10;
            _timeStepIteration = 0;
            _showRunningSimTime = true;
        }

        private void MotionConstraint_PersistableStateChanged(object sender, EventArgs e)
        {
            this.RaiseNotifyPersistableStateChanged();
        }

        /// <summary>
        /// The cast result is used directly, so the constraint must implement IPersistableEvents;
        /// with no constraint this does nothing.
        /// </summary>
        private void AddMotionConstraintEventHandler()
        {
            if (this._motionConstraint != null)
                (_motionConstraint as IPersistableEvents).PersistableStateChanged += MotionConstraint_PersistableStateChanged; 
        }

        /// <summary>
        /// Must run while _motionConstraint still holds the old instance, before it is replaced, or
        /// the discarded constraint keeps raising change events on this body.
        /// </summary>
        private void RemoveMotionConstraintEventHandler()
        {
            if (this._motionConstraint != null)
                (_motionConstraint as IPersistableEvents).PersistableStateChanged -= MotionConstraint_PersistableStateChanged;
        }

        [Browsable(false)]
        public bool HasMotionConstraints
        {
            get
            {
                // False both when no constraint object exists and when the object reports that it
                // constrains nothing.
                return _motionConstraint != null && _motionConstraint.HasMotionConstraints;
            }
           
        }


        public bool ShowRunningSimTime
        {
            get
            {
                return _showRunningSimTime;
            }
            set
            {
                _showRunningSimTime = value;
                // Raised on every set, even when the value is unchanged.
                this.RaiseNotifyPersistablePropertyChanged("ShowRunningSimTime");
            }
        }

        [FenleLio.Framework.DisplayName("Motion Constraint Type")]
        [Category("Initialization and Constraints")]
        [PropertyOrder(2)]
        [RefreshProperties(RefreshProperties.All)]
        public MotionConstraintType MotionConstraintType
        {
            get
            {
                return _motionConstraintType;
            }
            set
            {
                // Setting the current type again does nothing, so an existing constraint and its
                // settings survive.
                if (value != _motionConstraintType)
                {
                    _motionConstraintType = value;                    
                    RemoveMotionConstraintEventHandler();
                    // Each case creates a new constraint with its own defaults; settings of the
                    // previous constraint are not carried over.
                    switch (_motionConstraintType)
                    {                        
                        case MotionConstraintType.None:
                            _motionConstraint = null;
                            break;
                        case MotionConstraintType.WorldFramePositionController:
                            _motionConstraint = new WorldFramePositionController();
                            break;
                        case MotionConstraintType.WorldFramePositionPhysicalConstraint:
                            _motionConstraint = new WorldFramePositionPhysicalConstraints();
                            break;
                        case MotionConstraintType.BodyFrameVelocityController:
                            _motionConstraint = new BodyFrameVelocityController();
                            break;
                        case MotionConstraintType.BodyFrameVelocityPhysicalConstraint:
                            _motionConstraint = new BodyFrameVelocityPhysicalConstraints();
                            break;
                        case MotionConstraintType.CustomUserDefinedMotions:
                            // User-defined motions are built from the body's first history.
                            if (this.HasHistory)
                            {
                                IHistory h = this.Histories[0]; 
                                _motionConstraint = new CustomUserDefinedMotions(h); 
                            }
                            else
                            {
                                // The old constraint is already detached and dropped at this
                                // point, so the type is reset to None before throwing to keep type
                                // and instance consistent.
                                this._motionConstraintType = MotionConstraintType.None;
                                _motionConstraint = null;
                                throw new InvalidOperationException("User-defined motions assume the body has an associated history.  Run a simulation or import a history."); 
                            }
                            break;

                    }
                    // Hooks the new instance; with None there is nothing to hook.
                    AddMotionConstraintEventHandler();

 
                }
            }
        }


        [FenleLio.Framework.DisplayName("Motion Constraint")]
        [Category("Initialization and Constraints")]
        [PropertyOrder(3)]
        public ISixDOFMotionConstraints MotionConstraint
        {
            get
            {
                return _motionConstraint;
            }
        }

        /// <summary>
        /// Stores a clone, so later edits to the caller's object do not reach this body. The type
        /// is stored as given without being checked against the instance, and no property-changed
        /// notification is raised. constraints must not be null.
        /// </summary>
        public void SetMotionConstraint(MotionConstraintType constraintType, ISixDOFMotionConstraints constraints)
        {
            this._motionConstraintType = constraintType; 
            this.RemoveMotionConstraintEventHandler(); 
            this._motionConstraint = constraints.Clone() as ISixDOFMotionConstraints;
            this.AddMotionConstraintEventHandler(); 
        }
        [Browsable(false)]
        public T SystemOfEquations
        {
            get
            {
                return this._systemOfEquations;
            }
        }


        protected override void PostSystemOfEquationsInitialize()
        {
            base.PostSystemOfEquationsInitialize();
            // Every leaf under the controller taxonomy must hold an IController; its system of
            // equations is added to this body's system so they are solved together.
            foreach (ITaxon t in this.ControllerTaxonomy.GetDescendents(false))
            {
                ILeafTaxon leaf = t as ILeafTaxon;                 
                if (leaf != null)
                {
                    var controller = leaf.Data as IController;
                    this.SystemOfEquations.AddEquation(controller.SystemOfEquations);
                }                
            }

            // The constraint is initialized with the initial state cast to IDynamicState, after
            // base initialization has run.
            if (_motionConstraint != null)
            {
                _motionConstraint.Initialize(_initialState as IDynamicState); 
            }
 
        }

        /// <summary>
        /// The owning simulation must be an IDynamicSimulation. The step count is the run length
        /// divided by the time step, rounded up. For example, BeginTime 0, EndTime 300 and TimeStep
        /// 0.5 give 600 steps, which falls in the 501 to 1000 band and sets an interval of 50, so
        /// about 12 times are printed.
        /// </summary>
        public override void Initialize(ISimulation owningSimulation, ISimulationRunID runID)
        {
            base.Initialize(owningSimulation, runID);

            _reportTimeInterval = 10;
            _timeStepIteration = 0; 
            var tmin = (OwningSimulation as IDynamicSimulation).BeginTime;
            var tmax = (OwningSimulation as IDynamicSimulation).EndTime;
            var dt = tmax - tmin; 

            var dtStep = (OwningSimulation as IDynamicSimulation).TimeStep;
            var nSteps = (int) System.Math.Ceiling(((dt) / dtStep));
            // Bands: up to 10 steps prints every step, up to 100 every 10th, up to 500 every 25th,
            // up to 1000 every 50th, and above that every 100th.
            if (nSteps <= 10)
            {
                _reportTimeInterval = 1;
            }
            else if  (nSteps > 10 && nSteps <= 100)
            {
                _reportTimeInterval = 10;
            }
            else if (nSteps > 100 && nSteps <= 500)
            {
                _reportTimeInterval = 25;
            }
            else if (nSteps > 500 && nSteps <= 1000)
            {
                _reportTimeInterval = 50;
            }
            else if (nSteps > 1000)
            {
                _reportTimeInterval = 100;
            }
        }

        protected override void ConsoleStatusUpdate(double time)
        {          
            if (_showRunningSimTime)
            {
                // smart status message - will limit to approximately 10-100 updates, regardless of the time step number
                if (_timeStepIteration % _reportTimeInterval == 0)
                {
                    // Reached on the first call and then on every interval-th call, e.g. calls 0,
                    // 50, 100 with an interval of 50.
                    System.Console.WriteLine("\tSimulation Time = {0}", time);
                }

                // The counter advances only while printing is on, so turning printing off pauses
                // the count instead of skipping ahead.
                _timeStepIteration++;
            }
        }

        /// <summary>
        /// The constraint instance itself is written by SerializeCompoundTypeMembers.
        /// </summary>
        public override void SerializeSimpleTypeMembers(IFenleLioSimpleTypeWriter writer)
        {
            base.SerializeSimpleTypeMembers(writer);
            writer.WriteValue<MotionConstraintType>("MotionConstraintType", _motionConstraintType);            
            writer.WriteValue("ShowRunningSimTime", _showRunningSimTime);
        }

        public override void DeserializeSimpleTypeMembers(IFenleLioSimpleTypeReader reader)
        {
            base.DeserializeSimpleTypeMembers(reader);
            MotionConstraintType motionConstraintType;
            // Assigns the field directly instead of using the property setter, so no new
            // constraint is created here and the existing instance is not detached; a missing
            // value leaves the current type.
            if (reader.ReadValue < MotionConstraintType >("MotionConstraintType", out  motionConstraintType))
            {
                this._motionConstraintType = motionConstraintType;
            }

            bool showRunningSimTime = false;
            if (reader.ReadValue("ShowRunningSimTime", out showRunningSimTime))
            {
                this._showRunningSimTime = showRunningSimTime;
               
            }
           
        }

        public override void SerializeCompoundTypeMembers(IFenleLioCompoundTypeWriter writer)
        {
            base.SerializeCompoundTypeMembers(writer);
            writer.WriteSerializableInstance("MotionConstraint", this._motionConstraint as IFenleLioSerializable);
        }

        public override void DeserializeCompoundTypeMembers(IFenleLioCompoundTypeReader reader)
        {
            base.DeserializeCompoundTypeMembers(reader);
            IFenleLioSerializable serializable;
            // Only an ISixDOFMotionConstraints replaces the current constraint; anything else
            // leaves it untouched. The change-event hook moves from the old instance to the new
            // one.
            if (reader.ReadAndCreateInstance("MotionConstraint", out serializable))
            {
                if (serializable is ISixDOFMotionConstraints)
                {
                    if (this._motionConstraint != null)
                    {
                        (_motionConstraint as IPersistableEvents).PersistableStateChanged -= MotionConstraint_PersistableStateChanged;
                    }
                    this._motionConstraint = serializable as ISixDOFMotionConstraints;
                    if (this._motionConstraint != null)
                    {
                        (_motionConstraint as IPersistableEvents).PersistableStateChanged += MotionConstraint_PersistableStateChanged;
                    }
                }
            }
        }
    }
}
