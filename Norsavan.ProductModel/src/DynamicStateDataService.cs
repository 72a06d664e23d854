/*
 * Maintains running, time-windowed statistics of a rigid body's dynamic state for force models:
 * moving averages of translational and yaw motion, a yaw-deviation term, and dominant oscillation
 * frequencies and amplitudes of the body motions. Initialize wires in the owning simulation and
 * the gravity and wave environments, then seeds the averaging and frequency estimators from the
 * body's current state and the wave encounter frequency. During a run PreEvaluate only stores the
 * latest state and marks it stale. The first retrieval through one of the lazy evaluators then
 * runs LazyEval, which advances the estimators once and refreshes the cached results. Settings
 * persist through the simple-type serializer, while run-time objects are rebuilt by each
 * Initialize and dropped by Cleanup.
 */
using System;
using static System.Math;
using System.ComponentModel;
using FenleLio.Framework;
using FenleLio.Framework.Business;
using FenleLio.Framework.Utilities;
using FenleLio.Geometry;
using FenleLio.Math;
using FenleLio.ProductModel;
using Troschuetz.Random;


namespace Norsavan.ProductModel
{
    /// <summary>
    /// Exposes its results as named entries in _dataElements, filled by SetUpDataElements, and its
    /// settings as grouped, unit-aware properties.
    /// </summary>
    [TypeConverter(typeof(SortedGlobalizedObjectConverter))]
    public class DynamicStateDataService : DataServiceBase, IDynamicForceModelDataService
    {
        /// <summary>
        /// Owning simulation, set in Initialize and cleared in Cleanup;
        /// SetupInstantFrequencyObjects requires it to be an IDynamicSimulation so it can read the
        /// time step.
        /// </summary>
        [NoAutoInitialize()]
        protected ISimulation _simulation;
        [NoAutoInitialize()]
        protected IGravitationalFieldEnvironment _gravityEnvironment;
        [NoAutoInitialize()]
        protected IWaveEnvironment _waveEnvironment;

        /// <summary>
        /// Integrates the deviation of yaw rate from its running mean; its area divided by the
        /// averaging interval becomes _unsteadyPsi.
        /// </summary>
        [NoAutoInitialize()]
        protected RunningAverageTrapezoidalIntegrator _runningAverageIntegrator;
        [NoAutoInitialize()]
        protected double _unsteadyPsi;
        /// <summary>
        /// Running means of the state over _averagingInterval; supplies the quasi-steady values and
        /// the instantaneous yawed-frame velocities, and is recreated on each Initialize.
        /// </summary>
        [NoAutoInitialize()]
        protected RunningAverageDynamicState _dynamicStateAverages;
        /// <summary>
        /// Averaging window in time units, defaulting to 15; it is handed to the averager and the
        /// integrator only in Initialize, so a change takes effect from the next Initialize.
        /// </summary>
        protected double _averagingInterval;

        /// <summary>
        /// The steady component of psi
        /// </summary>
        [NoAutoInitialize()]
        protected double _quasiSteadyPsi0;
        /// <summary>
        /// The steady component of u/U
        /// </summary>
        [NoAutoInitialize()]
        protected Vector3DVal _quasiSteadyU0;
        /// <summary>
        /// The steady component of omega_3/U
        /// </summary>
        [NoAutoInitialize()]
        protected Vector3DVal _quasiSteadyOmega0;

        // Frequency calculations;
        protected FrequencyCalculationMethod _frequencyCalculationMethod;
        /// <summary>
        /// Number of up-crossing periods passed to the time-domain roll estimator; the property
        /// setter rejects values below one.
        /// </summary>
        protected Int32 _upCrossingPeriods;
        /// <summary>
        /// FFT window length in time; with the default 25.6 and a 0.05 time step it spans 512
        /// steps.
        /// </summary>
        protected Double _fftwindow;
        /// <summary>
        /// Roll seed frequency; Initialize overwrites it with the modal encounter frequency,
        /// although it is also persisted.
        /// </summary>
        protected Double _naturalRollFrequency;
        protected Double _naturalHeaveFrequency;
        /// <summary>
        /// Frequency-domain estimator, created once in the constructor and reconfigured by each
        /// SetupInstantFrequencyObjects call. Its channel arrays pair a displacement at index i
        /// with the matching velocity at i + 12, so roll uses 3 and 15.
        /// </summary>
        [NoAutoInitialize()]
        [DecomposedPart("Frequency Transform Data Service")]
        protected Running6DOFWindowedFrequencies _runningFreqTransform;
        /// <summary>
        /// Estimator that roll results are read from: the FFT transform itself, or a separate
        /// up-crossing or local-extremum estimator when one of those methods is chosen.
        /// </summary>
        [NoAutoInitialize()]
        protected IRunningFrequencies _runningFrequencies;
        /// <summary>
        /// Cached dominant frequencies and roll amplitude, first filled from the freshly set-up
        /// estimators and then refreshed by each LazyEval.
        /// </summary>
        [NoAutoInitialize()]
        protected Double _wFreq;
        [NoAutoInitialize()]
        protected Double _uFreq;
        [NoAutoInitialize()]
        protected Double _vFreq;
        [NoAutoInitialize()]
        protected Double _qFreq;
        [NoAutoInitialize()]
        protected Double _rFreq;
        [NoAutoInitialize()]
        protected Double _pFreq;
        [NoAutoInitialize()]
        protected Double _rollInertialFreq;
        [NoAutoInitialize()]
        protected Double _rollInertialPeriodicAmplitude;

