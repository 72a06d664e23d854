using System;
using System.Collections.Generic;
using System.Linq;
using FenleLio.Framework;

namespace Pritatia.Utilities
{
    /// <summary>
    /// The plug-in's units: a catalogue of units per dimension, named unit systems that pick one unit
    /// per dimension, and conversions between SI (the values the model and the analyses hold) and the
    /// units the current system shows. Quantities are named the way the forms name them ("length",
    /// "plane angle", "PlaneAngle", "Weight" ...) or by <see cref="BaseDimension"/> and
    /// <see cref="DerivedDimension"/>.
    /// </summary>
    public partial class UnitsManager
    {
        /// <summary>
        /// System names are the enum member names. The custom system's name is its member name,
        /// which SetUnits also accepts as "Custom".
        /// </summary>
        public static readonly string SISystem = StandardUnitSystem.SI.ToString();
        public static readonly string USSystem = StandardUnitSystem.US.ToString();
        public static readonly string CustomSystem = StandardUnitSystem.RPINetUnitSystem.ToString();

        /// <summary>
        /// Weights are forces held in newtons: a weight unit's factor is its mass in kilograms
        /// times G0, so "t" is 1000 × G0 N.
        /// </summary>
        private const double G0 = OrcaManager.StandardGravity;
        /// <summary>
        /// The international definitions: a foot is 0.3048 m and a pound 0.45359237 kg. Every US
        /// factor below is built from these two.
        /// </summary>
        private const double Foot = 0.3048;
        internal const double Pound = 0.45359237;

        private static UnitsManager singleton;

        /// <summary>
        /// Keys are lower-case, either spaced or with the spaces removed. Every value must be a
        /// dimension name used in the catalogue, or lookups find no units.
        /// </summary>
        private static readonly Dictionary<string, string> aliases = new Dictionary<string, string>
        {
            { "angle", "plane angle" }, { "planeangle", "plane angle" }, { "heel angle", "plane angle" }, { "heelangle", "plane angle" },
            { "velocity", "speed" }, { "linear speed", "speed" }, { "linearspeed", "speed" },
            { "force", "weight" }, { "displacement", "weight" },
            { "massdensity", "density" }, { "mass density", "density" },
            { "weightdensity", "weight density" },
            { "momentofinertia", "moment of inertia" }, { "area moment of inertia", "moment of inertia" }, { "second moment of inertia", "moment of inertia" },
            { "massmomentofinertia", "mass moment of inertia" },
            { "volumepermass", "volume per mass" },
            { "kinematic viscosity", "viscosity" }, { "kinematicviscosity", "viscosity" },
            { "torque", "moment" }, { "currency", "cost" }, { "money", "cost" }, { "distance", "length" }
        };

