using System;
using System.Xml;
using System.Xml.Schema;
using System.ComponentModel;
using System.Globalization;

namespace FenleLio.Framework
{
    /// <summary>
    /// An offset specification that provides magnitude-sensitive information for display purposes. A UnitPreferences is dependent on its current value in order
    /// to display properly.
    /// </summary>
    public class UnitPreference
    {
        public UnitPreference()
        {
            // The default threshold of 0 means any magnitude qualifies.
            _dimensionName = "None";
            _threshold = 0;
            _qualifedUnitName = "";
            _formatString = "#";
        }
        
        public UnitPreference(XmlElement elUnitPreference)
            : this()
        {
            if (elUnitPreference.HasAttribute("dimensionName"))
            {
                _dimensionName = elUnitPreference.GetAttribute("dimensionName");
            }
            if (elUnitPreference.HasAttribute("qualifiedUnitName"))
            {
                _qualifedUnitName = elUnitPreference.GetAttribute("qualifiedUnitName");
            }
            if (elUnitPreference.HasAttribute("formatString"))
            {
                _formatString = elUnitPreference.GetAttribute("formatString");
            }
            if (elUnitPreference.HasAttribute("threshold"))
            {
                // A value that fails to parse sets the threshold to 0 rather than keeping an
                // error.
                if (!double.TryParse(elUnitPreference.GetAttribute("threshold"), NumberStyles.Float, CultureInfo.InvariantCulture, out _threshold))
                {
                    double.TryParse(elUnitPreference.GetAttribute("threshold"), out _threshold);
                }
            }
        }
        /// <summary>
        /// Copy Constructor
        /// </summary>
        /// <param name="other"><see cref="UnitPreference"/> to copy.</param>
        public UnitPreference(UnitPreference other)
        {
            this._dimensionName = other._dimensionName;
            this._qualifedUnitName = other._qualifedUnitName;
            this._formatString = other._formatString;
            this._threshold = other._threshold;
        }
        public UnitPreference(string dimensionName, string qualifiedUnitName, string formatString, double threshold)
        {
            _dimensionName = dimensionName;
            _qualifedUnitName = qualifiedUnitName;
            _formatString = formatString;
            _threshold = threshold;
        }

        /// <summary>
        /// Gets the name of the dimensions (e.g., Length, Velocity, etc.) corresponding to this unit preference.
        /// </summary>
        public string DimensionName
        {
            get { return _dimensionName; }
        }
        private string _dimensionName;

        /// <summary>
        /// Gets the name of the default unit scale (e.g., "m", "Ma", "in", etc.) for the specified dimension.
        /// </summary>
        public string QualifiedUnitName
        {
            get { return _qualifedUnitName; }
        }
        private string _qualifedUnitName;
        
        #region Overridden Method
        /// <summary>
        /// Gets whether this unit is equal to another.
        /// </summary>
        /// <param name="other">Object to compare with this instance.</param>
        /// <returns>
        /// 	<c>true</c> if the specified <see cref="T:System.Object"/> is equal to this instance; otherwise, <c>false</c>.
        /// </returns>
        public override bool Equals(object other)
        {
            UnitPreference unit = other as UnitPreference;
            if (unit == null)
            {
                return false;
            }
            // Format is left out of equality and the hash, so two preferences differing only in
            // format string are equal.
            return unit.DimensionName == DimensionName && unit.QualifiedUnitName == QualifiedUnitName && unit.Threshold == Threshold;
        }
        /// <summary>
        /// Hashcode implementation.
        /// </summary>
        /// <returns>A hashcode value.</returns>
        public override int GetHashCode()
        {
            // The hash is built from the same three fields as Equals, so equal objects get equal
            // hashes.
            return (DimensionName + QualifiedUnitName + Threshold.ToString()).GetHashCode();
        }
        #endregion Overridden Methods

        #region Serialization Overrides
        /// <summary>
        /// Saves the <see cref="UnitPreference" /> to an XmlElement.
        /// </summary>
        /// <param name="elSection"> The node to save this data to.</param>
        public void SaveToConfig(XmlElement elSection)
        {
            XmlElement elUnitPreference = elSection.OwnerDocument.CreateElement("UnitPreference");
            elUnitPreference.SetAttribute("dimensionName", _dimensionName.ToString());
            elUnitPreference.SetAttribute("qualifiedUnitName", _qualifedUnitName);
            elUnitPreference.SetAttribute("formatString", _formatString);
            // A threshold of 0 or less is not written; on load the attribute is missing and the
            // default 0 is used, so a negative threshold becomes 0 after a round trip.
            if (_threshold > 0)
            {
                // The threshold is written with the invariant culture, and the constructor
                // parses it with the invariant culture first, so files move between cultures.
                elUnitPreference.SetAttribute("threshold", _threshold.ToString("R", CultureInfo.InvariantCulture));
            }
            elSection.AppendChild(elUnitPreference);
        }
        #endregion


        #region Propertygrid Datacontracts
        [Description("Format string to be used for displaying unit values of this type. See .Net FormatString for more info.")]
        public string Format
        {
            get { return _formatString; }
            set { _formatString = value; }
        }
        private string _formatString;


        [Description("The minimum magnitude (in SI units) that must be met or exceeded for this UnitPreference to be applicable.")]
        public double Threshold
        {
            get { return _threshold; }
            set { _threshold = value; }
        }
        private double _threshold;
        #endregion Propertygrid Datacontracts
    }
}