        #region Cached values --- for performance reasons

        /// <summary>
        /// True while _cachedState has not yet been folded into the estimators; it keeps several
        /// retrievals within one step from advancing the averages more than once.
        /// </summary>
        [NoAutoInitialize()]
        private bool _needsEval = true;

        /// <summary>
        /// Guards LazyEval together with the read that follows it, so concurrent retrievals see one
        /// complete update.
        /// </summary>
        [NoAutoInitialize()]
        private object _lockObj = new object();

        /// <summary>
        /// Latest state handed to PreEvaluate; while it is null LazyEval does nothing and the
        /// evaluators return the values left by setup.
        /// </summary>
        [NoAutoInitialize()]
        private IDynamicState _cachedState = null;

        /// <summary>
        /// Delayer evaluator for quasi-steady psi0
        /// </summary>
        /// <returns></returns>
        protected virtual Double EvaluateQuasiSteadyPsi0()
        {
            // LazyEval must run inside the lock before the read; otherwise the value could belong
            // to the previous step or be read mid-update.
            lock (_lockObj)
            {
                LazyEval();
                return _quasiSteadyPsi0;
            }
        }


        /// <summary>
        /// Delayer evaluator for quasi-steady U0
        /// </summary>
        /// <returns></returns>
        protected virtual Vector3DVal EvaluateQuasiSteadyU0()
        {
            lock (_lockObj)
            {
                LazyEval();
                return _quasiSteadyU0;
            }
        }


        /// <summary>
        /// Delayer evaluator for quasi-steady Omega0
        /// </summary>
        /// <returns></returns>
        protected virtual Vector3DVal EvaluateQuasiSteadyOmega0()
        {
            lock (_lockObj)
            {
                LazyEval();
                return _quasiSteadyOmega0;
            }
        }


        /// <summary>
        /// Delayer evaluator for unsteady psi
        /// </summary>
        /// <returns></returns>
        protected virtual Double EvaluateUnsteadyPsi()
        {
            lock (_lockObj)
            {
                LazyEval();
                return _unsteadyPsi;
            }
        }


        /// <summary>
        /// Delayer evaluator for quasi-steady average velocities
        /// </summary>
        /// <returns></returns>
        protected virtual Vector3DVal EvaluateAverageTranslationalVelocities()
        {
            lock (_lockObj)
            {
                LazyEval();
                // Read from the averager itself rather than from a field set by LazyEval, so it
                // reflects the averager after its latest update.
                return _dynamicStateAverages.MeanTranslationalBodyVelocity;
            }
        }


        /// <summary>
        /// Delayer evaluator for quasi-steady average angular velocity = psi_dot0
        /// </summary>
        /// <returns></returns>
        protected virtual Vector3DVal EvaluateAverageAngularVelocities()
        {
            lock (_lockObj)
            {
                LazyEval();
                return _dynamicStateAverages.MeanRotationalBodyVelocity;
            }
        }


        /// <summary>
        /// Delayed evaluation of the averaging interval
        /// </summary>
        /// <returns></returns>
        protected virtual Double EvaluateSampleWindowTime()
        {
            // No need for lock here since this doesn't need any state.
            return _averagingInterval;
        }



        /// <summary>
        /// Delayed evaluation of the roll frequency
        /// </summary>
        /// <returns></returns>
        protected virtual Double EvaluateRollFrequency()
        {
            lock (_lockObj)
            {
                LazyEval();
                // Holds whatever the estimator selected by FrequencyCalculationMethod produced at
                // the last LazyEval.
                return _rollInertialFreq;
            }
        }


        /// <summary>
        /// Delayed evaluation of the roll amplitude
        /// </summary>
        /// <returns></returns>
        protected virtual Double EvaluateRollAmplitude()
        {
            lock (_lockObj)
            {
                LazyEval();
                return _rollInertialPeriodicAmplitude;
            }
        }


        /// <summary>
        /// Delayed evaluation of the heave frequency
        /// </summary>
        /// <returns></returns>
        protected virtual Double EvaluateHeaveFrequency()
        {
            lock (_lockObj)
            {
                LazyEval();
                // Heave frequency is FFT channel 8; of the translational frequency elements it
                // alone triggers LazyEval.
                return _wFreq;
            }
        }

        #endregion


