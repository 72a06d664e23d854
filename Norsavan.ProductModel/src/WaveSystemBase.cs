using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using FenleLio.Framework;
using FenleLio.Geometry;
using FenleLio.Math;
using System.Collections.ObjectModel;
using FenleLio.HPC;
using Parallel = FenleLio.HPC.Parallel;
using DisplayNameAttribute = FenleLio.Framework.DisplayNameAttribute;

namespace Norsavan.ProductModel
{
    /// <summary>
    /// A base class that implements IWaveSystem.
    /// </summary>
    public abstract class WaveSystemBase : PersistableBase
    {
        #region index name keys
        /// <summary>
        /// A collection of waves to instantiate this wave system.
        /// </summary>
        protected PersistableEventList<IWaveComponent> _waveComponents = new PersistableEventList<IWaveComponent>();
        #endregion

        #region fields
        /// <summary>
        /// Wheeler stretching type
        /// </summary>
        protected WheelerStretchingType _wheelerStretch;

        /// <summary>
        /// True if second order contributions to pressure are included.
        /// </summary>
        protected bool _includeSecondOrderFKPressure;

        /// <summary>
        /// The gravitational constant.
        /// </summary>
        protected double _g;

        /// <summary>
        /// Fluid mass density.
        /// </summary>
        protected FluidProperties _fluidProperties;

        /// <summary>
        /// Value to seed the random number generator.
        /// </summary>
        private int _phaseSeed;

        /// <summary>
        /// Time when a ramp to zero when turned on might terminate.
        /// </summary>
        protected double _rampTime;

        /// <summary>
        /// The amplitude of ramping function evaluated at the current time.
        /// </summary>
        [NoAutoInitialize]
        protected double _rampAmplitude;

        /// <summary>
        /// Amplitudes of wave components, scaled if using a rampTime.
        /// </summary>
        [NoAutoInitialize]
        protected double[] _scaledAmp = null;

        /// <summary>
        /// Time phase of each component at the object's time.
        /// </summary>
        [NoAutoInitialize]
        protected double[] _timePhase;
        #endregion

        #region private data
        /// <summary>
        /// NaN never compares equal, so the first SetTime call always initializes the ramp and
        /// phase arrays.
        /// </summary>
        private double _time = double.NaN;
        #endregion

        #region virtual methods
        /// <summary>
        /// When called with a time value, this method returns all the interesting fluid data at the requested time and location.
        /// </summary>
        /// <param name="x">(L) X coordinate of the location.</param>
        /// <param name="y">(L) Y coordinate of the location.</param>
        /// <param name="z">(L) Z coordinate of the location.</param>
        /// <param name="t">(T) The time at which to evaluate the profile at the indicated locations.</param>
        /// <param name="calc">Speed up the evaluation by indicating which data output is actually needed.  This will disable outputs that don't need to be computed since they aren't needed by the caller.</param>
        /// <param name="filter">Used to provide filtering of very short waves. addresses to a certain degree the Wheeler stretching problem {phi/k}.  If provided and not null, the fluid particle data will be "filtered" using this function.</param>
        /// <returns>The fluid data, depands on the setting of calc parameter.</returns>
        public abstract FluidParticleState EvaluateAll(double x, double y, double z, double t, WaveCalcOutput calc, IFunction<double, double> filter = null);

        /// <summary>
        /// Combine multiple WaveSystems into one wave environment.
        /// </summary>
        /// <param name="systems">A List of IWaveSystems that are to be combined.</param>
        /// <param name="failures">A string of error messages.  If not null, a failure occured somewhere.</param>
        /// <returns>A WaveSystem that's a combination of the input list. May be null.</returns>
        public abstract IWaveSystemExtended CombineWaveSystems(IList<IWaveSystemExtended> systems, out string[] failures);

        /// <summary>
        /// Gets a wave system configured for the given time.
        /// </summary>
        /// <param name="t">The time, (T).</param>
        /// <returns>A wave system set to time t.</returns>
        public abstract IWaveSystem GetStateful(double t);
        #endregion

