/*
 * Mission whose metric comes from evaluating a behavior. The behavior type is resolved from a name
 * at construction. A behavior is then taken from a relationship or from a concept's instance
 * attributes and evaluated against the mission's environments. One named member of the resulting
 * equilibrium is read as a double. The result pairs that metric with the value MissionBase's
 * Evaluate(double) gives for it. Targets, thresholds and ranges pass straight to MissionBase, and
 * the behavior type, member name and environments are persisted on top of the base state.
 */
using System;
using System.Collections.Generic;
using FenleLio.Framework;
using FenleLio.Math;

namespace FenleLio.ProductModel
{
    public class BehaviorMission : MissionBase, IMission
    {
        #region Constructors

        /// <summary>
        /// Uses System.Object as the behavior type. A behavior's runtime type can never be exactly
        /// object, so Evaluate(IRelationship) rejects every behavior until deserialization sets a
        /// real type.
        /// </summary>
        public BehaviorMission() : base()
        {
            _behaviorType = Type.GetType("System.Object");
            if (null == _behaviorType)
            {
                throw new ArgumentException("Could not create behavior type from specified name in BehaviorMission constructor.");
            }
            _environments = new List<IEnvironment>();
            _equilibriumMemberName = string.Empty;
        }
        /// <summary>
        /// Target-based variant with no environments.
        /// </summary>
        public BehaviorMission(string name, string dimensionName, string behaviorTypeName, double target, string equilibriumMemberName)
            : base(name, dimensionName, target)
        {
            // Type.GetType returns null for a name it cannot resolve. A type outside the core
            // library or the calling assembly needs an assembly-qualified name, otherwise this
            // constructor throws ArgumentException.
            _behaviorType = Type.GetType(behaviorTypeName);
            if (null == _behaviorType)
            {
                throw new ArgumentException("Could not create behavior type from specified name in BehaviorMission constructor.");
            }
            _equilibriumMemberName = equilibriumMemberName;
            _environments = new List<IEnvironment>();
        }


        /// <summary>
        /// Same as the target variant, but the base receives a threshold and an objective instead
        /// of a single target.
        /// </summary>
        public BehaviorMission(string name, string dimensionName, string behaviorTypeName, double threshold, double objective, string equilibriumMemberName)
            : base(name, dimensionName, threshold, objective)
        {
            _behaviorType = Type.GetType(behaviorTypeName);
            if (null == _behaviorType)
            {
                throw new ArgumentException("Could not create behavior type from specified name in BehaviorMission constructor.");
            }
            _equilibriumMemberName = equilibriumMemberName;
            _environments = new List<IEnvironment>();
        }

        /// <summary>
        /// Copies the given environments into a new list, so later changes to the caller's list do
        /// not reach the mission. A null list makes the List constructor throw.
        /// </summary>
        public BehaviorMission(string name, string dimensionName, string behaviorTypeName, double target, string equilibriumMemberName, IList<IEnvironment> environments)
            : base(name, dimensionName, target)
        {
            _behaviorType = Type.GetType(behaviorTypeName);
            if (null == _behaviorType)
            {
                throw new ArgumentException("Could not create behavior type from specified name in BehaviorMission constructor.");
            }
            _equilibriumMemberName = equilibriumMemberName;
            _environments = new List<IEnvironment>(environments);
        }


        public BehaviorMission(string name, string dimensionName, string behaviorTypeName, double threshold, double objective, string equilibriumMemberName, IList<IEnvironment> environments)
            : base(name, dimensionName, threshold, objective)
        {
            _behaviorType = Type.GetType(behaviorTypeName);
            if (null == _behaviorType)
            {
                throw new ArgumentException("Could not create behavior type from specified name in BehaviorMission constructor.");
            }
            _equilibriumMemberName = equilibriumMemberName;
            _environments = new List<IEnvironment>(environments);
        }


