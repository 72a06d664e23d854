using System;
using System.ComponentModel;

using FenleLio.Framework;
using FenleLio.ProductModel;

namespace Norsavan.ProductModel
{
    /// <summary>
    /// Container class for the design particulars found in a ship design concept.
    /// </summary>
    [TypeConverter(typeof(ShipParticularsConverter))]
    public class ShipParticulars : PersistableBase
    {
        #region Construction

        /// <summary>
        /// Default constructor for a <see cref="ShipParticulars"/> class.
        /// </summary>
        public ShipParticulars()
        {
            // All particulars start at zero until a hydrostatics update or load fills them, so the
            // coefficients read zero instead of any ratio until then.
            _lengthOverall = 0.0;
            _lengthBetweenPerpendiculars = 0.0;
            _beamOverall = 0.0;
            _depthOverall = 0.0;
            _draftDesign = 0.0;
            _waterlineLength = 0.0;
            _waterlineBeam = 0.0;
            _waterplaneArea = 0.0;
            _displacedVolume = 0.0;
            _wettedSurfaceArea = 0.0;
            _longitudinalCenterBuoyancy = 0.0;
            _longitudinalCenterFlotation = 0.0;
            _blockCoefficient = 0.0;
            _waterplaneCoefficient = 0.0;
            _prismaticCoefficient = 0.0;
        }

        /// <summary>
        /// Constructor for a 'fully populated' instance.
        /// </summary>
        public ShipParticulars(double lengthOverall, double lengthBetweenPerpendiculars,
            double beamOverall, double depthOverall, double draftDesign,
            double waterlineLength, double waterlineBeam,
            double waterplaneArea, double displacedVolume, double wettedSurfaceArea,
            double longitudinalCenterBouyancy, double longitudinalCenterFloatation,
            double blockCoefficient, double waterplaneCoefficient,
            double prismaticCoefficient)
        {
            // Values are stored as given, with no check that coefficients lie between zero and one
            // or that lengths are positive, and no change events are raised during construction.
            _lengthOverall = lengthOverall;
            _lengthBetweenPerpendiculars = lengthBetweenPerpendiculars;
            _beamOverall = beamOverall;
            _depthOverall = depthOverall;
            _draftDesign = draftDesign;
            _waterlineLength = waterlineLength;
            _waterlineBeam = waterlineBeam;
            _waterplaneArea = waterplaneArea;
            _displacedVolume = displacedVolume;
            _wettedSurfaceArea = wettedSurfaceArea;
            _longitudinalCenterBuoyancy = longitudinalCenterBouyancy;
            _longitudinalCenterFlotation = longitudinalCenterFloatation;
            _blockCoefficient = blockCoefficient;
            _waterplaneCoefficient = waterplaneCoefficient;
            _prismaticCoefficient = prismaticCoefficient;
        }
        #endregion
        #region Public Methods
        /// <summary>
        /// Completely sets one to another.
        /// </summary>
        /// <param name="other">A <see cref="ShipParticulars"/> whose
        /// values are to be transferred to the current instance.</param>
        public void SetCanonical(ShipParticulars other)
        {
            // Fields are assigned directly, so no per-property events are raised; a single state
            // change is sent once all fifteen values are copied. A null argument throws a
            // NullReferenceException at the first field access.
            _lengthOverall = other._lengthOverall;
            _lengthBetweenPerpendiculars = other._lengthBetweenPerpendiculars;
            _beamOverall = other._beamOverall;
            _depthOverall = other._depthOverall;
            _draftDesign = other._draftDesign;
            _waterlineLength = other._waterlineLength;
            _waterlineBeam = other._waterlineBeam;
            _waterplaneArea = other._waterplaneArea;
            _displacedVolume = other._displacedVolume;
            _wettedSurfaceArea = other._wettedSurfaceArea;
            _longitudinalCenterBuoyancy = other._longitudinalCenterBuoyancy;
            _longitudinalCenterFlotation = other._longitudinalCenterFlotation;
            _blockCoefficient = other._blockCoefficient;
            _waterplaneCoefficient = other._waterplaneCoefficient;
            _prismaticCoefficient = other._prismaticCoefficient;
            // One notification for the whole copy; listeners see either the old set or the
            // complete new set, never a partial one.
            RaiseNotifyPersistableStateChanged();
        }
        #endregion