        /// <summary>
        /// Each unit gives its size in SI: a foot is 0.3048 m, and a long ton weight is 2240 ×
        /// 0.45359237 = 1016.0469088 kg times G0 N. Order matters: Dimensions() lists dimensions in
        /// first-seen order, and CurrentUnit falls back to the first match. A symbol may repeat
        /// across dimensions ("t/m^3") because every lookup is made within one dimension.
        /// </summary>
        private static readonly List<UnitBasis> catalogue = new List<UnitBasis>
        {
            new UnitBasis("length", "Meter", "m", 1.0),
            new UnitBasis("length", "Millimeter", "mm", 0.001),
            new UnitBasis("length", "Centimeter", "cm", 0.01),
            new UnitBasis("length", "Foot", "ft", Foot),
            new UnitBasis("length", "Inch", "in", 0.0254),
            new UnitBasis("area", "Square meter", "m^2", 1.0),
            new UnitBasis("area", "Square foot", "ft^2", Foot * Foot),
            new UnitBasis("area", "Square inch", "in^2", 0.0254 * 0.0254),
            new UnitBasis("volume", "Cubic meter", "m^3", 1.0),
            new UnitBasis("volume", "Cubic foot", "ft^3", Foot * Foot * Foot),
            new UnitBasis("volume", "Liter", "L", 0.001),
            new UnitBasis("volume", "US gallon", "gal", 0.003785411784),
            new UnitBasis("mass", "Kilogram", "kg", 1.0),
            new UnitBasis("mass", "Metric ton", "tonne", 1000.0),
            new UnitBasis("mass", "Pound", "lbm", Pound),
            new UnitBasis("mass", "Long ton", "LTm", 2240.0 * Pound),
            new UnitBasis("weight", "Metric ton", "t", 1000.0 * G0),
            new UnitBasis("weight", "Kilonewton", "kN", 1000.0),
            new UnitBasis("weight", "Newton", "N", 1.0),
            new UnitBasis("weight", "Kilogram force", "kgf", G0),
            new UnitBasis("weight", "Pound", "lb", Pound * G0),
            new UnitBasis("weight", "Long ton", "LT", 2240.0 * Pound * G0),
            new UnitBasis("weight", "Short ton", "ST", 2000.0 * Pound * G0),
            new UnitBasis("plane angle", "Degree", "deg", Math.PI / 180.0),
            new UnitBasis("plane angle", "Radian", "rad", 1.0),
            new UnitBasis("speed", "Knot", "kt", 1852.0 / 3600.0),
            new UnitBasis("speed", "Meter per second", "m/s", 1.0),
            new UnitBasis("speed", "Foot per second", "ft/s", Foot),
            new UnitBasis("speed", "Kilometer per hour", "km/h", 1.0 / 3.6),
            new UnitBasis("speed", "Mile per hour", "mph", 1609.344 / 3600.0),
            new UnitBasis("density", "Kilogram per cubic meter", "kg/m^3", 1.0),
            new UnitBasis("density", "Metric ton per cubic meter", "t/m^3", 1000.0),
            new UnitBasis("density", "Pound per cubic foot", "lbm/ft^3", Pound / (Foot * Foot * Foot)),
            new UnitBasis("weight density", "Newton per cubic meter", "N/m^3", 1.0),
            new UnitBasis("weight density", "Metric ton per cubic meter", "t/m^3", 1000.0 * G0),
            new UnitBasis("weight density", "Pound per cubic foot", "lb/ft^3", Pound * G0 / (Foot * Foot * Foot)),
            new UnitBasis("moment", "Newton meter", "N-m", 1.0),
            new UnitBasis("moment", "Metric ton meter", "t-m", 1000.0 * G0),
            new UnitBasis("moment", "Foot long ton", "ft-LT", Foot * 2240.0 * Pound * G0),
            new UnitBasis("moment", "Foot pound", "ft-lb", Foot * Pound * G0),
            new UnitBasis("time", "Second", "s", 1.0),
            new UnitBasis("time", "Minute", "min", 60.0),
            new UnitBasis("time", "Hour", "h", 3600.0),
            new UnitBasis("acceleration", "Meter per second squared", "m/s^2", 1.0),
            new UnitBasis("acceleration", "Foot per second squared", "ft/s^2", Foot),
            new UnitBasis("moment of inertia", "Meter to the fourth", "m^4", 1.0),
            new UnitBasis("moment of inertia", "Foot to the fourth", "ft^4", Foot * Foot * Foot * Foot),
            new UnitBasis("mass moment of inertia", "Kilogram square meter", "kg-m^2", 1.0),
            new UnitBasis("mass moment of inertia", "Pound square foot", "lbm-ft^2", Pound * Foot * Foot),
            new UnitBasis("power", "Kilowatt", "kW", 1000.0),
            new UnitBasis("power", "Watt", "W", 1.0),
            new UnitBasis("power", "Horsepower", "hp", 745.69987158227022),
            new UnitBasis("pressure", "Pascal", "Pa", 1.0),
            new UnitBasis("pressure", "Kilopascal", "kPa", 1000.0),
            new UnitBasis("pressure", "Pound per square inch", "psi", 6894.757293168361),
            new UnitBasis("viscosity", "Square meter per second", "m^2/s", 1.0),
            new UnitBasis("viscosity", "Square foot per second", "ft^2/s", Foot * Foot),
            new UnitBasis("volume per mass", "Cubic meter per kilogram", "m^3/kg", 1.0),
            new UnitBasis("volume per mass", "Cubic foot per pound", "ft^3/lbm", Foot * Foot * Foot / Pound),
            new UnitBasis("angular velocity", "Radian per second", "rad/s", 1.0),
            new UnitBasis("angular velocity", "Degree per second", "deg/s", Math.PI / 180.0),
            new UnitBasis("frequency", "Hertz", "Hz", 1.0),
            new UnitBasis("cost", "Dollar", "$", 1.0),
            new UnitBasis("unitless", "None", "", 1.0)
        };

