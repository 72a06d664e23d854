using System;
using System.ComponentModel;
using FenleLio.Framework;
using FenleLio.ProductModel;
using FenleLio.Math;
using DisplayNameAttribute = FenleLio.Framework.DisplayNameAttribute;

namespace Norsavan.ProductModel
{
    /// <summary>
    /// Concrete realization of a ship form, including overall dimensions, center of buoyancy, etc.
    /// Intended for catamarans, trimaran, etc.
    /// </summary>
    public class ShipConcept : Concept, IShipConcept
    {
        #region Contruction
        /// <summary>
        /// Initializes a new instance of the <see cref="ShipConcept"/> class.
        /// </summary>
        public ShipConcept()
        {
            // The particulars object is created here so DesignParticulars is never null and the
            // handler below always has a target; deserialization may later replace it.
            _designParticulars = new ShipParticulars();
            // Zero means the aft perpendicular sits at the origin of the concept frame until set;
            // UpdateParticulars subtracts this value when it derives the length between
            // perpendiculars.
            _xAftPerpendicular = 0.0;			// Not operating.
            _zBaseline = 0.0;					// Not operating.
            // An empty string rather than null, so the load condition is written out even when no
            // condition has been named.
            _loadCondition = string.Empty;		// Not operating.

            // Marks this concept as a body in the inherited base; it is set once here and not
            // changed anywhere in this class.
            IsBody = true;
            
            // Edits made directly on DesignParticulars are passed on as state changes of this
            // concept. Any code that replaces _designParticulars must move this subscription to
            // the new object.
            _designParticulars.PersistableStateChanged += ShipConceptPersistableStateChanged;

        }

        /// <summary>
        /// Event handler for PersistabeStateChanged events of subordinate particulars.
        /// </summary>
        /// <param name="sender">Object sending the event.</param>
        /// <param name="e">Event arguments.</param>
        private void ShipConceptPersistableStateChanged(object sender, EventArgs e)
        {
            // Passes a change inside the particulars on as a change of the whole concept, so
            // listeners on the concept see edits made to its nested data.
            RaiseNotifyPersistableStateChanged();
        }

        #endregion

        #region Public Properties
        /// <summary>
        /// Get or set the name of the loading condition associated with the current concept mass properties.
        /// </summary>
        [DisplayName("Load Condition")]
        [Category("Concept Information")]
        [Description("Get or set the name of the loading condition associated with the current concept mass properties.")]
        [PropertyOrder(1)]
        public string LoadCondition
        {
            get
            {
                return _loadCondition;
            }
            set
            {
                // The value is stored as given, null included, and the change is raised even if
                // the value is unchanged.
                _loadCondition = value;
                RaiseNotifyPersistablePropertyChanged("LoadCondition");
            }
        }
        /// <summary>
        /// Get or set the x-coordinate (in concept coordinate frame) of the 
        /// concept's aft perpendicular.
        /// </summary>
        [Unit(BaseDimension.Length)]
        [TypeConverter(typeof(UnitConverter))]
        [DisplayName("X Aft Perpendicular")]
        [Category("Concept Information")]
        [Description("Get or set the x-coordinate (in concept coordinate frame) of the " +
            "concept's aft perpendicular(AP).")]
        [PropertyOrder(1)]
        public double XAftPerpendicular { 
            get
            {
                return _xAftPerpendicular;
            }
            set
            {
                // No range check is made; a new value is used only by the next UpdateParticulars
                // call, and the stored length between perpendiculars is not recomputed.
                _xAftPerpendicular = value;
                RaiseNotifyPersistablePropertyChanged("XAftPerpendicular");
            }
        }

        /// <summary>
        /// Get or set the z-coordinate (in concept coordinate frame) of the 
        /// concept's baseline.
        /// </summary>
        [Unit(BaseDimension.Length)]
        [TypeConverter(typeof(UnitConverter))]
        [DisplayName("Z Baseline")]
        [Category("Concept Information")]
        [Description("Get or set the z-coordinate (in concept coordinate frame) of the " +
            "concept's baseline.")]
        [PropertyOrder(1)]
        public double ZBaseline { 
            get
            {
                return _zBaseline;
            }
            set
            {
                // Stored only; nothing in this class reads the baseline in any calculation.
                _zBaseline = value;
                RaiseNotifyPersistablePropertyChanged("ZBaseline");
            }
        }
        ///<summary>
        /// The design particulars of the ship concept.
        ///</summary>
        [DisplayName("Design Particulars")]
        [Category("Concept Information")]
        [Description("The design particulars of the ship concept.")]
        [PropertyOrder(1)]
        public ShipParticulars DesignParticulars
        {
            // There is no setter; the instance changes only through deserialization, so callers
            // that cache this reference can hold a replaced object after a load.
            get { return _designParticulars; }
        }
        ///<summary>
        /// The intended coordinate system for this ship concept.
        ///</summary>
        [DisplayName("Coordinate System")]
        [Category("Concept Information")]
        [Description("The intended coordinate system for this ship concept.")]
        [PropertyOrder(1)]
        public ShipConceptCoordinateSystemType CoordinateSystem
        {
            get { return _coordinateSystem; }
            set 
            { 
                // Stored and persisted only; no conversion of the stored coordinates follows a
                // change of this value.
                _coordinateSystem = value;
                RaiseNotifyPersistablePropertyChanged(nameof(CoordinateSystem));
            }
        }
        #endregion
        #region Public Methods
        /// <summary>
        /// Copy the complete hydrostatic particulars 
        /// to the design particulars.
        /// </summary>
        /// <param name="hs">An <see cref="IHydrostatics"/> implementation that 
        /// contains the desired hydrostatic particulars.</param>
        /// <exception cref="ArgumentNullException">If <c>hs</c> is null.</exception>
        public void UpdateParticulars(IHydrostatics hs)
        {
            // The message string is passed as the parameter name of the exception, not as its
            // message.
            if(hs == null)
                throw new ArgumentNullException("Hydrostatics cannot be null.");
            // Each setter below raises its own property-changed event, so one call sends fifteen
            // property notifications and then a final state notification.
            ShipParticulars sp = DesignParticulars;
            // Get the derived overall particulars.
            sp.LengthOverall = hs.Loa;
            sp.BeamOverall = hs.Boa;
            sp.DepthOverall = hs.Depth;
            // The forward end of the waterplane minus the aft perpendicular. For
            // example, a waterplane ending at x = 40 and XAftPerpendicular = 1 gives 40 -
            // 1 = 39. XAftPerpendicular must be set before this call.
            sp.LengthBetweenPerpendiculars = hs.WaterplaneExtent.Max.X -
                XAftPerpendicular;
            sp.WaterlineLength = hs.Lwl;
            sp.WaterlineBeam = hs.Bwl;

            sp.DraftDesign = hs.Draft;
            sp.WaterplaneArea = hs.WaterplaneArea;
            sp.DisplacedVolume = hs.Volume;
            sp.WettedSurfaceArea = hs.WetArea;

            // The buoyancy and flotation centers are copied as the hydrostatics give them, with no
            // shift to the aft perpendicular.
            sp.LongitudinalCenterBuoyancy = hs.LCB;
            sp.LongitudinalCenterFlotation = hs.LCF;

            sp.BlockCoefficient = hs.Cb;
            sp.WaterplaneCoefficient = hs.Cwp;
            sp.PrismaticCoefficient = hs.Cp;

            // Sent after all values have been copied, so a listener that waits for the state
            // change sees a complete set.
            RaiseNotifyPersistableStateChanged();
        }
        #endregion
        #region Fields
        private ShipConceptCoordinateSystemType _coordinateSystem;
        private ShipParticulars _designParticulars;
        private double _xAftPerpendicular;
        private double _zBaseline;
        private string _loadCondition;
        #endregion

