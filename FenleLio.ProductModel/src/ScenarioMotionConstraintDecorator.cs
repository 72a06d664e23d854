using System;
using System.Collections.Generic;
using FenleLio.Framework.Utilities;
using FenleLio.Framework;
using FenleLio.Math;


namespace FenleLio.ProductModel
{
    /// <summary>
    /// This class decorates (or wraps) an inner scenario by applying the motion constraint to the rigid bodies used in the simulation.
    /// </summary>
    /// <typeparam name="TConcept"></typeparam>
    public class ScenarioMotionConstraintDecorator<TConcept> : ScenarioWrapper<TConcept> where TConcept : IConcept
    {
        private MotionConstraintType _motionConstraintType;
        private List<PersistableTuple<ConstraintType, IConstraint>> _motionConstraints;

        /// <summary>
        /// Constructor.
        /// </summary>
        public ScenarioMotionConstraintDecorator()
        {
            // A decorator built this way has no constraint list until deserialization fills it.
            _motionConstraintType = MotionConstraintType.None;
            _motionConstraints = null;
        }

        /// <summary>
        /// Constructor.
        /// </summary>
        ///<param name="innerScenario"><see cref="ScenarioWrapper{TConcept}.InnerScenario" /></param>
        ///<param name="motionConstraintType"><see cref="IDynamicRigidBody.MotionConstraintType" /></param>
        ///<param name="motionConstraints">If the motion constraint type is other than <see cref="MotionConstraintType.None" />, these
        /// are the <see cref="IConstraint" /> that apply to the body.</param>
        public ScenarioMotionConstraintDecorator(IScenario<TConcept> innerScenario, MotionConstraintType motionConstraintType = MotionConstraintType.None, IEnumerable<PersistableTuple<ConstraintType, IConstraint>> motionConstraints = null) : base(innerScenario)
        {
            _motionConstraintType = motionConstraintType;
            // When given, exactly six constraints are required, one per slot applied to each body; index i of
            // this list goes to slot i of the body's motion constraint.
            _motionConstraints = motionConstraints == null ? null : new List<PersistableTuple<ConstraintType, IConstraint>>(motionConstraints);
            if (_motionConstraints != null && _motionConstraints.Count != 6)
            {
                throw new ArgumentException(ExceptionStringHelper.FormatExceptionString(this, "Enumeration of motion constraints must have six members."));
            }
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
            foreach (var sim in base.CreateSimulations(context, simulationView, environments, rigidBodyType))
            {
                foreach (IDynamicRigidBody body in sim.Value.Bodies)
                {
                    // Null entries in the body list are skipped rather than treated as an error.
                    if (body != null)
                    {
                        // The constraint type is set before the six slots are filled, and every
                        // body in every simulation gets the same type and constraints.
                        body.MotionConstraintType = _motionConstraintType;
                        for (var index = 0; _motionConstraints != null && index < 6; ++index)
                        {
                            // When a list is present, all six slots are written on every body, so it must hold at
                            // least six entries, including one loaded from storage.
                            body.MotionConstraint.SetConstraint(index, _motionConstraints[index].Item1, _motionConstraints[index].Item2, false);
                        }
                    }
                }
                yield return sim;
            }
        }


        /// <summary>
        /// Serializes the simple type members of the motion constraint decorator.
        /// </summary>
        ///<param name="writer"></param>
        public override void SerializeSimpleTypeMembers(IFenleLioSimpleTypeWriter writer)
        {
            base.SerializeSimpleTypeMembers(writer);
            writer.WriteValue<MotionConstraintType>("motionConstraintType", _motionConstraintType);
        }

        /// <summary>
        /// Serializes the compound type members of the motion constraint decorator.
        /// </summary>
        ///<param name="writer"></param>
        public override void SerializeCompoundTypeMembers(IFenleLioCompoundTypeWriter writer)
        {
            base.SerializeCompoundTypeMembers(writer);
            writer.WriteGenericCollection<PersistableTuple<ConstraintType, IConstraint>>("MotionConstraints", _motionConstraints);
        }

        /// <summary>
        /// Deserializes the simple type members of the motion constraint decorator.
        /// </summary>
        ///<param name="reader"></param>
        public override void DeserializeSimpleTypeMembers(IFenleLioSimpleTypeReader reader)
        {
            base.DeserializeSimpleTypeMembers(reader);
            MotionConstraintType tmp;
            if (reader.ReadValue<MotionConstraintType>("motionConstraintType", out tmp))
            {
                _motionConstraintType = tmp;
            }
        }

        /// <summary>
        /// Deserializes the compound type members of the motion constraint decorator.
        /// </summary>
        ///<param name="reader"></param>
        public override void DeserializeCompoundTypeMembers(IFenleLioCompoundTypeReader reader)
        {
            base.DeserializeCompoundTypeMembers(reader);
            var tmp = new List<PersistableTuple<ConstraintType, IConstraint>>();
            // A missing collection keeps the existing list; a loaded list replaces it whole and
            // its count is not checked here.
            if (reader.ReadGenericCollection<PersistableTuple<ConstraintType, IConstraint>>("MotionConstraints", tmp))
            {
                _motionConstraints = tmp;
            }
        }

    }

}