        /// <summary>
        /// Passes parameter, metric and terminal-metric ranges to the base. The behavior type,
        /// member name and environments are handled as in the other constructors.
        /// </summary>
        public BehaviorMission(string name, string dimensionName, string behaviorTypeName,
            double minParameter, double maxParameter, double minMetric, double maxMetric,
            double minTerminalMetric, double maxTerminalMetric, string equilibriumMemberName, IList<IEnvironment> environments)
            : base(name, dimensionName, minParameter, maxParameter,
                minMetric, maxMetric, minTerminalMetric, maxTerminalMetric)
        {
            _behaviorType = Type.GetType(behaviorTypeName);
            if (null == _behaviorType)
            {
                throw new ArgumentException("Could not create behavior type from specified name in BehaviorMission constructor.");
            }
            _equilibriumMemberName = equilibriumMemberName;
            _environments = new List<IEnvironment>(environments);
        }


        #endregion // Constructors

        #region Member data

        /// <summary>
        /// Exact runtime type a behavior must have in Evaluate(IRelationship). Subclasses of it are
        /// rejected there.
        /// </summary>
        protected Type _behaviorType;

        /// <summary>
        /// This is the set of environments that should be imposed on the behavior.
        /// It might be a good idea to abstract this out to be abstract. But for now
        /// it is very concrete implementation detail of behavior missions.
        /// </summary>
        protected List<IEnvironment> _environments;

        /// <summary>
        /// Name of the equilibrium member from which the metric will be gotten.
        /// For example, an equilibrium could calculate a variety of things
        /// such as mass, volume, first moment, etc. This is used to get the
        /// specific one we are looking for.
        /// </summary>
        protected string _equilibriumMemberName;
        #endregion // Member data	

        #region MissionBase overrides
        /// <summary>
        /// Steps are: take the relationship's behavior, require a non-null behavior of exactly
        /// _behaviorType, evaluate it, look up _equilibriumMemberName in the equilibrium, and unbox
        /// the member's value. For example, if the member holds a boxed 12.0, this returns (12.0,
        /// Evaluate(12.0)).
        /// </summary>
        public override PersistableTuple<double, double> Evaluate(IRelationship relationship)
        {
            // Get the associated behavior object out of the relationship.
            IBehavior behavior = relationship.Behavior;
            if (null == behavior)
            {
                throw new ArgumentNullException("Null behavior passed into Evaluate method of BehaviorMission.");
            }
            // This is a test until there is some type safety put in place.
            // only behaviors of the input type can be given to the behavior mission
            if (behavior.GetType() != _behaviorType)
            {
                throw new InvalidOperationException("Unexpected behavior type in behavior mission evaluation.");
            }
            // Now do the type specific type diddling.
            IEquilibrium eq = null;
            try
            {
                // No state variables are passed (null). The mission's own environment list is
                // handed over as is.
                eq = behavior.Evaluate(null, _environments);
            }
            catch (Exception ex)
            {
                // Any failure during evaluation becomes a general Exception, with the original
                // kept as InnerException.
                throw new Exception("Behavior failed evaluation", ex);
            }
            IElement element;
            // If the indexer yields null for the name, the call ends with ArgumentNullException.
            element = eq[_equilibriumMemberName];
            if (null == element)
            {
                throw new ArgumentNullException("Equilibrium does not contain specified member", _equilibriumMemberName);
            }
            // This is an unboxing cast, so the value must be a boxed double. A boxed int or float
            // throws InvalidCastException.
            double metric = (double)element.Value;
            return new PersistableTuple<double, double>(metric, Evaluate(metric));
        }

