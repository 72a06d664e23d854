using System;
using System.IO;
using System.Linq;
using System.Collections.Generic;
using System.ComponentModel;
using FenleLio.Math;
using FenleLio.Geometry;
using FenleLio.Framework;
using FenleLio.Framework.Utilities;
using FenleLio.ProductModel;
using static FenleLio.Framework.MathUtil;

namespace Norsavan.ProductModel
{
	/// <summary>
	/// This service parses a list of body length-wise sections and generates output describing
	/// motion-related hull geometry properties.
	/// </summary>
	public class HullSectionsDataService : DataServiceBase,
										   IDynamicForceModelDataService
	{
		/// <summary>
		/// Default constructor.
		/// </summary>
		public HullSectionsDataService()
			: base()
		{
			_body = null;

			_bodyLinearSections = new Dictionary<Guid, PersistableTuple<double, double, double>>();
			_bodyToWaveSlopeFrames = new Dictionary<Guid, Dictionary<string, Axis2Placement>>();
			_hull = null;
			_hullAnalysisSections = new List<AnalysisSection>();
			_hullSections = new List<ISection>();
			_hullWetExtents = new Extent3d(new Point3DVal());
			_maxSectionDraft = 0.0;
			_meanForwardVelocity = new Vector3DVal();
			_meanForwardVelocityTimeAvg = new Vector3DVal();
			_useMeanForwardVelocityTimeAvg = true;
			_meanFwdVelTimeAvgOffset = new Vector3DVal();
			_averagingIntegrator = new RunningAverageTrapezoidalIntegrator(0)
										{
											AveragingInterval = 15.0
										};
			_padInitialIntegral = true;
			_minSectionCount = 0;
			_outputWaveSlopeData = false;
			_projectedWettedArea = 0.0;
			_staticProjectedWettedArea = 0.0;
			_staticEquilibriumState = new EulerDynamicState();
			_waveEnvironment = null;
			_waveSlopeSectionProperties = new Dictionary<Guid, Dictionary<string, double>>();
			_waveSlopeSections = new Dictionary<Guid, PersistableTuple<double, double, double>>();
			_yawedToBody = new Axis2Placement();
			_dynamicCenterOfBuoyancy = new Vector3DVal();
			_useManeuveringForwardVelocity = true;			
			SetUpDataElements();
		}

		/// <summary>
		/// Averaging time for mean forward velocity
		/// </summary>
		[Unit(BaseDimension.Time)]
		[TypeConverter(typeof(UnitConverter))]
		[Category("Averaging")]
		[Description("The averaging time for \"MeanForwardVelocityTimeAvg\"")]
		public double AveragingInterval
		{
			get { return _averagingIntegrator.AveragingInterval; }
			set
			{
				// Zero or negative intervals are rejected because the running average divides by
				// the averaged time span.
				if (value <= 0.0)
				{
					throw new ArgumentException(ExceptionStringHelper.FormatExceptionString(this,
						"Time interval must be positive."));
				}
				_averagingIntegrator.AveragingInterval = value;
				RaiseNotifyPersistableStateChanged();
			}
		}

		/// <summary>
		/// Flag to select whether to integrate from a history of previous 0 or to pad the history
		/// with the initial state (effectively shifting the average by the offset velocity).
		/// </summary>
		[Category("Averaging")]
		[Description("Flag for padding averaging integral with the initial value")]
		public bool PadInitialIntegral
		{
			get { return _padInitialIntegral; }
			set
			{
				_padInitialIntegral = value;
				RaiseNotifyPersistableStateChanged();
			} // set
		} // PadInitialIntegral

		/// <summary>
		/// Gets/sets the <see cref="IDynamicState"/> defining the analysis frame of
		/// the hull sections.
		/// </summary>
		public IDynamicState StaticEquilibriumState
		{
			get { return _staticEquilibriumState; }
			set
			{
				// A copy is stored so later changes to the caller's state do not alter the
				// equilibrium frame.
				_staticEquilibriumState = new EulerDynamicState(value);
				RaiseNotifyPersistableStateChanged();
			}
		} // StaticEquilibriumState

		/// <summary>
		/// Gets/sets the <see cref="Extent3d"/> for the hull wetted extent.
		/// Should be in standard position/orientation, so that vertical
		/// locations in the extent are relative to a still water surface.
		/// </summary>
		[ReadOnly(true)]
		public Extent3d HullWetExtents
		{
			get { return _hullWetExtents; }
			set
			{
				_hullWetExtents = value;
				RaiseNotifyPersistableStateChanged();
			}
		} // HullWetExtents

		/// <summary>
		/// Flag to output wave slope section data to a file.
		/// </summary>
		public bool OutputWaveSlopeData
		{
			get { return _outputWaveSlopeData; }
			set
			{
				_outputWaveSlopeData = value;
				RaiseNotifyPersistableStateChanged();
			}
		}

		/// <summary>
		/// Gets the center of buoyancy of the hull in its current state
		/// </summary>
		public Vector3DVal DynamicCenterOfBuoyancy { get { return _dynamicCenterOfBuoyancy; } }

		/// <summary>
		/// Flag to select whether to use instantaneous mean forward velocity (<see cref="EvaluateMeanForwardVelocity"/>)
		/// or the time-averaged mean forward velocity(<see cref="EvaluateMeanForwardVelocityTimeAvg"/>).
		/// </summary>
		public bool UseMeanForwardVelocityTimeAvg
		{
			get { return _useMeanForwardVelocityTimeAvg; }
			set
			{
				_useMeanForwardVelocityTimeAvg = value;
				RaiseNotifyPersistableStateChanged();
			}
		}

		/// <summary>
		/// Flag to select whether to use the full body velocity + angular rate frame resulting from the
		/// hydrostatics/hydrodynamics, or only the forward velocity.
		/// </summary>
		public bool UseManeuveringForwardVelocity
		{
			get { return _useManeuveringForwardVelocity; }
			set
			{
				_useManeuveringForwardVelocity = value;
				RaiseNotifyPersistableStateChanged();
			}
		}

		#region Service Elements

		/// <summary>
		/// Overrides <see cref="DataServiceBase.SetUpDataElements()"/> to add
		/// the evaluators and parameters (if any) for <see cref="DataServiceBase"/>'s dictionary
		/// of <see cref="IDataElement"/> objects.
		/// </summary>
		protected override void SetUpDataElements()
		{
			IStateVariableDescriptor[] forceDescr = new IStateVariableDescriptor[] { new StateVariableDescriptor("",
																			new Extent1d(),
																		new UnitAttribute(BaseDimension.Mass),
																		null) };

			IStateVariableDescriptor[] drnlessDescr = new IStateVariableDescriptor[] { new StateVariableDescriptor("",
																			new Extent1d(),
																		new UnitAttribute(BaseDimension.NoDimension),
																		null) };

			IStateVariableDescriptor[] areaDescr = new IStateVariableDescriptor[] { new StateVariableDescriptor("",
																	new Extent1d(),
																new UnitAttribute(DerivedDimension.Area),
																null) };

			IStateVariableDescriptor[] locDescr = new IStateVariableDescriptor[] {
					new StateVariableDescriptor(".X",
												new Extent1d(),
												new UnitAttribute(BaseDimension.NoDimension), 
												null),
					new StateVariableDescriptor(".Y",
												new Extent1d(),
												new UnitAttribute(BaseDimension.NoDimension), 
												null),
					new StateVariableDescriptor(".Z",
												new Extent1d(),
												new UnitAttribute(BaseDimension.NoDimension), 
												null)
			};

			IStateVariableDescriptor[] velDescr = new IStateVariableDescriptor[] {
					new StateVariableDescriptor(".X",
												new Extent1d(),
												new UnitAttribute(DerivedDimension.Velocity),
												null),
					new StateVariableDescriptor(".Y",
												new Extent1d(),
												new UnitAttribute(DerivedDimension.Velocity),
												null),
					new StateVariableDescriptor(".Z",
												new Extent1d(),
												new UnitAttribute(DerivedDimension.Velocity),
												null)
			};

			_dataElements.Add("HullSections", new Element<IList<ISection>>(false, false,
				EvaluateHullSections,
				forceDescr //unit of input: none, general list, could be units of x coordinate
			));

			_dataElements.Add("AnalysisSections", new Element<IList<AnalysisSection>>(false, false,
				EvaluateAnalysisSections,
				forceDescr //unit of input: none, general list, could be units of x coordinate
			));

			_dataElements.Add("MaxSectionDraft", new Element<double>(false, false,
				EvaluateMaxSectionDraft,
				drnlessDescr //distance (default units?)
			));

			_dataElements.Add("ProjectedWettedArea", new Element<double>(false, false,
				EvaluateProjectedWettedArea,
				areaDescr //length^2 (default units?)
			));

			_dataElements.Add("StaticProjectedWettedArea", new Element<double>(false, false,
				EvaluateStaticProjectedWettedArea,
				areaDescr //length^2 (default units?)
			));

			_dataElements.Add("DynamicCenterOfBuoyancy", new Element<Vector3DVal>(true, false,
				EvaluateDynamicCenterOfBuoyancy,
				locDescr //length (default units?)
			));

			_dataElements.Add("MeanForwardVelocity", new Element<Vector3DVal>(false, false,
				EvaluateMeanForwardVelocity,
				velDescr //length/time (default units?)
			));

			_dataElements.Add("BodyLinearStations", new Element<IDictionary<Guid, PersistableTuple<double, double, double>>>(false, false,
				EvaluateBodyLinearSections));

			_dataElements.Add("WaveSlopeStations", new Element<IDictionary<Guid, PersistableTuple<double, double, double>>>(true, true,
				EvaluateWaveSlopeSections));

			_dataElements.Add("WaveSlopeSectionProperties", new Element<Dictionary<Guid, Dictionary<string, double>>>(true, true,
				EvaluateWaveSlopeSectionProperties));

			_dataElements.Add("BodyToWaveSlopeFrames", new Element<Dictionary<Guid, Dictionary<string, Axis2Placement>>>(true, true,
				EvaluateWaveSlopeFrames));

			_dataElements.Add("YawedToBodyFrame", new Element<Axis2Placement>(true, true,
				EvaluateYawedToBodyFrame));

			_dataElements.Add("ManCoeff_Ap0", new Element<double>(true, true,
				EvaluateAp0,
				areaDescr //length^2 (default units?)
			));

			_dataElements.Add("ManCoeff_Lw0", new Element<double>(true, true,
				EvaluateLw0,
				drnlessDescr //length (default units?)
			));

			_dataElements.Add("ManCoeff_Te0", new Element<double>(true, true,
				EvaluateTe0,
				drnlessDescr //length (default units?)
			));
		} // SetUpDataElements
		
		protected virtual double EvaluateAp0()
		{
			return _Ap0;
		} // EvaluateAp0

		protected virtual double EvaluateLw0()
		{
			return _lw0;
		} // EvaluateLw0

		protected virtual double EvaluateTe0()
		{
			return _te0;
		} // EvaluateTe0

		protected virtual Axis2Placement EvaluateYawedToBodyFrame()
		{
			// All lazily evaluated elements share one lock so a reader never sees section data
			// from one state mixed with derived values from another.
			lock(_lockObj)
			{
				LazyEval();
				return _yawedToBody;
			}
		} // EvaluateYawedToBodyFrame

		protected virtual double EvaluateMaxSectionDraft()
		{
			lock (_lockObj)
			{
				LazyEval();
				return _maxSectionDraft;
			}
		} // EvaluateMaxSectionDraft

		protected virtual Vector3DVal EvaluateMeanForwardVelocity()
		{
			lock (_lockObj)
			{
				LazyEval();

				// The choice between averaged and instantaneous velocity is made at read time, so
				// toggling the flag takes effect on the next read.
				if (_useMeanForwardVelocityTimeAvg)
				{
					return _meanForwardVelocityTimeAvg;
				}
				else
				{
					return _meanForwardVelocity;
				}
			}
		} // EvaluateMeanForwardVelocity

		protected virtual double EvaluateProjectedWettedArea()
		{
			lock(_lockObj)
			{
				LazyEval();
				return _projectedWettedArea;
			}
		} // EvaluateProjectedWettedArea

		protected virtual double EvaluateStaticProjectedWettedArea()
		{
			// Static area is fixed in Initialize from the calm-water state and needs no lazy
			// evaluation.
			return _staticProjectedWettedArea;
		} // EvaluateStaticProjectedWettedArea

		protected virtual Vector3DVal EvaluateDynamicCenterOfBuoyancy()
		{
			lock(_lockObj)
			{
				LazyEval();
				return _dynamicCenterOfBuoyancy;
			}
		} // EvaluateDynamicCenterOfBuoyancy

		protected virtual IDictionary<Guid, PersistableTuple<double, double, double>> EvaluateBodyLinearSections()
		{
			// Body-linear stations are fixed in Initialize, so no lock or lazy evaluation is
			// needed.
			return _bodyLinearSections;
		}

		protected virtual IDictionary<Guid, PersistableTuple<double, double, double>> EvaluateWaveSlopeSections()
		{
			lock(_lockObj)
			{
				LazyEval();
				return _waveSlopeSections;
			}
		} // EvaluateWaveSlopeSection

		protected virtual Dictionary<Guid, Dictionary<string, double>> EvaluateWaveSlopeSectionProperties()
		{
			lock(_lockObj)
			{
				LazyEval();
				return _waveSlopeSectionProperties;
			}
		} // EvaluateWaveSlopeSectionProperties

		protected virtual Dictionary<Guid, Dictionary<string, Axis2Placement>> EvaluateWaveSlopeFrames()
		{
			lock(_lockObj)
			{
				LazyEval();
				return _bodyToWaveSlopeFrames;
			}
		} // EvaluateWaveSlopeFrames

		protected virtual IList<ISection> EvaluateHullSections()
		{
			return _hullSections;
		} // EvaluateHullSections

		protected virtual IList<AnalysisSection> EvaluateAnalysisSections()
		{
			lock (_lockObj)
			{
				LazyEval();
				return _hullAnalysisSections;
			}
		} // EvaluateAnalysisSections

		#endregion Service Elements

		#region State Variables
		[NoAutoInitialize]
		protected TecplotWriter _waveSlopeWriter;
		[NoAutoInitialize]
		protected IWaveEnvironment _waveEnvironment;
		[NoAutoInitialize]
		protected IHull _hull;
		protected Extent3d _hullWetExtents;
		protected EulerDynamicState _staticEquilibriumState;
		[NoAutoInitialize]
		protected Vector3DVal _meanForwardVelocity;
		[NoAutoInitialize]
		private RunningAverageTrapezoidalIntegrator _averagingIntegrator;
		private bool _padInitialIntegral;
		private Vector3DVal _meanFwdVelTimeAvgOffset;
		[NoAutoInitialize]
		private Vector3DVal _meanForwardVelocityTimeAvg;
		private bool _useMeanForwardVelocityTimeAvg;
		private bool _useManeuveringForwardVelocity;
		[NoAutoInitialize]
		protected IAxis2Placement _hullToBodyPlacement;
		[NoAutoInitialize]
		protected List<ISection> _hullSections;
		[NoAutoInitialize]
		protected List<AnalysisSection> _hullAnalysisSections;
		[NoAutoInitialize]
		private Dictionary<Guid, PersistableTuple<double, double, double>> _bodyLinearSections;
		[NoAutoInitialize]
		protected double _maxSectionDraft;
		[NoAutoInitialize]
		protected Vector3DVal _dynamicCenterOfBuoyancy;
		protected int _minSectionCount;
		[NoAutoInitialize]
		protected Axis2Placement _yawedToBody;
		[NoAutoInitialize]
		protected double _Ap0;
		[NoAutoInitialize]
		protected double _lw0;
		[NoAutoInitialize]
		protected double _te0;
		private bool _outputWaveSlopeData;
        [NoAutoInitialize]
        protected Dictionary<Guid, PersistableTuple<double, double, double>> _waveSlopeSections;
        [NoAutoInitialize]
        protected Dictionary<Guid, Dictionary<string, double>> _waveSlopeSectionProperties;
		[NoAutoInitialize]
		protected Dictionary<Guid, Dictionary<string, Axis2Placement>> _bodyToWaveSlopeFrames;
		[NoAutoInitialize]
		protected double _projectedWettedArea;
		[NoAutoInitialize]
		protected double _staticProjectedWettedArea;
		[NoAutoInitialize]
		private IDynamicState _cachedState;
		[NoAutoInitialize]
		private bool _needsEval = true;
		[NoAutoInitialize]
		private object _lockObj = new object();

		#endregion

		#region Methods

		/// <inheritdoc/>
		public override void Cleanup()
		{
			base.Cleanup();

			_bodyLinearSections.Clear();
			_waveSlopeSectionProperties.Clear();
			_bodyToWaveSlopeFrames.Clear();
			_waveSlopeSections.Clear();
			_hullAnalysisSections.Clear();
			_hullSections.Clear();
			_hullToBodyPlacement = null;
			_hull = null;
			_waveEnvironment = null;
			_cachedState = null;

			if (_waveSlopeWriter != null)
			{
				_waveSlopeWriter.Dispose();
				_waveSlopeWriter = null;
			}
		} //Cleanup

		public void Evaluate(IStaticState state) { }
		public override bool Initialize(IRigidBody body)
		{
			base.Initialize(body);

            if (RunningOn.Linux())
                Console.WriteLine("Hull Sections Data Service - Initialize");

			// The body state is copied so the evaluations below do not change the solver's live
			// state.
			var dynState = _body.SystemOfEquations.CopyState() as IDynamicState;
			// Only the centre of mass is taken from the body; the rest of the static equilibrium
			// state keeps its configured values.
			_staticEquilibriumState.CenterOfMass = dynState.CenterOfMass;

			_waveEnvironment = MediatorService.Elements["WaveEnvironment"].Value as IWaveEnvironment;
			var hulls = _body.GetPlacedComponents<IHull>();
			// Exactly one hull is required; zero hulls also fails here, though the message speaks
			// only of more than one.
			if (hulls.Count != 1)
				throw new ArgumentException(ExceptionStringHelper.FormatExceptionString(this,
						"Body has more than the single hull component allowed by this service."));

			var hullKeys = new List<IHull>(hulls.Keys);
			_hull = hullKeys[0];
			_hullToBodyPlacement = hulls[hullKeys[0]];

			if (_hull.Sections == null)
				throw new InvalidOperationException("Hull component must have sections defined.");

			// Only sections whose plane normal is parallel to x are kept, so every kept section is
			// a transverse station with its position in PlaneConstant.
			_hullSections.Clear();
			foreach (var section in _hull.Sections.Values)
			{
				// for now, only use x-normal sections
				if (Vector3DVal.AreParallel(section.PlaneNormal, Vector3DVal.UnitX))
				{
					_hullSections.Add(section);
				}
			}
			// Sections are ordered by plane constant so every trapezoidal integration over the
			// list steps in increasing x; an unsorted list would give wrong areas and averages.
			_hullSections.Sort(delegate (ISection a, ISection b)
			{
				// Math.Sign of the difference keeps the comparer consistent without the overflow
				// risk of casting a double difference to int.
				return Math.Sign(a.PlaneConstant - b.PlaneConstant);
			});

			// A minimum count of zero passes any hull, including one with no x-normal sections,
			// which later fails when section zero is indexed.
			if (_hullSections.Count < _minSectionCount)
				throw new InvalidOperationException("Hull component must have at least " +
					_minSectionCount.ToString() + " sections defined.");

			_hullAnalysisSections.Clear();
			foreach (var section in _hullSections)
			{
				var analysisSection = new AnalysisSection(section);
				_hullAnalysisSections.Add(analysisSection);
			}

			_waveSlopeSections.Clear();
			foreach (var sect in _hullSections)
			{
				// Item1 holds the station x; phi and h start at zero and are filled by
				// ComputeWaveSlopeSections.
				_waveSlopeSections.Add(sect.SectionId, new PersistableTuple<double, double, double>(sect.PlaneConstant, 0, 0));
			}

			// These names are the keys every section property dictionary carries, and
			// WriteWaveSlopeData uses the first section's keys as the column set, so all sections
			// must share them.
			var sectionPropertyNames = new List<string>();
			sectionPropertyNames.Add("zTildeCG");
			sectionPropertyNames.Add("LocalDraft");
			sectionPropertyNames.Add("WaterLineHeight");
			sectionPropertyNames.Add("LocalBeam");
			sectionPropertyNames.Add("Thickness");
			sectionPropertyNames.Add("WetArea");
			sectionPropertyNames.Add("Tmax");
			_waveSlopeSectionProperties.Clear();
			_bodyToWaveSlopeFrames.Clear();
			foreach (var sect in _hullSections)
			{
				var sectionId = sect.SectionId;
				_waveSlopeSectionProperties.Add(sectionId, new Dictionary<string, double>());
				foreach (var property in sectionPropertyNames)
				{
					_waveSlopeSectionProperties[sectionId].Add(property, 0.0);
				}
				_bodyToWaveSlopeFrames.Add(sect.SectionId, new Dictionary<string, Axis2Placement>());
			}

			// The calm-water equivalent of the configured environment gives the still-water
			// reference for the static wetted area.
			var calmWaveSurface = (_waveEnvironment.GetEquivalentCalmWater() as IWaveEnvironment).GetStateful(0);

			if (_outputWaveSlopeData && _waveSlopeWriter == null)
			{
				// The writer is created once and reused across evaluations; Cleanup disposes it.
				_waveSlopeWriter = new TecplotWriter(Path.Combine(Path.GetTempPath(), @"waveSlopeData.dat"), "wave slope data");
			}
			// The calm-water pass runs first, so the body-linear stations copied below hold
			// still-water phi and h values rather than wave-driven ones.
			ComputeWaveSlopeSections(_staticEquilibriumState, calmWaveSurface);

			_staticProjectedWettedArea = ComputeProjectedWettedArea();

			// The body-linear stations are a snapshot of the still-water wave slope data; they are
			// not refreshed during the simulation.
			_bodyLinearSections.Clear();
			for (int i = 0; i < _hullSections.Count; i++)
			{
				var key = _hullSections[i].SectionId;
				var x = _waveSlopeSections[key].Item1;
				var phi = _waveSlopeSections[key].Item2;
				var h = _waveSlopeSections[key].Item3;
				_bodyLinearSections.Add(key, new PersistableTuple<double, double, double>(x, phi, h));
			}

			// The normalization pass overwrites the section data with the trimmed calm-water
			// solution, so the dynamic pass that follows must run again before the dynamic
			// quantities are read.
			ComputeManCoeffsNormalization();

			// Re-evaluating at time zero against the real wave environment restores section data
			// for the actual initial state after the normalization pass.
			var currentWaveState = _waveEnvironment.GetStateful(0);
			ComputeWaveSlopeSections(dynState, currentWaveState);

			_dynamicCenterOfBuoyancy = ComputeDynamicCenterOfBuoyancy(dynState, currentWaveState);

			// Draft is the largest Tmax over all sections, read from the section found by
			// SectionMaxDraft.
			_maxSectionDraft = _waveSlopeSectionProperties[SectionMaxDraft()]["Tmax"];

			_meanForwardVelocity = ComputeMeanForwardVelocity(dynState, currentWaveState);
			// The initial instantaneous velocity becomes the averaging offset, so the time average
			// starts from this value rather than from zero.
			_meanFwdVelTimeAvgOffset = _meanForwardVelocity;

			// With padding on, the integrator history is filled with the offset value; with
			// padding off it starts from zero history and the average ramps up over the averaging
			// interval.
			_averagingIntegrator.Reset(0, _meanFwdVelTimeAvgOffset, _padInitialIntegral);
			// The averaged value is seeded with the offset so it is defined before the integrator
			// has covered any time span.
			_meanForwardVelocityTimeAvg = _meanFwdVelTimeAvgOffset;

			// This result is computed only after every step above has run; a missing wave
			// environment or hull has already thrown by this point, so false is not the only
			// failure signal.
			return _body != null && _waveEnvironment != null &&
				_hull != null && _hullSections != null && _hullAnalysisSections != null;
		} //Initialize

		protected void WriteWaveSlopeData(double time = Double.NaN, string zone = "ZONE")
		{
			if (_outputWaveSlopeData)
			{
				var waveSlopeData = new Dictionary<string, List<double>>();
				waveSlopeData.Add("x", new List<double>());
				waveSlopeData.Add("phi", new List<double>());
				waveSlopeData.Add("h", new List<double>());

				// Columns follow the first section's property keys; this throws if there are no
				// sections.
				foreach (var key in _waveSlopeSectionProperties.Values.First().Keys)
				{
					waveSlopeData.Add(key, new List<double>());
				}
				foreach (var sectionKey in _hullSections.Select(s => s.SectionId))
				{
					waveSlopeData["x"].Add(_waveSlopeSections[sectionKey].Item1);
					waveSlopeData["phi"].Add(_waveSlopeSections[sectionKey].Item2);
					waveSlopeData["h"].Add(_waveSlopeSections[sectionKey].Item3);
					foreach (var key in _waveSlopeSectionProperties[sectionKey].Keys)
					{
						waveSlopeData[key].Add(_waveSlopeSectionProperties[sectionKey][key]);
					}
				}

				foreach (var zoneKey in waveSlopeData.Keys)
				{
					for (int i = 0; i < waveSlopeData[zoneKey].Count; i++)
					{
						var val = waveSlopeData[zoneKey][i];
						// NaN and infinity are written as zero so the output file stays parseable;
						// the stored values are not changed.
						waveSlopeData[zoneKey][i] = Double.IsNaN(val) || Double.IsInfinity(val) ? 0.0 : val;
					}
				}

				_waveSlopeWriter.WriteZone(TecplotIJZone.Create(waveSlopeData.Values.Select(v => v.ToArray()), waveSlopeData.Keys, zone, time));
			}
		} // WriteWaveSlopeData

		/// <inheritdoc/>
		public void PreEvaluate(IDynamicState state)
		{
			// Nothing is computed here; the state is only cached and the expensive update is
			// deferred to the first data-element read after this call.
			_cachedState = state;
			_needsEval = true;
		} // PreEvaluate

		private void LazyEval()
		{
			// Before any PreEvaluate call the cached state is null, so readers get the values left
			// by Initialize.
			if (_needsEval && _cachedState != null)
			{
				// The wave system is sampled at the state's own time so section immersion matches
				// the body position.
				var currentWaveSystem = _waveEnvironment.GetStateful(_cachedState.Time);

				ComputeWaveSlopeSections(_cachedState, currentWaveSystem);
				if (_outputWaveSlopeData)
				{
					this.WriteWaveSlopeData(_cachedState.Time, "preeval");
				}

				// Max draft, the yawed frame, velocity and area all read the section data just
				// refreshed, so they must follow ComputeWaveSlopeSections.
				_maxSectionDraft = _waveSlopeSectionProperties[this.SectionMaxDraft()]["Tmax"];
				ComputeYawedToBodyFrame(_cachedState);
				_meanForwardVelocity = ComputeMeanForwardVelocity(_cachedState, currentWaveSystem);
				_projectedWettedArea = ComputeProjectedWettedArea();
				// The integrator is stepped once per lazy evaluation, not once per PreEvaluate;
				// repeated PreEvaluate calls with no reads in between add no samples.
				_averagingIntegrator.Step(_cachedState.Time, _meanForwardVelocity);
				var timeSinceIntegratorReset = _averagingIntegrator.Range.Span;
				// A zero span just after a reset would divide by zero, so the previous average is
				// kept until time has advanced.
				if (timeSinceIntegratorReset > 0)
					_meanForwardVelocityTimeAvg = new Vector3DVal().SetRangeValues(_averagingIntegrator.Area) / timeSinceIntegratorReset;

				// Cleared only after every quantity is updated, so a throw partway through leaves
				// the evaluation pending for the next read.
				_needsEval = false;
			}
		} // LazyEval

		/// <inheritdoc/>
		public bool RequiresPreEvaluation => true;

		/// <summary>
		/// This function evaluates the properties of the hull's sections relative to a wave environment.
		/// </summary>
		/// <param name="dynamicState">The <see cref="IDynamicState"/> of the body at the current time.</param>
		/// <param name="waves">The <see cref="IWaveSystem"/> representing the unsteady environment.</param>
		protected virtual void ComputeWaveSlopeSections(IDynamicState dynamicState, IWaveSystem waves)
		{
			// Find the location/orientation of all sections in the current state frame
			AffineMatrix3DVal bodyToDynEq = _hullToBodyPlacement.Value * dynamicState.BodyToWorld;

			// Section lists and analysis sections are paired by index, so they must have been
			// built together in Initialize; a mismatch means the pairing is lost.
			if (_hullSections.Count != _hullAnalysisSections.Count)
			{
				throw new InvalidOperationException("Number of hull sections did not match number of analysis sections.");
			}

			for (int i = 0; i < _hullAnalysisSections.Count; i++)
			{
				var key = _hullSections[i].SectionId;
				// The same world transform is applied to every section before its immersion data
				// is computed against the wave system.
				_hullAnalysisSections[i].TransformToWorldCoordinates(bodyToDynEq);
				// Get some comprehensive information on the section when being immersed by the wavesystem.
				_hullAnalysisSections[i].ComputeAnalysisData(waves);

				// only do the following for sections with normal vector parallel to the x-axis
				if (Vector3DVal.AreParallel(_hullAnalysisSections[i].PlaneNormal, Vector3DVal.UnitX))
				{
					// Failure to get wave-slope data for any x-normal section stops the whole
					// evaluation rather than leaving that section stale.
					if (!_hullAnalysisSections[i].GetWaveSlopeSectionData(dynamicState, waves, out var waveSlopeData))
					{
						throw new InvalidOperationException("Could not compute wave slope section data.");
					}

					// The results can be retrieved through the data dictionary. Please note that no matter how many
					// contours this section includes, the section will have only one set of wave-slope properties.
					_waveSlopeSections[key].Item2 = (double)waveSlopeData["phi"];
					_waveSlopeSections[key].Item3 = (double)waveSlopeData["h"];

					// This function find some special frames that may be needed for hydro-models.
					_waveSlopeSectionProperties[key]["zTildeCG"] = (double)waveSlopeData["zTildeCG"];
					_waveSlopeSectionProperties[key]["LocalDraft"] = (double)waveSlopeData["localDraft"];
					_waveSlopeSectionProperties[key]["LocalBeam"] = (double)waveSlopeData["localBeam"];
					_waveSlopeSectionProperties[key]["WaterLineHeight"] = (double)waveSlopeData["waterlineHeight"];
					_waveSlopeSectionProperties[key]["WetArea"] = (double)waveSlopeData["wetArea"];
					_waveSlopeSectionProperties[key]["Tmax"] = (double)waveSlopeData["tmax"];
					_bodyToWaveSlopeFrames[key]["BodyToWaveSlope"] = waveSlopeData["bodyToWaveSlope"] as Axis2Placement;
					_bodyToWaveSlopeFrames[key]["HydroBodyToWaveSlope"] = waveSlopeData["hydroBodyToWaveSlope"] as Axis2Placement;
					_bodyToWaveSlopeFrames[key]["BodyCBToWaveSlope"] = waveSlopeData["bodyCBToWaveSlope"] as Axis2Placement;
				}
			}

			// The centre of buoyancy is recomputed here so it always matches the section data just
			// written.
			_dynamicCenterOfBuoyancy = ComputeDynamicCenterOfBuoyancy(dynamicState, waves);
		} //ComputeWaveSlopeSection

		protected virtual void WriteWaveSlopeData(IDictionary<double, IDictionary<string, object>> waveSlopeData, double time)
		{
			List<double> sectionLocations = new List<double>(waveSlopeData.Keys);
			List<string> datumNames = new List<string>(waveSlopeData[sectionLocations[0]].Keys);
			List<string> varNames = new List<string> { "x" };
			varNames.AddRange(datumNames);
			List<double[]> outString = new List<double[]>();

			foreach (var x in waveSlopeData.Keys)
			{
				var line = new double[varNames.Count];
				line[0] = x;
				for (var conCount = 0; conCount < datumNames.Count; conCount++)
				{
					var propName = datumNames[conCount];
					if (waveSlopeData[x][propName] is double)
						line[conCount + 1] = (double)waveSlopeData[x][datumNames[conCount]];
					else
						line[conCount + 1] = 0.0;
				}
				outString.Add(line);
			}

			CSVData.Export(string.Format("waveSlopeData at t={0}.dat", time.ToString("0.000")), outString, varNames.ToArray());
		} // WriteWaveSlopeData

		protected Guid SectionMaxDraft()
		{
			var tMaxes = new List<double>();
			var keys = new List<Guid>();

			foreach (var key in _waveSlopeSectionProperties.Keys)
			{
				keys.Add(key);
				tMaxes.Add(_waveSlopeSectionProperties[key]["Tmax"]);
			}

			int maxindex = 0;
			// MathUtil.Max reports the index of the largest Tmax; keys and tMaxes are filled in
			// the same order so the index maps back to the right section.
			MathUtil.Max(tMaxes, ref maxindex);

			return keys[maxindex];
		} // SectionMaxDraft

		/// <summary>
		/// This function computes the wetted area of the hull in projection to the X-Z-plane
		/// using the wave slope sectional shift computed in this service.
		/// </summary>
		public virtual double ComputeProjectedWettedArea()
		{
			// The area integral runs from the aft wet extent through each station's Tmax to the
			// forward wet extent, pinned to zero at both ends. For extents 0 to 10 and one station
			// at x = 5 with Tmax 2, the area is 2*5/2 + 2*5/2 = 10.
			var areaIntegrator = new TrapezoidalIntegrator();
			var firstSectionKey = _hullSections[0].SectionId;
			// Station x values must lie inside the wet extent and be ascending, otherwise
			// trapezoid strips go negative.
			areaIntegrator.Reset(_hullWetExtents.Min.X, 0);
			for (int i = 0; i < _hullSections.Count; i++)
			{
				var key = _hullSections[i].SectionId;
				areaIntegrator.Step(_waveSlopeSections[key].Item1, _waveSlopeSectionProperties[key]["Tmax"]);
			}
			areaIntegrator.Step(_hullWetExtents.Max.X, 0);
			return areaIntegrator.Area;
		} // ComputeProjectedWettedArea

		protected virtual void WriteSectionContours(IDictionary<double, IDictionary<string, object>> waveSlopeData, double time)
		{

			var varNames = new List<string>() { "x", "y", "z" };
			var wetGirth = new List<Point3DVal>();
			foreach (var x in waveSlopeData.Keys)
			{
				var wetContours = (PersistableTuple<IPolyline, bool>[])waveSlopeData[x]["wetContours"];
				for (var conCount = 0; conCount < wetContours.Length; conCount++)
				{
					var currContour = wetContours[conCount].Item1;
					wetGirth.AddRange(currContour.Vertices);
				}
			}

			List<double[]> outString = new List<double[]>();
			foreach (var pt in wetGirth)
			{
				outString.Add(new double[] { pt.X, pt.Y, pt.Z });
			}

			CSVData.Export(string.Format("wetSectionContours at t={0}.dat", time.ToString("0.000")), outString, varNames.ToArray());
		} // WriteSectionContours

		protected Vector3DVal ComputeMeanForwardVelocity(IDynamicState dynamicState, IWaveSystem waves)
		{
			var meanVelocity = new Vector3DVal();
			// A wet extent shorter than EffZero gives a zero velocity, avoiding an integral over
			// no length.
			if (_hullWetExtents.Max.X - _hullWetExtents.Min.X < EffZero)
			{
				return meanVelocity;
			}
			var integrator = new MultivariateTrapezoidalIntegrator(0);
			var areaIntegrator = new TrapezoidalIntegrator(0);

			integrator.Reset(_hullWetExtents.Min.X, new Vector3DVal());
			areaIntegrator.Reset(_hullWetExtents.Min.X, 0);
			foreach (var section in _hullSections)
			{
				var key = section.SectionId;
				var A = _waveSlopeSectionProperties[key]["WetArea"];
				// Dry sections are skipped, and they contribute no weight to the area-weighted
				// mean.
				if (A > EffZero)
				{
					var secLoc = _bodyToWaveSlopeFrames[key]["BodyToWaveSlope"].Inverse.Origin;
					var secLocWorld = (Point3DVal)(secLoc * dynamicState.BodyToWorld);
					var orbVel = waves.EvaluateOrbitalVelocity(secLocWorld.X, secLocWorld.Y, secLocWorld.Z);
					// The orbital velocity is negated after moving it into body axes, so it enters
					// the section velocity with the opposite sign.
					var orbVelBody = -(orbVel * dynamicState.WorldToBody);
					// Rigid-body velocity at the section is the centre-of-mass velocity plus
					// angular velocity times the arm from the centre of mass.
					var secVel = dynamicState.Velocity + dynamicState.AngularVelocity * (secLoc - _body.CenterOfMass) + orbVelBody;
					var maneuveringToBody = dynamicState.ManeuveringToWorld * dynamicState.WorldToBody;
					var bodyToManeuvering = maneuveringToBody.Inverse;
					// The maneuvering option keeps only the component along the maneuvering x
					// axis; otherwise the section velocity is projected onto the body's own
					// velocity direction, which is undefined when that velocity is zero.
					var secVelPart = _useManeuveringForwardVelocity
						? (secVel * bodyToManeuvering).X * maneuveringToBody.XAxis // the forward-directed rigid body velocity
						: Vector3DVal.DotProduct(secVel, Vector3DVal.Normalize(dynamicState.Velocity)) * Vector3DVal.Normalize(dynamicState.Velocity); // the time-averaged RBM velocity

					// Velocity is weighted by wet area and divided by the area integral below,
					// giving an area-weighted mean along x. For two sections with areas 1 and 3
					// and speeds 2 and 4, the mean leans toward 4.
					integrator.Step(secLoc.X, secVelPart * A);
					areaIntegrator.Step(secLoc.X, A);
				}
			}
			integrator.Step(_hullWetExtents.Max.X, new Vector3DVal());
			areaIntegrator.Step(_hullWetExtents.Max.X, 0);
			// An invalid extent or zero wetted area leaves the mean at zero rather than dividing
			// by zero.
			if (_hullWetExtents.IsValid && areaIntegrator.Area > EffZero)
			{
				meanVelocity = new Vector3DVal().SetRangeValues(integrator.Area) / areaIntegrator.Area;
			}
			return meanVelocity;
		} // ComputeMeanForwardVelocity

		protected Vector3DVal ComputeDynamicCenterOfBuoyancy(IDynamicState dynamicState, IWaveSystem waves)
		{
			var combn = new Vector3DVal();
			if (_hullWetExtents.Max.X - _hullWetExtents.Min.X < EffZero)
			{
				return combn;
			}
			var integrator = new MultivariateTrapezoidalIntegrator(0);
			var areaIntegrator = new TrapezoidalIntegrator(0);

			integrator.Reset(_hullWetExtents.Min.X, new Vector3DVal().GetRangeValues());
			areaIntegrator.Reset(_hullWetExtents.Min.X, 0);
			foreach (var section in _hullSections)
			{
				var key = section.SectionId;
				var A = _waveSlopeSectionProperties[key]["WetArea"];
				if (A > EffZero)
				{
					// The section centroid is taken from the origin of the BodyCBToWaveSlope
					// frame, so it depends on ComputeWaveSlopeSections having filled that frame
					// first.
					var secCentroid = _bodyToWaveSlopeFrames[key]["BodyCBToWaveSlope"].Origin;
					integrator.Step(secCentroid.X, (new Vector3DVal(secCentroid) * A).GetRangeValues());
					areaIntegrator.Step(secCentroid.X, A);
				}
			}
			integrator.Step(_hullWetExtents.Max.X, new Vector3DVal().GetRangeValues());
			areaIntegrator.Step(_hullWetExtents.Max.X, 0);
			// With no wetted area the centre of buoyancy is reported as the zero vector.
			if (_hullWetExtents.IsValid && areaIntegrator.Area > EffZero)
			{
				var centroid = new Vector3DVal(integrator.Area[0], integrator.Area[1], integrator.Area[2]);
				combn = 1.0 / areaIntegrator.Area * centroid;
			}
			else
			{
				combn = new Vector3DVal();
			}
			return combn;
		} // ComputeDynamicCenterOfBuoyancy

		protected void ComputeYawedToBodyFrame(IDynamicState dynState)
		{
			// Transform the wetted extent to the yawed-only frame and then
			// transform back to body. Make the result canonical:
			// 1 - The range of x should be the entire wetted extent
			// 2 - The range of y should be zero
			// 3 - The range of z should be the entire wetted extent
			AffineMatrix3DVal maneuvToBody;
			AffineMatrix3DVal bodyToManeuv;
			maneuvToBody = dynState.ManeuveringToWorld * dynState.WorldToCenterOfMass;
			bodyToManeuv = maneuvToBody.Inverse;
			// Extent corners are taken relative to the centre of mass before rotating into the
			// maneuvering frame.
			Point3DVal minPt = (Point3DVal)_hullWetExtents.Min - dynState.CenterOfMass;
			Point3DVal maxPt = (Point3DVal)_hullWetExtents.Max - dynState.CenterOfMass;
			Point3DVal minMan = (Point3DVal)minPt * bodyToManeuv;
			Point3DVal maxMan = (Point3DVal)maxPt * bodyToManeuv;
			// The end result wetted extent is found by moving the Y values to zero and finding
			// the centroid of the remainder
			Point3DVal mc = new Point3DVal(minMan.X, 0.0, minMan.Z);
			maxPt = new Point3DVal(maxMan.X, 0.0, maxMan.Z);
			Point3DVal centroid = Point3DVal.Blend(mc, maxPt, 0.5);
			// This wetted extent must be translated by the waterline height at the maximum
			// draft section. Note that this draft is measured with respect to the CG, so don't subtract
			// off the draft measured with respect to 0.
			Guid midsection = SectionMaxDraft();
			// The vertical offset is the waterline height at the deepest section, less the
			// centre-of-mass height.
			double deltaZ = _waveSlopeSectionProperties[midsection]["WaterLineHeight"] -
				dynState.CenterOfMass.Z;
			AffineMatrix3DVal result = maneuvToBody +
				new Vector3DVal(centroid.X, centroid.Y, deltaZ);
			_yawedToBody.SetCanonical(result.Offset, result.XAxis, result.YAxis);
		} // ComputeYawedToBodyFrame

		// At the moment only handles monohulls. If we want to do catamarans,
		// we can organize that by getting all ManCoeff hydro derivatives and
		// letting the data service do them all at once. Note that the geometry
		// scaling doesn't change based on the ManCoeff scheme.
		protected void ComputeManCoeffsNormalization()
		{
			var baseline = ((ShipConcept)_body.Concept).ZBaseline;
			var xAft = ((ShipConcept)_body.Concept).XAftPerpendicular;
			var LBP = ((ShipConcept)_body.Concept).DesignParticulars.LengthBetweenPerpendiculars;
			var xFwd = xAft + LBP;
			// Trim is computed by dividing by the length between the perpendiculars, so a zero
			// length is rejected.
			if (MathUtil.IsZero(LBP))
			{
				throw new InvalidOperationException("LBP must be defined");
			}

			// Get the preferred trim of the body from the attributes. If there aren't any,
			// take a baseline of zero trim.
			double preferredDraftXAft = 0.0;
			double preferredDraftXFwd = 0.0;
			var lmcga = (_hull as IAttributedPersistable).GetInstanceAttributes(typeof(ILinearManeuveringCoefficientsAttribute));
			var lMCAInstanceList = new List<IInstanceAttribute>(lmcga);
			// Preferred drafts are read only when there is exactly one coefficients attribute;
			// otherwise zero trim is used.
			if (lMCAInstanceList != null && lMCAInstanceList.Count == 1)
			{
				var val = lMCAInstanceList[0].Data as ILinearManeuveringCoefficients;

				double preferredTrimAP = val.GetOption("BASELINE_AP_DRAFT");
				double preferredTrimFP = val.GetOption("BASELINE_FP_DRAFT");

				// The options are scaled by the length between the perpendiculars, so they are
				// read as fractions of that length rather than as absolute drafts.
				preferredDraftXAft = preferredTrimAP * LBP;
				preferredDraftXFwd = preferredTrimFP * LBP;
			}

			Point3DVal projParticularLocXAft = new Point3DVal(xAft, 0.0, baseline + preferredDraftXAft);
			Point3DVal projParticularLocXFwd = new Point3DVal(xFwd, 0.0, baseline + preferredDraftXFwd);
			double zAft = projParticularLocXAft.Z;
			double zFwd = projParticularLocXFwd.Z;
			double x1 = projParticularLocXAft.X;
			double x2 = projParticularLocXFwd.X;
			// Trim angle from the two draft points. For an LBP of 100 and a forward draft 1
			// greater than aft, the angle is atan(0.01), about 0.01 rad.
			double trimAngle = Math.Atan((zFwd - zAft) / (x2 - x1));

			//	Rotate the hull about the ~bodyXHull (plus an offset to keep it in the same place).
			AffineMatrix3DVal trimRotMat = AffineMatrix3DVal.CreateRotationAboutY(trimAngle);
			Point3DVal rotCOG = trimRotMat.TransformPoint(_body.CenterOfMass);
			Point3DVal rotPointXFwd = trimRotMat.TransformPoint(projParticularLocXFwd);
			Point3DVal rotPointXAft = trimRotMat.TransformPoint(projParticularLocXAft);
			// Actually, why translate the rotated geometry by zFwd ("zCOGfromship0deg") from the old code?
			// Seems better to offset Z by rotated COG Z minus zFwd, so that the COG stays at the same hydrostatic
			// level as before but now expresses the ENTIRE pitching motion.
			double zOffset = rotCOG.Z - rotPointXFwd.Z;
			EulerDynamicState trimState = new EulerDynamicState(new Vector3DVal(_body.CenterOfMass));
			List<double> updateState = new List<double>(trimState.StateVector);
			// Index 5 is written as the trim angle and index 3 as the vertical offset; both rest
			// on the EulerDynamicState vector layout.
			updateState[5] = trimAngle; // this works if the hull was rotated using a "y-down" convention (assuming input rot matrix is negative adjoint)
			updateState[3] = zOffset;
			trimState.Update(updateState);

			// Compute a zero-speed dynamic equilibrium for a body with no attitude angle and
			// initial center of gravity at the origin. Compute the wet area and longitudinal extent
			// of the wetted extent. For longitudinal extent there are no equations for Td or Lw,
			// so get the z max of the wet slope (note that for simulation this is the actual Td,
			// but for now we need to do better).
			var waterEnvironment = new CalmWaterEnvironment();
			var waveSystem = waterEnvironment.GetStateful(0.0);
			// This pass overwrites the shared section data with the trimmed calm-water result;
			// callers must recompute the dynamic state afterwards.
			ComputeWaveSlopeSections(trimState, waveSystem);

			_Ap0 = ComputeProjectedWettedArea();
			// Length is the whole wet extent, not the span of wetted stations.
			_lw0 = _hullWetExtents.Max.X - _hullWetExtents.Min.X;
			_te0 = _waveSlopeSectionProperties[SectionMaxDraft()]["Tmax"];

			if (_outputWaveSlopeData)
			{
                this.WriteWaveSlopeData(Double.NaN, "manCoeffsOrient");
				var hullToWorld = new Axis2Placement(_hullToBodyPlacement.Value * trimState.BodyToWorld);
				using (var writer = new StreamWriter(Path.Combine(Path.GetTempPath(), "manCoeffsWetSections_world.txt")))
				{
					for (int secCount = 0; secCount < _hullAnalysisSections.Count; secCount++)
					{
						writer.WriteLine("polyline");
						var points = _hullAnalysisSections[secCount].GetWetContours().SelectMany(c => c.Vertices);
						var xformedPoints = points.Select(pt => hullToWorld.TransformPoint(pt));
						foreach (var pt in xformedPoints)
						{
							writer.WriteLine("w{0},{1},{2}", pt.X, pt.Y, pt.Z);
						}
						writer.WriteLine("enter");
					}
				}
			}
		} // ComputeManCoeffsNormalization

		/// <inheritdoc/>
		public override void SerializeSimpleTypeMembers(IFenleLioSimpleTypeWriter writer)
		{
			base.SerializeSimpleTypeMembers(writer);
			writer.WriteValue("PadInitialIntegral", _padInitialIntegral);
			writer.WriteValue("MeanFwdVelTimeAvgOffset", _meanFwdVelTimeAvgOffset);
			writer.WriteValue("UseMeanForwardVelocityTimeAvg", _useMeanForwardVelocityTimeAvg);
			writer.WriteValue("UseManeuveringForwardVelocity", _useManeuveringForwardVelocity);
			writer.WriteValue("MinSectionCount", _minSectionCount);
			writer.WriteValue("OutputWaveSlopeData", _outputWaveSlopeData);
			writer.WriteValue("AveragingInterval", _averagingIntegrator.AveragingInterval);
		} //SerializeSimpleTypeMembers

		/// <inheritdoc/>
		public override void DeserializeSimpleTypeMembers(IFenleLioSimpleTypeReader reader)
		{
			base.DeserializeSimpleTypeMembers(reader);
			reader.ReadValue("PadInitialIntegral", out _padInitialIntegral);
			reader.ReadValue("MeanFwdVelTimeAvgOffset", out _meanFwdVelTimeAvgOffset);
			reader.ReadValue("UseMeanForwardVelocityTimeAvg", out _useMeanForwardVelocityTimeAvg);
			reader.ReadValue("UseManeuveringForwardVelocity", out _useManeuveringForwardVelocity);
			reader.ReadValue("MinSectionCount", out _minSectionCount);
			reader.ReadValue("OutputWaveSlopeData", out _outputWaveSlopeData);
			// AveragingInterval is optional in stored data; when it is absent the constructor's
			// interval of 15 is kept.
			if (reader.ReadValue("AveragingInterval", out double averagingInterval))
			{
				_averagingIntegrator.AveragingInterval = averagingInterval;
			}
		} //DeserializeSimpleTypeMembers

		/// <inheritdoc/>
		public override void SerializeCompoundTypeMembers(IFenleLioCompoundTypeWriter writer)
		{
			base.SerializeCompoundTypeMembers(writer);
			writer.WriteSerializableInstance("HullWetExtents", _hullWetExtents);
			writer.WriteSerializableInstance("StaticEquilibriumState", _staticEquilibriumState);
		} //SerializeCompoundTypeMembers

		/// <inheritdoc/>
		public override void DeserializeCompoundTypeMembers(IFenleLioCompoundTypeReader reader)
		{
			base.DeserializeCompoundTypeMembers(reader);
			// Each compound member is optional; when one is absent the constructor default is
			// kept.
			if (reader.ReadAndCreateInstance("HullWetExtents", out IFenleLioSerializable serializable))
			{
				_hullWetExtents = serializable as Extent3d;
				serializable = null;
			}
			if (reader.ReadAndCreateInstance("StaticEquilibriumState", out serializable))
			{
				_staticEquilibriumState = serializable as EulerDynamicState;
			}
		} //DeserializeCompoundTypeMembers

		#endregion Methods
	} // class HullSectionsDataService
}
