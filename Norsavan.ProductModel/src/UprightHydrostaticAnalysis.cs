/*
 * Runs an upright hydrostatic analysis over rigid bodies. For each body it gathers the displacer
 * sections and finds a wave environment. It then moves the body's placement horizontally to the
 * origin and solves with PlaneHydrostatics, passing the stored result type, description and
 * condition name, and adds each solution to one StabilityResult. The static EquilibriumFreeFloat
 * methods place this analysis inside a StabilitySimulation that has hydrostatic and weight force
 * models, and return the floating placement found. The three settings are saved and restored as
 * simple members.
 */
using System;
using System.Collections.Generic;
using FenleLio.Framework;
using FenleLio.Geometry;
using FenleLio.Math;
using FenleLio.ProductModel;

namespace Norsavan.ProductModel
{
    public class UprightHydrostaticAnalysis : PersistableBase, IStabilityAnalysis
    {
        private string _description = "Upright Hydrostatics Analysis";
        private string _conditionName = "Upright Condition";

        public UprightHydrostaticAnalysis()
        {
            
        }

        /// <summary>
        /// Sets the condition name and description handed to the solver; the result type stays at
        /// its default until it is assigned.
        /// </summary>
        public UprightHydrostaticAnalysis(string name, string description)
        {
            _conditionName = name;
            _description = description;
        }

        public event EventHandler<EventArgs> StatusChanged;
        public event EventHandler<EventArgs> RightingAnalysisStarted;

        private void EliminateWarning()
        {
            StatusChanged(this, null);
        }

        public string Description 
        { 
            get { return _description; }
            set
            {
                _description = value;
                RaiseNotifyPersistablePropertyChanged("Description");
            }
        }
        public string ConditionName
        {
            get => _conditionName;
            set
            {
                _conditionName = value;
                RaiseNotifyPersistablePropertyChanged("Name");
            }
        }

        public StabilityAnalysisType AnalysisType => StabilityAnalysisType.UprightHydrostatics;
        
        private StabilityResultType _resultType;

        public StabilityResultType ResultType
        {
            get => _resultType;

            set
            {
                _resultType = value;
                RaiseNotifyPersistablePropertyChanged("ResultType");
            }
        }

        /// <summary>
        /// Solves each body in turn and adds each successful solution to result. A body with no
        /// displacer components, a list with no wave environment, or a body state that is not an
        /// IStaticState throws before solving.
        /// </summary>
        public bool PerformAnalysis(ILoadCase loadCase, IEnumerable<IEnvironment> environments, IList<IRigidBody> bodies, out IStabilityResult result)
        {

            bool solved = false;
            bool allSolved = true;
            result = new StabilityResult();
            foreach (var body in bodies)
            {
                IList<IDisplacer> components = body.GetComponents<IDisplacer>();
                IList<ISection> sections = new List<ISection>();
                bool mirror = false;
                foreach (var item in components)
                {
                    foreach (var section in item.Sections.Values)
                    {
                        sections.Add(section);
                    }
                    // With several displacers, the sections of all of them are combined, but the
                    // mirror flag of the last one is the one passed to the solver.
                    mirror = item.Mirror;
                }
                if (components.Count == 0)
                {
                    throw new InvalidOperationException("No valid displacer geometry was found. Cannot perform hydrostatics analysis.");
                }
                IWaveEnvironment calmWater = null;
                // The first wave environment in the list is used, whatever its wave type.
                foreach (var env in environments)
                {
                    if (env is IWaveEnvironment)
                    {
                        calmWater = env as IWaveEnvironment;
                        break;
                    }
                }
                if (calmWater == null)
                {
                    throw new InvalidOperationException("No wave environment found in scenario.");
                }
                IStaticState bodyState = body.SystemOfEquations.CopyState() as IStaticState;
                if (bodyState == null)
                {
                    throw new InvalidCastException("Could not cast rigid body state to IStaticState.");
                }
                // The calm water free surface only translates and does not rotate.
                Axis2Placement equilibriumPlacement = new Axis2Placement(bodyState.BodyToWorld);
                // Removes the horizontal part of the origin but keeps its height and rotation; for
                // example, an origin of (12, 3, -4) becomes (0, 0, -4).
                equilibriumPlacement.Translate(new Vector3DVal(-equilibriumPlacement.Origin.X, -equilibriumPlacement.Origin.Y, 0));
                var solver = new PlaneHydrostatics(components, sections, mirror, calmWater,
                                                  equilibriumPlacement,
                                                  loadCase,
                                                  body.CenterOfMass);
                solver.ResultType = _resultType;
                solver.Description = _description;
                solver.ConditionName = _conditionName;
                if ((solved = solver.Solve()) && result != null)
                {
                    // add to the provided result object
                    IHydrostatics opResult = solver.GetResult();
                    if (!loadCase.SinkageIsFixed)
                    {
                        // With free sinkage, a displacement more than 2% below the body's weight
                        // throws. For example, a weight of 1000 with a displacement of 970 gives
                        // 0.03 and throws, while 990 gives 0.01 and passes; a displacement above
                        // the weight gives a negative ratio and never throws.
                        double weight = body.Mass * Gravity.StandardG;
                        if ((weight - opResult.Displacement) / weight > 0.02)
                        {
                            throw new InvalidOperationException("I have a sinking feeling.");
                        }
                    }
                    result.AddResult(opResult);
                }
                allSolved &= solved;
            }
            // Returns true only when every body was solved.
            return solved && allSolved;
        }

