namespace FenleLio.Framework
{
    /// <summary>
    /// Relation to SI: si = (value - Offset) * ToSI. For example, with ToSI 0.0254 and Offset 0, 10
    /// in gives 0.254 m.
    /// </summary>
    public class UnitDefinition
    {
        /// <summary>
        /// Gets the name of the dimension used for selection of this unit.
        /// </summary>
        private string _dimensionName;

        /// <summary>
        /// Gets the name of this unit.
        /// </summary>
        private string _unitName;

        /// <summary>
        /// Gets the symbol used to represent this unit.
        /// </summary>
        private string _symbol;

        /// <summary>
        /// Gets or sets the multiplier used to convert <see cref="DimensionName"/> values to metris format.
        /// </summary>
        private double _toSI;

        /// <summary>
        /// Gets the offset magnitude to be added to an SI unit for the specified dimension value.
        /// </summary>
        private double _offset;

        /// <summary>
        /// Gets whether the unit is the preferred unit for its system.
        /// </summary>
        private bool _isPreferred;

        /// <summary>
        /// Initializes a new instance of the <see cref="UnitDefinition"/> class.
        /// </summary>
        public UnitDefinition()
        {
            // The defaults, ToSI 1 and Offset 0, make both conversions the identity.
            _dimensionName = "None";
            _unitName = string.Empty;
            _symbol = string.Empty;
            _offset = 0;
            _toSI = 1;
            _isPreferred = false;
        }
        /// <summary>
        /// Initializes a new instance of the <see cref="UnitDefinition"/> class.
        /// </summary>
        /// <param name="dimensionName">Name of the dimension.</param>
        /// <param name="unitName">Name of the unit.</param>
        /// <param name="symbol">The symbol.</param>
        /// <param name="offset">Magnitude of offset from SI unit.</param>
        /// <param name="toSI">The multiplier to convert this unit's dimension value to its SI equivalent.</param>
        /// <param name="isPreferred">Unit preferred status.</param>
        public UnitDefinition(string dimensionName, string unitName, string symbol, double offset, double toSI, bool isPreferred)
        {
            // The parameter order is offset then toSI, the reverse of AddDefinition, so the two
            // calls must not be mixed up.
            _dimensionName = dimensionName;
            _unitName = unitName;
            _symbol = symbol;
            _toSI = toSI;
            _offset = offset;
            _isPreferred = isPreferred;
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="UnitDefinition"/> class. Preferred status is false and offset is zero.
        /// </summary>
        /// <param name="dimensionName">Name of the dimension.</param>
        /// <param name="unitName">Name of the unit.</param>
        /// <param name="symbol">The symbol.</param>
        /// <param name="toSI">The multiplier to convert this unit's dimension value to its SI equivalent.</param>
        public UnitDefinition(string dimensionName, string unitName, string symbol, double toSI)
        {
            _dimensionName = dimensionName;
            _unitName = unitName;
            _symbol = symbol;
            _toSI = toSI;
            _offset = 0;
            _isPreferred = false;
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="UnitDefinition"/> class.
        /// </summary>
        /// <param name="other">The other.</param>
        public UnitDefinition(UnitDefinition other)
        {
            _dimensionName = other._dimensionName;
            _unitName = other._unitName;
            _symbol = other._symbol;
            _toSI = other._toSI;
            _offset = other._offset;
            _isPreferred = other._isPreferred;
        }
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

        /// <summary>
        /// Gets or sets the name of the unit.
        /// </summary>
        /// <value>The name of the unit.</value>
        public string UnitName
        {
            get
            {
                return _unitName;
            }
            set
            {
                _unitName = value;
            }
        }

        /// <summary>
        /// Gets or sets the symbol.
        /// </summary>
        /// <value>The symbol.</value>
        public string Symbol
        {
            get
            {
                return _symbol;
            }
            set
            {
                _symbol = value;
            }
        }

        /// <summary>
        /// Gets or sets to SI.
        /// </summary>
        /// <value>To SI.</value>
        public double ToSI
        {
            get
            {
                return _toSI;
            }
            set
            {
                _toSI = value;
            }
        }

        /// <summary>
        /// Gets the offset.
        /// </summary>
        public double Offset
        {
            get
            {
                return _offset;
            }
            set
            {
                _offset = value;
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether this instance is preferred.
        /// </summary>
        /// <value><c>true</c> if this instance is preferred; otherwise, <c>false</c>.</value>
        public bool IsPreferred
        {
            get
            {
                return _isPreferred;
            }
            set
            {
                _isPreferred = value;
            }
        }

        /// <summary>
        /// Converts the specified default unit value wrt offset and toSI into a new unit value.
        /// </summary>
        /// <param name="siValue">Default unit base value.</param>
        /// <returns>A value.</returns>
        public double ConvertFromSI(double siValue)
        {
            // This is the inverse of ConvertToSI: divide by the multiplier, then add the offset.
            // For example, with ToSI 1 and Offset 273.15, an SI value of 0 gives 273.15. A ToSI of
            // zero gives infinity or NaN.
            return (siValue / _toSI) + _offset;
        }

        /// <summary>
        /// Converts the specified value to its SI equivalent.
        /// </summary>
        /// <param name="value">Value to be converted.</param>
        /// <returns>The value in SI units.</returns>
        public double ConvertToSI(double value)
        {
            // The offset is removed before scaling, so the offset is expressed in this unit, not
            // in SI.
            return (value - this.Offset) * this.ToSI;
        }

        /// <summary>
        /// Returns the time derivative of this unit, wrt the input unit attribute.
        /// </summary>
        /// <param name="ua">A <see cref="UnitAttribute" />.</param>
        /// <returns>
        /// A <see cref="UnitAttribute" />.
        /// </returns>
        public static UnitAttribute TimeDerivativeOfUnit(UnitAttribute ua)
        {
            // Dimensions are matched by the enum member name; any dimension not listed here gives
            // null.
            if (ua.DimensionName == BaseDimension.Length.ToString())
            {
                return new UnitAttribute(DerivedDimension.Velocity);
            }
            if (ua.DimensionName == DerivedDimension.PlaneAngle.ToString())
            {
                return new UnitAttribute(DerivedDimension.AngularVelocity);
            }
            if (ua.DimensionName == DerivedDimension.AngularVelocity.ToString() || ua.DimensionName == DerivedDimension.RotationalSpeed.ToString())
            {
                return new UnitAttribute(DerivedDimension.AngularAcceleration);
            }
            if (ua.DimensionName == DerivedDimension.Velocity.ToString() || ua.DimensionName == DerivedDimension.LinearSpeed.ToString())
            {
                return new UnitAttribute(DerivedDimension.Acceleration);
            }
            if (ua.DimensionName == DerivedDimension.Force.ToString())
            {
                // No dimension here is a force per time (a power is a force times a velocity), so
                // a force's rate gets no units, as an unlisted dimension's does.
                return null;
            }
            if (ua.DimensionName == DerivedDimension.Area.ToString())
            {
                return new UnitAttribute(DerivedDimension.KinematicViscosity);
            }
            return null;
        }
    }
}