        #region construction
        /// <summary>
        /// Constructor.
        /// </summary>
        protected WaveSystemBase()
        {
            //Setup event handlers
            //--Wave components
            this._waveComponents.PersistableStateChanged += new EventHandler(_waveComponents_PersistableStateChanged);
            
            //Set intial values
            _g = Gravity.StandardG;

        }

        /// <summary>
        /// Gets a default FluidProperties object (saltwater at 288.15).  
        /// </summary>
        public static FluidProperties DefaultSaltwaterFluidProperties
        {
            get
            {
                return TemperatureCorrectedProperties.Compute(FluidType.SaltWater, 288.15);
            }
        }
        #endregion

        #region construction
        /// <summary>
        /// Protected constructor.
        /// </summary>
        /// <param name="gravity">Gravitational constant, (L/T^2).</param>
        /// <param name="fluidProperties">Fluid properties, kinematic viscosity and mass density.</param>
        /// <param name="phaseSeed">Seed the random number generator to produce random phase.</param>
        /// <param name="rampTime">Ramp time (T).</param>
        protected WaveSystemBase(double gravity, FluidProperties fluidProperties = null, int phaseSeed = -1, double rampTime = 0.0)
            : this()
        {
            //Assign values
            _g = gravity;
            // Assigned through the property so the change handler gets attached; null is kept and
            // the getter supplies default salt water instead.
            FluidProperties = fluidProperties;
            _phaseSeed = phaseSeed;
            _rampTime = rampTime;
            _wheelerStretch = WheelerStretchingType.All;
            _includeSecondOrderFKPressure = false;
        }

        /// <summary>
        /// Public constructor.
        /// </summary>
        /// <param name="waves">A collection of waves to instantiate this wave system.</param>
        /// <param name="gravity">Gravitational constant.</param>
        /// <param name="fluidProperties">Fluid properties, kinematic viscosity and mass density.</param>
        /// <param name="phaseSeed">Seed the random number generator to produce random phase.</param>
        /// <param name="rampTime">Ramp time.</param>
        public WaveSystemBase(IList<IWaveComponent> waves, double gravity, FluidProperties fluidProperties = null, int phaseSeed = -1, double rampTime = 0.0)
            : this(gravity,fluidProperties,phaseSeed,rampTime)
        {
            //Verify components consistent with environment
            CheckWaveComponents(waves);

            //Assign waves
            _waveComponents.AddRange(waves);
            // The scaled amplitudes are replaced on each time set; this allocation only covers the
            // moment before the first time is set.
            _scaledAmp = new double[this._waveComponents.Count];
            _timePhase = new double[this._waveComponents.Count];

            // Component phases are re-randomized from the seed when the seed is non-negative.
            if (_phaseSeed >= 0)
            {
                GravityWaveFactory.ChangeWavePhases(_waveComponents, _phaseSeed);
            }
        }

        /// <summary>
        /// Given a list of IWaveComponents, each of which has an associated IEnvironmentProvider, ensure they are consistent.
        /// </summary>
        /// <param name="waves"></param>
        private void CheckWaveComponents(IList<IWaveComponent> waves)
        {
            //Anomalous claim, just because wave components won't "run" from other
            //co-ordinate systems doesn't mean that they definitely must match
            //in gravity.
            foreach (var item in waves)
            {
                // Gravity must match exactly, with no tolerance, unlike the tolerant check in
                // CheckForConsistency.
                if (item.G != _g)
                {
                    throw new ArgumentException("Wave system and component mismatch in gravity.");
                }
                // Exact type match: subclasses of the accepted component types are rejected as
                // well.
                if (item.GetType() != typeof(DeepWaterWave) && item.GetType() != typeof(AiryWaveComponent) && item.GetType() != typeof(StokesWaveComponent))
                {
                    throw new NotImplementedException("Most wave WaveSystem implementations assum deep water waves.");
                }
            }
        }