        #region Public Properties
        #region Overall Properties
        /// <summary>
        /// Empirical overall length of the ship, it's largest dimension.  Typically
        /// some distance from the forward most point to the aftmost point.
        /// </summary>
        [Unit(BaseDimension.Length)]
        [TypeConverter(typeof(UnitConverter))]
        public double LengthOverall
        {
            get { return _lengthOverall; } 
        	set 
            { 
                // Like every setter in this class, no range check is made and the event is raised
                // even when the value is unchanged.
                _lengthOverall = value; 
                RaiseNotifyPersistablePropertyChanged("LengthOverall");
            }
        }

        /// <summary>
        /// The longitudinal distance from the most forward exterior part of
        /// the ship to the (stern) transom.  This is the effective length
        /// for hydrostatics, resistance calcuations, etc.  Sometimes called
        /// the 'design length'.
        /// </summary>
        [Unit(BaseDimension.Length)]
        [TypeConverter(typeof(UnitConverter))]
        public double LengthBetweenPerpendiculars
        {
            get { return _lengthBetweenPerpendiculars; }
            set
            {
                // ShipConcept.UpdateParticulars derives this value from the waterplane extent and
                // the aft perpendicular position, so a value set here is overwritten by the
                // next update.
                _lengthBetweenPerpendiculars = value;
                RaiseNotifyPersistablePropertyChanged("LengthBetweenPerpendiculars");
            }
        }

        /// <summary>
        /// The maximum breadth of the hull with no protruding appendages,
        /// anywhere along the hull length.
        /// </summary>
        [Unit(BaseDimension.Length)]
        [TypeConverter(typeof(UnitConverter))]
        public double BeamOverall
        {
            get { return _beamOverall; }
            set
            {
                _beamOverall = value;
                RaiseNotifyPersistablePropertyChanged("BeamOverall");
            }
        }

        /// <summary>
        /// The vertical distance between the hull's lowest point and its
        /// highest exterior part not including protruding appendages.
        /// Sometimes called the hull depth.
        /// </summary>
        [Unit(BaseDimension.Length)]
        [TypeConverter(typeof(UnitConverter))]
        public double DepthOverall
        {
            get { return _depthOverall; }
            set
            {
                _depthOverall = value;
                RaiseNotifyPersistablePropertyChanged("DepthOverall");
            }
        }
        #endregion
        #region Derived Overall Particulars
        /// <summary>
        /// The empirical design draft.
        /// </summary>
        [Unit(BaseDimension.Length)]
        [TypeConverter(typeof(UnitConverter))]
        public double DraftDesign
        {
            get { return _draftDesign; }
            set
            {
                _draftDesign = value;
                RaiseNotifyPersistablePropertyChanged("DraftDesign");
            }
        }

        /// <summary>
        /// The empirical maximum wetted waterline length of the ship.
        /// </summary>
        [Unit(BaseDimension.Length)]
        [TypeConverter(typeof(UnitConverter))]
        public double WaterlineLength
        {
            get { return _waterlineLength; }
            set
            {
                _waterlineLength = value;
                RaiseNotifyPersistablePropertyChanged("WaterlineLength");
            }
        }

        /// <summary>
        /// The maximum breadth where the hull is wetted (beam at the waterline).
        /// </summary>
        [Unit(BaseDimension.Length)]
        [TypeConverter(typeof(UnitConverter))]
        public double WaterlineBeam
        {
            get { return _waterlineBeam; }
            set
            {
                _waterlineBeam = value;
                RaiseNotifyPersistablePropertyChanged("WaterlineBeam");
            }
        }
        #endregion

        #region Hydrostatic Particulars
        /// <summary>
        /// The area of the ship's (WP) waterplane.
        /// </summary>
        [Unit(DerivedDimension.Area)]
        [TypeConverter(typeof(UnitConverter))]
        public double WaterplaneArea
        {
            get { return _waterplaneArea; }
            set
            {
                _waterplaneArea = value;
                RaiseNotifyPersistablePropertyChanged("WaterplaneArea");
            }
        }