        /// <summary>
        /// Looks up BehaviorInstanceAttribute entries on the concept for _behaviorType, and exactly
        /// one must come back. None, or a null collection, throws, and two or more are reported as
        /// ambiguous. Unlike the relationship overload, there is no exact-type comparison here.
        /// Evaluation, member lookup and the result are the same as in that overload.
        /// </summary>
        public override PersistableTuple<double, double> Evaluate(IConcept concept)
        {
            if (null == concept)
            {
                throw new ArgumentNullException("Null concept passed into Evaluate method of behavior mission.");
            }
            ICollection< IInstanceAttribute> behaviors = concept.GetInstanceAttributes(typeof(BehaviorInstanceAttribute), _behaviorType);
            if (null == behaviors || behaviors.Count == 0)
            {
                throw new InvalidOperationException("Could not find the behavior required to evaluate this behavior mission.");
            }
            if (behaviors.Count > 1)
            {
                throw new InvalidOperationException("Found multiple behaviors associated with this behavior mission. Evaluation is ambiguous.");
            }
            // Get behavior and metric, asserting that there are the correct number of each. (once only)
            IBehavior behavior = null;
            // The count checks above guarantee a single element, so this loop just picks it up.
            foreach (IInstanceAttribute ia in behaviors)
            {
                // The as-cast yields null when the attribute's data is not an IBehavior, and that
                // case is caught below.
                behavior = ia.Data as IBehavior;
            }
            if (null == behavior)
            {
                throw new InvalidOperationException("Could not retrieve the associated behavior type to evaluate this behavior mission.");
            }
            // Now do the type specific evaluation.
            IEquilibrium eq = null;
            try
            {
                eq = behavior.Evaluate(null, _environments);
            }
            catch (Exception ex)
            {
                throw new Exception("Behavior failed evaluation", ex);
            }
            IElement element;
            element = eq[_equilibriumMemberName];
            if (null == element)
            {
                throw new ArgumentNullException("Equilibrium does not contain specified member", _equilibriumMemberName);
            }
            double metric = (double)element.Value;
            return new PersistableTuple<double, double>(metric, Evaluate(metric));
        }

        #endregion

        #region IPersistable Implementation
        /// <summary>
        /// Each value replaces its field only when ReadValue reports it was present, so missing
        /// entries keep the constructor defaults.
        /// </summary>
        public override void DeserializeSimpleTypeMembers(IFenleLioSimpleTypeReader reader)
        {
            base.DeserializeSimpleTypeMembers(reader);
            string equilibriumMemberName;
            if (reader.ReadValue("equilibriumMemberName", out equilibriumMemberName))
            {
                _equilibriumMemberName = equilibriumMemberName;
            }
            Type behaviorType;
            if (reader.ReadValue("behaviorType", out behaviorType))
            {
                _behaviorType = behaviorType;
            }
        }

        /// <summary>
        /// Reads into a temporary list first. The existing _environments list is cleared and
        /// refilled only when the read succeeds, so a failed read leaves the current environments
        /// intact.
        /// </summary>
        public override void DeserializeCompoundTypeMembers(IFenleLioCompoundTypeReader reader)
        {
            base.DeserializeCompoundTypeMembers(reader);
            IList<IEnvironment> environments = new List<IEnvironment>();
            if (SerializationHelper.ReadGenericCollection(reader, "environments", environments))
            {
                _environments.Clear();
                _environments.AddRange(environments);
            }
        }

        public override void SerializeSimpleTypeMembers(IFenleLioSimpleTypeWriter writer)
        {
            base.SerializeSimpleTypeMembers(writer);
            writer.WriteValue("equilibriumMemberName", _equilibriumMemberName);
            // The behavior type is written as a Type value, matching the ReadValue overload used
            // on deserialization.
            writer.WriteValue("behaviorType", _behaviorType);
        }

        public override void SerializeCompoundTypeMembers(IFenleLioCompoundTypeWriter writer)
        {
            base.SerializeCompoundTypeMembers(writer);
            // The environments are stored as a compound collection under the same "environments"
            // key the reader expects.
            SerializationHelper.WriteGenericCollection(writer, "environments", _environments);
        }

        #endregion IPersistable Implementation	
    }
}
