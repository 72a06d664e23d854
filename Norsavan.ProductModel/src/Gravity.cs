using System;
using System.ComponentModel;
using FenleLio.Framework;
using FenleLio.Geometry;
using FenleLio.Math;
using FenleLio.ProductModel;

namespace Norsavan.ProductModel
{
    /// <summary>
    /// Gravitational field generated at the origin by a spherical body centered at the origin.
    /// For purposes of modeling hydrodynamic interactions with free surfaces, gravity is
    /// taken to mean the gravitational field superimposed on a rotating frame (which does
    /// not exist inside the structure). See Cengel&Manning Fluid Mechanics Chapter 10.
    /// </summary>
    [TypeConverter(typeof(GravityConverter))]
    public class Gravity : PersistableBase, IElement
    {
        #region Constructors
        private Vector3DVal _gravityReference;
        private Point3DVal _origin;

        /// <summary>
        /// Standard earth gravitational constant.
        /// @date 4/8/2013 - see http://en.wikipedia.org/wiki/Gravity.
        /// </summary>
        public static double StandardG
        {
            get
            {
                // Standard gravity, in m/s^2.
                return 9.80665;
            }
        }

        /// <summary>
        /// Radius of the Earth given the standard gravity constant on the surface.
        /// @date 10/31/2012
        /// </summary>
        public static double EarthRadius
        {
            get
            {
                // Equatorial Earth radius, in metres.
                return 6.378137e6;
            }
        }

        /// <summary>
        /// http://en.wikipedia.org/wiki/Earth_mass
        /// </summary>
        public static double EarthMass
        {
            get
            {
                // From g = G*M/R^2, M = R^2*g/G, which is about 5.98e24 kg with the constants
                // shown.
                return EarthRadius*EarthRadius * StandardG / UniversalGravitationalConstant;
            }
        }

        public static double UniversalGravitationalConstant
        {
            get
            {
                return 6.673e-11;
            }
        }

        public Gravity()
        {
            // The default gravitational constant - standard earth gravity.
            // See http://en.wikipedia.org/wiki/Gravity
            _gravityReference = new Vector3DVal(0, 0, -StandardG);

            // The default radius - earth radius.
            // See http://en.wikipedia.org/wiki/Earth_radius
            _origin = new Point3DVal(0, 0, -EarthRadius);
        }

        /// <summary>
        /// Create an idealized gravitational field from the given value and the earth's mass
        /// </summary>
        public Gravity(double referenceConstant)
        {
            // The field is centred so that the given acceleration is reached at the origin for an
            // Earth-mass body.
            UpdateGravity(referenceConstant);
        }

        private void UpdateGravity(double referenceConstant)
        {
            // Zero passes this check but gives an infinite radius in the line below.
            if (referenceConstant < 0) throw new ArgumentException("Reference constant must be positive.");
            _gravityReference = new Vector3DVal(0, 0, -referenceConstant);
            // http://en.wikipedia.org/wiki/Earth_radius
            double radius = Math.Sqrt(UniversalGravitationalConstant * EarthMass / referenceConstant);
            _origin = new Point3DVal(0, 0, -radius);
        }

        /// <summary>
        /// Create an idealized gravitational field from the given value
        /// </summary>
        public Gravity(double referenceConstant, double referenceRadius)
        {
            // No sign check is made here, unlike UpdateGravity.
            _gravityReference = new Vector3DVal(0, 0, -referenceConstant);
            _origin = new Point3DVal(0, 0, -referenceRadius);
        }

        public Gravity(Gravity other)
        {
            _gravityReference = other.GravitationalConstant;
            _origin = other.Origin;
        }
        #endregion Constructors

        #region Operators, etc
        public override bool Equals(object obj)
        {
            var p = obj as Gravity;
            if (p is null)
            {
                return false;
            }

            return 
                _gravityReference == p.GravitationalConstant &&
                _origin == p.Origin;
        }
        
        public override int GetHashCode()
        {
          return _gravityReference.GetHashCode() ^  _origin.GetHashCode();
        }
        #endregion Operators