        /// <summary>
        /// Forward events from FluidProperties changing.
        /// </summary>
        /// <param name="sender">Ignored and overwritten.</param>
        /// <param name="e">Ignored and overwritten.</param>
        private void _fluidProperties_PersistableStateChanged(object sender, EventArgs e)
        {
            //Forward the notify persistable property changed event.
            this.RaiseNotifyPersistablePropertyChanged("FluidProperties");
        }

        /// <summary>
        /// Forward events from WaveComponents.
        /// </summary>
        /// <param name="sender">Ignored and overwritten.</param>
        /// <param name="e">Ignored and overwritten.</param>
        private void _waveComponents_PersistableStateChanged(object sender, EventArgs e)
        {
            //Forward the notify persistable property changed event.
            this.RaiseNotifyPersistablePropertyChanged("WaveComponents");
        }

        /// <summary>
        /// Create a clone, with the time set to newTime.
        /// </summary>
        /// <param name="wsb"></param>
        /// <param name="newTime"></param>
        protected WaveSystemBase(WaveSystemBase wsb, double newTime) 
            : this(wsb._g, phaseSeed:wsb._phaseSeed, rampTime:wsb._rampTime)
        {
            //Since we are hooked up to the existing object, we must explicitly detach.
            if (_waveComponents != null)
            {
                // Removing a freshly created delegate works because delegate removal compares
                // target and method, not instance.
                _waveComponents.PersistableStateChanged -= new System.EventHandler(_waveComponents_PersistableStateChanged);
            }
            // The component list is shared with the source, so changes to components affect both
            // systems, and this clone raises no change events for them.
            _waveComponents = wsb._waveComponents;
            _timePhase = new double[this._waveComponents.Count];
            if (_fluidProperties != null)
            {
                _fluidProperties.PersistableStateChanged -= new EventHandler(_fluidProperties_PersistableStateChanged);
            }
            // The fluid properties are taken over without attaching the change handler, so this
            // clone does not forward their change events.
            _fluidProperties = wsb._fluidProperties;
            PhaseSeed = _phaseSeed;
            this._wheelerStretch = wsb._wheelerStretch;
            this._includeSecondOrderFKPressure = wsb._includeSecondOrderFKPressure;

            //Finally call the time set method because that will initialize some stuff that can't be initialized until we know the
            //phase seed.
            InternalSetTime(newTime);
        }
        #endregion

        #region methods
        /// <summary>
        /// Configure a wave system with the desired time point.
        /// </summary>
        /// <param name="t">The new time, (T).</param>
        public virtual bool SetTime(double t)
        {
            //Only do if different.
            if (_time == t)
            {
                // Repeating a time costs nothing and returns false, so callers can tell that
                // nothing was recomputed.
                return false;
            }

            return InternalSetTime(t);
        }

        private bool InternalSetTime(double t)
        {
            _time = t;

            //Scale the amplitudes below to ramp on at start, this can be used by components
            //with the linear-ramp type evolution.
            double absTime = System.Math.Abs(_time);
            _rampAmplitude = 1.0;
            // With a ramp time of zero this branch never runs, so the factor stays 1 and no
            // division by zero occurs.
            if (absTime < _rampTime)
            {
                _rampAmplitude = absTime / _rampTime;
                _scaledAmp = new double[this._waveComponents.Count];
                for (int i = 0; i < this._waveComponents.Count; i++)
                {
                    _scaledAmp[i] = _rampAmplitude * this._waveComponents[i].A;
                }
            }
            else
            {
                // Null signals full amplitude, so consumers must fall back to the components' own
                // amplitudes.
                _scaledAmp = null;
            }

            //Set the time-dependent arguments.
            for (int i = 0; i < this._waveComponents.Count; i++)
            {
                // The phase array must already match the component count; it is sized in the
                // constructors and again after deserialization.
                _timePhase[i] = this._waveComponents[i].EvaluateTimeArg(t);
            }

            return true;
        }
        #endregion

        #region public properties

        /// <summary>
        /// The gravitational constant used in this environment, (L/T^2).
        /// </summary>
        [Unit(DerivedDimension.AccelerationDim)]
        [TypeConverter(typeof(UnitConverter))]
        public double GravitationalConstant
        {
            get
            {
                return _g;
            }
        }

