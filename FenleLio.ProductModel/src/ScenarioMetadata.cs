using System.Collections.Generic;
using FenleLio.Framework;
using FenleLio.Math;

namespace FenleLio.ProductModel
{
    /// <summary>
    /// Represents parameters passed into a scenario.
    /// </summary>
    /// <remarks>
    /// Instances of this type are declared by a <see cref="IScenario" /> 
    /// decorated with an <see cref="ScenarioMetadataAttribute" /> attribute.
    /// </remarks>
    public class ScenarioMetadata : PersistableBase, IScenarioMetadata
    {
        /// <summary>
        /// Collection of parameters that are common across all scenarios in a case within a job.
        /// </summary>
        /// <remarks>
        /// A <see cref="IVariable" /> in this set has the same <see cref="IVariable.Descriptor" />
        /// across all <see cref="IScenario" /> instances that are in a case within a job.
        /// </remarks>
        protected List<IVariable> _commonParameters;

        /// <summary>
        /// Collection of parameters that are unique among all scenarios in a case within a job.
        /// </summary>
        /// <remarks>
        /// A <see cref="IVariable" /> in this set has the unique <see cref="IVariable.Descriptor" />
        /// across all <see cref="IScenario" /> instances that are in a case within a job.
        /// </remarks>
        protected List<IVariable> _uniqueParameters;
        /// <summary>
        /// Constructor.
        /// </summary>
        public ScenarioMetadata()
        {
            _commonParameters = new List<IVariable>();
            _uniqueParameters = new List<IVariable>();
        }

        /// <summary>
        /// Adds a parameter value to the common design parameter collection of the scenario.
        /// </summary>
        /// <remarks>
        /// A parameter that is part of the common design parameter collection is one that has the
        /// same descriptor across all scenarios that are in the same case within a composite job.
        /// </remarks>
        ///<param name="parameter"></param>
        ///<returns><c>true</c> if the parameter was successfully added to the collection, otherwise <c>false</c>.</returns>
        public bool AddCommonParameter(IVariable parameter)
        {
            var success = false;
            if (parameter != null)
            {
                // A parameter is rejected if either list already holds one with the same
                // descriptor id or the same name, so an entry can never sit in both lists or
                // appear twice.
                var existing = FindParameter(new VariableDescriptorPredicate(parameter.Descriptor.Guid, parameter.Descriptor.Name).MatchByGuidOrName);
                if (existing == null)
                {
                    _commonParameters.Add(parameter);
                    success = true;
                }
            }
            // False means either a null parameter or a clash with an existing id or name.
            return success;
        }

        /// <summary>
        /// Implements the <see cref="IScenarioMetadata.FindParameter" /> operation.
        /// </summary>
        ///<param name="predicate"></param>
        public IVariable FindParameter(System.Predicate<IVariable> predicate)
        {
            // The common list is searched first, so if both lists match the predicate the common
            // entry wins.
            var result = _commonParameters.Find(predicate)
                ??  _uniqueParameters.Find(predicate);
            return result;
        }


        /// <summary>
        /// Adds a parameter value to the unique design parameter collection of the scenario.
        /// </summary>
        /// <remarks>
        /// A parameter that is part of the unique design parameter set is one that has a different
        /// descriptor in at least one other scenario in the same case within a job.
        /// </remarks>
        ///<param name="parameter"></param>
        /// <returns><c>true</c> if the parameter was successfully added to the collection, otherwise <c>false</c>.</returns>
        public bool AddUniqueParameter(IVariable parameter)
        {
            var success = false;
            if (parameter != null)
            {
                var existing = FindParameter(new VariableDescriptorPredicate(parameter.Descriptor.Guid, parameter.Descriptor.Name).MatchByGuidOrName);
                if (existing == null)
                {
                    _uniqueParameters.Add(parameter);
                    success = true;
                }
            }
            return success;             
        }

