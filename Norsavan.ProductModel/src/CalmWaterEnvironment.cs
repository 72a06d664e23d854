/*
 * Models a wave environment with no waves. Surface elevation, orbital velocities and accelerations
 * are zero, and pressure is purely hydrostatic: fluid mass density times gravity's Z component
 * times z, for points below z = 0. Fluid properties and gravity passed to a constructor are
 * rebuilt as new objects. Change events from the held fluid properties are re-raised as this
 * entity's persistable state changes, so the subscription must follow whichever object the field
 * holds. Mean water depth, gravity and fluid properties are written and read by key through the
 * serialization overrides. Most wave-describing members return fixed zero, empty or calm-water
 * values, and their setters discard input.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using FenleLio.Framework;
using FenleLio.Framework.Business;
using FenleLio.Geometry;
using FenleLio.Math;
using FenleLio.ProductModel;
using DisplayNameAttribute = FenleLio.Framework.DisplayNameAttribute;

namespace Norsavan.ProductModel
{
    [TypeConverter(typeof(SortedGlobalizedObjectConverter))]
    public class CalmWaterEnvironment : EntityBase, IWaveEnvironment
    {
        /// <summary>
        /// Its PersistableStateChanged event stays subscribed while it is held here; code that
        /// replaces it must unsubscribe from the old object and subscribe to the new one, as the
        /// property setter and DeserializeCompoundTypeMembers do.
        /// </summary>
        private FluidProperties _fluidProperties;
        private Gravity _gravity;
        /// <summary>
        /// Every constructor sets this to positive infinity; only the MeanWaterDepth setter and
        /// deserialization change it, and no evaluation in this class reads it.
        /// </summary>
        private double _meanWaterDepth;

        public CalmWaterEnvironment() : base()
        {
            // Without arguments the fluid is salt water from TemperatureCorrectedProperties with
            // the fixed argument 288.15, and gravity is a default Gravity.
            _fluidProperties = TemperatureCorrectedProperties.Compute(FluidType.SaltWater, 288.15);
            // Forwarding starts here; without it, edits made inside the fluid properties object
            // would not mark this environment as changed.
            _fluidProperties.PersistableStateChanged += CalmWaterEnvPersistableStateChanged;
            _gravity = new Gravity();
            _meanWaterDepth = Double.PositiveInfinity;
        }

        public CalmWaterEnvironment(FluidProperties fluidProperties) : base()
        {
            // A null argument falls back to the same salt-water default as the parameterless
            // constructor; otherwise a new FluidProperties is built from the argument, and the
            // subscription goes onto that new object, not the caller's.
            if (fluidProperties == null)
            {
                _fluidProperties = TemperatureCorrectedProperties.Compute(FluidType.SaltWater, 288.15);
            }
            else
            {
                _fluidProperties = new FluidProperties(fluidProperties);
            }
            _fluidProperties.PersistableStateChanged += CalmWaterEnvPersistableStateChanged;
            _gravity = new Gravity();
            _meanWaterDepth = Double.PositiveInfinity;
        }

        public CalmWaterEnvironment(Gravity gravity, FluidProperties fluidProperties)
            : base()
        {
            if (fluidProperties == null)
            {
                _fluidProperties = TemperatureCorrectedProperties.Compute(FluidType.SaltWater, 288.15);
            }
            else
            {
                _fluidProperties = new FluidProperties(fluidProperties);
            }
            _fluidProperties.PersistableStateChanged += CalmWaterEnvPersistableStateChanged;
            // Gravity follows the same rule: null gives a default Gravity, otherwise a new one is
            // built from the argument.
            if (gravity == null)
            {
                _gravity = new Gravity();
            }
            else
            {
                _gravity = new Gravity(gravity);
            }
            _meanWaterDepth = Double.PositiveInfinity;
        }

        /// <summary>
        /// Relays a state change of the held fluid properties as a persistable state change of this
        /// entity.
        /// </summary>
        private void CalmWaterEnvPersistableStateChanged(object sender, EventArgs e)
        {
            RaiseNotifyPersistableStateChanged();
        }

        /// <summary>
        /// Needs nothing from other environments, so it reports success for any input without
        /// reading it.
        /// </summary>
        public bool Initialize(IEnumerable<IEnvironment> environments)
        {
            return true;
        }

        /// <summary>
        /// Computes one hydrostatic pressure for each point of state.Where, in the same order and
        /// all at the single time state.When, then stores the list as the value of the pressure
        /// variable in the state.
        /// </summary>
        public bool Evaluate(IEnvironmentState state)
        {
            List<double> pressure = new List<double>();
            foreach (IPoint3d p3d in state.Where)
            {
                pressure.Add(EvaluatePressure(p3d.X, p3d.Y, p3d.Z, state.When));
            }
            // The first lookup passes false. When it finds nothing, the descriptor is cloned and
            // given the item names of the state's point list so each value lines up with its
            // point. The clone is then looked up with true, and that result is used without a null
            // check.
            IVariable v = state.FindVariable(HydrostaticPressureDescriptor, false);
            if (v == null)
            {
                StateVariableListDescriptor valueListDescriptor =
                    (StateVariableListDescriptor)HydrostaticPressureDescriptor.Clone();
                valueListDescriptor.ItemNames = state.WhereListDescriptor.ItemNames;
                v = state.FindVariable(valueListDescriptor, true);
            }
            v.Value = pressure;
            return true;
        }

        /// <summary>
        /// The free surface stays at zero elevation for any position and time, here and in the
        /// one-coordinate overload below.
        /// </summary>
        public double EvaluateWaveHeight(double x, double y, double t)
        {
            return 0;
        }

        public double EvaluateWaveHeight(double u, double t)
        {
            return 0.0;
        }

        /// <summary>
        /// Points at or above z = 0 have zero pressure, and x, y and t have no effect. Below the
        /// surface the result is density × gravity Z × z. For example, density 1025, gravity Z of
        /// -9.81 and z = -10 give 1025 × -9.81 × -10 = 100552.5.
        /// </summary>
        public double EvaluatePressure(double x, double y, double z, double t)
        {
            double depth = z;
            if (depth>=0)
            {
                return 0;
            }
            else
            {
                return _fluidProperties.MassDensity * _gravity.GravitationalConstant.Z * depth;
            }
        }

        /// <summary>
        /// Gives the same pressure as EvaluatePressure, and both kinematic outputs are default
        /// vectors; the depth output receives z unchanged, while GetDepth returns -z.
        /// </summary>
        public void EvaluateAll(double x, double y, double z, double t, out double depth, out double pressure, 
                                out Vector3DVal orbitalVelocity, out Vector3DVal orbitalAcceleration)
        {
            depth = z;
            if (depth>=0)
            {
                pressure = 0;
            }
            else
            {
                pressure = _fluidProperties.MassDensity * _gravity.GravitationalConstant.Z * depth;
            }
            orbitalVelocity = new Vector3DVal();
            orbitalAcceleration = new Vector3DVal();
        }

        public Vector3DVal EvaluateOrbitalVelocity(double x, double y, double z, double t)
        {
            return new Vector3DVal();
        }

        public Vector3DVal EvaluateOrbitalVelocityAtFreeSurface(double x, double y, double t)
        {
            return new Vector3DVal();
        }

        /// <summary>
        /// Builds a new CalmWater system for time t from the current fluid properties and the
        /// magnitude of gravity's Z component, so the sign of that component does not matter here.
        /// </summary>
        public IWaveSystem GetStateful(double t)
        {
            double acceleration = Math.Abs(_gravity.GravitationalConstant.Z);
            CalmWater calmWaterSysten = 
                new CalmWater(_fluidProperties, acceleration, t);
            return calmWaterSysten;
        }

        public override bool CanMakeImmutable  { get  { return true; }  }

        /// <summary>
        /// Replaces the mutability state with an immutable one; after that the FluidProperties and
        /// Gravity setters ignore assignments without raising an error.
        /// </summary>
        public override bool MakeImmutable()
        {
            _mutability = new Mutability(MutabilityState.Immutable);
            return _mutability.IsImmutable;
        }

        [TypeConverter(typeof(FluidPropertiesConverter))]
        [DisplayName("Fluid Properties")]
        [Category("Environment Parameters")]
        [Description("Temperature corrected fluid properties, ie rho, nu, for fluid.")]
        [PropertyOrder(20)]
        public FluidProperties FluidProperties
        {
            get { return _fluidProperties; }
            set
            {
                // While immutable, the assignment is dropped silently and no change notification
                // is raised; a null value is stored and leaves no subscription.
                if (_mutability.IsMutable)
                {
                    // Assigning here moves the PersistableStateChanged subscription to the new object.
                    if (_fluidProperties != null)
                    {
                        _fluidProperties.PersistableStateChanged -= CalmWaterEnvPersistableStateChanged;
                    }
                    _fluidProperties = value;
                    if (_fluidProperties != null)
                    {
                        _fluidProperties.PersistableStateChanged += CalmWaterEnvPersistableStateChanged;
                    }
                    RaiseNotifyPersistablePropertyChanged("FluidProperties");
                }
            }
        }

        [TypeConverter(typeof(GravityConverter))]
        [DisplayName("Gravity")]
        [Category("Environment Parameters")]
        [Description("Gravity used in the wave environment.")]
        [PropertyOrder(21)]
        public Gravity Gravity
        {
            get { return _gravity; }
            set
            {
                // Unlike FluidProperties, the given Gravity object is stored as is, with no copy
                // and no event subscription; an immutable entity ignores the assignment.
                if (_mutability.IsMutable)
                {
                    _gravity = value;
                    RaiseNotifyPersistablePropertyChanged("Gravity");
                }
            }
        }

        /// <summary>
        /// Depth is measured downward from the calm surface: z = -3 gives 3, and points above the
        /// surface give negative depth.
        /// </summary>
        public double GetDepth(double x, double y, double z, double t)
        {
            return -z;
        }

        [Unit(BaseDimension.Time)]
        [TypeConverter(typeof(UnitConverter))]
        [DisplayName("Ramp Time")]
        [Category("Environment Parameters")]
        [Description("The time when the environment is ramped from 0% to 100%, used to acclimate the model in the simulation.")]
        [PropertyOrder(4)]
        public double RampTime
        {
            // Ramping has no effect in calm water: the time always reads 0 and assigned values are
            // discarded.
            get { return 0; }
            set { }
        }

        /// <summary>
        /// Full amplitude 1 for every time, consistent with a zero ramp time.
        /// </summary>
        public double RampAmplitude(double time)
        {
            return 1;
        }
        
        
        [Browsable(false)]
        [DisplayName("Direction Type")]
        [Category("Environment Parameters")]
        [Description("Type of wave environment.")]
        [PropertyOrder(11)]
        public WaveDirectionType DirectionType { get { return WaveDirectionType.CalmWater; } }

        [Browsable(false)]
        [TypeConverter(typeof(ExpandableObjectConverter))]
        [DisplayName("Wave Spectrum")]
        [Category("Environment Parameters")]
        [Description("Type of wave spectrum used to generate the environment.")]
        [PropertyOrder(11)]
        public ISeaSpectrum SeaSpectrum { get { return null; } }

        [Browsable(false)]
        [Unit(DerivedDimension.Angle)]
        [TypeConverter(typeof(UnitConverter))]
        [DisplayName("Beta")]
        [Category("Environment Parameters")]
        [Description("Beta the only wave heading.")]
        [PropertyOrder(11)]
        public double Beta { get { return 0; } }

        [Browsable(false)]
        [DisplayName("Wave Type")]
        [Category("Environment Parameters")]
        [Description("Wave type used to generate the environment.")]
        [PropertyOrder(12)]
        public GravityWaveType WaveType { get { return GravityWaveType.CalmWater; } }

        [Browsable(false)]
        [DisplayName("Wave Count")]
        [Category("Environment Parameters")]
        [Description("Number of wave frequencies in composite wave.")]
        [PropertyOrder(13)]
        public int WaveCount { get { return 0; } }

        [Browsable(false)]
        [TypeConverter(typeof(WaveComponentsConverter))]
        [DisplayName("Wave Components")]
        [Category("Environment Parameters")]
        [Description("wave componets contained in this wave environment.")]
        [PropertyOrder(14)]
        public IList<IWaveComponent> WaveComponents
        {
            get
            {
                // A new empty list is built on every read, so items added to the returned list are
                // not kept.
                return new List<IWaveComponent>();
            }
        }

        [Browsable(false)]
        [DisplayName("Phase Seed")]
        [Category("Environment Parameters")]
        [Description("The seed value that is used in the random number generator which creates the phases of the wave components.")]
        [PropertyOrder(14)]
        public int PhaseSeed
        {
            get
            {
                return 0;
            }
            set { }
        }

        /// <summary>
        /// As with WaveComponents, each call returns a new empty list.
        /// </summary>
        public IList<double> GetFrequencyContent()
        {
            return new List<double>();
        }

        [Browsable(false)]
        [Unit(DerivedDimension.Frequency)]
        [TypeConverter(typeof(UnitConverter))]
        [DisplayName("Modal Frequency")]
        [Category("Environment Parameters")]
        [Description("The modal frequency of this wave environment.")]
        [PropertyOrder(14)]
        public double ModalFrequency
        {
            get
            {
                return 0;
            }
        }

        public double ModalEncounterFrequency(double speed, double psi)
        {
            return 0;
        }

        [Unit(BaseDimension.Length)]
        [TypeConverter(typeof(UnitConverter))]
        [DisplayName("Significant Wave Height")]
        [Category("Environment Parameters")]
        [Description("The significant wave height for this wave environment.")]
        [PropertyOrder(14)]
        public double SigWaveHeight
        {
            get
            { 
                return 0;
            }
        }

        /// <summary>
        /// Starts from a default instance and replaces only its fluid properties with a new
        /// FluidProperties built from this one's; gravity and mean water depth stay at that
        /// instance's defaults.
        /// </summary>
        public CalmWaterEnvironment GetEquivalentCalmWater()
        {
            CalmWaterEnvironment retVal = new CalmWaterEnvironment();
            // The copy is assigned through the property, which moves the change event subscription
            // to it.
            retVal.FluidProperties = new FluidProperties(_fluidProperties);
            return retVal;
        }

        /// <summary>
        /// Gets the enum for the inclusion of the velocity squared term 
        /// in the Bernoulli Equation when evaluating pressure in linear 
        /// wave environments.  This is a read only property.
        /// </summary>
        /// <remarks>
        /// Used for documentation purposes only.
        /// </remarks>
        [Browsable(false)]
        [DisplayName("Include Second Order FK Pressure")]
        [Category("Environment Parameters")]
        [Description("The enum for the inclusion " +
            "of the velocity squared term in " +
            "the Bernoulli Equation " +
            "when evaluating pressure in linear " +
            "wave environments.")]
        [PropertyOrder(16)]
        public virtual bool IncludeSecondOrderFKPressure
        {
            // The getter always returns false and the setter discards values; a derived class
            // would have to override both to change that.
            get { return false; }
            set { }
        }

        /// <summary>
        /// Serializes property values of the immediate simple type members of this object.
        /// </summary>
        /// <remarks>
        /// The order in which properties are serialized must correspond to the order in which
        /// they are deserialized, so ordering of simple and compound serialization functions
        /// and their call ordering must remain symmetric in Serialize and Deserialize.
        /// </remarks>
        /// <param name="reader">Object that encapsulates knowledge of how to read 
        /// simple type properties from the persisted representation.</param>
        public override void DeserializeSimpleTypeMembers(IFenleLioSimpleTypeReader reader)
        {
            // Base members are read first, matching the order in which SerializeSimpleTypeMembers
            // writes them, and the key must equal the one written there.
            base.DeserializeSimpleTypeMembers(reader);

            double val;
            // When the key is absent, the current value is kept, which is positive infinity right
            // after construction.
            if (reader.ReadValue("meanWaterDepth", out val))
            {
                _meanWaterDepth = val;
            }
        }

        /// <summary>
        /// Deserializes the immediate compound members contained by this object.
        /// </summary>
        /// <param name="reader">Object that encapsulates knowledge of how to read the
        /// representation.</param>
        public override void DeserializeCompoundTypeMembers(IFenleLioCompoundTypeReader reader)
        {
            base.DeserializeCompoundTypeMembers(reader);
            
            IFenleLioSerializable instance;
            // Gravity is replaced whenever the key is present; because the cast uses as, an
            // instance that is not a Gravity leaves the field null.
            if (reader.ReadAndCreateInstance("gravity", out instance))
            {
                _gravity = instance as Gravity;
            }
            if (reader.ReadAndCreateInstance("fluidProperties", out instance))
            {
                // Fluid properties are swapped only when the created instance has the right type;
                // otherwise the existing object and its subscription stay.
                if (instance is FluidProperties)
                {
                    // Need to remove the event subscription, or it will get that the properties have changed.
                    _fluidProperties.PersistableStateChanged -= CalmWaterEnvPersistableStateChanged;
                    _fluidProperties = instance as FluidProperties;
                    _fluidProperties.PersistableStateChanged += CalmWaterEnvPersistableStateChanged;
                }
            }
        }

        /// <summary>
        /// Serializes the immediate simple type members contained by this object.
        /// </summary>
        /// <param name="writer">Object that encapsulates knowledge of how to write the
        /// representation.</param>
        public override void SerializeSimpleTypeMembers(IFenleLioSimpleTypeWriter writer)
        {
            base.SerializeSimpleTypeMembers(writer);

            writer.WriteValue("meanWaterDepth", _meanWaterDepth);
        }

        /// <summary>
        /// Serializes the immediate compound members contained by this object.
        /// </summary>
        /// <param name="writer">Object that encapsulates knowledge of how to write the
        /// representation.</param>
        public override void SerializeCompoundTypeMembers(IFenleLioCompoundTypeWriter writer)
        {
            base.SerializeCompoundTypeMembers(writer);

            // Keys and order mirror DeserializeCompoundTypeMembers, which reads gravity before
            // fluid properties.
            writer.WriteSerializableInstance("gravity", _gravity);
            writer.WriteSerializableInstance("fluidProperties", _fluidProperties);
        }

        [Unit(BaseDimension.Length)]
        [TypeConverter(typeof(UnitConverter))]
        [DisplayName("Mean Water Depth")]
        [Category("Environment Parameters")]
        [Description("The mean water column depth, from the ocean basin floor to the mean calm water level.")]
        [PropertyOrder(14)]
        public double MeanWaterDepth
        {
            get
            {
                return _meanWaterDepth;
            }
            set
            {
                // Every assignment raises a persistable property change with the property name,
                // even when the value is unchanged.
                _meanWaterDepth = value;
                RaiseNotifyPersistablePropertyChanged("MeanWaterDepth");
            }
        }

        /// <summary>
        /// Gets or sets the type of Wheeler stretching being used.  This is a read only property.
        /// </summary>
        [Browsable(false)]
        [DisplayName("Wheeler Stretching Type")]
        [Category("Environment Parameters")]
        [Description("The type of Wheeler stretching.")]
        [PropertyOrder(10)]
        public WheelerStretchingType WheelerStretch
        {
            get { return WheelerStretchingType.None; }
            // Any assignment throws, including WheelerStretchingType.None, so callers must not
            // write this property on a calm water environment.
            set { throw new System.ArgumentException("Wheeler stretching is not valid for a Calm Water Environment."); }
        }

        /// <summary>
        /// This function isn't implemented in calm water.
        /// </summary>
        public Vector3DVal EvaluateOrbitalVelocity(double x, double y, double z, double t, IFunction<double, double> filter)
        {
            return new Vector3DVal();
        }

        public IWaveSystemExtended WaveSystem
        {
            get
            {
                // gravity is negative because it needs to be in a coordinate system that goes up.
                double acceleration = -_gravity.GravitationalConstant.Z;
                // Each read builds a new LinearWaveSystem with no wave components, the positive
                // upward gravity magnitude and the currently held fluid properties object.
                return new LinearWaveSystem(new IWaveComponent[] { }, acceleration,
                    _fluidProperties, -1, 0, GPUWaveType.None);
            }
        }
        /// <summary>
        /// Shared by all instances. Evaluate looks up the pressure variable by this descriptor and,
        /// when it is absent, clones the descriptor to attach the state's point names.
        /// </summary>
        public static readonly IStateVariableDescriptor HydrostaticPressureDescriptor =
            new StateVariableListDescriptor(
                new Guid("{58416B28-A58C-4441-B48A-2673BF570996}"),
                "Calm Water - Hydrostatic Pressure",
                null,
                new UnitAttribute(DerivedDimension.Pressure),
                null,
                null);
    }
}