        /// <summary>
        /// The mass density of the fluid where the WaveSystem resides.
        /// </summary>
        [Unit(DerivedDimension.MassDensityDim)]
        [TypeConverter(typeof(UnitConverter))]
        public double FluidMassDensity
        {
            get { return FluidProperties.MassDensity; }
        }

        /// <summary>
        /// Gets the default fluid properties for salt water, if FluidProperties is null.
        /// </summary>
        [TypeConverter(typeof(FluidPropertiesConverter))]
        [DisplayName("Fluid Properties")]
        [Category("Environment Parameters")]
        [Description("Temperature corrected fluid properties, ie rho, nu, for fluid.")]
        [PropertyOrder(30)]
        [ReadOnly(true)]
        public FluidProperties FluidProperties
        {
            // Never returns null: a fresh default is computed on each call while no properties are
            // set.
            get { return _fluidProperties ?? DefaultSaltwaterFluidProperties; }
            set
            {
                // On an immutable object the assignment is silently ignored.
                if (_mutability.IsMutable)
                {
                    if (value != _fluidProperties)
                    {
                        //If we already have fluid properties setup the change notification
                        //so that it doesn't leak.
                        if (_fluidProperties != null)
                        {
                            _fluidProperties.PersistableStateChanged -= new EventHandler(_fluidProperties_PersistableStateChanged);
                        }

                        //Update
                        this._fluidProperties = value;

                        //If non-null hook-up events
                        if (_fluidProperties != null)
                        {
                            _fluidProperties.PersistableStateChanged += new EventHandler(_fluidProperties_PersistableStateChanged);
                        }

                        //Fire event
                        RaiseNotifyPersistablePropertyChanged("FluidProperties");
                    }
                }
            }
        }

        /// <summary>
        /// Check for consistency of input environments with the "this" environment.
        /// </summary>
        /// <param name="environments"></param>
        /// <param name="failureList"></param>
        /// <returns></returns>
        protected bool CheckForConsistency(IList<IWaveSystemExtended> environments, out List<string> failureList)
        {
            bool pass = true;
            failureList = new List<string>();

            //Check for consistency with "this" object...
            foreach (IWaveSystemExtended item in environments)
            {
                if (item.WheelerStretch != _wheelerStretch)
                {
                    failureList.Add(string.Format(Globalization.CurrentCulture, "Input environment Wheeler stretching is not consistent with composite value."));
                    pass = false;
                }

                // Gravity and fluid values are compared with a zero tolerance, while the wheeler
                // type and runtime type must match exactly. Every mismatch is collected rather
                // than stopping at the first.
                if (!MathUtil.IsZero(item.GravitationalConstant - GravitationalConstant))
                {
                    failureList.Add(string.Format(Globalization.CurrentCulture, "Input environment gravitational constant is not consistent with composite value."));
                    pass = false;
                }

                if (item.FluidProperties.FluidType != this.FluidProperties.FluidType ||
                    MathUtil.IsNotZero(item.FluidProperties.KinematicViscosity - this.FluidProperties.KinematicViscosity) ||
                    MathUtil.IsNotZero(item.FluidProperties.MassDensity - this.FluidProperties.MassDensity) ||
                    MathUtil.IsNotZero(item.FluidProperties.Temperature - this.FluidProperties.Temperature))
                {
                    failureList.Add(string.Format(Globalization.CurrentCulture, "Input environment fluid properties are not consistent with composite value."));
                    pass = false;
                }

                if (!MathUtil.IsZero(item.RampTime - this.RampTime))
                {
                    failureList.Add(string.Format(Globalization.CurrentCulture, "Input environment ramp time is not consistent with composite value."));
                    pass = false;
                }

                if (item.GetType() != this.GetType())
                {
                    failureList.Add(string.Format(Globalization.CurrentCulture, "Input environment wave type is not consistent with composite value."));
                    pass = false;
                }
            }
            return pass;
        }
     