        /// <summary>
        /// Adds a range of parameter values to the common design parameter collection of the scenario (see <see cref="AddCommonParameter" />).
        /// </summary>
        ///<param name="parameters"></param>
        public void AddCommonParameterRange(IEnumerable<IVariable> parameters)
        {
            if (parameters != null)
            {
                foreach (IVariable parameter in parameters)
                {
                    // Each item goes through the single-add rules, so null or duplicate entries
                    // are dropped silently and the method gives no result to tell which were
                    // skipped.
                    AddCommonParameter(parameter);
                }
            }
        }

        /// <summary>
        /// Adds a range of parameter values to the unique design parameter collection of the scenario (see <see cref="AddUniqueParameter" />).
        /// </summary>
        ///<param name="parameters"></param>
        public void AddUniqueParameterRange(IEnumerable<IVariable> parameters)
        {
            if (parameters != null)
            {
                foreach (IVariable parameter in parameters)
                {
                    AddUniqueParameter(parameter);
                }
            }
        }

        /// <summary>
        /// Gets the common design parameters for the scenario.
        /// </summary>
        ///<returns>A collection of <see cref="IVariable" /> that can be used to reference the corresponding common design parameters by descriptor.</returns>
        public ICollection<IVariable> CommonParameters
        {
            // The live lists are returned, so items added directly through these collections
            // bypass the duplicate check.
            get { return _commonParameters; }
        }

        /// <summary>
        /// Gets the unique design parameters for the scenario.
        /// </summary>
        ///<returns>A collection of <see cref="IVariable" /> that can be used to reference the corresponding unique design parameters by descriptor.</returns>
        public ICollection<IVariable> UniqueParameters
        {
            get { return _uniqueParameters; }
        }

        /// <summary>
        /// Serializes the compound type members of the metadata.
        /// </summary>
        ///<param name="writer"></param>
        public override void SerializeCompoundTypeMembers(IFenleLioCompoundTypeWriter writer)
        {
            base.SerializeCompoundTypeMembers(writer);
            writer.WriteGenericCollection<IVariable>("CommonParameters", _commonParameters);
            writer.WriteGenericCollection<IVariable>("UniqueParameters", _uniqueParameters);
        }

        /// <summary>
        /// Deserializes the compound type members of the metadata.
        /// </summary>
        ///<param name="reader"></param>
        public override void DeserializeCompoundTypeMembers(IFenleLioCompoundTypeReader reader)
        {
            base.DeserializeCompoundTypeMembers(reader);
            var tmp = new List<IVariable>();
            // Loaded parameters are appended to the current lists without the duplicate check used
            // by the add methods.
            if (reader.ReadGenericCollection("CommonParameters", tmp))
            {
                _commonParameters.AddRange(tmp);
            }
            // The temporary list is cleared and reused so common parameters do not also end up in
            // the unique list.
            tmp.Clear();
            if (reader.ReadGenericCollection("UniqueParameters", tmp))
            {
                _uniqueParameters.AddRange(tmp);
            }
        }
    }

    /// <summary>
    /// This attribute can be used to decorate any instance that implements <see cref="IScenario" />
    /// (typically attached @ class declaration, although may be attached to any constructor option).
    /// </summary>
    /// <remarks>
    /// The presence of an instance of a type implementing <see cref="IScenarioMetadata" /> with the value
    /// property of this attribute initializes the value of a <see cref="ICompositeJobAddin" /> scenario which uses this type.
    /// </remarks>
    public class ScenarioMetadataAttribute : InstanceAttributeBase<IScenarioMetadata>
    {
        /// <summary>
        /// Constructor.
        /// </summary>
        public ScenarioMetadataAttribute() : base() { }

        /// <summary>
        /// Constructor.
        /// </summary>
        ///<param name="metadata"></param>
        public ScenarioMetadataAttribute(IScenarioMetadata metadata) : base(metadata) { }
    }
}