        #region Properties
        /// <summary>
        /// The local gravitational constant, extrapolated from the reference.
        /// </summary>
        [TypeConverter(typeof(Vector3dConverter))]
        [Unit(DerivedDimension.None)]
        public Vector3DVal GravitationalConstant
        {
            get { return _gravityReference; }
        }

        /// <summary>
        /// Gravitational field center.
        /// </summary>
        [TypeConverter(typeof(Point3dConverter))]
        [Unit(BaseDimension.Length)]
        public Point3DVal Origin
        {
            get { return _origin; }
        }


        /// <summary>
        /// Radius to the ground.  
        /// @date 1/30/2013
        /// </summary>
        [Unit(BaseDimension.Length)]
        [TypeConverter(typeof(UnitConverter))]
        public double Radius
        {
            get
            {
                // The origin sits on the negative Z axis, so its distance from the surface point
                // at z = 0 is |Z|.
                return Math.Abs(_origin.Z);
            }
        }

        /// <summary>
        /// Reference for the absolute magnitude of the gravitattion field.
        /// @date 1/30/2012
        /// </summary>
        [TypeConverter(typeof(UnitConverter))]
        [Unit(DerivedDimension.None)]
        [RefreshProperties(RefreshProperties.All)]
        public double ReferenceAcceleration
        {
            get
            {
                // The reference vector points along -Z, so the magnitude is its negated Z
                // component.
                return -_gravityReference.Z;
            }

            set
            {
                UpdateGravity(value);
                RaiseNotifyPersistablePropertyChanged(nameof(ReferenceAcceleration));
            }
        }

        #endregion Properties

        #region Methods

        /// <summary>
        /// Evaluates gravity along the z-axis at the given position
        /// @date 10/31/2012
        /// </summary>
        public Vector3DVal CorrectedGravity(Point3DVal position)
        {
            // The distance along Z from the field centre. Only Z is used, so X and Y of the
            // position are ignored.
            double z = position.Z - _origin.Z;

            // Inverse square scaling: (R/(R+h))^2. At height h = R it is 0.25, and at the origin
            // it is 1. A position at the centre divides by zero.
            double ratio = Math.Pow(this.Radius, 2) / Math.Pow(z, 2);
            return _gravityReference * ratio;
        }
        #endregion Methods

        #region IElement 
        public bool IsTimeDependent { get { return false; } }

        public bool IsPositionDependent { get { return true; } }

        public bool IsConstant { get { return false; } }
        
        public object Value { get { return GravitationalConstant; } }

        public IStateVariableDescriptor[] GetDescriptor(string prefix)
        {
            return new IStateVariableDescriptor[] {
                new StateVariableDescriptor(prefix + ".X", new Extent1d(), new UnitAttribute(DerivedDimension.None), null),
                new StateVariableDescriptor(prefix + ".Y", new Extent1d(), new UnitAttribute(DerivedDimension.None), null),
                new StateVariableDescriptor(prefix + ".Z", new Extent1d(), new UnitAttribute(DerivedDimension.None), null) };
        }
        #endregion IElement

        #region Serialization
        public override void DeserializeSimpleTypeMembers(IFenleLioSimpleTypeReader reader)
        {
            base.DeserializeSimpleTypeMembers(reader);
            Point3DVal origin;
            if (reader.ReadValue<Point3DVal>("Origin", out origin))
            {
                _origin = origin;
            }

            Vector3DVal reference;
            if (reader.ReadValue<Vector3DVal>("GravitationalReference", out reference))
            {
                _gravityReference = reference;
            }
        }

        public override void SerializeSimpleTypeMembers(IFenleLioSimpleTypeWriter writer)
        {
            base.SerializeSimpleTypeMembers(writer);
            writer.WriteValue<Point3DVal>("Origin", _origin);
            writer.WriteValue<Vector3DVal>("GravitationalReference", _gravityReference);            
        }
        #endregion Serialization        
    }
}