        /// <summary>
        /// The ramp time, used to smoothly increase all computed values from 0 at startup...
        /// Multiply by the current value at the desired interval from 0 to 1 to 
        /// get a new value smoothly ramped from 0 to that value ad time Trise.
        /// </summary>
        [Unit(BaseDimension.TimeDim)]
        [TypeConverter(typeof(UnitConverter))]
        public virtual double RampTime
        {
            get { return _rampTime; }
            set
            {
                _rampTime = value;
                // Recomputes the ramp for the current time even when it is unchanged, since the
                // ramp factor depends on the ramp time.
                InternalSetTime(_time);
                RaiseNotifyPersistablePropertyChanged("RampTime");
            }
        }

        /// <summary>
        /// The current time in the simulation.
        /// </summary>
        [Unit(BaseDimension.TimeDim)]
        [TypeConverter(typeof(UnitConverter))]
        public double Time
        {
            get { return _time; }
        }

        /// <summary>
        /// During start-up/ramp-up phases, wave component amplitudes are scaled.
        /// This property gets the amplitude multiplying factor.
        /// </summary>
        public virtual double RampAmplitude
        {
            get { return _rampAmplitude; }
        }

        /// <summary>
        /// A read-only view of waves that make up the wave system.
        /// </summary>
        public virtual IList<IWaveComponent> WaveComponents
        {
            get
            {
                // Wraps the live list, so later changes to the components show through this view.
                return new ReadOnlyCollection<IWaveComponent>(_waveComponents);
            }
        }

        /// <summary>
        /// WheelerStretching type.
        /// </summary>
        public virtual WheelerStretchingType WheelerStretch
        {
            get
            {
                return _wheelerStretch;
            }
            set
            {
                if (value != _wheelerStretch)
                {
                    _wheelerStretch = value;
                    RaiseNotifyPersistablePropertyChanged("WheelerStretch");
                }
            }
        }

        /// <summary>
        /// True if second order contributions to pressure are included.
        /// </summary>
        public virtual bool IncludeSecondOrderFKPressure
        {
            get
            {
                return _includeSecondOrderFKPressure;
            }
            set
            {
                if (value != _includeSecondOrderFKPressure)
                {
                    _includeSecondOrderFKPressure = value;
                    RaiseNotifyPersistablePropertyChanged("IncludeSecondOrderFKPressure");
                }
            }
        }

        /// <summary>
        /// Evaluate the wave system at a set of locations using a parallel for loop (threaded).
        /// </summary>
        /// <param name="points"></param>
        /// <param name="time"></param>
        /// <param name="calc"></param>
        /// <param name="filter"></param>
        /// <returns></returns>
        public virtual FluidParticleState[] ParallelEvaluateAll(IList<Point3DVal> points, double time, WaveCalcOutput calc, IFunction<double, double> filter = null)
        {
            //Create the array
            var results = new FluidParticleState[points.Count];

            //Evaluate
            Parallel.For(0, results.Length, (i) =>
            {
                // Each index writes only its own slot, so no locking is needed; EvaluateAll must
                // not change shared state.
                results[i] = EvaluateAll(points[i].X, points[i].Y, points[i].Z, time, calc, filter);
            });

            //Return
            return results;
        }

      
        /// <summary>
        /// Gets or sets the seed value for the random number generator for produce random phases (-1 -> off).
        /// </summary>
        [DisplayName("Phase Seed")]
        [Category("Environment Parameters")]
        [Description("The seed value that is used in the random number generator which creates the phases of the wave components for this wave environment.")]
        [PropertyOrder(20)]
        public virtual int PhaseSeed
        {
            get
            {
                return _phaseSeed;
            }
            set
            {
                if (value != _phaseSeed)
                {
                    _phaseSeed = value;
                    if (_phaseSeed >= 0)
                    {
                        // A negative seed leaves the existing component phases untouched.
                        GravityWaveFactory.ChangeWavePhases(_waveComponents, _phaseSeed);
                    }
                    RaiseNotifyPersistablePropertyChanged("PhaseSeed");
                }
            }
        }

        #endregion

