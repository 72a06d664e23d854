/*
 * Gives a body's force model the combined force, moment and 6×6 matrix of all waterjet propulsors
 * placed on it. `Initialize` takes the hull, the analysis mesh and the wave environment from the
 * mediator, collects the placed waterjets and empties the per-jet caches. `InternalEvaluate` loops
 * over the jets. For each one it finds the state-variable indices of its RPM and steering controls
 * and stores them in fields, then calls `EvaluateWaterjet`, which reads those fields.
 * `EvaluateWaterjet` works out the thrust, turns it by the steering angle and converts it into the
 * evaluation frame. Each jet's results are cached and added to the totals, so `EvaluateWaterjet`
 * is valid only inside that loop.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using FenleLio.ProductModel;
using FenleLio.Math;
using FenleLio.Geometry;
using FenleLio.Framework;
using FenleLio.Framework.Utilities;

namespace Norsavan.ProductModel
{
    /// <summary>
    /// The pair `_force` and `_moment` are set in the constructor and are not otherwise used here;
    /// results go out through the out parameters of `InternalEvaluate`.
    /// </summary>
    public class WaterjetForceModel : DynamicForceModelBase
    {
        // Global Properties
        [NoAutoInitialize]
        private IHull _hull = null;
        [NoAutoInitialize]
        private AnalysisMesh _mesh = null;
        [NoAutoInitialize]
        private IWaveEnvironment _environment = null;
        // Propulsor/Waterjet Details
        [NoAutoInitialize]
        private IDictionary<IWaterjetPropulsor, IAxis2Placement> _waterjets;
        // Individual waterjet forcing vectors
        [NoAutoInitialize]
        private IDictionary<IWaterjetPropulsor, Vector3DVal>     _waterjetIndividualForces;
        /// <summary>
        /// These per-jet caches are keyed by propulsor and overwritten on every evaluation. An
        /// entry for a jet that is no longer placed stays until `Initialize` or `Cleanup` empties
        /// them.
        /// </summary>
        [NoAutoInitialize]
        private IDictionary<IWaterjetPropulsor, Vector3DVal>     _waterjetIndividualMoments;
        [NoAutoInitialize]
        private IDictionary<IWaterjetPropulsor, IMatrix>         _waterjetIndividualDamping;

        // Model elements that are evaluated by the EvaluateElement function
        [NoAutoInitialize]
        private Dictionary<string, IElement> _modelElements = null;

        // Properties set by GUI
        private bool _ignoreWaveEnvironment = false;

        // Properties cached for evaluation in super-loops
        [NoAutoInitialize]
        private int _rpmControlVariableIndex;
        /// <summary>
        /// This and the RPM index are scratch fields. They are set for the current jet inside the
        /// `InternalEvaluate` loop and are meaningful only until the next jet is processed.
        /// </summary>
        [NoAutoInitialize]
        private int _steeringAngleControlVariableIndex;

        #region Ctors and initialize

        public WaterjetForceModel()
        {
            _mesh = null;
            _environment = null;

            // These are the mediator element names that `Initialize` reads.
            this._dataElementDependencies.AddRange(new string[] { "Hull", "WaveEnvironment", "HullMesh" });

            _waterjets = new Dictionary<IWaterjetPropulsor, IAxis2Placement>();
            _waterjetIndividualForces = new Dictionary<IWaterjetPropulsor, Vector3DVal>();
            _waterjetIndividualMoments = new Dictionary<IWaterjetPropulsor, Vector3DVal>();
            _waterjetIndividualDamping = new Dictionary<IWaterjetPropulsor, IMatrix>();

            _ignoreWaveEnvironment = false;

            _modelElements = new Dictionary<string, IElement>();

            _force = new Vector3DVal();
            _moment = new Vector3DVal();
        }

        #endregion

        #region Properties

        public bool IgnoreWaveEnvironment
        {
            get
            {
                return _ignoreWaveEnvironment;
            }
            set
            {
                _ignoreWaveEnvironment = value;
                // The change notification is raised on every set, even when the value does not
                // change.
                this.RaiseNotifyPersistablePropertyChanged("IgnoreWaveEnvironment");
            }
        }


        /// <summary>
        /// A new list is built from the dictionary keys on each call, so editing it does not change
        /// the model's waterjets.
        /// </summary>
        public IList<IPropulsor> Waterjets
        {
            get
            {
                List<IPropulsor> waterjets = new List<IPropulsor>(this._waterjets.Keys);
                return waterjets;
            }
        }

        /// <summary>
        /// Each call returns a new snapshot of the jet and placement pairs.
        /// </summary>
        public IList<PersistableTuple<IWaterjetPropulsor, IAxis2Placement>> PlacedWaterjets
        {
            get
            {
                List<PersistableTuple<IWaterjetPropulsor, IAxis2Placement>> waterjets = new List<PersistableTuple<IWaterjetPropulsor, IAxis2Placement>>();
                foreach (KeyValuePair<IWaterjetPropulsor, IAxis2Placement> pair in this._waterjets)
                {
                    waterjets.Add(new PersistableTuple<IWaterjetPropulsor, IAxis2Placement>(pair.Key, pair.Value));
                }
                return waterjets;
            }
        }

        #endregion

        #region Initialization

        public override bool Initialize(IRigidBody body)
        {
            // The base result is not used. `success` depends only on whether the try block
            // finishes.
            base.Initialize(body);
            bool success = false;

            IDynamicState state = body.SystemOfEquations.CopyState() as IDynamicState;
            _hull = null;
            _mesh = null;
            _environment = null;
            // Without a mediator service the hull and mesh stay null. The first use of `_hull` in
            // the try block then throws, and the catch turns that into a false result.
            if (this.MediatorService != null)
            {
                _hull = this.MediatorService.Elements["Hull"].Value as IHull;
                _mesh = (this.MediatorService.Elements["HullMesh"].Value as AnalysisMesh);
                _environment = this.MediatorService.Elements["WaveEnvironment"].Value as IWaveEnvironment;
            }

            // Get the current propulsor information from the rigid body
            // Copy into the local dictionary with all component- and body-relevant information and optimized parameter representations
            try
            {
                // Get the placed propulsors from the body
                _waterjets = _body.GetPlacedComponents<IWaterjetPropulsor>();

                // Get a consolidated mesh of the hull for checking propulsor submergence
                IMesh meshForSubmergence = null;
                _hull.Brep.CreateConsolidatedMesh(out meshForSubmergence);
                // This placement combines the mesh's to-body matrix with the state's body-to-world
                // transform.
                IAxis2Placement worldEvaluate = new Axis2Placement((_mesh.ToBodyMatrix) * state.BodyToWorld);
                // Place the mesh in the body coordinate system (same as the propulsors)
                meshForSubmergence.GetPlacedGeometry(worldEvaluate);

                // Reinitialize the waterjet information containers
                _waterjetIndividualForces.Clear();
                _waterjetIndividualMoments.Clear();
                _waterjetIndividualDamping.Clear();

                IStateVariableDescriptor[] forceSVDs = new IStateVariableDescriptor[] { new StateVariableDescriptor(".X", new Extent1d(), new UnitAttribute(DerivedDimension.Force), null),
                                                                                        new StateVariableDescriptor(".Y", new Extent1d(), new UnitAttribute(DerivedDimension.Force), null),
                                                                                        new StateVariableDescriptor(".Z", new Extent1d(), new UnitAttribute(DerivedDimension.Force), null) };
                IStateVariableDescriptor[] momentSVDs = new IStateVariableDescriptor[] { new StateVariableDescriptor(".X", new Extent1d(), new UnitAttribute(DerivedDimension.Moment), null),
                                                                                        new StateVariableDescriptor(".Y", new Extent1d(), new UnitAttribute(DerivedDimension.Moment), null),
                                                                                        new StateVariableDescriptor(".Z", new Extent1d(), new UnitAttribute(DerivedDimension.Moment), null) };
                // `success` becomes true only if every step above completes. Any exception,
                // including one from `GetPlacedComponents`, is swallowed, and the result is false.
                success = true;
            }
            catch
            {
                success = false;
            }

            return success;
        }


        public override void Cleanup()
        {
            // The containers are emptied and the references nulled before the base cleanup runs.
            _waterjets.Clear();
            _waterjetIndividualForces.Clear();
            _waterjetIndividualMoments.Clear();
            _waterjetIndividualDamping.Clear();
            _modelElements.Clear();
            _environment = null;
            _mesh = null;
            _hull = null;

            base.Cleanup();
        }

        #endregion

        #region Functional methods

        public override IDictionary<string, IElement> Elements
        {
            get
            {
                // Base elements go in first and model elements second. On a duplicate key the base
                // entry wins, because only the first one added is kept. Each get builds a new
                // dictionary.
                Dictionary<string, IElement> allElements = new Dictionary<string, IElement>();
                if (base.Elements != null)
                {
                    foreach (KeyValuePair<string, IElement> pair in base.Elements)
                    {
                        if (!allElements.ContainsKey(pair.Key))
                            allElements.Add(pair.Key, pair.Value);
                    }
                }
                if (_modelElements != null)
                {
                    foreach (KeyValuePair<string, IElement> pair in _modelElements)
                    {
                        if (!allElements.ContainsKey(pair.Key))
                            allElements.Add(pair.Key, pair.Value);
                    }
                }
                return allElements;
            }
        }


         public override bool RequiresPreEvaluation
        {
            get 
            {
                // Always true, so the model reports that it needs `PreEvaluate`.
                return true;
            }
        }


        public override void PreEvaluate(IDynamicState dynamicState)
        {
            // The base pre-evaluation runs before the null check, so the base receives a null
            // state before the exception is thrown.
            base.PreEvaluate(dynamicState);

            if (dynamicState == null)
                throw new ArgumentNullException("dynamicState");
        }


        protected override void InternalEvaluate(IAxis2Placement worldToEvaluate, IStaticState state, out Vector3DVal force, out Vector3DVal moment, out IMatrix addedMass)
        {
            try
            {
                IDynamicState dynamicState = state as IDynamicState;
                // Only dynamic states are accepted. This `ArgumentException` is caught below and
                // wrapped like every other failure.
                if (dynamicState == null)
                {
                    throw new ArgumentException("ForceModel requires that the state parameter support IDynamicState");
                }
                // With no waterjets placed, the results are a zero force, a zero moment and a zero
                // 6×6 matrix.
                force = new Vector3DVal();
                moment =  new Vector3DVal();
                addedMass = new Matrix(6,6,0.0);

                foreach (KeyValuePair<IWaterjetPropulsor, IAxis2Placement> pair in _waterjets)
                {
                    // Get the RPM control variable for this propulsor
                    dynamicState.FindVariableByGuid(pair.Key.RPMControl.Descriptor.Guid, out _rpmControlVariableIndex);
                    // Both indices are written into fields that `EvaluateWaterjet` reads for this
                    // jet, and a negative index means the variable was not found.
                    dynamicState.FindVariableByGuid(pair.Key.SteeringAngleControl.Descriptor.Guid, out _steeringAngleControlVariableIndex);

                    if (_rpmControlVariableIndex < 0)
                    {
                        throw new InvalidOperationException("Necessary control variable for RPM could not be found");
                    }

                    // The steering index is required only for steerable jets, because only they
                    // read it in `EvaluateWaterjet`.
                    if (pair.Key.IsSteerable && _steeringAngleControlVariableIndex < 0)
                    {
                        throw new InvalidOperationException("Necessary control variable for Steering Angle could not be found");
                    }

                    // Calculate each applicable waterjet's force and space
                    Vector3DVal force_i = new Vector3DVal();
                    Vector3DVal moment_i = new Vector3DVal();
                    IMatrix addedmass_i = new Matrix(6, 6, 0.0);

                    EvaluateWaterjet(worldToEvaluate, pair.Key, pair.Value, dynamicState, out force_i, out moment_i, out addedmass_i);

                    // Cache the individual components
                    _waterjetIndividualForces[pair.Key] = force_i;
                    _waterjetIndividualMoments[pair.Key] = moment_i;
                    _waterjetIndividualDamping[pair.Key] = addedmass_i;

                    // Add the individual components to the total
                    force = force.Add(force_i);
                    moment = moment.Add(moment_i);
                    // The added-mass total adds up the matrices that `EvaluateWaterjet` returns
                    // through its damping output.
                    addedMass = addedMass.Add(addedmass_i);
                }
            }
            catch (Exception e)
            {
                // Every failure is rethrown as `InvalidOperationException`, with the original
                // message appended and the original kept as the inner exception.
                throw new InvalidOperationException("Waterjet force model evaluation failed.\n" + e.Message, e);
            }
        }

        private void EvaluateWaterjet(IAxis2Placement worldToEvaluate, IWaterjetPropulsor waterjet, IAxis2Placement placement, IDynamicState state, out Vector3DVal force, out Vector3DVal moment, out IMatrix damping)
        {
            force = new Vector3DVal();
            moment = new Vector3DVal();
            damping = new Matrix(6, 6, 0.0);

            IAxis2Placement bodyToWaterjet = new Axis2Placement(placement.Value * state.BodyToWorld);

            // The RPM comes from the state variable found for this jet in `InternalEvaluate`, and
            // `state.U` is used as the speed.
            double rpm = state.StateVariables[_rpmControlVariableIndex].Value;
            double speed = state.U;

            double density = this._environment.FluidProperties.MassDensity;

            double frictionResistance = 0.0;
            double tangentialForce = 0.0;
            double appendageResistance = 0.0;
            // The X component of `CalmWaterResistanceForce` is used if the mediator offers that
            // element, and 0 otherwise.
            if (MediatorService.Elements.Keys.Contains("CalmWaterResistanceForce"))
            {
                appendageResistance = ((Vector3DVal)MediatorService.Elements["CalmWaterResistanceForce"].Value).X;
            }

            force  = (waterjet as IWaterjetPropulsor).Thrust(rpm, speed, density, this._environment.FluidProperties, appendageResistance, out tangentialForce, out frictionResistance);

            // This needs the propulsor to be a concrete `Waterjet`, because for any other
            // `IWaterjetPropulsor` the `as` cast gives null.
            damping = (waterjet as Waterjet).GetDamping(this._environment.FluidProperties.MassDensity, 0.0);

            if (waterjet.IsSteerable)
            {
                double angle = state.StateVariables[_steeringAngleControlVariableIndex].Value;
                // Only the X thrust is turned by the angle in radians: X becomes Fx·cos a and Y
                // gains Fx·sin a, while an existing Y is not rotated. Example: Fx = 1000 and a =
                // 0.1 give xSteer ≈ 5.0 and ySteer ≈ -99.8, so the new force is (995.0, Fy + 99.8,
                // Fz).
                double xSteer = force.X * (1.0 - Math.Cos(angle));
                double ySteer = -force.X * Math.Sin(angle);
                force = new Vector3DVal(force.X - xSteer, force.Y - ySteer, force.Z);
            }

            // The jet's placement origin multiplied by the force is passed as the moment input to
            // the frame conversion. That conversion writes the final force and moment in the frame
            // given by `worldToEvaluate`.
            Vector3DVal radiusVector = new Vector3DVal(placement.Origin) * force;

            ConvertForceAndMomentBetweenFrames(state.BodyToWorld, worldToEvaluate.Value, force, radiusVector, out force, out moment);
        }

        #endregion
    }
}