        /// <summary>
        /// Create a DynamicStateDataService.
        /// </summary>
        public DynamicStateDataService()
        {
            // Defaults: averaging over 15 time units, local-extremum roll estimation over one
            // up-crossing period, and a 25.6 FFT window. The run-time estimators stay null until
            // Initialize.
            _dynamicStateAverages = null;
            _averagingInterval = 15.0;

            _rollInertialFreq = 0.0;
            _rollInertialPeriodicAmplitude = 0.0;


            _frequencyCalculationMethod = FrequencyCalculationMethod.LocalExtrema;
            _upCrossingPeriods = 1;
            _fftwindow = 25.6;
            _runningFreqTransform = new Running6DOFWindowedFrequencies();

            _runningAverageIntegrator = null;
            _unsteadyPsi = 0.0;

            // Data elements are registered once here; the parameterized constructor chains to this
            // one for that.
            SetUpDataElements();
        }


        /// <summary>
        /// Create a DynamicStateDataService.
        /// This constructor initializes all of the state variables.
        /// </summary>
        public DynamicStateDataService(Double averagingInterval,
                                        FrequencyCalculationMethod frequencyCalculationMethod,
                                        Int32 upCrossingPeriods,
                                        Double fftWindow)
            : this()
        {
            // Fields are assigned directly, so the property setters' range checks and change
            // notifications do not run for these arguments.
            _averagingInterval = averagingInterval;
            _frequencyCalculationMethod = frequencyCalculationMethod;
            _upCrossingPeriods = upCrossingPeriods;
            _fftwindow = fftWindow;
        }


        /// <summary>
        /// Get or set the interval over which to calculate the running averaged quantities.
        /// </summary>
        [Category("Running Average Calculations")]
        [Unit(BaseDimension.Time)]
        [TypeConverter(typeof(UnitConverter))]
        public Double AveragingInterval
        {
            get
            {
                return _averagingInterval;
            }
            set
            {
                _averagingInterval = value;
                // The new interval reaches the averager and integrator only at the next
                // Initialize.
                RaiseNotifyPersistableStateChanged();
            }
        }


        #region Frequency and amplitude calculations
        /// <summary>
        /// Get or set the method for calculating roll motion amplitude and frequency.
        /// Used primarily for the roll damping force models, FFT otherwise.
        /// </summary>
        [Category("Frequency Calculations")]
        [Description("Get or set the method for calculating roll motion amplitude and frequency. Used primarily for the roll damping force models, FFT otherwise.")]
        public FrequencyCalculationMethod FrequencyCalculationMethod
        {
            get { return _frequencyCalculationMethod; }
            set
            {
                _frequencyCalculationMethod = value;
                RaiseNotifyPersistableStateChanged();
            }
        }


        /// <summary>
        /// Get or set how many up-crossing periods over which to average when calculating local extrem-based frequencies
        /// </summary>
        [Category("Frequency Calculations")]
        public Int32 UpCrossingPeriods
        {
            get { return (_upCrossingPeriods); }
            set
            {
                if (value < 1)
                {
                    // Zero or negative counts are refused; one is the smallest allowed.
                    throw (new ArgumentException(ExceptionStringHelper.FormatExceptionString(this, "Up-crossing periods must be one or greater.")));
                }
                _upCrossingPeriods = value;
                RaiseNotifyPersistableStateChanged();
            }
        }


        /// <summary>
        /// Get or set the time window over which to calculate FFT frequencies, if used.
        /// </summary>
        [Category("Frequency Calculations")]
        [Unit(BaseDimension.Time)]
        [TypeConverter(typeof(UnitConverter))]
        public Double FFTWindow
        {
            get { return (_fftwindow); }
            set
            {
                // Only negative windows are refused here.
                if (value < 0.0)
                {
                    throw (new ArgumentException(ExceptionStringHelper.FormatExceptionString(this, "FFT Window must be a positive time interval.")));
                }
                _fftwindow = value;
                RaiseNotifyPersistableStateChanged();
            }
        }

        /// <summary>
        /// Readonly access to natural roll frequency used to initialize roll frequency calculations.
        /// </summary>
        [Category("Frequency Calculations")]
        [Unit(DerivedDimension.RadianFrequency)]
        [TypeConverter(typeof(UnitConverter))]
        [ReadOnly(true)]
        public Double NaturalRollFrequency
        {
            get
            {
                return (_naturalRollFrequency);
            }
            set
            {
                _naturalRollFrequency = value;
                RaiseNotifyPersistableStateChanged();
                // Rebuilds the estimators with the new seed. This needs the simulation and wave
                // environment from Initialize; before Initialize _simulation is null and the cast
                // check in SetupInstantFrequencyObjects throws.
                SetupInstantFrequencyObjects();
            }
        }


        /// <summary>
        /// Readonly access to natural heave frequency used to initialize heave frequency calculations.
        /// </summary>
        [Category("Frequency Calculations")]
        [Unit(DerivedDimension.RadianFrequency)]
        [TypeConverter(typeof(UnitConverter))]
        [ReadOnly(true)]
        public Double NaturalHeaveFrequency
        {
            get
            {
                return (_naturalHeaveFrequency);
            }
            set
            {
                _naturalHeaveFrequency = value;
                RaiseNotifyPersistableStateChanged();
                SetupInstantFrequencyObjects();
            }
        }
        #endregion