        #region surface methods
        /// <summary>
        /// Computes the surface elevation at (x, y) at the current time.
        /// </summary>
        /// <param name="x">(L) The x-location.</param>
        /// <param name="y">(L) The y-location.</param>
        /// <returns></returns>
        [Unit(BaseDimension.LengthDim)]
        [TypeConverter(typeof(UnitConverter))]
        public virtual double EvaluateSurfaceElevation(double x, double y)
        {
            return this.EvaluateAll(x, y, 0.0, this.Time, WaveCalcOutput.Elevation).Eta;
        }

        /// <summary>
        /// Compute the pressure at the given location and time.
        /// </summary>
        /// <param name="x">(L) x-location.</param>
        /// <param name="y">(L) y-location.</param>
        /// <param name="z">(L) z-location.</param>
        /// <returns>P (N/m^2)</returns>
        [Unit(DerivedDimension.PressureDim)]
        [TypeConverter(typeof(UnitConverter))]
        public virtual double EvaluatePressure(double x, double y, double z)
        {
            return this.EvaluateAll(x, y, z, this.Time, WaveCalcOutput.Potential).Pressure;
        }

        /// <summary>
        /// Computes the orbital velocity at (x, y).
        /// </summary>
        /// <param name="x">(L) The x-location.</param>
        /// <param name="y">(L) The y-location.</param>
        /// <param name="z">(L) The y-location.</param>
        /// <returns></returns>
        [Unit(DerivedDimension.VelocityDim)]
        [TypeConverter(typeof(UnitConverter))]
        public virtual Vector3DVal EvaluateOrbitalVelocity(double x, double y, double z)
        {
            return this.EvaluateAll(x, y, z, this.Time, WaveCalcOutput.OrbVelocity).OrbitalVelocity;
        }

        /// <summary>
        /// Computes the orbital velocity at the mean free surface at (x, y).
        /// </summary>
        /// <param name="x">(L) The x-location.</param>
        /// <param name="y">(L) The y-location.</param>
        /// <returns></returns>
        [Unit(DerivedDimension.VelocityDim)]
        [TypeConverter(typeof(UnitConverter))]
        public virtual Vector3DVal EvaluateOrbitalVelocityAtFreeSurface(double x, double y)
        {
            // The surface elevation comes from the current object time, so the result is taken at
            // the wave crest or trough position at that time.
            return this.EvaluateAll(x, y, EvaluateSurfaceElevation(x, y), this.Time, WaveCalcOutput.OrbVelocity).OrbitalVelocity;
        }

        /// <summary>
        /// Computes the orbital acceleration using the central difference method.
        /// </summary>
        /// <param name="wse"></param>
        /// <param name="point"></param>
        /// <param name="time"></param>
        /// <param name="vNode"></param>
        /// <param name="deltaTime"></param>
        /// <returns></returns>
        public static FluidParticleState OrbitalAccelUsingCentralDiff(IWaveSystemExtended wse, Point3DVal point, double time, Vector3DVal vNode, double deltaTime = 1.0E-6)
        {
            // The sample points move along the node velocity, so the difference follows a moving
            // node rather than a fixed point. Example: deltaTime 1e-6 samples at t minus and plus
            // 1e-6 and divides by 2e-6.
            var subX = vNode.ScalarMultiply(deltaTime);
            var tNew = time - deltaTime;
            var ptNew = point - subX;
            var fpsm = wse.GetStateful(tNew).EvaluateAll(ptNew.X, ptNew.Y, ptNew.Z, tNew, WaveCalcOutput.OrbVelocity);

            var tNew1 = time + deltaTime;
            var pt1New = point + subX;
            var fps1 = wse.GetStateful(tNew1).EvaluateAll(pt1New.X, pt1New.Y, pt1New.Z, tNew1, WaveCalcOutput.OrbVelocity);

            var a = (fps1.OrbitalVelocity - fpsm.OrbitalVelocity) / (2.0 * deltaTime);
            var phiTt = (fps1.PhiT - fpsm.PhiT) / (2.0 * deltaTime);

            // The state at the central time supplies every field except the acceleration
            // components and phi_tt.
            var fpsec = wse.EvaluateAll(point.X, point.Y, point.Z, time, WaveCalcOutput.OrbVelocity);

            return new FluidParticleState (fpsec.X, fpsec.Y, fpsec.Z, fpsec.T, fpsec.Eta, fpsec.Pressure,
                fpsec.Phi, fpsec.PhiT, fpsec.PhiX, fpsec.PhiY, fpsec.PhiZ, a.X, a.Y, a.Z, phiTt);

        }

      
        #endregion

