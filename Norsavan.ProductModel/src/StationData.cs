/*
 * Holds one hull station's longitudinal location, immersed sectional area and immersed girth,
 * together with the identifier of the section it came from. The values come from a section cut by
 * a water plane, from explicit numbers, or from the saved simple members, which are stored under
 * object version 1.0.
 */
using System;
using System.Globalization;
using FenleLio.Math;
using FenleLio.ProductModel;
using FenleLio.Framework;
using FenleLio.Geometry;

namespace Norsavan.ProductModel
{
    public class StationData : PersistableBase
    {
        public StationData()
        {
            Location = 0;
            ImmersedArea = 0;
            ImmersedGirth = 0;
            _hydrostaticsGuid = Guid.Empty;
        }

        /// <summary>
        /// Location is the section's plane constant. Area and girth come from the section's
        /// properties below the given water plane, and the moment outputs are discarded.
        /// </summary>
        public StationData(ISection section, Plane waterPlane)
		{
			Location = section.PlaneConstant;
            _hydrostaticsGuid = section.SectionId; 
            ImmersedArea = 0;
            ImmersedGirth = 0;
            section.GetSectionProperties(waterPlane, out double area, out double momentX, out double momentZ, out _, out double girth, out _, out _);
			ImmersedArea = area;
            // This adds to the zero set above, so the girth equals this section's girth.
            ImmersedGirth += girth;
        }

        public StationData(double location, double immersedArea, double immersedGirth, Guid hydroGuid)
		{
			Location = location;
			ImmersedArea = immersedArea;
            ImmersedGirth = immersedGirth;
            _hydrostaticsGuid = hydroGuid;
		}
        public double Location { get; private set; }
		public double ImmersedArea { get; private set; }
		public double ImmersedGirth { get; private set; }
        /// <summary>
        /// Formatted as hyphenated 32-digit text with the invariant culture; an empty Guid gives an
        /// empty string instead of a run of zeros.
        /// </summary>
        public string HydrostaticsID 
            => _hydrostaticsGuid != Guid.Empty ? _hydrostaticsGuid.ToString("D", CultureInfo.InvariantCulture) : "";

        public override string CurrentObjectVersion => new Version(1,0).ToString();

        private Guid _hydrostaticsGuid;

        #region Serialization
        public override void SerializeSimpleTypeMembers(IFenleLioSimpleTypeWriter writer)
        {
            base.SerializeSimpleTypeMembers(writer);
            writer.WriteValue("Location", Location);
            writer.WriteValue("ImmersedArea", ImmersedArea);
            writer.WriteValue("ImmersedGirth", ImmersedGirth);
            writer.WriteValue("HydrostaticsGuid", _hydrostaticsGuid);
        }


        /// <summary>
        /// A value missing from the stored data leaves its property unchanged, for example at zero
        /// after the default constructor.
        /// </summary>
        public override void DeserializeSimpleTypeMembers(IFenleLioSimpleTypeReader reader)
        {
            base.DeserializeSimpleTypeMembers(reader);
            double newValue;
            if (reader.ReadValue("Location", out newValue))
            {
                Location = newValue;
            }
            if (reader.ReadValue("ImmersedArea", out newValue))
            {
                ImmersedArea = newValue;
            }
            if (reader.ReadValue("ImmersedGirth", out newValue))
            {
                ImmersedGirth = newValue;
            }
            Guid hydrostaticsGuid = default;
            if (reader.ReadValue("HydrostaticsGuid", ref hydrostaticsGuid))
            {
                _hydrostaticsGuid = hydrostaticsGuid;
            }
        }

        #endregion
		
    }
}