        /// <summary>
        /// Each table picks one catalogue symbol per dimension. A symbol that matches no unit of
        /// its dimension marks nothing preferred, and CurrentUnit falls back. The SI table shows t,
        /// kt and deg, not only base SI units.
        /// </summary>
        private static readonly Dictionary<string, Dictionary<string, string>> standardSystems = new Dictionary<string, Dictionary<string, string>>
        {
            {
                StandardUnitSystem.SI.ToString(), new Dictionary<string, string>
                {
                    { "length", "m" }, { "area", "m^2" }, { "volume", "m^3" }, { "mass", "kg" }, { "weight", "t" },
                    { "plane angle", "deg" }, { "speed", "kt" }, { "density", "t/m^3" }, { "weight density", "t/m^3" },
                    { "moment", "t-m" }, { "time", "s" }, { "acceleration", "m/s^2" }, { "moment of inertia", "m^4" },
                    { "mass moment of inertia", "kg-m^2" }, { "power", "kW" }, { "pressure", "kPa" }, { "viscosity", "m^2/s" },
                    { "volume per mass", "m^3/kg" }, { "angular velocity", "deg/s" }, { "frequency", "Hz" }, { "cost", "$" }, { "unitless", "" }
                }
            },
            {
                StandardUnitSystem.US.ToString(), new Dictionary<string, string>
                {
                    { "length", "ft" }, { "area", "ft^2" }, { "volume", "ft^3" }, { "mass", "lbm" }, { "weight", "LT" },
                    { "plane angle", "deg" }, { "speed", "kt" }, { "density", "lbm/ft^3" }, { "weight density", "lb/ft^3" },
                    { "moment", "ft-LT" }, { "time", "s" }, { "acceleration", "ft/s^2" }, { "moment of inertia", "ft^4" },
                    { "mass moment of inertia", "lbm-ft^2" }, { "power", "hp" }, { "pressure", "psi" }, { "viscosity", "ft^2/s" },
                    { "volume per mass", "ft^3/lbm" }, { "angular velocity", "deg/s" }, { "frequency", "Hz" }, { "cost", "$" }, { "unitless", "" }
                }
            }
        };

        private readonly Dictionary<string, string> customSystem;
        private string currentSystem = SISystem;

        public UnitsManager()
        {
            // The custom system starts as a copy of the SI table, so editing it never changes the
            // standard table.
            customSystem = new Dictionary<string, string>(standardSystems[SISystem]);
        }

        /// <summary>
        /// Copies the chosen system and the custom units of another manager.
        /// </summary>
        public UnitsManager(UnitsManager other) : this()
        {
            // this() runs first, so customSystem exists before SetUnits copies into it.
            SetUnits(other);
        }

        /// <summary>
        /// The units the plug-in shows.
        /// </summary>
        public static UnitsManager Singleton
        {
            // Created on first read and shared by every caller, so changing its system changes
            // what every form shows.
            get { return singleton ?? (singleton = new UnitsManager()); }
        }

        /// <summary>
        /// Factor applied by the caller to an SI value to show it in the current unit (1 / ToSI).
        /// </summary>
        public UnitsManager UnitScaleFactor
        {
            get { return this; }
        }

        #region Dimension names

        /// <summary>
        /// Lower-case canonical dimension name for any of the spellings the callers use.
        /// </summary>
        public static string NormalizeDimension(string dimension)
        {
            // A null or empty name is treated as unitless.
            if (string.IsNullOrEmpty(dimension))
                return "unitless";
            string key = dimension.Trim();
            // "PlaneAngle" and "MassMomentOfInertia" become "plane angle" and "mass moment of inertia".
            var spaced = new System.Text.StringBuilder();
            for (int i = 0; i < key.Length; i++)
            {
                // A space goes in only where a lower-case letter is followed by an upper-case one.
                // Runs of capitals stay whole, and "N_m" becomes "n m" once underscores are
                // replaced.
                if (i > 0 && char.IsUpper(key[i]) && char.IsLower(key[i - 1]))
                    spaced.Append(' ');
                spaced.Append(key[i]);
            }
            key = spaced.ToString().ToLowerInvariant().Replace('_', ' ');
            // The spaced key is tried first, then the key with spaces removed, so "HeelAngle" and
            // "heel angle" both reach "plane angle".
            if (aliases.TryGetValue(key, out string alias))
                return alias;
            string compact = key.Replace(" ", string.Empty);
            if (aliases.TryGetValue(compact, out alias))
                return alias;
            // An unknown name comes back normalised but unmapped. CurrentUnit then finds no units
            // and returns its placeholder.
            return key;
        }

        public static string DimensionName(BaseDimension dimension)
        {
            // The explicit cases cover members whose text would not normalise to a catalogue name.
            // Every other member falls back to NormalizeDimension.
            switch (dimension)
            {
                case BaseDimension.Length:
                case BaseDimension.length:
                case BaseDimension.LENGTH:
                case BaseDimension.Distance:
                case BaseDimension.LengthDim:
                case BaseDimension.LengthDimension:
                case BaseDimension.LinearDisplacement:
                case BaseDimension.M:
                case BaseDimension.const_0:
                    return "length";
                case BaseDimension.Mass:
                case BaseDimension.MassMedium:
                    return "mass";
                case BaseDimension.Time:
                case BaseDimension.TimeDim:
                    return "time";
                case BaseDimension.Currency:
                case BaseDimension.Cost:
                case BaseDimension.Money:
                    return "cost";
                default:
                    return NormalizeDimension(dimension.ToString());
            }
        }

