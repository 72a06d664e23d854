/*
 * Holds the vessel dimensions, water density and gravity used to nondimensionalize hydrodynamic
 * results, together with descriptive text about the vessel and the calculation. The parameterless
 * constructor leaves every number at zero. The two parametric constructors reject any argument
 * that is not positive; the shorter one leaves beam and draft at zero and takes standard gravity.
 * The numeric values have no setters and change only through a constructor or through
 * deserialization, while the text fields can be set freely. The derived quantities Vol, CB, L2B
 * and B2D return 0 instead of dividing by zero.
 */
using System;

using FenleLio.Framework;

namespace Norsavan.ProductModel
{
    public class NondimParameters : PersistableBase, IImmutable
    {
        /// <summary>
        /// When non-empty, this overrides the name composed from vessel name and loading condition.
        /// </summary>
        string _customName;
        string _vesselName;
        string _loadCond;
        string _codeName;		// "SEAWAY", "Nemoh", "WAMIT", etc.
        string _calcDate;		// hydro deriv calc date. Used to identify analysis project name.
        string _notes;
        double _rho;		// water density.
        double _g;				// graviational acceleration.
        double _length;		// Length between perpendiculars.
        double _beam;			// Beam 
        double _draft;			// Draft 
        double _mass;			// mass

        public NondimParameters()
        {
            _customName = string.Empty;
            _vesselName = "Ship";
            _loadCond = "";
            _codeName = "Unknown";
            // Defaults to the current local time, formatted with DateTime.ToString, so the text
            // depends on the current culture.
            _calcDate = System.DateTime.Now.ToString();
            _notes = string.Empty;
            // With all numbers zero, the guards in Vol, CB, L2B and B2D make every derived value
            // 0.
            _length = 0.0;
            _beam = 0.0;
            _draft = 0.0;
            _mass = 0.0;
            _rho = 0.0;
            _g = 0.0;
        }

        public NondimParameters(double length, double mass, double rho)
        {
            // Beam and draft are not supplied here and stay 0, so CB, L2B and B2D all return 0 for
            // this instance.
            if (length <= 0 || mass <= 0 || rho <= 0)
                throw new ArgumentException("Nondimensional parameters must all be greater than zero");

            _customName = string.Empty;
            _vesselName = "Ship";
            _loadCond = "";
            _codeName = "Unknown";
            _calcDate = System.DateTime.Now.ToString();
            _notes = string.Empty;
            _length = length;
            _beam = 0.0;
            _draft = 0.0;
            _mass = mass;
            _rho = rho;
            // Gravity comes from Gravity.StandardG rather than from an argument.
            _g = Gravity.StandardG;
        }

        public NondimParameters(double length, double beam, double draft, double mass,
            double rho, double g)
        {
            if (length <= 0 || beam <= 0 || draft <= 0 || mass <= 0 || rho <= 0 || g <= 0)
                throw new ArgumentException("Nondimensional parameters must all be greater than zero");

            _customName = string.Empty;
            _vesselName = "Ship";
            _loadCond = "";
            _codeName = "Unknown";
            _calcDate = System.DateTime.Now.ToString();
            _notes = string.Empty;
            _length = length;
            _beam = beam;
            _draft = draft;
            _mass = mass;
            _rho = rho;
            _g = g;
        }

        public NondimParameters(NondimParameters other)
        {
            // A null source throws ArgumentException before any field is read.
            if (other == null)
                throw new ArgumentException("Copy constructor object cannot be null");

            _customName = other._customName;
            _vesselName = other._vesselName;
            _loadCond = other._loadCond;
            _codeName = other._codeName;
            _calcDate = other._calcDate;
            _length = other._length;
            _beam = other._beam;
            _draft = other._draft;
            _mass = other._mass;
            _rho = other._rho;
            _g = other._g;
        }

        public bool Equals(NondimParameters other)
        {
            // FullName is compared rather than Name, so a custom name does not affect equality,
            // and Date and Notes are ignored. The doubles are compared exactly.
            return (FullName == other.FullName &&
                    CodeName == other.CodeName &&
                    Length == other.Length &&
                    Beam == other.Beam &&
                    Draft == other.Draft &&
                    Mass == other.Mass &&
                    Rho == other.Rho &&
                    G == other.G);
        }

