/*
 * Describes a ship concept inside a configuration. It stores only its own placement relative to a
 * master coordinate system. The ship properties (design particulars, coordinate system, load
 * condition name, aft perpendicular x, baseline z) are read from and written to the concept
 * reached through _concept.Data, so edits change that concept object rather than this
 * configuration. Serialization adds just one compound member, "Placement"; the simple-type and
 * post-deserialize overrides only call the base.
 */
using System.ComponentModel;
using FenleLio.Framework;
using static FenleLio.Framework.Utilities.ReflectionComparison;
using FenleLio.Geometry;
using FenleLio.Math;
using FenleLio.ProductModel;

namespace Norsavan.ProductModel
{
    [DoNotEnumerate()]
    public class ShipConceptConfiguration : ConceptConfiguration, IShipConceptConfiguration
    {
        /// <summary>
        /// This is the only state kept by this class. It stays null until the Placement setter or
        /// DeserializeCompoundTypeMembers assigns it, and the constructors shown do not set it.
        /// </summary>
        IAxis2Placement _placement;

        /// <summary>
        /// Leaves the placement null; everything else is set up by the base class.
        /// </summary>
        protected ShipConceptConfiguration()
        {

        }

        public ShipConceptConfiguration(IShipConcept component)
            : base(component)
        {
            
        }

        public ShipConceptConfiguration(IShipConcept component, IMass differenceMassMatrix)
            : base(component, differenceMassMatrix)
        {
            
        }


        #region IShipConceptConfiguration Members

        /// <summary>
        /// Get the placement of the configuration with respect to a master coordinate system.
        /// </summary>
        /// <value></value>
        public virtual IAxis2Placement Placement
        {
            get { return _placement; }
            // Stores the value as given, null included, with no validation or change notification.
            set
            {
                _placement = value;
            }
        }

        #endregion

        #region IShipConcept Members

        public ShipParticulars DesignParticulars
        {
            // The direct cast throws InvalidCastException if the concept data is not an
            // IShipConcept, whereas Component below uses "as" and returns null instead.
            get { return ((IShipConcept)_concept.Data).DesignParticulars; }
        }

        public ShipConceptCoordinateSystemType CoordinateSystem
        {
            get
            {
                return ((IShipConcept)_concept.Data).CoordinateSystem;
            }
            set
            {
                ((IShipConcept)_concept.Data).CoordinateSystem = value;
            }
        }

        /// <summary>
        /// This is a plain name string held by the concept, not an ILoadCondition object.
        /// </summary>
        public string LoadCondition
        {
            get
            {
                return ((IShipConcept)_concept.Data).LoadCondition;
            }
            set
            {
                ((IShipConcept)_concept.Data).LoadCondition = value;
            }
        }

        /// <summary>
        /// The attributes tag the value as a length for unit-aware display; the number itself is
        /// forwarded unchanged.
        /// </summary>
        [Unit(BaseDimension.Length)]
        [TypeConverter(typeof(UnitConverter))]
        public double XAftPerpendicular
        {
            get
            {
                return ((IShipConcept)_concept.Data).XAftPerpendicular;
            }
            set
            {
                ((IShipConcept)_concept.Data).XAftPerpendicular = value;
            }
        }

        [Unit(BaseDimension.Length)]
        [TypeConverter(typeof(UnitConverter))]
        public double ZBaseline
        {
            get
            {
                return ((IShipConcept)_concept.Data).ZBaseline;
            }
            set
            {
                ((IShipConcept)_concept.Data).ZBaseline = value;
            }
        }

        #endregion

        #region IConfiguration<IShipConcept> Members

        public IShipConcept Component
        {
            get { return _concept.Data as IShipConcept; }
        }

        #endregion

        #region IFenleLioPlatformSerializable Members

        /// <summary>
        /// Deserialize the object's simple type members from the serialized object.
        /// </summary>
        /// <param name="reader"></param>
        public override void DeserializeSimpleTypeMembers(IFenleLioSimpleTypeReader reader)
        {
            // There are no simple-type members of its own; the placement travels as a compound
            // member.
            base.DeserializeSimpleTypeMembers(reader);

        }


        /// <summary>
        /// Deserialize the object's compound type members from the serialized object.
        /// </summary>
        /// <param name="reader"></param>
        public override void DeserializeCompoundTypeMembers(IFenleLioCompoundTypeReader reader)
        {
            base.DeserializeCompoundTypeMembers(reader);

            IFenleLioSerializable serialized = null;

            // If the "Placement" entry is not read, _placement keeps its current value, which is
            // null on a freshly constructed object.
            if (reader.ReadAndCreateInstance("Placement", out serialized))
            {
                // If the created instance is not an IAxis2Placement, "as" stores null.
                _placement = serialized as IAxis2Placement;
            }
        }

        /// <summary>
        /// Method is called after the object is deserialized to perform special actions.
        /// </summary>
        public override void PostDeserialize()
        {
            base.PostDeserialize();
        }

        /// <summary>
        /// Serialize an object's simple type members to the serialized object.
        /// </summary>
        /// <param name="writer"></param>
        public override void SerializeSimpleTypeMembers(IFenleLioSimpleTypeWriter writer)
        {
            base.SerializeSimpleTypeMembers(writer);
 
        }

        /// <summary>
        /// Serialize an object's compound type members to the serialized object.
        /// </summary>
        /// <param name="writer"></param>
        public override void SerializeCompoundTypeMembers(IFenleLioCompoundTypeWriter writer)
        {
            base.SerializeCompoundTypeMembers(writer);

            // The key must match the "Placement" key that DeserializeCompoundTypeMembers reads, or
            // the placement is not restored.
            writer.WriteSerializableInstance("Placement", _placement);
        }


        #endregion
    }
}