        public static string DimensionName(DerivedDimension dimension)
        {
            switch (dimension)
            {
                case DerivedDimension.Area:
                case DerivedDimension.AREA:
                    return "area";
                case DerivedDimension.Force:
                case DerivedDimension.Weight:
                case DerivedDimension.N:
                case DerivedDimension.const_15:
                // The weight distribution form shows a weight density as this weight per length unit.
                case DerivedDimension.WeightDensity:
                    return "weight";
                case DerivedDimension.Angle:
                case DerivedDimension.PlaneAngle:
                case DerivedDimension.HeelAngle:
                case DerivedDimension.AngleReal:
                case DerivedDimension.AngleOfAttack:
                case DerivedDimension.HeadingAngle:
                case DerivedDimension.const_9:
                    return "plane angle";
                case DerivedDimension.Speed:
                case DerivedDimension.Velocity:
                case DerivedDimension.LinearSpeed:
                case DerivedDimension.VelocityDim:
                case DerivedDimension.const_12:
                    return "speed";
                case DerivedDimension.Density:
                case DerivedDimension.MassDensity:
                case DerivedDimension.MassDensityDim:
                    return "density";
                case DerivedDimension.Moment:
                case DerivedDimension.Torque:
                case DerivedDimension.N_m:
                    return "moment";
                case DerivedDimension.MomentOfInertia:
                case DerivedDimension.SecondMomentOfInertia:
                case DerivedDimension.AreaMomentOfInertia:
                    return "moment of inertia";
                case DerivedDimension.MassMomentOfInertia:
                case DerivedDimension.Inertia:
                    return "mass moment of inertia";
                case DerivedDimension.Acceleration:
                case DerivedDimension.AccelerationDim:
                    return "acceleration";
                case DerivedDimension.Volume:
                case DerivedDimension.CubicLength:
                    return "volume";
                case DerivedDimension.KinematicViscosity:
                case DerivedDimension.Viscosity:
                    return "viscosity";
                case DerivedDimension.Pressure:
                case DerivedDimension.PressureDim:
                    return "pressure";
                case DerivedDimension.AngularVelocity:
                case DerivedDimension.RotationalSpeed:
                case DerivedDimension.PlaneAngleRate:
                    return "angular velocity";
                default:
                    return NormalizeDimension(dimension.ToString());
            }
        }

        #endregion

        #region Systems

        /// <summary>
        /// Names of the unit systems.
        /// </summary>
        public IList<string> SystemNames()
        {
            // A new list on each call, always ordered SI, US, then custom.
            return new List<string> { SISystem, USSystem, CustomSystem };
        }

        public string CurrentSystemName
        {
            get { return currentSystem; }
            set
            {
                // The comparison is exact and case-sensitive. A null name is not in the list and
                // also throws.
                if (!SystemNames().Contains(value))
                    throw new ArgumentException("Unknown unit system '" + value + "'.");
                currentSystem = value;
            }
        }

        /// <summary>
        /// The dimensions the catalogue knows, in catalogue order.
        /// </summary>
        public IList<string> Dimensions()
        {
            // Distinct keeps the first occurrence, so the order follows the catalogue.
            return catalogue.Select(u => u.DimensionName).Distinct().ToList();
        }

        private Dictionary<string, string> SystemTable(string system)
        {
            // Returns the live custom table, so changes made through it persist.
            if (system == CustomSystem)
                return customSystem;
            // The null check is needed because Dictionary.TryGetValue throws on a null key. Null
            // and unknown names both fall back to the SI table.
            if (system != null && standardSystems.TryGetValue(system, out Dictionary<string, string> table))
                return table;
            return standardSystems[SISystem];
        }

        /// <summary>
        /// Copies the chosen system and the custom units of another manager.
        /// </summary>
        public void SetUnits(UnitsManager other)
        {
            // Without this guard, copying from itself would clear the custom table before reading
            // it and leave it empty.
            if (other == null || ReferenceEquals(other, this))
                return;
            // Cleared first so no entry absent from the other manager survives.
            customSystem.Clear();
            foreach (KeyValuePair<string, string> pair in other.customSystem)
                customSystem[pair.Key] = pair.Value;
            currentSystem = other.currentSystem;
        }

