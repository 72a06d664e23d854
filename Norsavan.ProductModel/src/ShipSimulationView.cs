/*
 * Holds the simulation setup for a ship concept, together with the gravity, water and air
 * properties that CreateSimulationEnvironment passes on to the environment it builds. The view
 * takes at most one memento, and its BodyConcept, ForceModelConfiguration and FreeFloatPlacement
 * properties all read that first item. When gravity or water properties report a change, the view
 * clears the cached free float placement of each ShipSimulationViewMemento and then marks its
 * persistable state as changed. A change in air properties only marks the state as changed. Event
 * handlers are attached by the full constructor or, for objects built with the default
 * constructor, by PostDeserialize once DeserializeCompoundTypeMembers has filled the three fields.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.ComponentModel;

using FenleLio.ProductModel;
using FenleLio.Geometry;
using FenleLio.Framework;
using FenleLio.Framework.Utilities;

using DisplayNameAttribute = FenleLio.Framework.DisplayNameAttribute;

namespace Norsavan.ProductModel
{
    /// <summary>
    /// A specialization of SimulationView for ships.
    /// </summary>
    [TypeConverter(typeof(SortedGlobalizedObjectConverter))]
    public class ShipSimulationView : SimulationView<IShipConcept>, IShipSimulationView
    {
        #region Constructors

        /// <summary>
        /// The default constructor
        /// </summary>
        public ShipSimulationView()
            : base()
        {
            // These stay null until DeserializeCompoundTypeMembers reads them, and PostDeserialize
            // then subscribes to their events, so PostDeserialize needs them set first.
            _gravity = null;
            _waterProperties = null;
            _airProperties = null;
        }

        /// <summary>
        /// This member is run in response to calls to PropertyChanged for
        /// air properties.  Unlike other properties, it does not invalidate freefloat.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        void OnAirPropertiesChanged(object sender, EventArgs e)
        {
            // Free float computation reads only gravity and water properties, so an air change
            // leaves the cached placements valid and only the persistable state is flagged.
            RaiseNotifyPersistableStateChanged();
        }

        /// <summary>
        /// This member is run in response to calls to PropertyChanged for the contained
        /// objects.  It invalidates free float as well as sets persistable state to dirty.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        void OnSimulationPropertiesChanged(object sender, EventArgs e)
        {
            // Placements are cleared before the notification, so a listener that reads
            // FreeFloatPlacement in response gets a value recomputed from the new gravity or water
            // properties.
            InvalidateFreeFloatPlacements();
            RaiseNotifyPersistableStateChanged();
        }

        /// <summary>
        /// In response to a change in params upon which free float depends, we must invalidate the
        /// freefloat placement for all entries in order to trigger re-calculation.
        /// </summary>
        private void InvalidateFreeFloatPlacements()
        {
            // Only ShipSimulationViewMemento items carry a free float placement; items of any
            // other memento type are skipped.
            foreach(ISimulationViewMemento item in _items)
            {
                if (item is ShipSimulationViewMemento)
                {
                    ((ShipSimulationViewMemento)item).InvalidateFreeFloatPlacement();
                }
            }
        }

        /// <summary>
        /// Builds new Gravity and FluidProperties objects from the supplied arguments. When an
        /// argument is null it uses a default Gravity, or salt water and dry air properties
        /// computed by TemperatureCorrectedProperties at 288.15. It then binds each memento to this
        /// view and attaches the event handlers.
        /// </summary>
        public ShipSimulationView(IShipConcept owningConcept, 
            IEnumerable<ISimulationViewMemento> simulationViewMementos, 
            IEnumerable<INote> notes = null,
            Gravity gravity = null,
            FluidProperties waterProperties = null, FluidProperties airProperties = null
            ) : base(owningConcept, simulationViewMementos, notes)
        {
            _gravity = (gravity == null) ? new Gravity() : new Gravity(gravity);
            _waterProperties = (waterProperties == null) ? TemperatureCorrectedProperties.Compute(FluidType.SaltWater, 288.15) : new FluidProperties(waterProperties);
            _airProperties = (airProperties == null) ? TemperatureCorrectedProperties.Compute(FluidType.DryAir, 288.15) : new FluidProperties(airProperties);

            // Counts the mementos as it binds them and allows zero or one. With two, the first is
            // bound (c = 1), the second is bound too (c = 2), and the ArgumentException is thrown
            // before AddEventHandlers runs. Binding matters because a memento computes free float
            // from its owning view's gravity and water properties.
            int c = 0;
            foreach (ISimulationViewMemento m in _items)
            {
                m.OwningView = this;
                c++;
                if (c > 1)
                {
                    throw new ArgumentException(ExceptionStringHelper.FormatExceptionString(this, "Attempt to add more than one ship simulation memento."));
                }
            }

            // Runs only after the three fields are assigned above, since it subscribes to an event
            // on each of them.
            AddEventHandlers();

        }

        #endregion

        #region Private utility functions
        
        /// <summary>
        /// Shared between constructor and post-deserialization, we add our own internal event handlers.
        /// </summary>
        private void AddEventHandlers()
        {
            // Gravity and water properties share the handler that clears free float placements,
            // while air gets its own handler that does not clear them.
            _gravity.PersistableStateChanged += OnSimulationPropertiesChanged;
            _waterProperties.PersistableStateChanged += OnSimulationPropertiesChanged;
            _airProperties.PersistableStateChanged += OnAirPropertiesChanged;
        }

        #endregion

        #region Public properties

        /// <summary>
        /// Returns the instance this view subscribes to, so changes it reports through
        /// PersistableStateChanged reach OnSimulationPropertiesChanged.
        /// </summary>
        [DisplayName("Gravity")]
        [Category("Environment Parameters")]
        [Description("The nominal gravity instance to be used by a simulation.")]
        [PropertyOrder(1)]
        public Gravity Gravity
        {
            get { return _gravity; }
        }

        [DisplayName("Air Properties")]
        [Category("Environment Parameters")]
        [Description("The air fluid properties to be used by a simulation.")]
        [PropertyOrder(2)]
        public FluidProperties AirProperties
        {
            get { return _airProperties; }
        }

        [DisplayName("Water Properties")]
        [Category("Environment Parameters")]
        [Description("The water fluid properties to be used by a simulation.")]
        [PropertyOrder(3)]
        public FluidProperties WaterProperties
        {
            get { return _waterProperties; }
        }

        /// <summary>
        /// Overridden only to hide the collection from property grids; the value is base.Items
        /// unchanged.
        /// </summary>
        [Browsable(false)]
        public override ICollection<ISimulationViewMemento> Items
        {
            get
            {
                return base.Items;
            }
        }

        [TypeConverter(typeof(SortedGlobalizedObjectConverter))]
        [DisplayName("Body Concept")]
        [Category("Ship Concept Related Properties")]
        [Description("Ship concept to be used in simulations.")]
        [PropertyOrder(4)]
        public IConcept BodyConcept
        {
            get
            {
                // The constructor admits at most one memento, so the first item is the view's
                // memento. An empty collection raises InvalidOperationException rather than
                // returning null.
                var e = Items.GetEnumerator();
                e.Reset();
                if (e.MoveNext())
                {
                    return e.Current.BodyConcept;
                }
                else
                {
                    throw new InvalidOperationException(ExceptionStringHelper.FormatExceptionString(this, "No body concept is associated with this simulation view"));
                }
            }
        }

        [TypeConverter(typeof(SortedGlobalizedObjectConverter))]
        [DisplayName("Force Model Configuration")]
        [Category("Ship Concept Related Properties")]
        [Description("Force model configuration to be used in simulations.")]
        [PropertyOrder(4)]
        public ForceModelConfiguration ForceModelConfiguration
        {
            get
            {
                // Uses the same first-item lookup as BodyConcept and throws the same exception
                // when the view holds no memento.
                var e = Items.GetEnumerator();
                e.Reset();
                if (e.MoveNext())
                {
                    return e.Current.ForceModelConfiguration;
                }
                else
                {
                    throw new InvalidOperationException(ExceptionStringHelper.FormatExceptionString(this, "No body concept is associated with this simulation view, so no ForceModelConfiguration exists"));
                }
            }
        }

        [DisplayName("Free Float Placement")]
        [Category("Ship Concept Related Properties")]
        [Description("Free float placement for static equilibrium with given gravity and fluid properties.")]
        [PropertyOrder(4)]
        public IAxis2Placement FreeFloatPlacement
        {
            get
            {
                var e = Items.GetEnumerator();
                e.Reset();
                if (e.MoveNext())
                {
                    // A first item of another memento type yields null rather than an exception. A
                    // ShipSimulationViewMemento may run its hydrostatic computation on this read
                    // if its cache was cleared.
                    if (e.Current is ShipSimulationViewMemento)
                    {
                        return (e.Current as ShipSimulationViewMemento).FreeFloatPlacement;
                    }
                    else
                    {
                        return null;
                    }                        
                }
                else
                {
                    throw new InvalidOperationException(ExceptionStringHelper.FormatExceptionString(this, "No body concept is associated with this simulation view, so free float cannot be computed"));
                }
            }
        }
        #endregion

        #region Protected member variables

        /// <summary>
        /// Null after the default constructor until deserialization; the full constructor always
        /// assigns non-null instances.
        /// </summary>
        protected Gravity _gravity;
        protected FluidProperties _waterProperties;
        protected FluidProperties _airProperties;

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
            IEnvironment rval= base.CreateSimulationEnvironment(prototypeEnvironment);
            // The wind test comes first, so an environment implementing both interfaces receives
            // air properties, not water. Any other environment type is returned as the base class
            // built it.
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

            // Each field is replaced only when the reader finds an element with that name;
            // otherwise it keeps its current value. The names match those written by
            // SerializeCompoundTypeMembers.
            IFenleLioSerializable instance;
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
            // Writes under the same three names that DeserializeCompoundTypeMembers reads back.
            writer.WriteSerializableInstance("Gravity", _gravity);
            writer.WriteSerializableInstance("WaterProperties", _waterProperties);
            writer.WriteSerializableInstance("AirProperties", _airProperties);
        }

        public override void PostDeserialize()
        {
            base.PostDeserialize();
            // Subscribes to the instances just read during deserialization, which the default
            // constructor did not provide.
            AddEventHandlers();
        }
        #endregion
    }
}
