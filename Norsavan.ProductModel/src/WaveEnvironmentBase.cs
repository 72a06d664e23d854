/*
 * Wraps one wave system and exposes its settings and its evaluation of the wave field at points in
 * space and time. Most members look up WaveSystem on each call, and many fall back to a default
 * when it is null. The evaluation methods call SetTime(t) on the shared wave system before
 * EvaluateAll, so every call changes the time the system holds. Events from the wave system are
 * forwarded as this entity's persistable-change notifications. They are subscribed in the typed
 * constructor and again in PostDeserialize, after the serializer has set the fields directly.
 * Subclasses supply heading, spreading, modal frequency and significant height.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics.Contracts;
using System.Linq;

using FenleLio.Math;
using FenleLio.Framework;
using FenleLio.Framework.Business;
using FenleLio.Geometry;
using FenleLio.ProductModel;

using Troschuetz.Random;

using DisplayNameAttribute = FenleLio.Framework.DisplayNameAttribute;

namespace Norsavan.ProductModel
{
    /// <summary>
    /// A simple wave environment.
    /// </summary>
    public abstract class WaveEnvironmentBase<TWaveSystemType> : EntityBase
        where TWaveSystemType : IWaveSystemExtended
    {
        #region Constructors

        /// <summary>
        /// Leaves the wave system null, so getters that check for null return 0, an empty list or
        /// Unknown. Mean depth starts as infinite.
        /// </summary>
        public WaveEnvironmentBase() :
            base()
        {
            _gravity = new Gravity();
            _meanWaterDepth = double.PositiveInfinity;
            _regenerateWavePhasesOnInitialize = false;
            DisplayName = string.Empty;
        }

        /// <summary>
        /// The accelerated check comes first, so a true flag throws before any field is set or any
        /// event is subscribed.
        /// </summary>
        public WaveEnvironmentBase(TWaveSystemType waveSystem, bool isAccelerated)
        {
            if (isAccelerated)
            {
                throw new NotImplementedException("Accelerated waves are not yet implemented in wave refactor");
            }

            _waveSystem = waveSystem;
            SubscribeWaveSystemEvents();
            _isAccelerated = isAccelerated;
            _gravity = new Gravity();
            // MeanWaterDepth has no setter, so this infinite value holds unless deserialization
            // reads a stored depth.
            _meanWaterDepth = double.PositiveInfinity;
            _regenerateWavePhasesOnInitialize = false;
            DisplayName = string.Empty;
        }

        #endregion Constructors

        #region Event forwarders

        /// <summary>
        /// A null system gets no handlers. PersistableStateChanged is always hooked.
        /// PropertyChanged is hooked only when the system also implements INotifyPropertyChanged.
        /// </summary>
        private void SubscribeWaveSystemEvents()
        {
            if (_waveSystem != null)
            {
                _waveSystem.PersistableStateChanged += _waveSystem_PersistableStateChanged;

                var npc = _waveSystem as INotifyPropertyChanged;
                if (npc != null)
                {
                    npc.PropertyChanged += npc_PropertyChanged;
                }
            }
        }

        /// <summary>
        /// Re-raises a wave system property change as a persistable property change under the same
        /// property name.
        /// </summary>
        void npc_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            RaiseNotifyPersistablePropertyChanged(e.PropertyName);
        }

        void _waveSystem_PersistableStateChanged(object sender, EventArgs e)
        {
            RaiseNotifyPersistableStateChanged(e);
        }

        #endregion Event forwarders

        #region Public properties

        public virtual TWaveSystemType TypedWaveSystem { get { return _waveSystem; } }

        [TypeConverter(typeof(SortedGlobalizedObjectConverter))]
        public virtual IWaveSystemExtended WaveSystem { get { return _waveSystem; } }

        public string DisplayName { get; set; }

        /// <summary>
        /// Fails early with InvalidOperationException when there is no system or it has zero
        /// components; otherwise the system builds the stateful wave for time t.
        /// </summary>
        public IWaveSystem GetStateful(double t)
        {
            var wSys = WaveSystem;
            if (wSys == null || wSys.WaveComponents.Count == 0)
            {
                throw new InvalidOperationException("Invalid wave system in wave enviroment.");
            }
            return wSys.GetStateful(t);
        }

        [DisplayName("Ramp Time"),
        Category("Environment Parameters"),
        Description("The amount of time to go from calm water to full amplitude waves from the time = 0."),
        Unit(BaseDimension.Time),
        TypeConverter(typeof(UnitConverter)),
        PropertyOrder(1)]
        public virtual double RampTime
        {
            // Returns 0 when no wave system is set.
            get
            {
                var wSys = WaveSystem;
                if (wSys == null) { return 0.0; }
                return wSys.RampTime;
            }
            set
            {
                var wSys = WaveSystem;
                // Writes only when the value differs, so setting the current ramp time leaves the
                // system untouched. With no system the value is dropped.
                if (wSys != null && value != wSys.RampTime)
                {
                    wSys.RampTime = value;
                }
            }
        }

        /// <summary>
        /// Moves the wave system's time to the given time, then reads the ramp factor for that
        /// time. Returns 0 when there is no system.
        /// </summary>
        public double RampAmplitude(double time)
        {
            double val = 0.0;
            var wSys = WaveSystem;
            if (wSys != null)
            {
                wSys.SetTime(time);
                val = wSys.RampAmplitude;
            }
            return val;
        }

        [DisplayName("Wave Count"),
        Category("Environment Parameters"),
        Description("The number of wave frequencies in composite wave."),
        PropertyOrder(25)]
        public int WaveCount
        {
            get
            {
                var wSys = WaveSystem;
                if (wSys == null || wSys.WaveComponents == null) { return 0; }
                return wSys.WaveComponents.Count;
            }
        }

        [DisplayName("Wave Components"),
        Category("Environment Parameters"),
        Description("A copy of the wave components contained in this wave environment."),
        PropertyOrder(26),
        TypeConverter(typeof(WaveComponentsConverter))]
        public virtual IList<IWaveComponent> WaveComponents
        {
            // Returns a new list each time, so adding or removing items does not change the
            // system's own list. The component objects in it are still the system's own.
            get
            {
                var wSys = WaveSystem;
                if (wSys == null) { return new List<IWaveComponent>(); }
                return new List<IWaveComponent>(wSys.WaveComponents);
            }
        }

        [DisplayName("Wave Type"),
        Category("Environment Parameters"),
        Description("The wave type used to generate the environment."),
        PropertyOrder(14)]
        public virtual GravityWaveType WaveType
        {
            get
            {
                var wSys = WaveSystem;
                if (wSys == null) { return GravityWaveType.Unknown; }
                return wSys.WaveType;
            }
        }

        [DisplayName("Fluid Properties"),
        Category("Environment Parameters"),
        Description("Temperature corrected fluid properties, ie rho, nu, for fluid."),
        PropertyOrder(30),
        ReadOnly(true),
        TypeConverter(typeof(FluidPropertiesConverter))]
        public virtual FluidProperties FluidProperties
        {
            // The getter reads WaveSystem without a null check. The setter only applies the value
            // and raises the notification while the mutability flag says mutable; otherwise the
            // value is ignored.
            get { return WaveSystem.FluidProperties; }
            set
            {
                if (_mutability.IsMutable)
                {
                    WaveSystem.FluidProperties = value;
                    RaiseNotifyPersistablePropertyChanged("FluidProperties");
                }
            }
        }

        [Category("Environment Parameters"),
        Description("Gravity used in the wave environment."),
        PropertyOrder(31),
        ReadOnly(true),
        TypeConverter(typeof(GravityConverter))]
        public Gravity Gravity
        {
            // The setter always throws, so gravity is set only by the constructors or by
            // deserialization.
            get { return _gravity; }
            set
            {
                // Can't set gravity like this. 
                // This would require
                // recalculation of the dispersion relation for the wave
                // components.
                throw new NotSupportedException("Cannot set gravity, requires recalculation dispersion relation for wave components.");
            }
        }

        /// <summary>
        /// The mean still water depth.
        /// </summary>
        [Unit(BaseDimension.Length),
        TypeConverter(typeof(UnitConverter)),
        DisplayName("Mean Water Depth"),
        Category("Environment Parameters"),
        Description("The mean water column depth, from the ocean basin floor to the mean calm water level."),
        PropertyOrder(2)]
        public double MeanWaterDepth
        {
            get { return _meanWaterDepth; }
        }

        /// <summary>
        /// Collects each component's Omega and sorts ascending; equal frequencies stay as separate
        /// entries. With no system the list is empty.
        /// </summary>
        public IList<double> GetFrequencyContent()
        {
            List<double> retVal = new List<double>();
            var wSys = WaveSystem;
            if (wSys != null)
            {
                foreach (var wave in wSys.WaveComponents)
                {
                    retVal.Add(wave.Omega);
                }
                retVal.Sort();
            }
            return retVal;
        }

        /// <summary>
        /// Gives the calm water its own copy of the fluid properties rather than sharing this
        /// environment's instance.
        /// </summary>
        public CalmWaterEnvironment GetEquivalentCalmWater()
        {
            return new CalmWaterEnvironment() { FluidProperties = new FluidProperties(FluidProperties) };
        }

        [DisplayName("Wheeler Stretching Type"),
        Category("Environment Parameters"),
        Description("The type of Wheeler stretching."),
        PropertyOrder(15)]
        public virtual WheelerStretchingType WheelerStretch
        {
            // The getter dereferences WaveSystem directly, while the setter skips the write when
            // there is no system.
            get { return WaveSystem.WheelerStretch; }
            set
            {
                var wSys = WaveSystem;
                if (wSys != null)
                {
                    wSys.WheelerStretch = value;
                }
            }
        }

        [DisplayName("Include Second Order FK Pressure"),
        Category("Environment Parameters"),
        Description("The enum for the inclusion of the velocity squared term in the Bernoulli Equation when evaluating pressure in linear wave environments."),
        PropertyOrder(16)]
        public virtual bool IncludeSecondOrderFKPressure
        {
            get { return WaveSystem.IncludeSecondOrderFKPressure; }
            set
            {
                var wSys = WaveSystem;
                if (wSys != null)
                {
                    wSys.IncludeSecondOrderFKPressure = value;
                }
            }
        }

        [DisplayName("Regenerate Wave Phases On Initialize"),
        Category("Environment Parameters"),
        Description("The flag that tells the initialize method whether or not to regenerate the wave component phases for this wave environment."),
        PropertyOrder(21)]
        public bool RegenerateWavePhasesOnInitialize
        {
            // The setter raises the change notification even when the value is unchanged.
            get { return _regenerateWavePhasesOnInitialize; }
            set
            {
                _regenerateWavePhasesOnInitialize = value;
                RaiseNotifyPersistablePropertyChanged("RegenerateWavePhasesOnInitialize");
            }
        }

        /// <summary>
        /// When regeneration is on, a new seed comes from an XorShift128 generator seeded with a
        /// fresh Guid's hash. Each Initialize then gives different phases. Returns true in every
        /// case.
        /// </summary>
        public virtual bool Initialize(IEnumerable<IEnvironment> environments)
        {
            var wSys = WaveSystem;
            if (wSys != null && _regenerateWavePhasesOnInitialize)
            {
                XorShift128Generator rng = new XorShift128Generator(Guid.NewGuid().GetHashCode());
                wSys.PhaseSeed = rng.Next();
            }

            return true;
        }

        /// <summary>
        /// Sets the time once from state.When, then evaluates each point in state.Where, cast to
        /// Point3d, with velocity output. It builds four parallel lists whose entries follow the
        /// order of the points.
        /// </summary>
        public bool Evaluate(IEnvironmentState state)
        {
            List<double> etas = new List<double>();
            List<double> depths = new List<double>();
            List<Vector3DVal> orbVelocities = new List<Vector3DVal>();
            List<double> pressures = new List<double>();
            double t = state.When;

            var wave = WaveSystem;
            wave.SetTime(t);

            foreach (var p in state.Where)
            {
                Point3d surfacePt = (Point3d)p;
                var tup = wave.EvaluateAll(surfacePt.X, surfacePt.Y, surfacePt.Z, t, WaveCalcOutput.OrbVelocity);

                etas.Add(tup.Eta);
                depths.Add(tup.Depth);
                orbVelocities.Add(tup.OrbitalVelocity);
                pressures.Add(tup.Pressure);
            }

            // Looks up the variable without creating it first. On a miss, it clones the
            // descriptor, gives it the item names of the Where list and creates the variable, so
            // each list entry is tied to its point's name.
            IVariable vr = state.FindVariable(WaveHeightDescriptor, false);
            if (vr == null)
            {
                var vD = (StateVariableListDescriptor)WaveHeightDescriptor.Clone();
                vD.ItemNames = state.WhereListDescriptor.ItemNames;
                vr = state.FindVariable(vD, true); // no null here.
            }
            vr.Value = etas;

            // Same lookup-or-create pattern for depth.
            vr = state.FindVariable(WaveDepthDescriptor, false);
            if (vr == null)
            {
                var vD = (StateVariableListDescriptor)WaveDepthDescriptor.Clone();
                vD.ItemNames = state.WhereListDescriptor.ItemNames;
                vr = state.FindVariable(vD, true); // no null here.
            }
            vr.Value = depths;

            // Same pattern for orbital velocity.
            vr = state.FindVariable(OrbitalVelocityDescriptor, false);
            if (vr == null)
            {
                var vD = (StateVariableListDescriptor)OrbitalVelocityDescriptor.Clone();
                vD.ItemNames = state.WhereListDescriptor.ItemNames;
                vr = state.FindVariable(vD, true); // no null here.
            }
            vr.Value = orbVelocities;

            // Same pattern for pressure.
            vr = state.FindVariable(WavePressureDescriptor, false);
            if (vr == null)
            {
                var vD = (StateVariableListDescriptor)WavePressureDescriptor.Clone();
                vD.ItemNames = state.WhereListDescriptor.ItemNames;
                vr = state.FindVariable(vD, true); // no null here.
            }
            vr.Value = pressures;

            return true;
        }

        #region Public methods

        [DisplayName("Direction Type"),
        Category("Environment Parameters"),
        Description("The type of wave environment."),
        PropertyOrder(00)]
        public WaveDirectionType DirectionType
        {
            get { return _waveDirectionType; }
        }

        #endregion Public methods

        #endregion Public properties

        #region Serialization

        /// <summary>
        /// These keys must match the ones read in DeserializeSimpleTypeMembers.
        /// </summary>
        public override void SerializeSimpleTypeMembers(IFenleLioSimpleTypeWriter writer)
        {
            base.SerializeSimpleTypeMembers(writer);

            writer.WriteValue("waveDirType", _waveDirectionType);
            writer.WriteValue("regenerateWavePhasesOnInitialize", _regenerateWavePhasesOnInitialize);
            writer.WriteValue("isAccelerated", _isAccelerated);
            writer.WriteValue("meanWaterDepth", _meanWaterDepth);
            writer.WriteValue("displayName", DisplayName);
        }

        public override void SerializeCompoundTypeMembers(IFenleLioCompoundTypeWriter writer)
        {
            base.SerializeCompoundTypeMembers(writer);

            writer.WriteSerializableInstance("Gravity", _gravity);
            writer.WriteSerializableInstance("WaveSystem", _waveSystem);
        }

        /// <summary>
        /// Each field changes only if its key is present, so older data without a key keeps the
        /// constructor's default.
        /// </summary>
        public override void DeserializeSimpleTypeMembers(IFenleLioSimpleTypeReader reader)
        {
            base.DeserializeSimpleTypeMembers(reader);

            WaveDirectionType waveDirType;
            if (reader.ReadValue("waveDirType", out waveDirType))
            {
                _waveDirectionType = waveDirType;
            }

            double depth;
            if (reader.ReadValue("meanWaterDepth", out depth))
            {
                _meanWaterDepth = depth;
            }

            bool regenerate;
            if (reader.ReadValue("regenerateWavePhasesOnInitialize", out regenerate))
            {
                _regenerateWavePhasesOnInitialize = regenerate;
            }

            // Reuses the bool local from the flag above to read the accelerated flag.
            if (reader.ReadValue("isAccelerated", out regenerate))
            {
                _isAccelerated = regenerate;
            }

            string dName;
            if (reader.ReadValue("displayName", out dName))
            {
                DisplayName = dName;
            }
        }

        public override void DeserializeCompoundTypeMembers(IFenleLioCompoundTypeReader reader)
        {
            base.DeserializeCompoundTypeMembers(reader);

            IFenleLioSerializable val;

            // The cast with "as" leaves _gravity null if the stored object is not a Gravity.
            if (reader.ReadAndCreateInstance("Gravity", out val))
            {
                _gravity = val as Gravity;
            }

            if (reader.ReadAndCreateInstance("WaveSystem", out val))
            {
                // A hard cast, so a stored object of another type throws InvalidCastException.
                _waveSystem = (TWaveSystemType)val;
            }
        }

        public override void PostDeserialize()
        {
            base.PostDeserialize();

            // Deserialization sets _waveSystem directly and skips the constructor, so the event
            // forwarding is hooked up again here.
            SubscribeWaveSystemEvents();
        }

        #endregion Serialization

        [NoAutoInitialize] // Recursive infinite loop in serialization...
        protected Gravity _gravity;
        /// <summary>
        /// Set by subclass constructors or by deserialization; no public setter writes it.
        /// </summary>
        protected WaveDirectionType _waveDirectionType;

        private TWaveSystemType _waveSystem;
        private double _meanWaterDepth;
        private bool _regenerateWavePhasesOnInitialize;
        protected bool _isAccelerated;

        /// <summary>
        /// The fixed Guids identify each output variable in an environment state, and Evaluate
        /// writes to the variable found under each. The units are length, length, velocity and
        /// pressure.
        /// </summary>
        public static readonly IStateVariableDescriptor WaveHeightDescriptor = new StateVariableListDescriptor(new Guid("{B56B3E4D-4CD5-478d-8A5D-0CDE0DFF87E0}"),
            "WaveHeight", null, new UnitAttribute(BaseDimension.Length), null, null);

        public static readonly IStateVariableDescriptor WaveDepthDescriptor = new StateVariableListDescriptor(new Guid("{02F8BAEA-67BC-4c82-8327-C3E11D0E1C5F}"),
            "WaveDepth", null, new UnitAttribute(BaseDimension.Length), null, null);

        public static readonly IStateVariableDescriptor OrbitalVelocityDescriptor = new StateVariableListDescriptor(new Guid("{4D292963-EAAA-4b2a-8D56-8DA276270475}"),
            "OrbitalVelocity", null, new UnitAttribute(DerivedDimension.Velocity), null, null);

        public static readonly IStateVariableDescriptor WavePressureDescriptor = new StateVariableListDescriptor(new Guid("{92BF6D74-1F24-4ba8-954C-E03B86ACBC6B}"),
            "WavePressure", null, new UnitAttribute(DerivedDimension.Pressure), null, null);

        #region Public set methods

        /// <summary>
        /// Asks for acceleration output so the one evaluation returns depth, pressure, velocity and
        /// acceleration together.
        /// </summary>
        public void EvaluateAll(double x, double y, double z, double t, out double depth, out double pressure, out Vector3DVal orbitalVelocity, out Vector3DVal orbitalAcceleration)
        {
            var wSys = WaveSystem;
            wSys.SetTime(t);
            var allEvals = wSys.EvaluateAll(x, y, z, t, WaveCalcOutput.OrbAcceleration);
            depth = allEvals.Depth;
            pressure = allEvals.Pressure;
            orbitalVelocity = allEvals.OrbitalVelocity;
            orbitalAcceleration = allEvals.OrbitalAcceleration;
        }

        /// <summary>
        /// The optional filter is passed through to the wave system's evaluation; null is the
        /// default.
        /// </summary>
        public Vector3DVal EvaluateOrbitalVelocity(double x, double y, double z, double t, IFunction<double, double> filter = null)
        {
            var wSys = WaveSystem;
            wSys.SetTime(t);
            return wSys.EvaluateAll(x, y, z, t, WaveCalcOutput.OrbVelocity, filter).OrbitalVelocity;
        }

        /// <summary>
        /// Uses two evaluations. The first finds the surface elevation at z = 0. The second takes
        /// velocity at z equal to that elevation, so the point lies on the moving surface rather
        /// than at mean level.
        /// </summary>
        public Vector3DVal EvaluateOrbitalVelocityAtFreeSurface(double x, double y, double t)
        {
            var wSys = WaveSystem;
            wSys.SetTime(t);

            // Get the free surface
            var height = wSys.EvaluateAll(x, y, 0, t, WaveCalcOutput.Elevation).Eta;

            // Now get the orb velocity at the free surface
            return wSys.EvaluateAll(x, y, height, t, WaveCalcOutput.OrbVelocity).OrbitalVelocity;
        }

        public double EvaluatePressure(double x, double y, double z, double t)
        {
            var wSys = WaveSystem;
            wSys.SetTime(t);
            // Pressure is read from an evaluation run with the velocity output level.
            return wSys.EvaluateAll(x, y, z, t, WaveCalcOutput.OrbVelocity).Pressure;
        }

        public double EvaluateWaveHeight(double x, double y, double t)
        {
            var wSys = WaveSystem;
            wSys.SetTime(t);
            // Elevation is evaluated at z = 0.
            return wSys.EvaluateAll(x, y, 0, t, WaveCalcOutput.Elevation).Eta;
        }

        /// <summary>
        /// Just returns the depth.
        /// </summary>
        public double GetDepth(double x, double y, double z, double t)
        {
            var wSys = WaveSystem;
            wSys.SetTime(t);
            // The elevation-level evaluation is enough to get the depth at the point.
            return wSys.EvaluateAll(x, y, z, t, WaveCalcOutput.Elevation).Depth;
        }

        #endregion Public set methods

        #region Public abstract methods

        /// <summary>
        /// Adds the speed and heading psi to the modal frequency; subclasses define how.
        /// </summary>
        public abstract double ModalEncounterFrequency(double speed, double psi);

        /// <summary>
        /// The primary wave heading.  Angle in radian measured from the x-axis in a counter-clockwise direction.
        /// </summary>
        [Unit(DerivedDimension.Angle),
        TypeConverter(typeof(UnitConverter)),
        DisplayName("Beta"),
        Category("Environment Parameters"),
        Description("The primary wave heading.  Angle in radian measured from the x-axis in a counter-clockwise direction."),
        PropertyOrder(3)]
        public abstract double Beta { get; }

        /// <summary>
        /// Spreading Angle for the environment.
        /// </summary>
        [Unit(DerivedDimension.Angle),
        TypeConverter(typeof(UnitConverter)),
        DisplayName("Spreading Angle"),
        Category("Environment Parameters"),
        Description("The wave spreading angle.  Null if not defined."),
        PropertyOrder(3)]
        public abstract double SpreadingAngle { get; }

        /// <summary>
        /// The modal ( peak ) frequency of energy.
        /// </summary>
        [Unit(DerivedDimension.Frequency),
        TypeConverter(typeof(UnitConverter)),
        DisplayName("Modal Frequency"),
        Category("Environment Parameters"),
        Description("The modal frequency of the wave environment."),
        PropertyOrder(12)]
        public abstract double ModalFrequency { get; }

        /// <summary>
        /// The wave height from the environment.
        /// </summary>
        [Unit(BaseDimension.Length),
        TypeConverter(typeof(UnitConverter)),
        DisplayName("Significant Wave Height"),
        Category("Environment Parameters"),
        Description("The significant wave height for this wave environment."),
        PropertyOrder(11)]
        public abstract double SigWaveHeight { get; }

        #endregion Public abstract methods
    }
}
