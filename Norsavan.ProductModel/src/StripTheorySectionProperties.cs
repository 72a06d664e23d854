using System;
using FenleLio.Framework;

namespace Norsavan.ProductModel
{
	/// <summary>
	///  A serializable class that holds the properties this software uses to interpret and calculate the strip theory properties.
	/// </summary>
    public class StripTheorySectionProperties : PersistableBase
    {
        #region Core
        /// <summary>
        /// Beam, area and draft for one heading and relative height of a section. GetFrequencies
        /// divides wave numbers by one of the three beams.
        /// </summary>
        private double _area;
        private double _waterlineBeam;
        private double _maxSubmergedBeam;
        private double _maxUprightBeam;
        private double _draft;

        /// <summary>
        /// Constructor
        /// </summary>
        public StripTheorySectionProperties()
        {
            // All values start at zero, including MaxUprightBeam, unlike the four-argument
            // constructor.
            _area = 0.0;
            _waterlineBeam = 0.0;
            _maxSubmergedBeam = 0.0;
            _maxUprightBeam = 0.0;
            _draft = 0.0;
        }

        /// <summary>
        /// Copy constructor.
        /// </summary>
        /// <param name="other"></param>
        public StripTheorySectionProperties (StripTheorySectionProperties other)
        {
            // Only the values are copied; event subscribers of the source are not carried over.
            _area = other._area;
            _waterlineBeam = other._waterlineBeam;
            _maxSubmergedBeam = other._maxSubmergedBeam;
            _maxUprightBeam = other._maxUprightBeam;
            _draft = other._draft;
        }

        /// <summary>
        /// Constructor accepting the initial values of the encapsulated variables.
        /// </summary>
        /// <param name="area"></param>
        /// <param name="waterlineBeam"></param>
        /// <param name="maxSubmergedBeam"></param>
        /// <param name="draft"></param>
        public StripTheorySectionProperties (double area, double waterlineBeam, double maxSubmergedBeam, double draft)
        {
            _area = area;
            _waterlineBeam = waterlineBeam;
            _maxSubmergedBeam = maxSubmergedBeam;
            // This constructor takes no upright beam and sets negative infinity, so code reading
            // MaxUprightBeam can tell it was never set, unlike the zero of the default
            // constructor.
            _maxUprightBeam = Double.NegativeInfinity;
            _draft = draft;
        }
        #endregion

        #region Properties
        /// <summary>
        /// The cross sectional area of the vessel at this slice.
        /// </summary>
        public double Area
        {
            get { return _area; }
            set 
            {
                _area = value;
                RaiseNotifyPersistablePropertyChanged("Area");
            }
        }

        /// <summary>
        /// The beam of the vessel at the water line for this Section.
        /// </summary>
        public double WaterlineBeam
        {
            get { return _waterlineBeam; }
            set
            {
                _waterlineBeam = value;
                RaiseNotifyPersistablePropertyChanged("WaterlineBeam");
            }
        }

        /// <summary>
        /// The maximum beam of the vessel anywhere at this slice.
        /// </summary>
        public double MaxSubmergedBeam
        {
			get { return _maxSubmergedBeam; }
			set
			{
                _maxSubmergedBeam = value;
                RaiseNotifyPersistablePropertyChanged("MaxSubmergedBeam");
			}
        }

        /// <summary>
        /// The maximum beam of the vessel anywhere above this slice.
        /// </summary>
        public double MaxUprightBeam
        {
            get { return _maxUprightBeam; }
            set
            {
                _maxUprightBeam = value;
                RaiseNotifyPersistablePropertyChanged("MaxUprightBeam");
            }
        }

        /// <summary>
        /// The minimum draft at the given slice.
        /// </summary>
        public double Draft
        {
            get { return _draft; }
            set 
            {
                _draft = value;
                RaiseNotifyPersistablePropertyChanged("Draft");
            }
        }
        #endregion

        #region IFenleLioSerializable

        #region SimpleTypeMembers
        /// <summary>
        /// Deserializes a simple types members from the provided reader.
        /// </summary>
        /// <param name="reader">The reader.</param>
        public override void DeserializeSimpleTypeMembers(IFenleLioSimpleTypeReader reader)
        {
            base.DeserializeSimpleTypeMembers(reader);

            Double dblValue;
            // Each value is overwritten only when its key is present, so missing keys keep the
            // constructor defaults.
            if (reader.ReadValue("area", out dblValue))
            {
                _area = dblValue;
            }

            if (reader.ReadValue("waterlineBeam", out dblValue))
            {
                _waterlineBeam = dblValue;
            }

            if (reader.ReadValue("maxSubmergedBeam", out dblValue))
            {
                _maxSubmergedBeam = dblValue;
            }

            if (reader.ReadValue("maxUprightBeam", out dblValue))
            {
                _maxUprightBeam = dblValue;
            }

            if (reader.ReadValue("draft", out dblValue))
            {
                _draft = dblValue;
            }

        } // end of DeserializeSimpleTypeMembers

        /// <summary>
        /// Serializes a type's simple members to the provided writer.
        /// </summary>
        /// <param name="writer">The writer.</param>
        public override void SerializeSimpleTypeMembers(IFenleLioSimpleTypeWriter writer)
        {
            base.SerializeSimpleTypeMembers(writer);

            // All five values are always written, including a negative-infinity upright beam.
            writer.WriteValue("area", _area);
            writer.WriteValue("waterlineBeam", _waterlineBeam);
            writer.WriteValue("maxSubmergedBeam", _maxSubmergedBeam);
            writer.WriteValue("maxUprightBeam", _maxUprightBeam);
            writer.WriteValue("draft", _draft);
            
        }// end of SerializeSimpleTypeMembers
        #endregion SimpleTypeMembers
        #endregion
    }// end of Class StripTheorySectionProperties
}