        /// <summary>
        /// The volume of ship's hull that is submerged.
        /// </summary>
        [Unit(DerivedDimension.Volume)]
        [TypeConverter(typeof(UnitConverter))]
        public double DisplacedVolume
        {
            get { return _displacedVolume; }
            set
            {
                _displacedVolume = value;
                RaiseNotifyPersistablePropertyChanged("DisplacedVolume");
            }
        }

        /// <summary>
        /// The total area of all of the wetted portions of the ship.  This includes
        /// bulb, rudder, etc.
        /// </summary>
        [Unit(DerivedDimension.Area)]
        [TypeConverter(typeof(UnitConverter))]
        public double WettedSurfaceArea
        {
            get { return _wettedSurfaceArea; }
            set
            {
                _wettedSurfaceArea = value;
                RaiseNotifyPersistablePropertyChanged("WettedSurfaceArea");
            }
        }

        /// <summary>
        /// The Longitudinal Center of Buoyancy (LCB) is the center of buoyancy
        /// positioned along a ship's length.  Measured from the Aft Perpendicular (AP).
        /// This is typically indepedent of heel and heel and trim, since we will
        /// typically be asking about the operating point of the ship.  Other classes,
        /// such as ShipMassProperties will distinguish among different operational 
        /// draft, heel, and trim conditions.
        /// </summary>
        [Unit(BaseDimension.Length)]
        [TypeConverter(typeof(UnitConverter))]
        public double LongitudinalCenterBuoyancy
        {
            get { return _longitudinalCenterBuoyancy; }
            set
            {
                // ShipConcept.UpdateParticulars copies this value straight from the hydrostatics
                // LCB, with no shift to the aft perpendicular.
                _longitudinalCenterBuoyancy = value;
                RaiseNotifyPersistablePropertyChanged("LongitudinalCenterBuoyancy");
            }
        }

        /// <summary>
        /// The Longitudinal Center of Flotation (LCF) is the (longitudinal) 
        /// geometric center of the ship's (WP) waterplane.
        /// </summary>
        [Unit(BaseDimension.Length)]
        [TypeConverter(typeof(UnitConverter))]
        public double LongitudinalCenterFlotation
        {
            get { return _longitudinalCenterFlotation; }
            set
            {
                _longitudinalCenterFlotation = value;
                RaiseNotifyPersistablePropertyChanged("LongitudinalCenterFlotation");
            }
        }

        /// <summary>
        /// The block coefficient is defined as the dimensionless ratio of
        /// the displaced volume and the volume of the block that encapsulates 
        /// the hull up to the WP: L*B*T, length, beam, draft.  This gives a good
        /// indication of the hull fullness.  CB = 1/(L*B*T)*Integral(Area(x))dx
        /// from x=0 to x=L.
        /// </summary>
        public double BlockCoefficient
        {
            get { return _blockCoefficient; }
            set
            {
                // Dimensionless, so it carries no Unit attribute and is shown without unit
                // conversion; the same holds for the other two coefficients.
                _blockCoefficient = value;
                RaiseNotifyPersistablePropertyChanged("BlockCoefficient");
            }
        }

        /// <summary>
        /// Defined as the dimensionless ratio of the area of the ship's (WP)
        /// waterline to the area of the rectangle encompassing the waterline.
        /// </summary>
        public double WaterplaneCoefficient
        {
            get { return _waterplaneCoefficient; }
            set
            {
                _waterplaneCoefficient = value;
                RaiseNotifyPersistablePropertyChanged("WaterplaneCoefficient");
            }

        }

        /// <summary>
        /// The ratio of the displaced volume to the product of theWP cross-section
        /// area and length.  Cp = 1/(A(x)*L)*Integral(A(x))dx from x=0 to x=L
        /// </summary>
        public double PrismaticCoefficient
        {
            get { return _prismaticCoefficient; }
            set
            {
                _prismaticCoefficient = value;
                RaiseNotifyPersistablePropertyChanged("PrismaticCoefficient");
            }
        }
        #endregion
        #endregion
        #region Fields
        private double _lengthOverall;
        private double _lengthBetweenPerpendiculars;
        private double _beamOverall;
        private double _depthOverall;
        private double _draftDesign;
        private double _waterlineLength;
        private double _waterlineBeam;
        private double _waterplaneArea;
        private double _displacedVolume;
        private double _wettedSurfaceArea;
        private double _longitudinalCenterBuoyancy;
        private double _longitudinalCenterFlotation;
        private double _blockCoefficient;
        private double _waterplaneCoefficient;
        private double _prismaticCoefficient;
        #endregion

