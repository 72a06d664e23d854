/*
 * Sets up a static stability scenario for a ship concept. It holds an initial static state and a
 * list of load cases, and turns each load case into its own StabilitySimulation that runs an
 * upright hydrostatic analysis. CreateSimulations takes the gravity and calm-water environments
 * from the supplied set. For each load case it builds one hydrostatic rigid body with the view's
 * force models and keys the simulation by the load case name. A change to the initial state or the
 * load case list marks the scenario dirty through one shared handler, and both are saved and read
 * back as compound members.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using FenleLio.Framework;
using FenleLio.Framework.Business;
using static FenleLio.Framework.Globalization;
using FenleLio.Geometry;
using FenleLio.Math;
using FenleLio.ProductModel;
using WaveType = Norsavan.ProductModel.GravityWaveType;
namespace Norsavan.ProductModel
{
    public class StaticStabilityScenario : ReferenceableBase, IStaticShipScenario
    {
        #region Constructors

        public StaticStabilityScenario()
        {
            // The default constructor creates both owned objects and hooks their
            // PersistableStateChanged events, so the other constructors, which chain to it, add
            // load cases to a list that is already tracked.
            _initialState = new EulerHydrostaticState();
            _loadCases = new PersistableEventList<ILoadCase>();
            _initialState.PersistableStateChanged += ScenarioPersistableStateChanged;
            _loadCases.PersistableStateChanged += ScenarioPersistableStateChanged;
        }
        public StaticStabilityScenario(ILoadCase loadCase) : this()
        {
            _loadCases.Add(loadCase);
        }

        public StaticStabilityScenario(IEnumerable<ILoadCase> loadCases) : this()
        {
            _loadCases.AddRange(loadCases);
        }

        /// <summary>
        /// Shared by the initial state and the load case list, so any persisted change in either
        /// marks the whole scenario dirty.
        /// </summary>
        private void ScenarioPersistableStateChanged(object sender, EventArgs e)
        {
            MarkDirty();
        }

        #endregion
        #region Internal Members

        /// <summary>
        /// Builds the body for one load case. With no rigidBodyType, a SixDOFHydrostaticRigidBody
        /// is made from the concept and load case; otherwise a default instance of the given type
        /// is created. The initial state is then copied from the body's equations, and the centre
        /// of mass is taken from that state when it is an EulerStaticState.
        /// </summary>
        IRigidBody GetRigidBody(IConcept concept, ILoadCase loadCase, Type rigidBodyType = null)
        {
            IRigidBody body = null;
            if (null != rigidBodyType)
            {
                body =  SerializationHelper.CreateDefaultInstance<IRigidBody>(rigidBodyType, null);
            }
            else
            {
                body = new SixDOFHydrostaticRigidBody(concept, loadCase);
            }
            if (!loadCase.SinkageIsFixed)
            {
                // Only a load case with free sinkage sets the mass; with fixed sinkage the body
                // keeps the mass it already has.
                body.SetMass(loadCase.InitialMass);
            }
            body.InitialState = body.SystemOfEquations.CopyState();
            if (body.InitialState as EulerStaticState != null)
            {
                body.SetCenterOfMass(new Point3DVal(((EulerStaticState)body.InitialState).CenterOfMass));
            }
            // Only solvers that implement IDifferentiableEquationSolver get the cap of 100
            // iterations and the tolerance of 1e-5; any other solver keeps its own settings.
            if (body.SystemOfEquations.Solver is IDifferentiableEquationSolver)
            {
                ((IDifferentiableEquationSolver)body.SystemOfEquations.Solver).MaxIterations = 100;
                ((IDifferentiableEquationSolver)body.SystemOfEquations.Solver).SolutionTolerance = 1e-5;
            }

            return body;
        }

        #endregion

        #region IScenario<IShip> Members

        public Type ConceptType => typeof(IShipConcept);

        /// <summary>
        /// Setting moves the dirty-tracking subscription from the old state to the new one; null is
        /// accepted and leaves nothing subscribed.
        /// </summary>
        public IStaticState InitialState
        {
            get => _initialState;

            set
            {
                if (_initialState != null)
                {
                    _initialState.PersistableStateChanged -= ScenarioPersistableStateChanged;
                }
                _initialState = value;
                RaiseNotifyPersistablePropertyChanged("InitialState");
                if (_initialState != null)
                {
                    _initialState.PersistableStateChanged += ScenarioPersistableStateChanged;
                }
            }
        }
        #endregion

        #region IStaticShipScenario Members

        /// <summary>
        /// Fixed to NewtonRaphsonSolver: it is shown read-only in designers, and assigning a value
        /// throws NotSupportedException.
        /// </summary>
        [ReadOnly(true)]
        public Type SolverType
        {
            get => typeof(NewtonRaphsonSolver);

            set => throw new NotSupportedException();
        }

        public IEnumerable<KeyValuePair<string, ISimulation>> CreateSimulations(IContext context, ISimulationView<IShipConcept> simulationView, IEnumerable<KeyValuePair<string, IEnvironment>> environments, Type rigidBodyType = null)
        {
            return CreateSimulations(context, simulationView as ISimulationView, environments, rigidBodyType);
        }
        #endregion

        #region IScenario Members

        public IEnumerable<KeyValuePair<string, ISimulation>> CreateSimulations(IContext context, ISimulationView simulationView, IEnumerable<KeyValuePair<string, IEnvironment>> environments, Type rigidBodyType)
        {
            var concept = simulationView.OwningConcept;

            // The view must be an IShipSimulationView, because the force models for each body come
            // from its ForceModelConfiguration.
            if (!(simulationView is IShipSimulationView shipView))
            {
                throw new ArgumentException("Simulation view must implement IShipSimulationView");
            }

            Dictionary<string, ISimulation> simulations = new Dictionary<string, ISimulation>();
            IGravitationalFieldEnvironment gravityEnvironment = null;
            IWaveEnvironment calmWater = null;
            // When several environments match, a later one replaces an earlier one, so the last
            // gravity field and the last calm-water wave environment are used; wave environments
            // of any other wave type are skipped.
            foreach (var kvp in environments)
            {
                var env = kvp.Value;
                if (env is IGravitationalFieldEnvironment)
                    gravityEnvironment = (IGravitationalFieldEnvironment)env;
                if (env is IWaveEnvironment && ((IWaveEnvironment)env).WaveType == WaveType.CalmWater)
                    calmWater = ((IWaveEnvironment)env);
            }
            if (gravityEnvironment == null)
                throw new ArgumentException("Define a gravity environment.");
            if (calmWater == null)
                throw new ArgumentException("Define a calm water environment.");
            // The view must hold exactly one item, since each simulation carries a single body
            // named Ship Concept.
            if (simulationView.Items.Count != 1) {
                throw new InvalidOperationException("The concept should have a single body");
            }

            // Makes one simulation per load case, so an empty list gives an empty dictionary; all
            // simulations share the same calm-water and gravity environment instances.
            foreach (ILoadCase loadCase in _loadCases)
            {
                StabilitySimulation simulation = new StabilitySimulation(loadCase, new UprightHydrostaticAnalysis());

                IRigidBody ship = GetRigidBody(concept, loadCase, null);
                // Each force model is created afresh by name from the view's configuration, so
                // bodies of different load cases get separate instances.
                foreach (string forceModelName in shipView.ForceModelConfiguration.ForceModelNames)
                {
                    var forceModel = shipView.ForceModelConfiguration.CreateForceModelInstance(forceModelName);
                    ship.ForceModelTaxonomy.AppendChildTaxon(forceModelName, forceModel);
                }
                simulation.AddBody("Ship Concept", ship);
                simulation.AddEnvironment("WaveEnvironment", calmWater);
                simulation.AddEnvironment("GravityEnvironment", gravityEnvironment);
                // A load case named Full Load gives the key "Static Stability : Full Load"; two
                // load cases with the same name make Dictionary.Add throw an ArgumentException.
                string simulationName = string.Format(CurrentCulture, "Static Stability : {0}", loadCase.Name);
                simulations.Add(simulationName, simulation);
            }           
            return simulations;
        }
        #endregion

        #region Serialization
        public override void SerializeCompoundTypeMembers(IFenleLioCompoundTypeWriter writer)
        {

            base.SerializeCompoundTypeMembers(writer);
            writer.WriteSerializableInstance("InitialState", _initialState);
            SerializationHelper.WriteGenericCollection(writer, "LoadCases", _loadCases);
        }

        public override void DeserializeCompoundTypeMembers(IFenleLioCompoundTypeReader reader)
        {
            base.DeserializeCompoundTypeMembers(reader);
            IFenleLioSerializable item;
            // A stored instance that is not an IStaticState is ignored and the current state is
            // kept. As in the setter, this path moves the change subscription to the new
            // state.
            if (reader.ReadAndCreateInstance("InitialState", out item))
            {
                if (item is IStaticState)
                {
                    if (_initialState != null)
                    {
                        _initialState.PersistableStateChanged -= ScenarioPersistableStateChanged;
                    }
                    _initialState = (IStaticState)item;
                    _initialState.PersistableStateChanged += ScenarioPersistableStateChanged;
                }
            }
            // The collection is read into the existing readonly list, so the subscription made in
            // the constructor stays in place.
            SerializationHelper.ReadGenericCollection(reader, "LoadCases", _loadCases);
        }


        #endregion
        #region Private Members

        private IStaticState _initialState;
        private readonly PersistableEventList<ILoadCase> _loadCases;

        #endregion
    }
}