        /// <summary>
        /// Initialize data elements
        /// </summary>
        protected override void SetUpDataElements()
        {
            // Descriptor sets that give the unit of each scalar, or of each X, Y and Z component;
            // vector elements take the three-entry arrays.
            IStateVariableDescriptor[] dimensionless = new IStateVariableDescriptor[1]
            {
                new StateVariableDescriptor( "", new Extent1d(), new UnitAttribute( BaseDimension.Time), null )
            };

            IStateVariableDescriptor[] secondUnit = new IStateVariableDescriptor[1]
            {
                new StateVariableDescriptor( "", new Extent1d(), new UnitAttribute( DerivedDimension.Velocity), null )
            };

            IStateVariableDescriptor[] lengthPerTimeMatrix = new IStateVariableDescriptor[3]
            {
                new StateVariableDescriptor( ".X", new Extent1d(), new UnitAttribute( DerivedDimension.Velocity), null ),
                new StateVariableDescriptor( ".Y", new Extent1d(), new UnitAttribute( DerivedDimension.Velocity), null ),
                new StateVariableDescriptor( ".Z", new Extent1d(), new UnitAttribute( DerivedDimension.Velocity), null ),
            };

            IStateVariableDescriptor[] dLessMatrix = new IStateVariableDescriptor[3]
            {
                new StateVariableDescriptor( ".X", new Extent1d(), new UnitAttribute( DerivedDimension.RadianFrequency), null ),
                new StateVariableDescriptor( ".Y", new Extent1d(), new UnitAttribute( DerivedDimension.RadianFrequency), null ),
                new StateVariableDescriptor( ".Z", new Extent1d(), new UnitAttribute( DerivedDimension.RadianFrequency), null ),
            };

            IStateVariableDescriptor[] ones = new IStateVariableDescriptor[1]
            {
                new StateVariableDescriptor( "", new Extent1d(), new UnitAttribute( DerivedDimension.Angle), null ),
            };

            IStateVariableDescriptor[] freqs = new IStateVariableDescriptor[1]
            {
                new StateVariableDescriptor( "", new Extent1d(), new UnitAttribute( DerivedDimension.RadianFrequency), null ),
            };

            // Each name maps to an evaluator called on retrieval. The Evaluate methods trigger
            // LazyEval, while the plain lambdas below return whatever fields the last update left.
            _dataElements.Add("AverageTranslationalVelocity", new Element<Vector3DVal>(true, false, EvaluateAverageTranslationalVelocities, lengthPerTimeMatrix));
            _dataElements.Add("AverageAngularVelocity", new Element<Vector3DVal>(true, false, EvaluateAverageAngularVelocities, dLessMatrix));
            _dataElements.Add("QuasiSteadyPsi0", new Element<Double>(false, false, EvaluateQuasiSteadyPsi0, ones));
            _dataElements.Add("QuasiSteadyU0", new Element<Vector3DVal>(true, false, EvaluateQuasiSteadyU0, lengthPerTimeMatrix));
            _dataElements.Add("QuasiSteadyOmega0", new Element<Vector3DVal>(true, false, EvaluateQuasiSteadyOmega0, dLessMatrix));
            _dataElements.Add("UnsteadyPsi", new Element<Double>(true, false, EvaluateUnsteadyPsi, ones));
            _dataElements.Add("SampleWindowTime", new Element<Double>(true, false, EvaluateSampleWindowTime, dimensionless));
            // The u, v, p, q and r frequencies are read without the lock or LazyEval, so they show
            // the last computed values until some lazy evaluator runs.
            _dataElements.Add("uFrequency", new Element<Double>(false, false, () =>
            {
                return (_uFreq);
            }, freqs));
            _dataElements.Add("vFrequency", new Element<Double>(false, false, () =>
            {
                return (_vFreq);
            }, freqs));
            _dataElements.Add("wFrequency", new Element<Double>(false, false, EvaluateHeaveFrequency, freqs));
            _dataElements.Add("pFrequency", new Element<Double>(false, false, () =>
            {
                return (_pFreq);
            }, freqs));
            _dataElements.Add("qFrequency", new Element<Double>(false, false, () =>
            {
                return (_qFreq);
            }, freqs));
            _dataElements.Add("rFrequency", new Element<Double>(false, false, () =>
            {
                return (_rFreq);
            }, freqs));
            // Roll frequency and amplitude come from whichever estimator
            // FrequencyCalculationMethod selected.
            _dataElements.Add("RollFrequency", new Element<Double>(false, false, EvaluateRollFrequency, freqs));
            _dataElements.Add("RollAmplitude", new Element<Double>(false, false, EvaluateRollAmplitude, ones));
            // Instantaneous yawed upright-frame velocities come straight from the averager,
            // without LazyEval.
            _dataElements.Add("InstXDotYawedUprightFrame", new Element<Double>(true, false,
                () =>
                {
                    return (_dynamicStateAverages.IntantaneousXdotUprightYawed);
                }
                                                                                    , secondUnit));
            _dataElements.Add("InstYDotYawedUprightFrame", new Element<Double>(true, false,
                () =>
                {
                    return (_dynamicStateAverages.IntantaneousYdotUprightYawed);
                }
                                                                                    , secondUnit));
            _dataElements.Add("InstVelYawedUprightFrame", new Element<Double>(true, false,
                () =>
                {
                    // Planar speed from the two components; components 3 and 4 give 5.
                    return (Sqrt(Pow(_dynamicStateAverages.IntantaneousXdotUprightYawed, 2.0) + Pow(_dynamicStateAverages.IntantaneousYdotUprightYawed, 2.0)));
                }
                                                                                    , secondUnit));
        }


