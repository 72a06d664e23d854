using System.ComponentModel;
using FenleLio.Math;
using FenleLio.Framework;
using FenleLio.HPC;
using FenleLio.Geometry;
using FenleLio.ProductModel;
using DisplayNameAttribute = FenleLio.Framework.DisplayNameAttribute;


namespace Norsavan.ProductModel
{
    /// <summary>
    /// Abstract base class for decorators of the IConcept interface type.
    /// </summary>
    public abstract class ShipConceptWrapper<T> : ConceptWrapper<T>, IShipConcept where T : class, IShipConcept
    {
        /// <summary>
        /// This constructor passes no concept to the base. Every property below dereferences
        /// _innerConceptMoniker.Data, so a concept must be attached before any of them is read.
        /// </summary>
        public ShipConceptWrapper()
        {

        }

        public ShipConceptWrapper(T shipConcept)
            : base(shipConcept)
        {

        }


        /// <summary>
        /// Read-only access to the particulars of the ship.
        /// </summary>
        /// <value></value>
        [DisplayName("Design Particulars")]
        [Category("Concept Information")]
        [Description("The design particulars of the ship concept.")]
        [PropertyOrder(1)]
        public virtual ShipParticulars DesignParticulars
        {
            // Forwards to the wrapped concept and returns whatever object it holds. Any change
            // made through the result reaches the inner concept.
            get { return _innerConceptMoniker.Data.DesignParticulars; }
        }

        /// <summary>
        /// Coordinate conventions used to define the ship's local coordinate system,
        /// </summary>
        /// <value></value>
        [DisplayName("Coordinate System")]
        [Category("Concept Information")]
        [Description("The ship concepts coordinate system type.")]
        [PropertyOrder(3)]
        public virtual ShipConceptCoordinateSystemType CoordinateSystem
        {
            get
            {
                return _innerConceptMoniker.Data.CoordinateSystem;
            }
            set
            {
                // Setters here write straight through to the inner concept. Every wrapper over the
                // same concept sees the change, and this class raises no change notification of
                // its own.
                _innerConceptMoniker.Data.CoordinateSystem = value;
            }
        }


        /// <summary>
        /// Get or set the load condition of the vessel.
        /// </summary>
        [DisplayName("Load Condition")]
        [Category("Concept Information")]
        [Description("The load condition name of the ship concept.")]
        [PropertyOrder(2)]
        public virtual string LoadCondition
        {
            get
            {
                // Virtual because ShipConceptLoadConditionProxy overrides it. The proxy returns
                // its own delta name when that name is non-empty and otherwise uses this inner
                // value.
                return _innerConceptMoniker.Data.LoadCondition;
            }
            set
            {
                _innerConceptMoniker.Data.LoadCondition = value;
            }
        }

        /// <summary>
        /// Get or set the x-coordinate of the vessels' aft perpendicular.
        /// </summary>
        [Unit(BaseDimension.Length)]
        [DisplayName("X Aft Perpendicular")]
        [Category("Concept Information")]
        [Description("Get or set the x-coordinate (in concept coordinate frame) of the concept's aft perpendicular(AP).")]
        [PropertyOrder(1)]
        [TypeConverter(typeof(UnitConverter))]
        public virtual double XAftPerpendicular
        {
            get
            {
                // Both reference coordinates are in the concept's coordinate frame. Changing
                // CoordinateSystem does not convert them.
                return _innerConceptMoniker.Data.XAftPerpendicular;
            }
            set
            {
                _innerConceptMoniker.Data.XAftPerpendicular = value;
            }
        }


        /// <summary>
        /// Get or set the z-coordinate of the vessels' baseline.
        /// </summary>
        [Unit(BaseDimension.Length)]
        [DisplayName("Z Baseline")]
        [Category("Concept Information")]
        [Description("Get or set the z-coordinate (in concept coordinate frame) of the concept's baseline.")]
        [PropertyOrder(1)]
        [TypeConverter(typeof(UnitConverter))]
        public virtual double ZBaseline
        {
            get
            {
                return _innerConceptMoniker.Data.ZBaseline;
            }
            set
            {
                _innerConceptMoniker.Data.ZBaseline = value;
            }
        }

    }
}
