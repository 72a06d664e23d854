/*
 * A generic study built as a root taxonomy. Its constructor creates six child taxonomies: one per
 * type parameter plus one for ForceModelConfiguration. The taxonomy properties find these again by
 * the same literal names, and the collection properties walk each one's descendants, gathering
 * leaf data cast to the matching interface. Note fields are strings plus an object body, and their
 * setters raise a persistable change notification only when the value differs. The strings persist
 * as simple members; the body persists as a compound member wrapped in a PersistableTuple.
 */
using System.Collections.Generic;
using System.ComponentModel;
using FenleLio.Framework;
using FenleLio.Framework.Business;
using FenleLio.Math;
using DisplayNameAttribute = FenleLio.Framework.DisplayNameAttribute;

namespace FenleLio.ProductModel
{
    [TypeConverter(typeof(SortedGlobalizedObjectConverter))]
    public class Study<TRequirement, TEnvironment, TConcept, TScenario, TSimulation> : RootTaxon<CompositeTaxon, LeafTaxon>, IStudy
        where TRequirement : IRequirement
        where TEnvironment : IEnvironment
        where TConcept : IConcept
        where TScenario : IScenario<TConcept>
        where TSimulation : ISimulation
    {
        protected string _title;
        protected string _author;
        protected string _description;
        /// <summary>
        /// The body is typed object, so any value may be stored. It starts as an empty string and
        /// is persisted through a tuple wrapper, not as a simple value.
        /// </summary>
        protected object _body;
        protected string _organization;
        protected string _creationDate;

        public Study() : base()
        {
            // Every note field starts as an empty string rather than null, so a new study
            // serializes empty strings for them.
            _title = string.Empty;
            _author = string.Empty;
            _description = string.Empty;
            _organization = string.Empty;
            _creationDate = string.Empty;
            _body = string.Empty;

            // Each TypeRestriction wraps one type and is handed to the child taxonomy created for
            // it below.
            TypeRestriction typeRequirement = new TypeRestriction(typeof(TRequirement));
            TypeRestriction typeEnvironment = new TypeRestriction(typeof(TEnvironment));
            TypeRestriction typeConcept = new TypeRestriction(typeof(TConcept));
            TypeRestriction typeScenario = new TypeRestriction(typeof(TScenario));
            TypeRestriction typeSimulation = new TypeRestriction(typeof(TSimulation));
            // This restriction uses the concrete ForceModelConfiguration type, not a type
            // parameter, so every closed Study type gets the same configuration taxonomy.
            TypeRestriction typeFormModelConfiguration = new TypeRestriction(typeof(ForceModelConfiguration));

            // These names must match the literals passed to Find in the taxonomy properties below.
            // Renaming one side alone makes that property return null and the matching collection
            // property throw.
            AppendChildTaxonomy("Requirements", typeRequirement, true);
            AppendChildTaxonomy("Environments", typeEnvironment, true);
            AppendChildTaxonomy("Concepts", typeConcept, true);
            AppendChildTaxonomy("Force Model Configurations", typeFormModelConfiguration, true);
            AppendChildTaxonomy("Scenarios", typeScenario, true);
            AppendChildTaxonomy("Simulations", typeSimulation, true);
        }

        /// <summary>
        /// PropertyOrder values across the note fields are Title 1, Description 2, Author 3,
        /// Organization 4, Body 4 and CreationDate 5, so Organization and Body share a slot.
        /// </summary>
        [DisplayName("Title")]
        [Category("Note Info")]
        [Description("The title of the Note.")]
        [PropertyOrder(1)]
        public string Title
        {
            get { return _title; }
            set
            {
                // String inequality compares by value, so assigning an equal string leaves the
                // field alone and raises no notification.
                if (_title != value)
                {
                    _title = value;
                    RaiseNotifyPersistablePropertyChanged(nameof(Title));
                }
            }
        }

        [DisplayName("Author")]
        [Category("Note Info")]
        [Description("The author of the Note.")]
        [PropertyOrder(3)]
        public string Author
        {
            get { return _author; }
            set
            {
                if (_author != value)
                {
                    _author = value;
                    RaiseNotifyPersistablePropertyChanged(nameof(Author));
                }
            }
        }

        [DisplayName("Description")]
        [Category("Note Info")]
        [Description("The description of the Note.")]
        [PropertyOrder(2)]
        public string Description
        {
            get { return _description; }
            set
            {
                if (_description != value)
                {
                    _description = value;
                    RaiseNotifyPersistablePropertyChanged(nameof(Description));
                }
            }
        }

        [DisplayName("Organization")]
        [Category("Note Info")]
        [Description("The name of the organization.")]
        [PropertyOrder(4)]
        public string Organization
        {
            get { return _organization; }
            set
            {
                if (_organization != value)
                {
                    _organization = value;
                    RaiseNotifyPersistablePropertyChanged(nameof(Organization));
                }
            }
        }

        [DisplayName("Creation Date")]
        [Category("Note Info")]
        [Description("The date of creation.")]
        [PropertyOrder(5)]
        public string CreationDate
        {
            get { return _creationDate; }
            set
            {
                if (_creationDate != value)
                {
                    _creationDate = value;
                    RaiseNotifyPersistablePropertyChanged(nameof(CreationDate));
                }
            }
        }

        [DisplayName("Body")]
        [Category("Note Info")]
        [Description("The body of the Note.")]
        [PropertyOrder(4)]
        public object Body
        {
            get { return _body; }
            set
            {
                // For an object, != compares references. An equal but distinct instance, or any
                // boxed value type, counts as a change and raises a notification.
                if (_body != value)
                {
                    _body = value;
                    RaiseNotifyPersistablePropertyChanged(nameof(Body));
                }
            }
        }

        /// <summary>
        /// Hidden from property browsing, as is every taxonomy and collection property below.
        /// </summary>
        [Browsable(false)]
        [DisplayName("Requirement Taxonomy")]
        [Category("Study Information")]
        [Description("Find and return the requirements taxonomy.")]
        [PropertyOrder(1)]
        public ITaxonomy RequirementTaxonomy
        {
            // The "as" cast yields null when Find returns null or something that is not an
            // ITaxonomy.
            get { return Find("Requirements") as ITaxonomy; }
        }

        [Browsable(false)]
        [DisplayName("Scenario Taxonomy")]
        [Category("Study Information")]
        [Description("Find and return the scenario taxonomy.")]
        [PropertyOrder(1)]
        public ITaxonomy ScenarioTaxonomy
        {
            get { return Find("Scenarios") as ITaxonomy; }
        }

        [Browsable(false)]
        [DisplayName("Environments Taxonomy")]
        [Category("Study Information")]
        [Description("Find and return the environments taxonomy.")]
        [PropertyOrder(1)]
        public ITaxonomy EnvironmentTaxonomy
        {
            get { return Find("Environments") as ITaxonomy; }
        }

        [Browsable(false)]
        [DisplayName("Concepts Taxonomy")]
        [Category("Study Information")]
        [Description("Find and return the concepts taxonomy.")]
        [PropertyOrder(1)]
        public ITaxonomy ConceptTaxonomy
        {
            get { return Find("Concepts") as ITaxonomy; }
        }

        [Browsable(false)]
        [DisplayName("Force Model Configurations Taxonomy")]
        [Category("Study Information")]
        [Description("Find and return the force model configurations taxonomy.")]
        [PropertyOrder(1)]
        public ITaxonomy ForceModelConfigurationsTaxonomy
        {
            get { return Find("Force Model Configurations") as ITaxonomy; }
        }

        [Browsable(false)]
        [DisplayName("Simulations Taxonomy")]
        [Category("Study Information")]
        [Description("Find and return the simulations taxonomy.")]
        [PropertyOrder(1)]
        public ITaxonomy SimulationTaxonomy
        {
            get { return Find("Simulations") as ITaxonomy; }
        }

        [Browsable(false)]
        [DisplayName("Concepts")]
        [Category("Study Information")]
        [Description("Find an enumerable list of concepts contained within this study.")]
        [PropertyOrder(1)]
        public IEnumerable<IConcept> Concepts
        {
            get
            {
                // A new list is built on every read, so callers get a snapshot that later taxonomy
                // changes do not alter. If ConceptTaxonomy is null, the loop throws
                // NullReferenceException.
                List<IConcept> conceptList = new List<IConcept>();
                foreach (ITaxon concept in ConceptTaxonomy.GetDescendents(false))
                {
                    // Only leaf taxa carry data. Composite taxa are skipped, and a leaf whose Data
                    // is not an IConcept adds a null entry rather than being skipped.
                    if (concept is ILeafTaxon)
                        conceptList.Add((concept as ILeafTaxon).Data as IConcept);
                }
                return conceptList;
            }
        }

        [Browsable(false)]
        [DisplayName("Requirements")]
        [Category("Study Information")]
        [Description("Find an enumerable list of requirements contained within this study.")]
        [PropertyOrder(1)]
        public IEnumerable<IRequirement> Requirements
        {
            get
            {
                List<IRequirement> requirementList = new List<IRequirement>();
                foreach (ITaxon requirement in RequirementTaxonomy.GetDescendents(false))
                {
                    // As with Concepts, a leaf whose Data is not an IRequirement contributes null
                    // to the list.
                    if (requirement is ILeafTaxon)
                        requirementList.Add((requirement as ILeafTaxon).Data as IRequirement);
                }
                return requirementList;
            }
        }

        [Browsable(false)]
        [DisplayName("Environments")]
        [Category("Study Information")]
        [Description("Find an enumerable list of environments contained within this study.")]
        [PropertyOrder(1)]
        public IEnumerable<IEnvironment> Environments
        {
            get
            {
                List<IEnvironment> environmentsList = new List<IEnvironment>();
                foreach (ITaxon environment in EnvironmentTaxonomy.GetDescendents(false))
                {
                    // As with Concepts, a leaf whose Data is not an IEnvironment contributes null
                    // to the list.
                    if (environment is ILeafTaxon)
                        environmentsList.Add((environment as ILeafTaxon).Data as IEnvironment);
                }
                return environmentsList;
            }
        }

        [Browsable(false)]
        [DisplayName("Scenarios")]
        [Category("Study Information")]
        [Description("Find an enumerable list of ccenarios contained within this study.")]
        [PropertyOrder(1)]
        public IEnumerable<IScenario<IConcept>> Scenarios
        {
            get
            {
                List<IScenario<IConcept>> scenarioList = new List<IScenario<IConcept>>();
                foreach (ITaxon scenario in ScenarioTaxonomy.GetDescendents(false))
                {
                    // The cast targets IScenario<IConcept>, not IScenario<TConcept>. Leaf data
                    // that does not convert to IScenario<IConcept> is added as null.
                    if (scenario is ILeafTaxon)
                        scenarioList.Add((scenario as ILeafTaxon).Data as IScenario<IConcept>);
                }
                return scenarioList;
            }
        }

        [Browsable(false)]
        [DisplayName("Force Model Configurations")]
        [Category("Study Information")]
        [Description("Find an enumerable list of force model configurations contained within this study.")]
        [PropertyOrder(1)]
        public IEnumerable<ForceModelConfiguration> ForceModelConfigurations
        {
            get
            {
                List<ForceModelConfiguration> forceModelConfigurations = new List<ForceModelConfiguration>();
                foreach (ITaxon forceModelConfiguration in ForceModelConfigurationsTaxonomy.GetDescendents(false))
                {
                    // Leaves whose Data is not a ForceModelConfiguration are added as null
                    // entries.
                    if (forceModelConfiguration is ILeafTaxon)
                        forceModelConfigurations.Add((forceModelConfiguration as ILeafTaxon).Data as ForceModelConfiguration);
                }
                return forceModelConfigurations;
            }
        }

        [Browsable(false)]
        [DisplayName("Simulations")]
        [Category("Study Information")]
        [Description("Find an enumerable list of simulations contained within this study.")]
        [PropertyOrder(1)]
        public IEnumerable<ISimulation> Simulations
        {
            get
            {
                List<ISimulation> simulationList = new List<ISimulation>();
                foreach (ITaxon simulation in SimulationTaxonomy.GetDescendents(false))
                {
                    // Leaves whose Data is not an ISimulation are added as null entries.
                    if (simulation is ILeafTaxon)
                        simulationList.Add((simulation as ILeafTaxon).Data as ISimulation);
                }
                return simulationList;
            }
        }

        /// <summary>
        /// Hides the inherited member with "new" and forwards straight to the base enumerator, so
        /// enumeration behaves exactly as in RootTaxon.
        /// </summary>
        public new System.Collections.IEnumerator GetEnumerator()
        {
            return base.GetEnumerator();
        }

        #region FenleLio.Framework.IPersisable implementation
        /// <summary>
        /// Each missing key leaves its field unchanged, and fields are set directly, so no change
        /// notifications are raised. The body is not read here but in
        /// DeserializeCompoundTypeMembers.
        /// </summary>
        public override void DeserializeSimpleTypeMembers(IFenleLioSimpleTypeReader reader)
        {
            base.DeserializeSimpleTypeMembers(reader);

            if (reader.ReadValue("title", out string title))
                _title = title;

            if (reader.ReadValue("author", out string author))
                _author = author;

            if (reader.ReadValue("description", out string description))
                _description = description;

            if (reader.ReadValue("organization", out string organization))
                _organization = organization;

            if (reader.ReadValue("creationDate", out string creationDate))
                _creationDate = creationDate;
        }

        public override void DeserializeCompoundTypeMembers(IFenleLioCompoundTypeReader reader)
        {
            base.DeserializeCompoundTypeMembers(reader);

            // Only a PersistableTuple<string, object> is accepted. Any other created instance, or
            // a missing "body" entry, leaves the current body in place.
            if (reader.ReadAndCreateInstance("body", out IFenleLioSerializable serializable))
            {
                // Only Item2 is kept; the tuple's string item is discarded, matching the null
                // written for it by SerializeCompoundTypeMembers.
                if ((serializable as PersistableTuple<string, object>) != null)
                    _body = (serializable as PersistableTuple<string, object>).Item2;
            }
        }

        /// <summary>
        /// Keys must match those read in DeserializeSimpleTypeMembers; a renamed key on one side
        /// reads back as missing.
        /// </summary>
        public override void SerializeSimpleTypeMembers(IFenleLioSimpleTypeWriter writer)
        {
            base.SerializeSimpleTypeMembers(writer);
            writer.WriteValue("title", _title);
            writer.WriteValue("author", _author);
            writer.WriteValue("description", _description);
            writer.WriteValue("organization", _organization);
            writer.WriteValue("creationDate", _creationDate);
        }

        public override void SerializeCompoundTypeMembers(IFenleLioCompoundTypeWriter writer)
        {
            base.SerializeCompoundTypeMembers(writer);
            // The body is written inside a tuple whose first item is null, and only the second
            // item is restored on read.
            PersistableTuple<string, object> body = new PersistableTuple<string, object>(null, _body);
            writer.WriteSerializableInstance("body", body);
        }
        #endregion
    }
}