        /// <summary>
        /// Subroutine that handles setting up the error and running frequency objects
        /// </summary>
        protected virtual void SetupInstantFrequencyObjects()
        {
            // Seeds and configures the estimators from the body's current state; runs from
            // Initialize and whenever a natural frequency is set.
            ISimulation sim = _simulation;

            // A null or non-dynamic simulation fails here, because the time step is needed for
            // sampling.
            if (sim is IDynamicSimulation == false)
            {
                throw (new InvalidCastException(ExceptionStringHelper.FormatExceptionString(this, "Associated simulation must be castable to an IDynamicSimulation")));
            }
            IDynamicSimulation dynSim = _simulation as IDynamicSimulation;
            IDynamicState initialState = _body.SystemOfEquations.CopyState() as IDynamicState;

            // Sampling frequency is the reciprocal of the time step: a 0.05 step gives 20 samples
            // per unit time.
            _runningFreqTransform.SamplingFrequency = 1 / dynSim.TimeStep;
            _runningFreqTransform.SignalSampleWindowLength = FrequencyDomainUtility.NearestPower2(dynSim.TimeStep, _fftwindow);


            // Relative wave heading: the wave direction Beta minus the body heading after
            // MathUtil.FitToCircularRange with bounds 0 and 2π. Together with the forward speed U
            // it gives the modal encounter frequency that seeds every channel.
            Double psi = _waveEnvironment.Beta - MathUtil.FitToCircularRange(initialState.Psi, 0.0, 2.0 * PI);
            Double uPresent = initialState.U;

            Double encFreq = _waveEnvironment.ModalEncounterFrequency(uPresent, psi);
            for (Int32 i = 0; i < _runningFreqTransform.InitialOscillationFrequencies.Length; i++)
            {
                _runningFreqTransform.InitialOscillationFrequencies[i] = encFreq;
            }

            // When the encounter frequency is zero, roll falls back to _naturalRollFrequency, so
            // the roll seed is zero only if that is zero too.
            Double rollFreq = MathUtil.IsZero(encFreq) ? _naturalRollFrequency : encFreq;

            //// Amend the base roll class starting guesses using the data service guesses.
            _runningFreqTransform.InitialOscillationFrequencies[3] = rollFreq;
            _runningFreqTransform.InitialOscillationFrequencies[15] = rollFreq;

            Double initialRollAmplitude = EstimateInitialRollAmplitude(initialState, rollFreq);

            _runningFreqTransform.InitialOscillationAmplitudes[3] = initialRollAmplitude;
            // The velocity channel gets amplitude times frequency, as for a sinusoid: an amplitude
            // of 0.2 at 0.5 rad/s gives 0.1.
            _runningFreqTransform.InitialOscillationAmplitudes[15] = initialRollAmplitude * rollFreq;

            // U and v generally not zero in calm water.
            _runningFreqTransform.InitialOscillationFrequencies[6] = 0.0;
            // The remaining channels start with amplitude 0.1. The u, v and r channels are seeded
            // at zero frequency, w and q at the natural heave frequency, and p at the roll
            // frequency.
            _runningFreqTransform.InitialOscillationAmplitudes[6] = 0.1;
            _runningFreqTransform.InitialOscillationFrequencies[18] = 0.0;
            _runningFreqTransform.InitialOscillationAmplitudes[18] = 0.1;

            _runningFreqTransform.InitialOscillationFrequencies[7] = 0.0;
            _runningFreqTransform.InitialOscillationAmplitudes[7] = 0.1;
            _runningFreqTransform.InitialOscillationFrequencies[19] = 0.0;
            _runningFreqTransform.InitialOscillationAmplitudes[19] = 0.1;

            _runningFreqTransform.InitialOscillationFrequencies[8] = _naturalHeaveFrequency;
            _runningFreqTransform.InitialOscillationAmplitudes[8] = 0.1;
            _runningFreqTransform.InitialOscillationFrequencies[20] = _naturalHeaveFrequency;
            _runningFreqTransform.InitialOscillationAmplitudes[20] = 0.1;

            _runningFreqTransform.InitialOscillationFrequencies[9] = rollFreq;
            _runningFreqTransform.InitialOscillationAmplitudes[9] = 0.1;
            _runningFreqTransform.InitialOscillationFrequencies[21] = rollFreq;
            _runningFreqTransform.InitialOscillationAmplitudes[21] = 0.1;

            _runningFreqTransform.InitialOscillationFrequencies[10] = _naturalHeaveFrequency;
            _runningFreqTransform.InitialOscillationAmplitudes[10] = 0.1;
            _runningFreqTransform.InitialOscillationFrequencies[22] = _naturalHeaveFrequency;
            _runningFreqTransform.InitialOscillationAmplitudes[22] = 0.1;

            _runningFreqTransform.InitialOscillationFrequencies[11] = 0.0;
            _runningFreqTransform.InitialOscillationAmplitudes[11] = 0.1;
            _runningFreqTransform.InitialOscillationFrequencies[23] = 0.0;
            _runningFreqTransform.InitialOscillationAmplitudes[23] = 0.1;


            // All channels are cleared first; then only 3, 6 to 11 and their velocity partners 15,
            // 18 to 23 are enabled.
            for (Int32 i = 0; i < _runningFreqTransform.EnabledChannels.Length; i++)
            {
                _runningFreqTransform.EnabledChannels[i] = false;
            }
            _runningFreqTransform.EnabledChannels[3] = true; // Roll disp
            _runningFreqTransform.EnabledChannels[15] = true;  // Roll vel
            _runningFreqTransform.EnabledChannels[6] = true; // U disp
            _runningFreqTransform.EnabledChannels[18] = true; // U vel
            _runningFreqTransform.EnabledChannels[7] = true; // v Disp
            _runningFreqTransform.EnabledChannels[19] = true; // v Vel
            _runningFreqTransform.EnabledChannels[8] = true; // w Disp
            _runningFreqTransform.EnabledChannels[20] = true; // w vel
            _runningFreqTransform.EnabledChannels[9] = true; // p Disp
            _runningFreqTransform.EnabledChannels[21] = true; // p vel
            _runningFreqTransform.EnabledChannels[10] = true; // q disp
            _runningFreqTransform.EnabledChannels[22] = true; // q vel
            _runningFreqTransform.EnabledChannels[11] = true; // r disp
            _runningFreqTransform.EnabledChannels[23] = true; // r vel


            // Must follow the seeds and channel flags above; the values read right after give the
            // cached fields their starting values before any LazyEval.
            _runningFreqTransform.InitializeInstantFrequencies();

            // Always getting the running 6DOF.
            _rollInertialPeriodicAmplitude = _runningFreqTransform.GetDominantAmplitude(3);
            _rollInertialFreq = _runningFreqTransform.GetDominantFrequency(3);
            _uFreq = _runningFreqTransform.GetDominantFrequency(6);
            _vFreq = _runningFreqTransform.GetDominantFrequency(7);
            _wFreq = _runningFreqTransform.GetDominantFrequency(8);
            _pFreq = _runningFreqTransform.GetDominantFrequency(9);
            _qFreq = _runningFreqTransform.GetDominantFrequency(10);
            _rFreq = _runningFreqTransform.GetDominantFrequency(11);

            // Roll defaults to the FFT estimator; the block below replaces it for the time-domain
            // methods.
            _runningFrequencies = _runningFreqTransform;

            // Up-crossing and local-extremum methods get a separate estimator, enabled only for
            // roll.
            if (_frequencyCalculationMethod == FrequencyCalculationMethod.Upcrossings || _frequencyCalculationMethod == FrequencyCalculationMethod.LocalExtrema)
            {
                Running6DOFInstantFreqCalcBase rrf = null;
                switch (_frequencyCalculationMethod)
                {
                    case FrequencyCalculationMethod.Upcrossings:
                        rrf = new Running6DOFInstantUpcrossings();
                        break;
                    case FrequencyCalculationMethod.LocalExtrema:
                        rrf = new Running6DOFInstantLocalExtrema();
                        break;
                }

                // All channels share the encounter frequency. Roll is then overridden with
                // _naturalRollFrequency rather than the fallback rollFreq, with the velocity
                // amplitude again scaled by frequency.
                for (Int32 i = 0; i < rrf.InitialOscillationFrequencies.Length; i++)
                {
                    rrf.InitialOscillationFrequencies[i] = _waveEnvironment.ModalEncounterFrequency(uPresent, psi);
                }

                //Amend the frequency guesses with the data service-derived ones, provided from the last part.
                rrf.InitialOscillationFrequencies[3] = _naturalRollFrequency;
                rrf.InitialOscillationFrequencies[15] = _naturalRollFrequency;

                rrf.InitialOscillationAmplitudes[3] = initialRollAmplitude;
                rrf.InitialOscillationAmplitudes[15] = initialRollAmplitude * _naturalRollFrequency;

                // Receives the time step and the up-crossing count; the channel flags are set
                // after this call.
                rrf.Initialize(dynSim.TimeStep, _upCrossingPeriods);

                for (Int32 i = 0; i < rrf.EnabledChannels.Length; i++)
                {
                    rrf.EnabledChannels[i] = false;
                }
                rrf.EnabledChannels[3] = true; // Roll disp
                rrf.EnabledChannels[15] = true;  // Roll vel

                // These replace the FFT roll values obtained above.
                _rollInertialFreq = rrf.GetDominantFrequency(3);
                _rollInertialPeriodicAmplitude = rrf.GetDominantAmplitude(3);

                _runningFrequencies = rrf;

            }



        }


