/*
 * Simulation view for any concept that carries gravity, water and air properties and passes them
 * to the environment built by CreateSimulationEnvironment. It accepts any number of mementos and
 * binds each one to itself. It keeps no cached results, so a change in any of the three property
 * objects only marks the view's persistable state as changed. Handlers are attached by the full
 * constructor or, after deserialization, by PostDeserialize once DeserializeCompoundTypeMembers
 * has filled the fields.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using FenleLio.ProductModel;
using FenleLio.Geometry;
using FenleLio.Framework;
using FenleLio.Framework.Utilities;

namespace Norsavan.ProductModel
{
    /// <summary>
    /// A specialization of SimulationView for wave-relevant simulations, the siumlation environment is outfitted
    /// with gravity and fluid properties.
    /// </summary>
    public class TerrestialSimulationView : SimulationView, ITerrestialSimulationView
    {
        #region Constructors

        /// <summary>
        /// The default constructor
        /// </summary>
        public TerrestialSimulationView() : base()
        {
            // These stay null for deserialization to fill before PostDeserialize subscribes to
            // their events.
            _gravity = null;
            _waterProperties = null;
            _airProperties = null;
        }

        /// <summary>
        /// Null arguments fall back to a default Gravity, or to salt water and dry air properties
        /// computed at 288.15. Non-null arguments are used to build new instances.
        /// </summary>
        public TerrestialSimulationView(IConcept owningConcept,
            IEnumerable<ISimulationViewMemento> simulationViewMementos,
            IEnumerable<INote> notes = null,
            Gravity gravity = null,
            FluidProperties waterProperties = null, FluidProperties airProperties = null
            ) :base(owningConcept, simulationViewMementos, notes)
        {
            _gravity = (gravity == null) ? new Gravity() : new Gravity(gravity);
            _waterProperties = (waterProperties == null) ? TemperatureCorrectedProperties.Compute(FluidType.SaltWater, 288.15) : new FluidProperties(waterProperties);
            _airProperties = (airProperties == null) ? TemperatureCorrectedProperties.Compute(FluidType.DryAir, 288.15) : new FluidProperties(airProperties);
            // Unlike ShipSimulationView, there is no limit on the count, so every memento is
            // bound.
            foreach(ISimulationViewMemento m in _items)
            {
                m.OwningView = this;
            }
            // Must follow the assignments above, since it subscribes to an event on each field.
            AddEventHandlers();

        }

        #endregion

        #region Public properties

        public FluidProperties AirProperties
        {
            get { return _airProperties; }
        }

        /// <summary>
        /// Returns the subscribed instance itself, so changes it reports through
        /// PersistableStateChanged mark this view's state as changed.
        /// </summary>
        public Gravity Gravity
        {
            get { return _gravity; }
        }

        public FluidProperties WaterProperties
        {
            get { return _waterProperties; }
        }


        #endregion

        #region Protected member variables

        protected Gravity _gravity;
        protected FluidProperties _waterProperties;
        protected FluidProperties _airProperties;

        #endregion

        #region Non-public functions

        /// <summary>
        /// Shared between constructor and post-deserialization, we add our own internal event handlers.
        /// </summary>
        private void AddEventHandlers()
        {
            // All three share one handler, since none of them has cached state to clear here.
            _gravity.PersistableStateChanged += OnEnvironmentalPropertiesChanged;
            _waterProperties.PersistableStateChanged += OnEnvironmentalPropertiesChanged;
            _airProperties.PersistableStateChanged += OnEnvironmentalPropertiesChanged;
        }

        private void OnEnvironmentalPropertiesChanged(object sender, EventArgs e)
        {
            RaiseNotifyPersistableStateChanged();
        }
        #endregion

        #region Public functions

        /// <summary>
        /// For creating the simulation environment, we need to set gravity and fluid properties
        /// after the base class is done
        /// </summary>
        /// <param name="prototypeEnvironment"></param>
        /// <returns></returns>
        public override IEnvironment CreateSimulationEnvironment(IEnvironment prototypeEnvironment)
        {
            IEnvironment rval = base.CreateSimulationEnvironment(prototypeEnvironment);

            // Wind is tested first, so an environment implementing both interfaces gets air
            // properties. Any other environment type is returned unchanged from the base class.
            if (rval is IWindEnvironment)
            {
                (rval as IWindEnvironment).FluidProperties = _airProperties;
                (rval as IWindEnvironment).Gravity = _gravity;
            }
            else if (rval is IWaveEnvironment)
            {
                (rval as IWaveEnvironment).FluidProperties = _waterProperties;
                (rval as IWaveEnvironment).Gravity = _gravity;
            }

            return rval;
        }

        /// <summary>
        /// Deserialize objects from an XML data stream.
        /// </summary>
        /// <param name="reader">Compound type reader of serialized data.</param>
        public override void DeserializeCompoundTypeMembers(IFenleLioCompoundTypeReader reader)
        {
            base.DeserializeCompoundTypeMembers(reader);

            IFenleLioSerializable instance;
            // A field is replaced only when its named element is found and otherwise keeps its
            // current value. The names match those written by SerializeCompoundTypeMembers.
            if (reader.ReadAndCreateInstance<Gravity>("Gravity", out instance))
                _gravity = instance as Gravity;
            if (reader.ReadAndCreateInstance<FluidProperties>("WaterProperties", out instance))
                _waterProperties = instance as FluidProperties;
            if (reader.ReadAndCreateInstance<FluidProperties>("AirProperties", out instance))
                _airProperties = instance as FluidProperties;
        }

        /// <summary>
        /// Serialize members to an XML data stream.
        /// </summary>
        /// <param name="writer">The writer for compound types.</param>
        public override void SerializeCompoundTypeMembers(IFenleLioCompoundTypeWriter writer)
        {
            base.SerializeCompoundTypeMembers(writer);
            // Uses the same three names that DeserializeCompoundTypeMembers reads.
            writer.WriteSerializableInstance("Gravity", _gravity);
            writer.WriteSerializableInstance("WaterProperties", _waterProperties);
            writer.WriteSerializableInstance("AirProperties", _airProperties);
        }

        public override void PostDeserialize()
        {
            base.PostDeserialize();

            // Subscribes to the deserialized instances, which the default constructor left null.
            AddEventHandlers();
        }

        #endregion

    }

}