        #region Serialization
        public override void SerializeSimpleTypeMembers(IFenleLioSimpleTypeWriter writer)
        {
            base.SerializeSimpleTypeMembers(writer);
            writer.WriteValue("resultType", _resultType);
            writer.WriteValue("description", _description);
            writer.WriteValue("conditionName", _conditionName);
        }


        public override void DeserializeSimpleTypeMembers(IFenleLioSimpleTypeReader reader)
        {
            base.DeserializeSimpleTypeMembers(reader);
            reader.ReadValue("resultType", out _resultType);
            reader.ReadValue("description", out _description);
            reader.ReadValue("conditionName", out _conditionName);
        }
        #endregion

        #region Utility Methods

        /// <summary>
        /// Helper for PropertiesBuilder. Does not use real inertial properties, only geometric.
        /// Used only to initialize rigid body properties which typically change as displacements
        /// and attitudes change. A stationary analysis provides better values for inertia and
        /// location of LCG, LCB.
        /// </summary>
        public static IAxis2Placement EquilibriumFreeFloat(IShipConcept shipConcept, IWaveEnvironment calmWater, out IHydrostatics hydrostatics)
        {
            // Builds a gravity environment from the wave environment's gravity and a body with no
            // load case, then solves it as unconstrained.
            IEnvironment gravityEnvironment = new GravitationalFieldEnvironment(calmWater.Gravity);
            var body = new SixDOFHydrostaticRigidBody(shipConcept, null);
            bool isUnconstrained = true;    // Hydrostatics requires realistic CoG for unconstrained sims
            return EquilibriumFreeFloat(body, calmWater, gravityEnvironment, out hydrostatics, isUnconstrained);
        }

        public static IAxis2Placement EquilibriumFreeFloat(IRigidBody body, IWaveEnvironment calmWater, IEnvironment gravityEnvironment, out IHydrostatics hydrostatics, bool isUnconstrained = true)
        {
            if (calmWater == null || gravityEnvironment == null)
            {
                throw new InvalidOperationException("Cannot initialize free float valid calm water and gravity environments.");
            }
            LoadCase loadCase;
            // Unconstrained floating passes the full centre of mass with the mass; the constrained
            // case passes only the vertical coordinate of the centre of mass, with the mass and
            // the fixed flags below.
            if (isUnconstrained)
            {
                loadCase = new LoadCase(body.CenterOfMass, body.Mass, "Free Float");
            }
            else
            {
                loadCase = new LoadCase(body.CenterOfMass.Z, body.Mass, true, 0, false, 0, false, "Constrained Float");
            }
            var analysis = new UprightHydrostaticAnalysis();
            analysis.ResultType = StabilityResultType.FreeFloatEquilibrium;
            // The simulation runs this class's analysis with the FreeFloatEquilibrium result type.
            var simulation = new StabilitySimulation(loadCase, analysis);
            // Using hydrostatic analysis instead of stationary because CG is known and stationary analysis is likely
            // to be more sensitive to initial values.
            var rigidBody = new SixDOFHydrostaticRigidBody(body.Concept, null);
            // The body that is solved is a new one, built from the given body's concept with no
            // load case and a fresh EulerHydrostaticState; the given body supplies only its mass
            // and centre of mass, through the load case.
            rigidBody.InitialState = new EulerHydrostaticState();
            IStaticForceModel hydrostaticForce = new HydrostaticForceModel();
            IStaticForceModel weightForce = new WeightForceModel();
            rigidBody.ForceModelTaxonomy.AppendChildTaxon("HydrostaticForce", hydrostaticForce);
            rigidBody.ForceModelTaxonomy.AppendChildTaxon("Weight", weightForce);
            simulation.AddBody("Hull", rigidBody);
            simulation.AddEnvironment("GravityEnvironment", gravityEnvironment);
            simulation.AddEnvironment("WaveEnvironment", calmWater);
            simulation.Record(true);
            hydrostatics = null;
            // A simulation that produced exactly one result set is used, and the first
            // hydrostatics entry in that set supplies the placement.
            if (simulation.Results.Count == 1)
            {
                hydrostatics = simulation.Results[0].Results[0];
            }
            // If no hydrostatics were obtained, hydrostatics stays null and a default
            // Axis2Placement is returned.
            IAxis2Placement placement = new Axis2Placement();
            if (hydrostatics != null)
            {
                placement = new Axis2Placement(hydrostatics.Placement);
            }
            return placement;
        }

		#endregion
    }
}