        /// <summary>
        /// Estimates roll amplitude from one sample of roll angle Phi and rate PhiDot, assuming
        /// harmonic motion at rollFreq; returns 0 when rollFreq is zero. Example: Phi 0.1, PhiDot
        /// 0.1 and rollFreq 1 give phase π/4 and amplitude 0.1/0.7071 ≈ 0.141, the same as √(0.1² +
        /// 0.1²).
        /// </summary>
        protected Double EstimateInitialRollAmplitude(IDynamicState initialState, Double rollFreq)
        {
            Double initialRollAmplitude = 0.0;

            if (MathUtil.IsNotZero(rollFreq))
            {
                Double peakPhiDot = Abs(initialState.PhiDot / rollFreq); // Assume XkYk_dot = 0.
                // If the angle is under 1% of PhiDot/rollFreq, the motion is taken to be at a zero
                // crossing and the amplitude is rate over frequency: PhiDot 0.4 at 2 rad/s gives
                // 0.2.
                if (Abs(initialState.Phi) < 0.01 * peakPhiDot)
                {
                    initialRollAmplitude = peakPhiDot; // Special case XkYk_dot = 0.
                }
                else
                {
                    // Phase from the rate and the frequency-scaled angle; dividing the angle by
                    // its cosine recovers the peak. When angle and rate are both zero, Atan2 gives
                    // 0 and the result is 0.
                    Double phase = Atan2(initialState.PhiDot, initialState.Phi * rollFreq);
                    if (MathUtil.IsNotZero(Cos(phase)))
                    {
                        initialRollAmplitude = Abs(initialState.Phi / Cos(phase));
                    }
                }
            }
            return (initialRollAmplitude);
        }



