using System;
using System.Xml.Schema;

namespace FenleLio.Framework
{   
    /// <summary>
    /// Used to configure the default unit dimension of the associated property.
    /// </summary>
    public class UnitAttribute : Attribute, IFenleLioSerializable
    {
        /// <summary>
        /// Name of the dimension for the associated property.
        /// </summary>
        private string _dimensionName;
        
        #region Constructors

        /// <summary>
        /// Initializes a new instance of the <see cref="UnitAttribute"/> class.
        /// </summary>
        public UnitAttribute()
        {
            // "None" is the dimension name used when nothing is given; UnitDefinition uses the
            // same default.
            _dimensionName = "None";
        }
        
        /// <summary>
        /// Initializes a new instance of the <see cref="UnitAttribute"/> class.
        /// </summary>
        /// <param name="dimension">Name of the unit dimension.</param>
        public UnitAttribute(string dimension)
        {
            _dimensionName = dimension;
        }
        
        /// <summary>
        /// Initializes a new instance of the <see cref="UnitAttribute"/> class.
        /// </summary>
        /// <param name="attribute">Attribute to copy.</param>
        public UnitAttribute(UnitAttribute attribute)
        {
            _dimensionName = attribute.DimensionName;
        }
        
        /// <summary>
        /// Initializes a new instance of the <see cref="UnitAttribute"/> class.
        /// </summary>
        /// <param name="unitDefinition">The unit definition.</param>
        public UnitAttribute(UnitDefinition unitDefinition)
        {
            _dimensionName = unitDefinition.DimensionName;
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="UnitAttribute"/> class.
        /// </summary>
        /// <param name="baseDimension">The base dimension.</param>
        public UnitAttribute(BaseDimension baseDimension)
        {
            // The enum member name is used as the dimension name, so renaming a member changes
            // which dimension the attribute refers to.
            _dimensionName = baseDimension.ToString();
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="UnitAttribute"/> class.
        /// </summary>
        /// <param name="derivedDimension">The derived dimension.</param>
        public UnitAttribute(DerivedDimension derivedDimension)
        {
            _dimensionName = derivedDimension.ToString();
        }
        #endregion Constructors

        #region Properties

        /// <summary>
        /// Gets or sets the name of the dimension.
        /// </summary>
        /// <value>The name of the dimension.</value>
        public string DimensionName
        {
            get
            {
                return _dimensionName;
            }
            set
            {
                _dimensionName = value;
            }
        }

        #endregion Properties

        #region IFenleLioSerializable Members

        public XmlSchema GetSchema()
        {
            return null;
        }

        public void DeserializeSimpleTypeMembers(IFenleLioSimpleTypeReader reader)
        {
            string dimensionName;
            reader.ReadValue("dimensionName", out dimensionName);
            
            // A missing or empty stored value keeps the current name instead of clearing it.
            if (!string.IsNullOrEmpty(dimensionName))
            {
                _dimensionName = dimensionName;
            }
        }

        public void DeserializeCompoundTypeMembers(IFenleLioCompoundTypeReader reader)
        {

        }

        public void PreDeserialize()
        {

        }

        public void PostDeserialize()
        {

        }

        public void SerializeSimpleTypeMembers(IFenleLioSimpleTypeWriter writer)
        {
            // The key must match the one read in DeserializeSimpleTypeMembers.
            writer.WriteValue("dimensionName", _dimensionName);
        }

        public void SerializeCompoundTypeMembers(IFenleLioCompoundTypeWriter writer)
        {

        }
        #endregion IFenleLioSerializable Members
    }

}