        #region IPersistable Serialization
        /// <summary>
        /// Serialize simple members.
        /// </summary>
        /// <param name="writer"></param>
        public override void SerializeSimpleTypeMembers(IFenleLioSimpleTypeWriter writer)
        {
            base.SerializeSimpleTypeMembers(writer);
            writer.WriteValue<WheelerStretchingType>("WheelerStretch", _wheelerStretch);
            writer.WriteValue("includeSecondOrderFKPressure", _includeSecondOrderFKPressure);
            writer.WriteValue("g", _g);

            writer.WriteValue("rampTime", _rampTime);
            writer.WriteValue("phaseSeed", _phaseSeed);
        }

        /// <summary>
        /// Deserialize objects
        /// </summary>
        /// <param name="reader"></param>
        public override void DeserializeSimpleTypeMembers(IFenleLioSimpleTypeReader reader)
        {
            base.DeserializeSimpleTypeMembers(reader);
            WheelerStretchingType wheelerStretch;
            if (reader.ReadValue<WheelerStretchingType>("WheelerStretch", out wheelerStretch))
            {
                _wheelerStretch = wheelerStretch;
            }
            bool boolVal;
            if (reader.ReadValue("includeSecondOrderFKPressure", out boolVal))
            {
                _includeSecondOrderFKPressure = boolVal;
            }
            double val;
            if (reader.ReadValue("g", out val))
            {
                _g = val;
            }

            if (reader.ReadValue("rampTime", out val))
            {
                _rampTime = val;
            }

            int ival;
            if (reader.ReadValue("phaseSeed", out ival))
            {
                // Only the seed field is set here; phases are reapplied in PostDeserialize.
                _phaseSeed = ival;
            }
        }

        /// <summary>
        /// Serialize compound members for write.
        /// </summary>
        /// <param name="writer"></param>
        public override void SerializeCompoundTypeMembers(IFenleLioCompoundTypeWriter writer)
        {
            base.SerializeCompoundTypeMembers(writer);

            //Save the collection.
            SerializationHelper.WriteGenericCollection(writer, "WaveComponents", this._waveComponents);
            writer.WriteSerializableInstance("fluidProperties", this._fluidProperties);
        }

        /// <summary>
        /// Read serializable compound members.
        /// </summary>
        /// <param name="reader"></param>
        public override void DeserializeCompoundTypeMembers(IFenleLioCompoundTypeReader reader)
        {
            base.DeserializeCompoundTypeMembers(reader);

            SerializationHelper.ReadGenericCollection(reader, "WaveComponents", this._waveComponents);
            IFenleLioSerializable serializable;
            if (reader.ReadAndCreateInstance("fluidProperties", out serializable))
            {
                // A stored object of another type becomes null, and the getter then falls back to
                // salt water.
                _fluidProperties = serializable as FluidProperties;
            }

        }

        /// <summary>
        /// Post-deserialization, configure remaining fields.
        /// </summary>
        [NoPrePostDeserialize]
        public override void PostDeserialize()
        {
            base.PostDeserialize();

            if (_fluidProperties != null)
            {
                // The handler is attached here because deserialization writes the field directly,
                // bypassing the property setter.
                _fluidProperties.PersistableStateChanged += new EventHandler(_fluidProperties_PersistableStateChanged);
            }

            // The seed matches the backing field, so the setter does not re-randomize phases; the
            // phase array is then rebuilt to fit the loaded components.
            PhaseSeed = _phaseSeed;
            _timePhase = new double[this._waveComponents.Count];
        }

        #endregion
    }
}