        #region Serialization
        /// <summary>
        /// Deserialize the simple type value members from a persistent 
        /// store using the supplied reader.
        /// </summary>
        /// <param name="reader">A specialized reader that deserializes simple types.</param>
        /// <remarks>Default behavior is that the values are NOT changed 
        /// if the value does not exist in storage.</remarks>
        public override void DeserializeSimpleTypeMembers(IFenleLioSimpleTypeReader reader)
        {
            // The base class members are read first, then this class's members.
            base.DeserializeSimpleTypeMembers(reader);
            // Each value is read into this temporary and assigned only when the read succeeds, so
            // a key missing from older files keeps the value already present, zero for a new
            // instance.
            double value;
            if (reader.ReadValue("lengthOverall", out value))
                _lengthOverall = value;
            if (reader.ReadValue("lengthBetweenPerpendiculars", out value))
                _lengthBetweenPerpendiculars = value;
            if (reader.ReadValue("beamOverall", out value))
                _beamOverall = value;
            if (reader.ReadValue("depthOverall", out value))
                _depthOverall = value;
            if (reader.ReadValue("draftDesign", out value))
                _draftDesign = value;
            if (reader.ReadValue("waterlineLength", out value))
                _waterlineLength = value;
            if (reader.ReadValue("waterlineBeam", out value))
                _waterlineBeam = value;
            if (reader.ReadValue("waterplaneArea", out value))
                _waterplaneArea = value;
            if (reader.ReadValue("displacedVolume", out value))
                _displacedVolume = value;
            if (reader.ReadValue("wettedSurfaceArea", out value))
                _wettedSurfaceArea = value;
            if (reader.ReadValue("longitudinalCenterBuoyancy", out value))
                _longitudinalCenterBuoyancy = value;
            if (reader.ReadValue("longitudinalCenterFlotation", out value))
                _longitudinalCenterFlotation = value;
            if (reader.ReadValue("blockCoefficient", out value))
                _blockCoefficient = value;
            if (reader.ReadValue("waterplaneCoefficient", out value))
                _waterplaneCoefficient = value;
            if (reader.ReadValue("prismaticCoefficient", out value))
                _prismaticCoefficient = value;
        }

        /// <summary>
        /// Serialize the simple type value members in to a persistent store using the supplied writer.
        /// </summary>
        /// <param name="writer">A specialized writer that serializes simple types.</param>
        /// <exception cref="ArgumentNullException"><c>writer</c> is null.</exception>
        public override void SerializeSimpleTypeMembers(IFenleLioSimpleTypeWriter writer)
        {
            // The key names must match those read in DeserializeSimpleTypeMembers exactly;
            // renaming one on either side makes saved values fall back to the present field value
            // on load.
            base.SerializeSimpleTypeMembers(writer);
            writer.WriteValue("lengthOverall", _lengthOverall);
            writer.WriteValue("lengthBetweenPerpendiculars", _lengthBetweenPerpendiculars);
            writer.WriteValue("beamOverall", _beamOverall);
            writer.WriteValue("depthOverall", _depthOverall);
            writer.WriteValue("draftDesign", _draftDesign);
            writer.WriteValue("waterlineLength", _waterlineLength);
            writer.WriteValue("waterlineBeam", _waterlineBeam);
            writer.WriteValue("waterplaneArea", _waterplaneArea);
            writer.WriteValue("displacedVolume", _displacedVolume);
            writer.WriteValue("wettedSurfaceArea", _wettedSurfaceArea);
            writer.WriteValue("longitudinalCenterBuoyancy", _longitudinalCenterBuoyancy);
            writer.WriteValue("longitudinalCenterFlotation", _longitudinalCenterFlotation);
            writer.WriteValue("blockCoefficient", _blockCoefficient);
            writer.WriteValue("waterplaneCoefficient", _waterplaneCoefficient);
            writer.WriteValue("prismaticCoefficient", _prismaticCoefficient);
        }
        #endregion
    }
}