        /// <summary>
        /// Remove stored values
        /// </summary>
        public override void Cleanup()
        {
            // Drops run-time references, so Initialize must run again before values are retrieved;
            // settings and _runningFreqTransform are kept.
            _dynamicStateAverages = null;
            _simulation = null;
            _waveEnvironment = null;
            _gravityEnvironment = null;
            _runningAverageIntegrator = null;
            _cachedState = null;
        }


        /// <summary>
        /// Set up the data service
        /// </summary>
        /// <param name="body"></param>
        /// <returns></returns>
        public override bool Initialize(IRigidBody body)
        {
            // Set all on a per-run basis
            base.Initialize(body);
            // The progress message is written to the console only on Linux.
            if (RunningOn.Linux())
            {
                Console.WriteLine("Dynamic State Data Service - Initialize");
            }
            // A state that is not an IDynamicState ends setup with an ArgumentException.
            IDynamicState initialState = body.SystemOfEquations.CopyState() as IDynamicState;
            if (initialState == null)
            {
                throw (new ArgumentException(ExceptionStringHelper.FormatExceptionString(this, "Parameter 'initialState' could not be cast to an IDynamicState")));
            }


            // The simulation and environments must be set before SetupInstantFrequencyObjects,
            // which reads the time step and the wave environment.
            _simulation = _body.OwningSimulation;
            _gravityEnvironment = MediatorService.Elements["GravityEnvironment"].Value as IGravitationalFieldEnvironment;
            _waveEnvironment = MediatorService.Elements["WaveEnvironment"].Value as IWaveEnvironment;

            _dynamicStateAverages = new RunningAverageDynamicState(initialState, _averagingInterval, (_simulation as IDynamicSimulation).TimeStep);

            // Horizontal speed from Xdot and Ydot, with heading Psi, gives one reference frequency
            // that seeds both natural frequencies. This replaces any deserialized values. The
            // fields are set directly, so the setters do not trigger an extra setup.
            Double speed = Sqrt(initialState.Xdot * initialState.Xdot + initialState.Ydot * initialState.Ydot);
            Double refFreq = _waveEnvironment.ModalEncounterFrequency(speed, initialState.Psi);
            _naturalRollFrequency = refFreq;
            _naturalHeaveFrequency = refFreq;

            SetupInstantFrequencyObjects();

            _runningAverageIntegrator = new RunningAverageTrapezoidalIntegrator();
            _runningAverageIntegrator.AveragingInterval = _averagingInterval;

            // The integrator starts at the initial time with the yaw-rate deviation from the first
            // mean, the same quantity LazyEval steps with.
            _runningAverageIntegrator.Reset(initialState.Time, new Double[1] { initialState.PsiDot - _dynamicStateAverages.MeanPsidot }, false);

            // True only when every dependency was resolved.
            return ((_body != null) &&
                (_simulation != null) && (_gravityEnvironment != null) && (_waveEnvironment != null) &&
                (_dynamicStateAverages != null));
        }


