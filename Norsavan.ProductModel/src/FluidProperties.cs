/*
 * Describes a fluid by type, temperature, mass density and kinematic viscosity. For built-in types
 * the Temperature setter obtains density and viscosity from
 * TemperatureCorrectedProperties.Compute, while a UserDefined fluid keeps whatever density and
 * viscosity it was given and treats temperature as a plain value. Setters raise a persistable
 * change only when the value differs, deserialization writes the fields directly without
 * recomputing, and GetProperties marks as read-only whichever values the fluid type does not let
 * the user edit.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Reflection;
using FenleLio.Framework;

namespace Norsavan.ProductModel
{
    /// <summary>
    /// Properties of a fluid: its type, temperature, mass density and kinematic viscosity.
    /// @date 7/10/2012, 8/28/2012
    /// </summary>
    [TypeConverter(typeof(FluidPropertiesConverter))]
    public class FluidProperties : PersistableBase, ICorrectedProperties
    {
        #region Fields

        /// <summary>
        /// NaN in the three doubles means no value has been given or looked up yet.
        /// </summary>
        private FluidType _fluidType;
        private double _temperature;
        private double _massDensityFluid;
        private double _kinematicViscosityFluid;

        #endregion Fields
        #region Constructors

        /// <summary>
        /// A SaltWater fluid with no temperature: density and viscosity remain NaN until
        /// Temperature is assigned, because no table lookup is done here.
        /// </summary>
        public FluidProperties()
        {
            _fluidType = FluidType.SaltWater;
            _temperature = double.NaN;
            _massDensityFluid = double.NaN;
            _kinematicViscosityFluid = double.NaN;
        }

        /// <summary>
        /// The Temperature setter fills density and viscosity of a built-in fluid from the tables;
        /// for a user-defined fluid they stay NaN.
        /// </summary>
        public FluidProperties(FluidType fluidType, double temperature)
        {
            _fluidType = fluidType;
            // The fields start at NaN so the assignment below always counts as a change, NaN
            // comparing unequal to everything, and runs the lookup for a built-in type; a
            // temperature outside 273.15 to 303.15 then makes the constructor throw
            // ArgumentOutOfRangeException.
            _temperature = double.NaN;
            _massDensityFluid = double.NaN;
            _kinematicViscosityFluid = double.NaN;
            Temperature = temperature;
        }

        /// <summary>
        /// A UserDefined fluid with explicit values and NaN temperature; later Temperature
        /// assignments leave these two values alone.
        /// </summary>
        public FluidProperties(double massDensityFluid, double kinematicViscosityFluid)
        {
            _fluidType = FluidType.UserDefined;
            _temperature = double.NaN;
            _massDensityFluid = massDensityFluid;
            _kinematicViscosityFluid = kinematicViscosityFluid;
        }

        /// <summary>
        /// Copies the four values straight into fields, so no lookup runs and no change
        /// notification is raised.
        /// </summary>
        public FluidProperties(FluidProperties other)
        {
            _fluidType = other.FluidType;
            _temperature = other.Temperature;
            _massDensityFluid = other.MassDensity;
            _kinematicViscosityFluid = other.KinematicViscosity;
        }
        #endregion Constructors

        #region Operators, etc

        public override bool Equals(object obj)
        {
            var p = obj as FluidProperties;
            if (p is null)
            {
                return false;
            }

            // All four values must match exactly with ==; no tolerance is applied to the doubles.
            return 
                _fluidType == p.FluidType &&
                _temperature == p.Temperature &&
                _massDensityFluid == p.MassDensity &&
                _kinematicViscosityFluid == p.KinematicViscosity;
        }
        
        public override int GetHashCode()
        {
          // Combines the type's hash with the hash of the sum of the three doubles, so instances
          // that Equals accepts produce the same hash.
          return 
              _fluidType.GetHashCode() ^  
              (_temperature + _massDensityFluid + _kinematicViscosityFluid).GetHashCode();
        }
        #endregion Operators

        #region Properties
        /// <summary>
        /// Designation for built-in fluid types.
        /// </summary>
        [FenleLio.Framework.DisplayName("Fluid Type")]
        [Category("Environment Parameters")]
        [Description("The type of fluid that was specified in this environment.")]
        [FenleLio.Framework.PropertyOrder(1)]
        [RefreshProperties(RefreshProperties.All)]
        public FluidType FluidType
        {
            get
            {
                return _fluidType;
            }
            
            set
            {
                // Changing the type only stores it; temperature, density and viscosity keep their
                // current values until Temperature is next set to a different value.
                // RefreshProperties.All makes a property grid query GetProperties again, which
                // updates which values are read-only.
                if (value != _fluidType)
                {
                    _fluidType = value;                    
                    RaiseNotifyPersistablePropertyChanged("FluidType");                
                }                                
            }   
        }

        /// <summary>
        /// Gets the mass density of the fluid that was specified in this environment.
        /// @date 8/28/2012
        /// </summary>
        [FenleLio.Framework.DisplayName("Mass Density")]
        [Category("Environment Parameters")]
        [Description("The mass density of the fluid that was specified in this environment.")]
        [PropertyOrder(3)]
        [Unit(DerivedDimension.Density)]
        [TypeConverter(typeof(UnitConverter))]
        public double MassDensity
        {
            get
            {
                return _massDensityFluid;
            }

            set
            {
                // Assigned without consulting the fluid type, so code can override the tabulated
                // density of a built-in fluid; only the property grid is held back by
                // GetProperties.
                if (_massDensityFluid != value)
                {
                    _massDensityFluid = value;
                    RaiseNotifyPersistablePropertyChanged("MassDensityFluid");
                }
            }
        }

        /// <summary>
        /// Gets the temperature of the fluid that was specified in this environment.
        /// @date 8/28/2012
        /// </summary>
        [FenleLio.Framework.DisplayName("Temperature")]
        [Category("Environment Parameters")]
        [Description("Temperature of the fluid that was specified. used in this environment.")]
        [PropertyOrder(2)]
        [RefreshProperties(RefreshProperties.All)]
        [Unit(BaseDimension.Temperature)]
        [TypeConverter(typeof(UnitConverter))]
        public double Temperature
        {
            get
            {
                return _temperature;
            }

            set
            {
                // Compute runs before any field is written, so an out-of-range temperature throws
                // and leaves the object unchanged. Example: FreshWater at 293.15 hits a table row
                // exactly and yields density 998.1 and viscosity 1.00374E-06.
                if((value != _temperature) && (_fluidType != FluidType.UserDefined))
                {
                    // Compute builds a new FluidProperties that is user-defined while its
                    // temperature is set, so no recursion occurs; its density and viscosity start
                    // as NaN, which compares unequal, so each assignment takes effect.
                    var properties = TemperatureCorrectedProperties.Compute(_fluidType, value);
                    _temperature = value;
                    _massDensityFluid = properties.MassDensity;
                    _kinematicViscosityFluid = properties.KinematicViscosity;
                    RaiseNotifyPersistablePropertyChanged("Temperature");
                }
                else if((value != _temperature) && (_fluidType == FluidType.UserDefined))
                {
                    _temperature = value;
                    RaiseNotifyPersistablePropertyChanged("Temperature");
                }
            }
        }
        
        /// <summary>
        /// Gets the kinematic viscosity of the fluid that was specified in this environment.
        /// @date 8/28/2012
        /// </summary>
        [FenleLio.Framework.DisplayName("Kinematic Viscosity")]
        [Category("Environment Parameters")]
        [Description("The kinematic viscosity of the fluid that was specified in this environment.")]
        [PropertyOrder(4)]
        [Unit(DerivedDimension.KinematicViscosity)]
        [TypeConverter(typeof(UnitConverter))]
        public double KinematicViscosity
        {
            get
            {
                return _kinematicViscosityFluid;
            }

            set
            {
                // Same rule as MassDensity: notification only when the stored value changes.
                if (_kinematicViscosityFluid != value)
                {
                    _kinematicViscosityFluid = value;
                    RaiseNotifyPersistablePropertyChanged("KinematicViscosityFluid");
                }
            }
        }

        public override void DeserializeSimpleTypeMembers(IFenleLioSimpleTypeReader reader)
        {
            // Each key is optional and a missing key leaves the constructor's value. Fields are
            // set directly, so the stored density and viscosity are kept as read even for a
            // built-in type and no change notifications fire.
            base.DeserializeSimpleTypeMembers(reader);

            FluidType environmentType;
            if (reader.ReadValue<FluidType>("FluidType", out environmentType))
            {
                _fluidType = environmentType;
            }

            double data;
            if (reader.ReadValue("MassDensityFluid", out data))
            {
                _massDensityFluid = data;                
            }

            if (reader.ReadValue("Temperature", out data))
            {
                _temperature = data;                
            }

            if (reader.ReadValue("KinematicViscosityFluid", out data))
            {
                _kinematicViscosityFluid = data;                
            }
        }

        public override void SerializeSimpleTypeMembers(IFenleLioSimpleTypeWriter writer)
        {
            base.SerializeSimpleTypeMembers(writer);

            // Writes under the same four keys DeserializeSimpleTypeMembers reads, storing density
            // and viscosity even when the tables could derive them.
            writer.WriteValue<FluidType>("FluidType", _fluidType);
            writer.WriteValue("MassDensityFluid", _massDensityFluid);
            writer.WriteValue("Temperature", _temperature);
            writer.WriteValue("KinematicViscosityFluid", _kinematicViscosityFluid);
        }
        #endregion Properties

        #region Methods

        /// <summary>
        /// If object instance inspecting only temperature is read only.  
        /// Otherwise, the object not tied to a fluid type only temperature is editable, 
        /// and those that are tied to specific fluid types can not be changed.
        /// @date 10/19/2012
        /// </summary>
        public override PropertyDescriptorCollection GetProperties(Attribute[] attributes)
        {
            List<PropertyDescriptor> ret = new List<PropertyDescriptor>();            
            PropertyDescriptorCollection properties = base.GetProperties(attributes);

            foreach(PropertyDescriptor property in properties)
            {
                // For a UserDefined fluid, temperature feeds no computation, so it is the value
                // shown read-only while density and viscosity stay editable.
                if((_fluidType == FluidType.UserDefined) && (property.Name == "Temperature"))
                {
                    ReadOnlyPropertyDescriptor descriptor = new ReadOnlyPropertyDescriptor(property,null);                    
                    ret.Add(descriptor);
                }
                else if((_fluidType != FluidType.UserDefined) && 
                    ((property.Name == "MassDensity") || (property.Name == "KinematicViscosity")))
                {
                    // For a built-in type, density and viscosity come from the tables, so they are
                    // wrapped read-only and temperature remains the editable input.
                    ReadOnlyPropertyDescriptor descriptor1 = new ReadOnlyPropertyDescriptor(property, null); 
                    ret.Add(descriptor1);
                }
                else
                {
                    // Every other descriptor passes through unchanged, in the base order.
                    ret.Add(property);
                }
            }             
            
            // The filtered list becomes a new collection; the base collection itself is not
            // modified.
            PropertyDescriptorCollection real_properties = new PropertyDescriptorCollection((ret as List<PropertyDescriptor>).ToArray());            
            return real_properties;
        }
        #endregion Methods
    }    
}