        public string Name
        {
            get
            {
                // A custom name wins; otherwise defaults produce "Ship " with a trailing space,
                // because the loading condition is empty.
                if (!string.IsNullOrEmpty(_customName))
                    return _customName;

                return FullName;
            }
            set { _customName = value; }
        }

        private string FullName { get { return VesselName + " " + LoadingCondition; } }

        public string VesselName { get { return _vesselName; } set { _vesselName = value; } }
        public string LoadingCondition { get { return _loadCond; } set { _loadCond = value; } }

        public string CodeName { get { return _codeName; } set { _codeName = value; } }
        public string Date { get { return _calcDate; } set { _calcDate = value; } }
        public string Notes { get { return _notes; } set { _notes = value; } }

        public double Rho { get { return _rho; } }
        public double G { get { return _g; } }
        public double Length { get { return _length; } }
        public double Beam { get { return _beam; } }
        public double Draft { get { return _draft; } }
        public double Mass { get { return _mass; } }

        public double Vol
        {
            get
            {
                // Vol is mass over density; for example, 1,025,000 kg at 1025 kg/m³ gives 1000 m³.
                if (_rho == 0.0f) return 0.0;
                return _mass / _rho;
            }
        }

        public double CB
        {
            get
            {
                if (_length == 0.0 || _beam == 0.0 || _draft == 0.0) return 0.0;
                // CB is Vol divided by L·B·T; for example, Vol 1000 with L 50, B 10 and T 4 gives
                // 1000/2000 = 0.5. When rho is zero, Vol is 0, so CB is 0 as well.
                return Vol / (_length * _beam * _draft);
            }
        }

        public double L2B
        {
            get
            {
                if (_beam == 0.0) return 0.0;
                // For example, L 50 and B 10 give 5.
                return _length / _beam;
            }
        }

        public double B2D
        {
            get
            {
                if (_draft == 0.0) return 0.0;
                // For example, B 10 and T 4 give 2.5.
                return _beam / _draft;
            }
        }

        #region ISerializableSimpleTypeMembers Members
        public override void SerializeSimpleTypeMembers(IFenleLioSimpleTypeWriter writer)
        {
            // The base members are written first, and every key used below must match the
            // corresponding key read in DeserializeSimpleTypeMembers.
            base.SerializeSimpleTypeMembers(writer);

            // Only the custom name is stored under "Name", not the composed FullName.
            writer.WriteValue("Name", _customName);
            writer.WriteValue("VesselName", _vesselName);
            writer.WriteValue("LoadingCondition", _loadCond);
            writer.WriteValue("CodeName", _codeName);
            writer.WriteValue("Date", _calcDate);
            writer.WriteValue("WaterDensity", _rho);
            writer.WriteValue("Gravity", _g);
            writer.WriteValue("Mass", _mass);
            writer.WriteValue("Length", _length);
            writer.WriteValue("Beam", _beam);
            writer.WriteValue("Draft", _draft);
        }

        public override void DeserializeSimpleTypeMembers(IFenleLioSimpleTypeReader reader)
        {
            base.DeserializeSimpleTypeMembers(reader);

            // A field is overwritten only when the reader reports its key as present; any other
            // field keeps the value the instance already had.
            string stringVal = string.Empty;
            if (reader.ReadValue("Name", out stringVal)) { _customName = stringVal; }
            if (reader.ReadValue("VesselName", out stringVal)) { _vesselName = stringVal; }
            if (reader.ReadValue("LoadingCondition", out stringVal)) { _loadCond = stringVal; }
            if (reader.ReadValue("CodeName", out stringVal)) { _codeName = stringVal; }
            if (reader.ReadValue("Date", out stringVal)) { _calcDate = stringVal; }

            double val = 0.0;
            // Values read here bypass the greater-than-zero check that the constructors apply, so
            // a stored zero brings back the zero-guarded derived values.
            if (reader.ReadValue<double>("WaterDensity", out val)) { _rho = val; }
            if (reader.ReadValue<double>("Gravity", out val)) { _g = val; }
            if (reader.ReadValue<double>("Mass", out val)) { _mass = val; }
            if (reader.ReadValue<double>("Length", out val)) { _length = val; }
            if (reader.ReadValue<double>("Beam", out val)) { _beam = val; }
            if (reader.ReadValue<double>("Draft", out val)) { _draft = val; }
        }
        #endregion

    }
}