        /// <summary>
        /// Get a copy of the environment and cache it for delayed calculations.
        /// </summary>
        /// <param name="state"></param>
        public void PreEvaluate(IDynamicState state)
        {
            // Only stores the state and flags it; no estimator advances until a lazy evaluator
            // reads a value.
            _cachedState = state;
            _needsEval = true;
        }


        /// <summary>
        /// Calculate running averages of store state.
        /// Called when cached values are actually retrieved
        /// </summary>
        private void LazyEval()
        {
            // Advances the estimators once per stored state and refreshes every cached result.
            if (_needsEval && (_cachedState != null))
            {
                // The averager is updated first, so the MeanPsidot used in the deviation below
                // already includes this state.
                _dynamicStateAverages.Update(_cachedState);
                _runningAverageIntegrator.Step(_cachedState.Time, new Double[1] { _cachedState.PsiDot - _dynamicStateAverages.MeanPsidot });
                // Mean of the deviation integral over the window: an area of 0.3 over an interval
                // of 15 gives 0.02.
                _unsteadyPsi = _runningAverageIntegrator.Area[0] / _runningAverageIntegrator.AveragingInterval;

                _quasiSteadyPsi0 = _dynamicStateAverages.MeanPsi;
                _quasiSteadyU0 = new Vector3DVal(_dynamicStateAverages.MeanXdotUprightYawed,
                                                    _dynamicStateAverages.MeanYdotUprightYawed, 0.0);
                // The quasi-steady angular velocity carries only a yaw component.
                _quasiSteadyOmega0 = new Vector3DVal(0.0, 0.0, _dynamicStateAverages.MeanPsidot);

                _runningFreqTransform.Update(_cachedState);
                // In the FFT-only setup _runningFrequencies is the transform just updated, so
                // updating it again would feed the same state twice.
                if (_frequencyCalculationMethod == FrequencyCalculationMethod.Upcrossings || _frequencyCalculationMethod == FrequencyCalculationMethod.LocalExtrema)
                { // Frequency calculations for roll only.
                    _runningFrequencies.Update(_cachedState);
                }

                // Load derived data service parameters from the arrays.
                _rollInertialPeriodicAmplitude = _runningFrequencies.GetDominantAmplitude(3);
                _rollInertialFreq = _runningFrequencies.GetDominantFrequency(3);
                _uFreq = _runningFreqTransform.GetDominantFrequency(6);
                _vFreq = _runningFreqTransform.GetDominantFrequency(7);
                _wFreq = _runningFreqTransform.GetDominantFrequency(8);
                _pFreq = _runningFreqTransform.GetDominantFrequency(9);
                _qFreq = _runningFreqTransform.GetDominantFrequency(10);
                _rFreq = _runningFreqTransform.GetDominantFrequency(11);

                // Marks the state as consumed; later retrievals before the next PreEvaluate return
                // the cached fields unchanged.
                _needsEval = false;
            }
        }


        /// <summary>
        /// The host must call PreEvaluate before values are retrieved; Evaluate does nothing,
        /// because the work happens on retrieval.
        /// </summary>
        public bool RequiresPreEvaluation => true;

        /// <summary>
        ///  Values are evaluated lazily when they are retrieved.
        /// </summary>
        /// <param name="state"></param>
        public void Evaluate(IStaticState state)
        {

        }


        #region Serialization

        /// <summary>
        /// Persists only settings and natural frequencies; the estimators and averages are rebuilt
        /// by Initialize, which also recomputes both natural frequencies.
        /// </summary>
        public override void SerializeSimpleTypeMembers(IFenleLioSimpleTypeWriter writer)
        {
            base.SerializeSimpleTypeMembers(writer);

            writer.WriteValue("AveragingInterval", _averagingInterval);
            writer.WriteValue("FrequencyCalculationMethod", _frequencyCalculationMethod);
            writer.WriteValue("UpCrossingPeriods", _upCrossingPeriods);
            writer.WriteValue("Fftwindow", _fftwindow);
            writer.WriteValue("NaturalRollFrequency", _naturalRollFrequency);
            writer.WriteValue("NaturalHeaveFrequency", _naturalHeaveFrequency);

        }

        /// <summary>
        /// Keys match those written above. Fields are set directly, so no validation or estimator
        /// setup runs during loading.
        /// </summary>
        public override void DeserializeSimpleTypeMembers(IFenleLioSimpleTypeReader reader)
        {
            base.DeserializeSimpleTypeMembers(reader);
            reader.ReadValue("AveragingInterval", out _averagingInterval);
            reader.ReadValue("FrequencyCalculationMethod", out _frequencyCalculationMethod);
            reader.ReadValue("UpCrossingPeriods", out _upCrossingPeriods);
            reader.ReadValue("Fftwindow", out _fftwindow);
            reader.ReadValue("NaturalRollFrequency", out _naturalRollFrequency);
            reader.ReadValue("NaturalHeaveFrequency", out _naturalHeaveFrequency);
        }

        #endregion
    }
}
