using System.Collections.Generic;
using FenleLio.Framework.Utilities;
using FenleLio.Framework;

namespace FenleLio.ProductModel
{
    /// <summary>
    /// This class decorates (or wraps) an inner scenario by executing a set of initial values on the simulation.
    /// </summary>
    /// <remarks>
    /// Note that if applyAsDeltaState is false, this simply sets the initial y of the simulation to the values provided.
    /// If the delta state is true, the initial conditions stored in the state object are added to the original initial conditions of the simulation.
    /// </remarks>
    /// <typeparam name="TConcept"></typeparam>
    public class ScenarioInitialConditionDecorator<TConcept> : ScenarioWrapper<TConcept> where TConcept : IConcept
    {
        private IDynamicState _initialState;
        private bool _applyAsDeltaState;

        /// <summary>
        /// Constructor.
        /// </summary>
        public ScenarioInitialConditionDecorator() : base()
        {
        }

        /// <summary>
        /// Constructor.
        /// </summary>
        ///<param name="innerScenario"><see cref="ScenarioWrapper{TConcept}.InnerScenario" /></param>
        ///<param name="dynamicState">Any value that implements <see cref="IDynamicState" />.
        /// The values in it are either loaded or added to the initial conditions of the simulation after the sim is created but prior to execution.</param>
        ///<param name="applyAsDeltaState"><c>true</c> if the initial conditions are applied an incremental amounts to the initial conditions of the simulation, <c>false</c> if the initial y are to replace the initial conditlions entirely.</param>
        public ScenarioInitialConditionDecorator(IScenario<TConcept> innerScenario, IDynamicState dynamicState = null, bool applyAsDeltaState = false) : base(innerScenario)
        {
            // A null state is kept as null, and the bodies then keep their own initial
            // conditions.
            _initialState = dynamicState;
            _applyAsDeltaState = applyAsDeltaState;
        }

        /// <summary>
        /// Implements the <see cref="IScenario.CreateSimulations" /> operation.
        /// </summary>
        ///<param name="context"></param>
        ///<param name="simulationView"></param>
        ///<param name="environments"></param>
        ///<param name="rigidBodyType"></param>
        public override IEnumerable<KeyValuePair<string, ISimulation>> CreateSimulations(IContext context, ISimulationView simulationView, IEnumerable<KeyValuePair<string, IEnvironment>> environments, System.Type rigidBodyType = null)
        {
            // Bodies are changed as each simulation is enumerated, after the inner scenario builds
            // it and before the caller receives it; nothing is applied until the sequence is
            // enumerated.
            foreach (var sim in base.CreateSimulations(context, simulationView, environments, rigidBodyType))
            {
                foreach (IDynamicRigidBody body in sim.Value.Bodies)
                {
                    // Without a stored state the bodies keep their own initial conditions.
                    if (_initialState == null) break;
                    IList<double> stateVector;
                    if (_applyAsDeltaState)
                    {
                        // In delta mode the body's own initial vector is changed in place, element
                        // by element, by the matching element of the stored state; e.g. 2.0 plus
                        // an offset of 0.5 gives 2.5.
                        stateVector = body.InitialState.StateVector;
                        var newStateVector = _initialState.StateVector;
                        // The loop follows the body's vector length, so the stored state must have
                        // at least as many entries as each body's state vector.
                        for (var index = 0; index < stateVector.Count; ++index)
                        {
                            stateVector[index] += newStateVector[index];
                        }
                    }
                    else
                    {
                        // In replace mode every body receives the same stored vector, so all
                        // bodies start from identical initial conditions.
                        stateVector = _initialState.StateVector;
                    }
                    // Update is called in both modes so the body sees the new vector even when it
                    // was changed in place.
                    body.InitialState.Update(stateVector);
                }
                yield return sim;
            }
        }

        /// <summary>
        /// Serializes the simple type members of the decorator.
        /// </summary>
        ///<param name="writer"></param>
        public override void SerializeSimpleTypeMembers(IFenleLioSimpleTypeWriter writer)
        {
            base.SerializeSimpleTypeMembers(writer);
            writer.WriteValue("applyAsDeltaState", _applyAsDeltaState);
        }

        /// <summary>
        /// Serializes the compound type members of the decorator.
        /// </summary>
        ///<param name="writer"></param>
        public override void SerializeCompoundTypeMembers(IFenleLioCompoundTypeWriter writer)
        {
            base.SerializeCompoundTypeMembers(writer);
            writer.WriteSerializableInstance("InitialState", _initialState);
 
        }

        /// <summary>
        /// Deserializes the simple type members of the decorator.
        /// </summary>
        ///<param name="reader"></param>
        public override void DeserializeSimpleTypeMembers(IFenleLioSimpleTypeReader reader)
        {
            base.DeserializeSimpleTypeMembers(reader);
            bool tmp;
            // A missing flag keeps the current setting instead of resetting it to false.
            if (reader.ReadValue("applyAsDeltaState", out tmp))
            {
                _applyAsDeltaState = tmp;
            }
        }

        /// <summary>
        /// Deserializes the compound type members of the decorator.
        /// </summary>
        ///<param name="reader"></param>
        public override void DeserializeCompoundTypeMembers(IFenleLioCompoundTypeReader reader)
        {
            base.DeserializeCompoundTypeMembers(reader);
            IFenleLioSerializable entity;
            // The stored state is replaced only if an instance was read; otherwise the state set
            // by the constructor stays.
            if (reader.ReadAndCreateInstance("InitialState", out entity))
            {
                _initialState = (IDynamicState)entity;
            }
        }
    }

}