        /// <summary>
        /// Chooses a unit system; entries "dimension.unit" set the custom system's unit of each
        /// dimension named.
        /// </summary>
        public void SetUnits(string systemName, IEnumerable<string> units)
        {
            if (units != null)
            {
                foreach (string entry in units)
                {
                    // Null entries are skipped, as are entries with no dot or nothing before it.
                    // The part after the first dot is stored without checking it against the
                    // catalogue.
                    int dot = entry == null ? -1 : entry.IndexOf('.');
                    if (dot <= 0)
                        continue;
                    // Entries are written before the system switch and are kept even when the
                    // chosen system is SI or US.
                    customSystem[NormalizeDimension(entry.Substring(0, dot))] = entry.Substring(dot + 1);
                }
            }
            // "Custom" names the custom system, whatever its catalogue name.
            if (systemName == "Custom")
                systemName = CustomSystem;
            // A null or empty name keeps the current system. An unknown name throws, but only
            // after the custom entries have already been written.
            if (!string.IsNullOrEmpty(systemName))
                CurrentSystemName = systemName;
        }

        /// <summary>
        /// Sets the custom system's unit for each dimension from the given units.
        /// </summary>
        public void SetCustomUnits(IEnumerable<UnitBasis> units)
        {
            // When two units share a dimension, the later one wins. Their symbols are stored as
            // given.
            foreach (UnitBasis unit in units)
                customSystem[NormalizeDimension(unit.DimensionName)] = unit.Symbol;
        }

        #endregion

        #region Units

        /// <summary>
        /// All units of a dimension, the one the current system shows marked as preferred.
        /// </summary>
        public IList<UnitBasis> UnitsOfDimension(string dimension, string system)
        {
            string key = NormalizeDimension(dimension);
            // preferred stays null when the system has no entry for the dimension, so no unit is
            // marked.
            SystemTable(system).TryGetValue(key, out string preferred);
            var list = new List<UnitBasis>();
            foreach (UnitBasis unit in catalogue)
            {
                if (unit.DimensionName != key)
                    continue;
                // Preference is set on a new instance, never on the shared catalogue entry.
                list.Add(new UnitBasis(unit) { Preference = unit.Symbol == preferred });
            }
            return list;
        }

        /// <summary>
        /// The unit the current system shows for a dimension; the SI unit when the dimension is
        /// unknown to the system.
        /// </summary>
        public UnitBasis CurrentUnit(string dimension)
        {
            string key = NormalizeDimension(dimension);
            IList<UnitBasis> units = UnitsOfDimension(key, currentSystem);
            // Fallback order: the preferred unit, then the unit with factor exactly 1.0 (the SI
            // unit), then the first in catalogue order.
            UnitBasis unit = units.FirstOrDefault(u => u.Preference) ?? units.FirstOrDefault(u => u.ToSI == 1.0) ?? units.FirstOrDefault();
            // For a dimension with no catalogue units, a placeholder named after the key is
            // returned. It has an empty symbol and a factor of 1.0.
            return unit ?? new UnitBasis(key, key, string.Empty, 1.0);
        }

        /// <summary>
        /// Finds a unit of the dimension by symbol or name; null when there is none.
        /// </summary>
        public UnitBasis FindUnit(string dimension, string symbolOrName)
        {
            string key = NormalizeDimension(dimension);
            // The first match in catalogue order wins. Symbol and name are both compared ignoring
            // case, so "metric ton" finds "tonne" under mass.
            return catalogue.FirstOrDefault(u => u.DimensionName == key &&
                (string.Equals(u.Symbol, symbolOrName, StringComparison.OrdinalIgnoreCase) || string.Equals(u.UnitName, symbolOrName, StringComparison.OrdinalIgnoreCase)));
        }

        /// <summary>
        /// Symbol of the current unit of a dimension.
        /// </summary>
        public string Label(string dimension)
        {
            return CurrentUnit(dimension).Symbol;
        }

        /// <summary>
        /// An SI value in the current unit of the dimension.
        /// </summary>
        public double ToDisplay(string dimension, double value)
        {
            // In the US system a length of 3.048 m shows as 10 ft, since a foot is 0.3048 m.
            return CurrentUnit(dimension).ConvertFromSI(value);
        }

        /// <summary>
        /// A value in the current unit of the dimension, in SI.
        /// </summary>
        public double FromDisplay(string dimension, double value)
        {
            // In the US system, 10 typed as a length gives 3.048 m.
            return CurrentUnit(dimension).ConvertToSI(value);
        }

        #endregion
    }
}