        #region Serialization
        /// <summary>
        /// Deserialize the simple type value members from a persistent store using the supplied reader.
        /// </summary>
        /// <param name="reader">A specialized reader that deserializes simple types.</param>
        /// <remarks>Default behavior is that the values are NOT changed if the value does not 
        /// exist in storage.</remarks>
        public override void DeserializeSimpleTypeMembers(IFenleLioSimpleTypeReader reader)
        {
            // The base class members are read first, then this class's members.
            base.DeserializeSimpleTypeMembers(reader);
            // The result of each read is ignored; a missing key may leave the field in whatever
            // state the reader gives an out parameter, unlike ShipParticulars, which keeps the old
            // value.
            reader.ReadValue("coordinateSystem", out _coordinateSystem);
            reader.ReadValue("xAftPerpendicular", out _xAftPerpendicular);
            reader.ReadValue("zBaseline", out _zBaseline);
            reader.ReadValue("loadCondition", out _loadCondition);
        }

        /// <summary>
        /// Deserialize the nested-type members from a persistent store using the supplied reader.
        /// </summary>
        /// <param name="reader">A specialized reader that deserializes nested types.</param>
        /// <exception cref="ArgumentNullException"><c>reader</c> is null.</exception>
        /// <remarks>Default behavior is that the values are NOT changed if the value does not 
        /// exist in storage.</remarks>
        public override void DeserializeCompoundTypeMembers(IFenleLioCompoundTypeReader reader)
        {
            // The base class nested members are read first, then the particulars.
            base.DeserializeCompoundTypeMembers(reader);
            IFenleLioSerializable newItem;
            // The type test guards the cast below; if no particulars are stored, or the created
            // instance has another type, the present object and its subscription stay as they are.
            if (reader.ReadAndCreateInstance<ShipParticulars>("DesignParticulars",out newItem) &&
                  newItem is ShipParticulars)
            {
                // The handler is moved from the old to the new particulars so that events from the
                // discarded object no longer reach this concept and events from the new one do.
                _designParticulars.PersistableStateChanged -= ShipConceptPersistableStateChanged;
                _designParticulars = newItem as ShipParticulars;
                _designParticulars.PersistableStateChanged += ShipConceptPersistableStateChanged;
            }
        }

        /// <summary>
        /// Serialize the simple type value members in to a persistent store using the supplied writer.
        /// </summary>
        /// <param name="writer">A specialized writer that serializes simple types.</param>
        /// <exception cref="ArgumentNullException"><c>writer</c> is null.</exception>
        public override void SerializeSimpleTypeMembers(IFenleLioSimpleTypeWriter writer)
        {
            // The keys must match those read in DeserializeSimpleTypeMembers exactly, or saved
            // values will not be found on load.
            base.SerializeSimpleTypeMembers(writer);
            writer.WriteValue("coordinateSystem", _coordinateSystem);
            writer.WriteValue("xAftPerpendicular", _xAftPerpendicular);
            writer.WriteValue("zBaseline", _zBaseline);
            writer.WriteValue("loadCondition", _loadCondition);
        }

        /// <summary>
        /// Serialize the nested-type members in to a persistent store using the supplied writer.
        /// </summary>
        /// <param name="writer">A specialized writer that serializes nested types.</param>
        /// <exception cref="ArgumentNullException"><c>writer</c> is null.</exception>
        public override void SerializeCompoundTypeMembers(IFenleLioCompoundTypeWriter writer)
        {
            base.SerializeCompoundTypeMembers(writer);
            // The name "DesignParticulars" must match the key read in
            // DeserializeCompoundTypeMembers.
            writer.WriteSerializableInstance("DesignParticulars", _designParticulars);
        }
        #endregion
    }
}
