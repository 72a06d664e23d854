/*
 * Computes hull pressure results for a rigid body. It meshes the body's single hull and integrates
 * wet area, wet-area moment, pressure force and pressure moment over the wetted surface, both as
 * totals and split by hull face type. Initialize solves the calm-water free-floating equilibrium
 * and caches static quantities such as wet volume, midship area and draft, center of buoyancy, and
 * natural roll and heave frequencies. It then integrates the starting state under the forcing
 * wave. At run time, Evaluate and PreEvaluate only store the state and mark the cache dirty. Each
 * state-dependent element getter takes a shared lock and calls LazyEval, which redoes the mesh
 * analysis once per stored state, while PreEvaluate also advances a running time average of wet
 * area.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using FenleLio.Framework;
using FenleLio.Framework.Utilities;
using FenleLio.Framework.Business;
using FenleLio.Geometry;
using FenleLio.HPC;
using FenleLio.Math;
using FenleLio.ProductModel;
using CTS = FenleLio.ProductModel;


namespace Norsavan.ProductModel
{
    /// <summary>
    /// Initialize must run before any state-dependent element is read, because the mesh, face-type
    /// list, wave environment and averaging offset all come from it.
    /// </summary>
    public class HullMeshDataService : DataServiceBase, IDynamicForceModelDataService 
    { 
        #region Protected Fields
            #region Referenced Objects
                /// <summary>
                /// References are resolved in Initialize from the body and the mediator; Cleanup
                /// sets the mesh, hull, environments and simulation back to null.
                /// </summary>
                [NoAutoInitialize]
                protected ISimulation _simulation;

                [NoAutoInitialize]
                protected IGravitationalFieldEnvironment _gravityEnvironment;

                [NoAutoInitialize]
                protected IWaveEnvironment _waveEnvironment;

                [NoAutoInitialize]
                protected IHull _hull;

                [NoAutoInitialize]
                protected AnalysisMesh _hullMesh; 
            #endregion

            #region Cached Evaluations
                /// <summary>
                /// Holds the results of the latest wet-surface integration.
                /// IntegrateWetSurfaceComponents overwrites them, first at calm-water equilibrium,
                /// then at the initial state, then at each lazily evaluated state.
                /// </summary>
                [NoAutoInitialize]
                protected double _hullWetArea; 

                [NoAutoInitialize]
                protected Vector3DVal _hullWetAreaMoment; 

                [NoAutoInitialize]
                protected Extent3d _hullWetExtents;

                [NoAutoInitialize]
                protected Extent3d _hullExtents;

                /// <summary>
                /// The hull's placement within the body, taken from the body's placed components.
                /// It is composed ahead of a body placement to put the mesh in world coordinates.
                /// </summary>
                [NoAutoInitialize]
                protected IAxis2Placement _hullToBodyPlacement;

                [NoAutoInitialize]
                protected Extent3d _hullWetExtentsInertialFrame;

                [NoAutoInitialize]  // Component face types
                private IList<HullFaceType> _hullFaceTypes;

                /// <summary>
                /// Keyed by every face type found in Initialize and seeded with zeros there; left
                /// empty when the mesh carries no face-type attributes.
                /// </summary>
                [NoAutoInitialize]
                private IDictionary<HullFaceType, double> _hullWetAreas;

                [NoAutoInitialize]
                private IDictionary<HullFaceType, Vector3DVal> _hullWetAreaMoments;

                [NoAutoInitialize]
                private IDictionary<HullFaceType, Vector3DVal> _hullForces; // pressure force on wet area

                [NoAutoInitialize]
                private IDictionary<HullFaceType, Vector3DVal> _hullMoments; // pressure moment on wet area
                
                /// <summary>
                /// Totals across all face types, or the result of the single unfiltered integration
                /// when no face types exist.
                /// </summary>
                [NoAutoInitialize]
                protected Vector3DVal _hullPressureForce; 

                [NoAutoInitialize]
                protected Vector3DVal _hullPressureMoment; 
            #endregion

            #region Static Equilibrium Fields
                /// <summary>
                /// Passed to the upright hydrostatic equilibrium solver in EquilibriumFreeFloat;
                /// exposed and persisted as IsHydrostaticsUnconstrained.
                /// </summary>
                protected bool _isHydrostaticsUnconstrained;
                /// <summary>
                /// When true, PreEvaluate places the mesh and computes wave data ahead of time, and
                /// LazyEval switches to the series pressure approximation.
                /// </summary>
                protected bool _preEvaluateWaves;

                /// <summary>
                /// Body state at calm-water equilibrium: center-of-mass position, roll and pitch
                /// from EquilibriumFreeFloat, with yaw set to zero.
                /// </summary>
                [NoAutoInitialize()]
                protected CTS.IDynamicState _staticEquilibriumState;

                /// <summary>
                /// Hull-to-world placement at equilibrium: the hull-to-body placement followed by
                /// the body placement returned by the equilibrium solver.
                /// </summary>
                [NoAutoInitialize()]
                protected IAxis2Placement _hullToWorldStaticEquilibriumPlacement;

                /// <summary>
                /// Copied from the wet extents right after the calm-water integration, so later
                /// per-state integrations do not overwrite them.
                /// </summary>
                [NoAutoInitialize()]
                protected Extent3d _staticWetExtent;

                [NoAutoInitialize()]
                protected Extent3d _staticWetExtentInertialFrame;

                [NoAutoInitialize()]
                protected double _staticMidshipArea;

                [NoAutoInitialize()]
                protected double _staticWaterplaneArea;

                [NoAutoInitialize()]
                protected double _staticMidshipDraft;

                [NoAutoInitialize()]
                protected double _staticWetVolume;

                [NoAutoInitialize()]
                protected Point3DVal _staticCenterOfBuoyancy;

                /// <summary>
                /// Null when the upright solver returns none; Initialize then derives volume,
                /// buoyancy center, waterplane area and GM from mesh integration instead.
                /// </summary>
                [NoAutoInitialize()]
                protected IHydrostatics _hydrostatics;

                /// <summary>
                /// Both frequencies are computed once in Initialize. Roll stays 0 when the
                /// transverse GM is NaN or negative.
                /// </summary>
                [NoAutoInitialize]
                protected double _naturalRollFrequency;

                [NoAutoInitialize]
                protected double _naturalHeaveFrequency;

                /// <summary>
                /// The body's current Euler state vector with the equilibrium center-of-mass
                /// offsets added to entries 1 to 3, and roll and pitch added to entries 4 and 5;
                /// entry 0 is left untouched.
                /// </summary>
                [NoAutoInitialize]
                private IList<double> _initialEulerStateVector;

                /// <summary>
                /// The body's system-of-equations state, updated from that adjusted Euler vector;
                /// FreeFloatedState returns clones of it.
                /// </summary>
                [NoAutoInitialize]
                private CTS.IDynamicState _initSoEDynState;
            #endregion
        
            #region Cached Averaging
                /// <summary>
                /// Running average of total wet area over time, stepped once per PreEvaluate. It is
                /// created in the constructor so AveragingInterval can be read or set before
                /// Initialize.
                /// </summary>
                [NoAutoInitialize]
                private RunningAverageTrapezoidalIntegrator _averagingIntegrator = null;

                /// <summary>
                /// Wet area at the initial state. It is reported as the average until the
                /// integrator has covered a positive time span.
                /// </summary>
                [NoAutoInitialize]
                private double _hullWetAreaTimeAvgOffset = 0.0;

                [NoAutoInitialize]
                private double _hullWetAreaTimeAvg = 0.0;

                /// <summary>
                /// Passed to the integrator's Reset in Initialize, so changing it affects only the
                /// next Initialize.
                /// </summary>
                [NoAutoInitialize]
                private bool _padInitialIntegral;
            #endregion
        
            #region Lazy Evaluation Implementation
                /// <summary>
                /// Chooses the mesh placement for the initial cached analysis in Initialize: the
                /// equilibrium placement when true, the body's own initial placement when false.
                /// </summary>
                private bool _applyFreeFloat = true;
                /// <summary>
                /// Flag to indicate whether the _cachedState needs to be evaluated.
                /// </summary>
                [NoAutoInitialize]
                private bool _needsEval = true;
                /// <summary>
                /// Guards LazyEval and the cached results it writes, so concurrent element reads
                /// recompute at most once per stored state.
                /// </summary>
                [NoAutoInitialize]
                private object _lockObj = new object();
                /// <summary>
                /// The last state passed to Evaluate or PreEvaluate. While it is null, LazyEval
                /// does nothing and the getters return whatever Initialize left.
                /// </summary>
                [NoAutoInitialize]
                private IDynamicState _cachedState = null; 
            #endregion
        #endregion

        #region Constructor
            /// <summary>
            /// Sets defaults, including a 15 time-unit averaging window, and registers the data
            /// elements. No hull, mesh or environment exists until Initialize.
            /// </summary>
            public HullMeshDataService()
                : base()
            {
                _body = null;
                _simulation = null;
                _hull = null;
                _hullMesh = null;
                _waveEnvironment = null;
                _gravityEnvironment = null;
                _isHydrostaticsUnconstrained = true;
                _hullWetArea = 0.0;
                _hullWetAreaMoment = new Vector3DVal();
                _hullPressureForce = new Vector3DVal();
                _hullPressureMoment = new Vector3DVal();
                _hullFaceTypes = new List<HullFaceType>();
                _hullWetAreas = new Dictionary<HullFaceType, double>();
                _hullWetAreaMoments = new Dictionary<HullFaceType, Vector3DVal>();
                _hullForces = new Dictionary<HullFaceType, Vector3DVal>();
                _hullMoments = new Dictionary<HullFaceType, Vector3DVal>();
                _averagingIntegrator = new RunningAverageTrapezoidalIntegrator(0);
                _averagingIntegrator.AveragingInterval = 15.0;
                _padInitialIntegral = true;
                _preEvaluateWaves = false;

                // Fills the element table once per instance; each entry binds a name to one of the
                // getters below.
                SetUpDataElements();
            }
        #endregion

        #region Public Averaging Properties
            /// <summary>
            /// Reads and writes the integrator's window directly. A zero or negative value throws
            /// ArgumentException and leaves the old window in place.
            /// </summary>
            [Unit(BaseDimension.Time)]
            [TypeConverter(typeof(UnitConverter))]
            [Category("Averaging")]
            [Description("The averaging time for \"HullWetAreaTimeAvg\"")]
            public double AveragingInterval
            {
                get { return _averagingIntegrator.AveragingInterval; }
                set
                {
                    if (value <= 0)
                        throw new ArgumentException(this.FormatExceptionString("Time interval must be positive."));

                    _averagingIntegrator.AveragingInterval = value;
                }
            }

            [Category("Averaging")]
            [Description("Flag for padding averaging integral with the initial value")]
            public bool PadInitialIntegral
            {
                get { return _padInitialIntegral; }
                set { _padInitialIntegral = value; this.RaiseNotifyPersistableStateChanged(); }
            }
        #endregion

        #region Public Hydrostatic Properties
            /// <summary>
            /// Like PadInitialIntegral and PreEvaluateWaves, this setter raises the
            /// persistable-state notification after storing the value, because these settings are
            /// serialized below.
            /// </summary>
            [Category("Hydrostatics")]
            public bool IsHydrostaticsUnconstrained
            {
                get { return _isHydrostaticsUnconstrained; }
                set { _isHydrostaticsUnconstrained = value; this.RaiseNotifyPersistableStateChanged(); }
            }
            [Category("Calculation")]
            [Description("Flag to PreEvaluate the wave properties and use first-order series expansion of pressure in Evaluate.")]
            public bool PreEvaluateWaves
            {
                get { return _preEvaluateWaves; }
                set { _preEvaluateWaves = value; this.RaiseNotifyPersistableStateChanged(); }
            }
        #endregion

        #region Setting Up Data Elements
            /// <summary>
            /// Set up the dynamic element tables.
            /// </summary>
            protected override void SetUpDataElements()
            {
                // Descriptor arrays give each element's unit and component names. Vectors use the
                // .X/.Y/.Z suffixes and extents use six Min/Max suffixes, so one extent exposes
                // six scalar channels.
                IStateVariableDescriptor[] svdMass = new IStateVariableDescriptor[] { new StateVariableDescriptor("", new Extent1d(), new UnitAttribute(BaseDimension.Mass), null) };
                IStateVariableDescriptor[] svdLength = new IStateVariableDescriptor[] { new StateVariableDescriptor("", new Extent1d(), new UnitAttribute(BaseDimension.Length), null) };
                IStateVariableDescriptor[] svdArea = new IStateVariableDescriptor[] { new StateVariableDescriptor("", new Extent1d(), new UnitAttribute(DerivedDimension.Area), null) };
                IStateVariableDescriptor[] svdExtent = new IStateVariableDescriptor[] { new StateVariableDescriptor(".Min.X", new Extent1d(), new UnitAttribute(BaseDimension.Length), null),
                                                                                        new StateVariableDescriptor(".Min.Y", new Extent1d(), new UnitAttribute(BaseDimension.Length), null),
                                                                                        new StateVariableDescriptor(".Min.Z", new Extent1d(), new UnitAttribute(BaseDimension.Length), null),
                                                                                        new StateVariableDescriptor(".Max.X", new Extent1d(), new UnitAttribute(BaseDimension.Length), null),
                                                                                        new StateVariableDescriptor(".Max.Y", new Extent1d(), new UnitAttribute(BaseDimension.Length), null),
                                                                                        new StateVariableDescriptor(".Max.Z", new Extent1d(), new UnitAttribute(BaseDimension.Length), null) };
                IStateVariableDescriptor[] svdArea2Moment = new IStateVariableDescriptor[] { new StateVariableDescriptor("", new Extent1d(), new UnitAttribute(DerivedDimension.AreaSquared), null) };
                IStateVariableDescriptor[] svdForce = new IStateVariableDescriptor[] { new StateVariableDescriptor(".X", new Extent1d(), new UnitAttribute(DerivedDimension.Force), null),
                                                                                       new StateVariableDescriptor(".Y", new Extent1d(), new UnitAttribute(DerivedDimension.Force), null),
                                                                                       new StateVariableDescriptor(".Z", new Extent1d(), new UnitAttribute(DerivedDimension.Force), null) };
                IStateVariableDescriptor[] svdMoment = new IStateVariableDescriptor[] { new StateVariableDescriptor(".X", new Extent1d(), new UnitAttribute(DerivedDimension.Moment), null),
                                                                                        new StateVariableDescriptor(".Y", new Extent1d(), new UnitAttribute(DerivedDimension.Moment), null),
                                                                                        new StateVariableDescriptor(".Z", new Extent1d(), new UnitAttribute(DerivedDimension.Moment), null)  };
                
                IStateVariableDescriptor[] svdLoc3 = new IStateVariableDescriptor[] { new StateVariableDescriptor(".X", new Extent1d(), new UnitAttribute(BaseDimension.Length), null), 
                                                                                    new StateVariableDescriptor(".Y", new Extent1d(), new UnitAttribute(BaseDimension.Length), null),
                                                                                    new StateVariableDescriptor(".Z", new Extent1d(), new UnitAttribute(BaseDimension.Length), null) };

                IStateVariableDescriptor[] svdAreaMoment3 = new IStateVariableDescriptor[] { new StateVariableDescriptor(".X", new Extent1d(), new UnitAttribute(DerivedDimension.AreaSquared), null),
                                                                                           new StateVariableDescriptor(".Y", new Extent1d(), new UnitAttribute(DerivedDimension.AreaSquared), null),
                                                                                           new StateVariableDescriptor(".Z", new Extent1d(), new UnitAttribute(DerivedDimension.AreaSquared), null) };

                IStateVariableDescriptor[] svdMass2 = new IStateVariableDescriptor[] { new StateVariableDescriptor("", new Extent1d(), new UnitAttribute(DerivedDimension.MassSquared), null) };

                // The first Element flag is true only on the per-state wet-surface results
                // registered further down. The entries here with false return values fixed by
                // Initialize, except HullMesh, whose getter still runs LazyEval.
                _dataElements.Add("Hull", new Element<IHull>(false, false, this.EvaluateHull, svdMass));
                _dataElements.Add("HullMesh", new Element<AnalysisMesh>(false, false, this.EvaluateHullMesh, svdMass));
                _dataElements.Add("StaticEquilibriumState", new Element<IList<double>>(false, false, this.EvaluateStaticEquilibriumState));
                _dataElements.Add("HullStaticEqulibriumPlacement", new Element<IAxis2Placement>(false, false, this.EvaluateHullStaticEquilibriumPlacement, svdMass));
                _dataElements.Add("HullStaticWetExtent", new Element<IExtent3d>(false, false, this.EvaluateHullStaticWetExtent, svdExtent));
                _dataElements.Add("HullStaticWetExtentInertialFrame", new Element<IExtent3d>(false, false, this.EvaluateHullStaticWetExtentInertialFrame, svdExtent));
                _dataElements.Add("HullStaticWetVolume", new Element<double>(false, false, this.EvaluateHullStaticWetVolume, svdArea2Moment));
                _dataElements.Add("HullStaticMidshipArea", new Element<double>(false, false, this.EvaluateHullStaticMidshipArea, svdArea));
                _dataElements.Add("HullStaticWaterplaneArea", new Element<double>(false, false, this.EvaluateHullStaticWaterplaneArea, svdArea));
                _dataElements.Add("HullStaticMidshipDraft", new Element<double>(false, false, this.EvaluateHullStaticMidshipDraft, svdLength));
                _dataElements.Add("HullStaticCenterOfBuoyancy", new Element<Point3DVal>(false, false, this.EvaluateHullStaticCenterOfBuoyancy, svdLoc3));
                _dataElements.Add("NaturalRollFrequency", new Element<double>(false, true, this.EvaluateNaturalRollFrequency, svdMass2));
                _dataElements.Add("NaturalHeaveFrequency", new Element<double>(false, true, this.EvaluateNaturalHeaveFrequency, svdMass2));
                _dataElements.Add("UprightHydrostatics", new Element<IHydrostatics>(false, true, this.EvaluateUprightHydrostatics, svdMass));
                
                // HullWetArea
                _dataElements.Add("HullWetArea", new Element<double>(true, false, this.EvaluateHullWetArea, svdArea));
                _dataElements.Add("HullWetAreaMoment", new Element<Vector3DVal>(true, false, this.EvaluateHullWetAreaMoment, svdAreaMoment3));
                // Returns the field as PreEvaluate last set it, without calling LazyEval.
                _dataElements.Add("HullWetAreaTimeAvg", new Element<double>(false, false, delegate() { return _hullWetAreaTimeAvg; }, svdArea));
                _dataElements.Add("HullWetExtents", new Element<IExtent3d>(true, false, this.EvaluateHullWetExtents, svdExtent));
                _dataElements.Add("HullWetExtentsInertialFrame", new Element<IExtent3d>(true, false, this.EvaluateHullWetExtentsInertialFrame, svdExtent));
                _dataElements.Add("HullPressureForce", new Element<Vector3DVal>(true, false, this.EvaluateHullPressureForce, svdForce));
                _dataElements.Add("HullPressureMoment", new Element<Vector3DVal>(true, false, this.EvaluateHullPressureMoment, svdMoment));

                // Each of these returns the same dictionary instance that the next LazyEval
                // overwrites entry by entry, so a caller holding it sees later values.
                _dataElements.Add("HullFaceTypeWetAreas", new Element<IDictionary<HullFaceType, double>>(true, false, EvaluateHullFaceTypeWetAreas, svdArea));
                _dataElements.Add("HullFaceTypeWetAreaMoments", new Element<IDictionary<HullFaceType, Vector3DVal>>(true, false, EvaluateHullFaceTypeWetAreaMoments, svdAreaMoment3));
                _dataElements.Add("HullFaceTypeForces", new Element<IDictionary<HullFaceType, Vector3DVal>>(true, false, EvaluateHullFaceTypeForces, svdForce));
                _dataElements.Add("HullFaceTypeMoments", new Element<IDictionary<HullFaceType, Vector3DVal>>(true, false, EvaluateHullFaceTypeMoments, svdMoment));
                
                
            }
        #endregion

        #region Implementation of Cached Evaluations
            /// <summary>
            /// Getters for values fixed during Initialize; they neither take the lock nor trigger
            /// evaluation.
            /// </summary>
            protected virtual IHydrostatics EvaluateUprightHydrostatics()
            {
                return _hydrostatics;
            }
            protected virtual double EvaluateNaturalRollFrequency()
            {
                return _naturalRollFrequency;
            }
            protected virtual double EvaluateNaturalHeaveFrequency()
            {
                return _naturalHeaveFrequency;
            }

            protected virtual IHull EvaluateHull()
            {
                return _hull;
            }

            /// <summary>
            /// Every state-dependent getter follows this pattern: under _lockObj, bring the cache
            /// up to date for the stored state, then return one cached field.
            /// </summary>
            protected virtual AnalysisMesh EvaluateHullMesh()
            {
                lock (_lockObj)
                {
                    this.LazyEval();
                    return _hullMesh;
                }
            }
            protected virtual Vector3DVal EvaluateHullWetAreaMoment()
            {
                lock (_lockObj)
                {
                    this.LazyEval();
                    return _hullWetAreaMoment;
                }
            }

            protected virtual double EvaluateHullWetArea()
            {
                lock (_lockObj)
                {
                    this.LazyEval();
                    return _hullWetArea;
                }
            }

            protected virtual IDictionary<HullFaceType, double> EvaluateHullFaceTypeWetAreas()
            {
                lock (_lockObj)
                {
                    this.LazyEval();
                    return _hullWetAreas;
                }
            }
            protected virtual IDictionary<HullFaceType, Vector3DVal> EvaluateHullFaceTypeWetAreaMoments()
            {
                lock (_lockObj)
                {
                    this.LazyEval();
                    return _hullWetAreaMoments;
                }
            }
            protected virtual Extent3d EvaluateHullWetExtents()
            {
                lock (_lockObj)
                {
                    this.LazyEval();
                    return _hullWetExtents;
                }
            }                        
            protected virtual Extent3d EvaluateHullWetExtentsInertialFrame()
            {
                lock (_lockObj)
                {
                    this.LazyEval();
                    return _hullWetExtentsInertialFrame;
                }
            }
            protected virtual Vector3DVal EvaluateHullPressureForce()
            {
                lock (_lockObj)
                {
                    this.LazyEval();
                    return _hullPressureForce;
                }
            }

            protected virtual Vector3DVal EvaluateHullPressureMoment()
            {
                lock (_lockObj)
                {
                    this.LazyEval();
                    return _hullPressureMoment;
                }
            }

            protected virtual IDictionary<HullFaceType, Vector3DVal> EvaluateHullFaceTypeForces()
            {
                lock (_lockObj)
                {
                    this.LazyEval();
                    return _hullForces;
                }
            }

            protected virtual IDictionary<HullFaceType, Vector3DVal> EvaluateHullFaceTypeMoments()
            {
                lock (_lockObj)
                {
                    this.LazyEval();
                    return _hullMoments;
                }
            }

            protected virtual IAxis2Placement EvaluateHullStaticEquilibriumPlacement()
            {
                return _hullToWorldStaticEquilibriumPlacement;
            }

            protected virtual IExtent3d EvaluateHullStaticWetExtent()
            {
                return _staticWetExtent;
            }

            protected virtual IExtent3d EvaluateHullStaticWetExtentInertialFrame()
            {
                return _staticWetExtentInertialFrame;
            }

            protected virtual double EvaluateHullStaticWetVolume()
            {
                return _staticWetVolume;
            }

            protected virtual double EvaluateHullStaticMidshipArea()
            {
                return _staticMidshipArea;
            }

            protected virtual double EvaluateHullStaticWaterplaneArea()
            {
                return _staticWaterplaneArea;
            }

            protected virtual double EvaluateHullStaticMidshipDraft()
            {
                return _staticMidshipDraft;
            }

            /// <summary>
            /// _staticEquilibriumState is null until Initialize runs EquilibriumFreeFloat.
            /// </summary>
            protected virtual IList<double> EvaluateStaticEquilibriumState()
            {
                return _staticEquilibriumState.StateVector;
            }
           
            protected virtual Point3DVal EvaluateHullStaticCenterOfBuoyancy()
            {
                return _staticCenterOfBuoyancy;
            }
        #endregion

        #region Implementation of Equilbrium Calculations
            /// <summary>
            /// Solves the calm-water free-floating placement of the body and records it three ways:
            /// offsets on an Euler state vector, the body's initial system state, and the static
            /// equilibrium state. Roll is measured after pitch is removed, and yaw is left at zero.
            /// Returns the solver's body-to-waterplane placement.
            /// </summary>
            protected virtual IAxis2Placement EquilibriumFreeFloat(IWaveEnvironment calmWater, out IHydrostatics hydrostatics)
            {
                IAxis2Placement bodyHullToWaterplane = UprightHydrostaticAnalysis.EquilibriumFreeFloat(_body, calmWater, _gravityEnvironment,
                                                                                                        out hydrostatics, this.IsHydrostaticsUnconstrained);

                // An Euler view of a copy of the body's current state; its vector is the base that
                // the equilibrium offsets are added to.
                EulerDynamicState stateCopy = new EulerDynamicState((IDynamicState)_body.SystemOfEquations.CopyState());
                if (stateCopy == null)
                    throw new InvalidOperationException("Rigid Body SystemOfEquations.CopyState() did not return IDynamicState object");
                _initialEulerStateVector = stateCopy.StateVector;
                // Points multiply on the left of placement matrices here, so this maps the body's
                // center of mass through the waterplane placement; its X, Y and Z become the
                // equilibrium translation.
                Point3DVal cm = _body.CenterOfMass * bodyHullToWaterplane.Value;
                _initialEulerStateVector[1] += cm.X;
                _initialEulerStateVector[2] += cm.Y;
                _initialEulerStateVector[3] += cm.Z;

                // Unlike the ship data service, we will simply orient the body with the origin at the center of 
                // mass as it is rotated so as to be aligned with the waterplane of the liquid.
                Axis2Placement tmpAxis = new Axis2Placement(bodyHullToWaterplane.Value);
                // This places the z axis vertical - any rotation about it does not matter and will be positioned to give 
                // us complete rigid-body equilibrium analytically.
                tmpAxis.RotateAboutAxisAtPoint(Math.Atan2(tmpAxis.XAxis.Z, tmpAxis.XAxis.X), tmpAxis.Origin, Vector3DVal.UnitY);

                // With the X axis brought horizontal by the rotation about Y, roll is the Y axis's
                // tilt out of the horizontal. For example, a Y axis of (0, 0.866, 0.5) gives
                // atan2(0.5, 0.866) ≈ 0.524 rad, about 30 degrees.
                double roll = Math.Atan2(tmpAxis.YAxis.Z, tmpAxis.YAxis.Y);
                // Atan2 can return values within tolerance of -π; mapping them to +π keeps roll in
                // (-π, π].
                if (MathUtil.IsZero(roll + System.Math.PI))
                    roll = System.Math.PI;                                              //  https://en.wikipedia.org/wiki/Atan2#History
                _initialEulerStateVector[4] += roll;
                
                // Pitch is the negative of the X axis's elevation in the solver's placement. For
                // example, an X axis of (0.995, 0, 0.0998) gives about -0.1 rad.
                _initialEulerStateVector[5] += -Math.Atan2(bodyHullToWaterplane.XAxis.Z, bodyHullToWaterplane.XAxis.X);
                _initialEulerStateVector[6] += 0;

                // A second copy of the body's state receives the adjusted Euler vector through the
                // Euler view.
                _initSoEDynState = (IDynamicState)_body.SystemOfEquations.CopyState();
                if (_initSoEDynState == null)
                    throw new InvalidOperationException("Rigid Body SystemOfEquations.CopyState() did not return IDynamicState object");

                stateCopy.Update(_initialEulerStateVector);
                _initSoEDynState.Update(stateCopy);

                // Now set the _staticEquilibriumState.
                _staticEquilibriumState = (IDynamicState)_body.SystemOfEquations.CopyState();
                EulerDynamicState tmpState = new EulerDynamicState((IDynamicState)_body.SystemOfEquations.CopyState());
                tmpState.X = cm.X; tmpState.Y = cm.Y; tmpState.Z = cm.Z;
                tmpState.Phi = roll; tmpState.Theta = -Math.Atan2(bodyHullToWaterplane.XAxis.Z, bodyHullToWaterplane.XAxis.X); tmpState.Psi = 0;
                _staticEquilibriumState.Update(tmpState);

                return bodyHullToWaterplane;
            }

            /// <summary>
            /// Gets the FreeFloatedState, which is the same as the state this.SeEDynState but rotated to eliminate roll and pitch while translating to 
            /// the center of bouoyancy.
            /// </summary>
            public IDynamicState FreeFloatedState
            {
                get
                {
                    // _initSoEDynState is null before Initialize, where EquilibriumFreeFloat
                    // assigns it. The result is whatever Clone returns, cast back to
                    // IDynamicState.
                    return (_initSoEDynState as ICloneable).Clone() as IDynamicState;
                }
            }

            /// <summary>
            /// Flag to indicate whether to "FreeFloat" the vessel (i.e. apply the FreeFloatedState rotation (roll/pitch) and 
            /// eliminate translation altogether.
            /// </summary>
            public bool ApplyFreeFloatState { get { return _applyFreeFloat; } set { _applyFreeFloat = value; this.RaiseNotifyPersistableStateChanged(); } }
        #endregion
        /// <summary>
        /// Initialization. Force the data-source-input elements for all objects so we can initialize them.
        /// </summary>
        public override bool Initialize(IRigidBody body)
        {
            // Order matters here. The hull and mesh are found first. Next, the calm-water
            // equilibrium is solved and integrated for the static quantities. Only then is the
            // mesh placed again and integrated under the forcing wave, to seed the per-state cache
            // and the averaging integrator.
            base.Initialize(body);
            if (RunningOn.Linux())
                Console.WriteLine("Hull Mesh Data Service - Initialize");
            // This is the forcing wave (usually xn + incident wave)
            _waveEnvironment = MediatorService.Elements["WaveEnvironment"].Value as IWaveEnvironment;
            // For now, we only need to be able to compute gravitational force.  When we provide for making
            // buoyancy external environment dependent, we may need to keep track of an IFluidEnvironment as well.
            _gravityEnvironment = MediatorService.Elements["GravityEnvironment"].Value as IGravitationalFieldEnvironment;
            _simulation = _body.OwningSimulation;

            // Exactly one placed hull is accepted; zero hulls or more than one throws
            // ArgumentException before any mesh is built.
            IDictionary<IHull, IAxis2Placement> hullComponents = _body.GetPlacedComponents<IHull>();
            if (hullComponents.Count == 0)
                throw new ArgumentException(this.FormatExceptionString("Body has no hull component, this service requires one."));
            if (hullComponents.Count > 1)
                throw new ArgumentException(this.FormatExceptionString("Body has more than the single hull component allowed by this service."));

            List<IHull> hlKeys = new List<IHull>(hullComponents.Keys);
            // The only key of the one-entry dictionary; its placement comes from the same
            // dictionary.
            _hull = hlKeys[0]; // Could cache this object in the ProductBuilder service as a shared singleton
            _hullToBodyPlacement = hullComponents[_hull]; // Could cache this object in the ProductBuilder service as a shared singleton

            // Builds the analysis mesh from the hull's boundary representation.
            // TransformToWorldCoordinates later moves this same mesh for each placement.
            _hullMesh = new AnalysisMesh(_hull.Brep, null);  // Could cache this object in the HullProductBuilder service as a shared singleton
            // Find all the different types of topological face classification for the mesh faces so we can aggregate properly
            _hullExtents = _hullMesh.GetMaxExtent(CoordinateFrame.Local);
            // Each topological face may carry at most one face-type attribute, and either all
            // faces carry one or none do. The check after the loop throws unless exactly one of
            // foundOne and foundNone is set, so a mesh with no topological faces also throws.
            bool foundOne = false;
            bool foundNone = false;

            _hullFaceTypes = new List<HullFaceType>();
            foreach (AnalysisTopologicalFace atf in _hullMesh.TopologicalFaces)
            {
                int numFoundThisTime = 0;
                foreach (IInstanceAttribute ia in atf.InstanceAttributes)
                {
                    // An attribute counts only if it is a HullFaceAttribute whose data type is
                    // HullFaceType; a type seen on several faces is listed once.
                    if (typeof(HullFaceAttribute).IsAssignableFrom(ia.GetType()) && typeof(HullFaceType).IsAssignableFrom(ia.DataType))
                    {
                        HullFaceType hft = (HullFaceType)ia.Data;
                        if (!_hullFaceTypes.Contains(hft))
                            _hullFaceTypes.Add(hft);
                        numFoundThisTime++;
                        foundOne = true;
                    }
                }
                if (numFoundThisTime == 0)
                    foundNone = true;
                if (numFoundThisTime > 1)
                    throw new ArgumentException("Hull mesh has topological face with multiple face type attributes");
            }
            if (foundOne == foundNone)
                throw new ArgumentException("Found mesh with topological faces that are attributed and non-attributed");
            // Reset every per-type dictionary and seed it with zero, so each found face type has
            // an entry before the first integration.
            _hullWetAreas.Clear(); _hullWetAreaMoments.Clear(); _hullForces.Clear(); _hullMoments.Clear();
            foreach (HullFaceType hft in _hullFaceTypes)
            {
                _hullWetAreas.Add(hft, 0);
                _hullWetAreaMoments.Add(hft, new Vector3DVal());
                _hullForces.Add(hft, new Vector3DVal());
                _hullMoments.Add(hft, new Vector3DVal());
            }

            // In order to correct for gravity and moment center (as well as get placement of hydrostatics),
            // We need to compute the static equilibrium placement of the Hull.  This is almost trivial, but
            // not 100%.  So, we must get the equilbrium placement of it when it is free-floating in quiescent
            // still water of density equal to the fluid model of wave environment.  The problem with this is
            // that we must get the calculations before we actually initialize the wave one (i.e. _waveEnvironment).
            // Thus, we call one of the public functions which is exposed for the sole purpose of finding
            // the hydrostatic point equilbrium placement.
            IWaveEnvironment calmWater = _waveEnvironment.GetEquivalentCalmWater();
            // Also fills _hydrostatics, the Euler state fields and _staticEquilibriumState as side
            // effects.
            IAxis2Placement bodyHullToWaterplane = EquilibriumFreeFloat(calmWater, out _hydrostatics);
            // We want to set an equivalent placment that takes the hullToBodyPlacement out of this
            // equation.
            _hullToWorldStaticEquilibriumPlacement = new Axis2Placement(_hullToBodyPlacement.Value * bodyHullToWaterplane.Value);
            // Use the static equilibrium placement to initialize the hull mesh and do our cached analysis
            // work for the static case (for now, analysis is only applicable to stillwater Salm-Troost type
            // strip theory).            
            _hullMesh.TransformToWorldCoordinates(_hullToWorldStaticEquilibriumPlacement.Value); 
            // Analysis against calm water at time 0 gives the static wet surface; the following
            // integration fills the wet extents that are copied into the static fields next.
            _hullMesh.ComputeAnalysisData(calmWater.GetStateful(0), false, true);
            this.IntegrateWetSurfaceComponents();

            // Set the extent variables to those of the static equilibrium and compute the midship (static) area.
            // The cost of actually "integrating" these quantities is very small, and the cost of trying to lazy-evaluate 
            // these is not.  Since we know we will use them in all cases, we just go ahead and do it.
            _staticWetExtent = new Extent3d(_hullWetExtents);
            _staticWetExtentInertialFrame = new Extent3d(_hullWetExtentsInertialFrame);
            // The midship plane is normal to X at the middle of the local static wet extent; for a
            // wet extent from X = 10 to X = 110 it sits at X = 60.
            Plane midshipPlane = new Plane(new Point3DVal(.5 * (_staticWetExtent.Max.X + _staticWetExtent.Min.X), 0, 0),
                                           Vector3DVal.UnitX);
            bool isColinear;
            // Cuts the wet surface with that plane in the local frame; the isColinear output is
            // not used further.
            IPolyline midshipSection = _hullMesh.WetSection(CoordinateFrame.Local, midshipPlane, out isColinear);
            IAxis2Placement areaPlacement = null;
            Vector2DVal direction = new Vector2DVal();
            // When area properties cannot be computed, midship area falls back to 0. Draft is the
            // section's full Z height in either case.
            if (!midshipSection.AreaProperties(out _staticMidshipArea, out areaPlacement, out direction))
                _staticMidshipArea = 0;
            _staticMidshipDraft = midshipSection.Extents.Max.Z - midshipSection.Extents.Min.Z;

            double transverseGM = double.NaN;
            // Without a hydrostatics result, volume, center of buoyancy and waterplane area come
            // from integrating the mesh in the inertial frame; the center of buoyancy is the
            // integrated moment divided by volume.
            if (_hydrostatics == null)
            {
                double huh = 0;
                Vector3DVal hm;
                Vector3DVal cb;
                _hullMesh.IntegrateWetSurface(CoordinateFrame.Inertial, out huh, out _staticWetVolume, out cb);
                _staticCenterOfBuoyancy = new Point3DVal(cb / _staticWetVolume);
                Vector3DVal foo;
                _hullMesh.IntegrateWaterplane(CoordinateFrame.Inertial, out _staticWaterplaneArea, out foo, out hm);
                // GM is formed only for nonzero volume: the center-of-buoyancy height plus hm.X
                // divided by volume, minus the world Z of the body's center of mass in its current
                // state. Otherwise GM stays NaN.
                if (!MathUtil.IsZero(_staticWetVolume))
                    transverseGM = (cb.Z + hm.X) / this._staticWetVolume -
                                   ((IDynamicState)_body.SystemOfEquations.CopyState()).BodyToWorld.TransformPoint(_body.CenterOfMass).Z;
            }
            else
            {
                // With a hydrostatics result, its volume, buoyancy center, waterplane area and
                // transverse GM are used as given.
                _staticWetVolume = _hydrostatics.Volume;
                _staticCenterOfBuoyancy = _hydrostatics.CenterOfBuoyancy;
                _staticWaterplaneArea = _hydrostatics.WaterplaneArea;
                transverseGM = _hydrostatics.TransverseGM;
            }

            // Compute some other stuff like the natural frequency.
            _naturalRollFrequency = 0;
            // Roll frequency is sqrt(g·GM / (1.25·Ixx/mass)); with g = 9.81, GM = 1 and Ixx/mass =
            // 16 this gives sqrt(9.81/20) ≈ 0.70. A zero Ixx or mass throws
            // InvalidProgramException here.
            if (!double.IsNaN(transverseGM) && transverseGM >= 0)
            {
                if (_body.Ixx == 0 || _body.Mass == 0)
                    throw new InvalidProgramException("Body Ixx and mass must be set when initializing roll instant frequency");
                double r = _body.Ixx / _body.Mass; // axial radius of gyration squared
                Vector3DVal calculatedGravity = _gravityEnvironment.EvaluateCorrectedGravity(_body.CenterOfMass);
                double gravitationalConstant = calculatedGravity.Length;
                _naturalRollFrequency = Math.Sqrt(gravitationalConstant * transverseGM / (1.25 * r));
            }

            // Heave frequency is sqrt(ρ·g·Awp / (2·mass)), using the forcing wave's fluid density.
            // For ρ = 1025, g = 9.81, Awp = 100 and mass = 1,000,000 it is about 0.709; a zero
            // waterplane area gives 0.
            _naturalHeaveFrequency = Math.Sqrt(this._waveEnvironment.FluidProperties.MassDensity *
                                       _gravityEnvironment.EvaluateCorrectedGravity(_body.CenterOfMass).Length *
                                       _staticWaterplaneArea / (2 * _body.Mass));

            // Now, cache the values of the analysis for the "initial" equilibrium state - we use the
            // free-floated state if that is what the user wanted (that is the alternative standard
            // evaluation of integrating about the static equilibrium due to gravity and buoyancy placement).
            IDynamicState initState = _body.SystemOfEquations.CopyState() as IDynamicState;
            AffineMatrix3DVal hullToWorld;
            if (_applyFreeFloat)
                hullToWorld = _hullToWorldStaticEquilibriumPlacement.Value;
            else
                // If the free-Float flag is not set, we want to just integrate everything at the initial spatial coordinate
                // state of the dynamic body.
                hullToWorld = _hullToBodyPlacement.Value * initState.BodyToWorld;
            // Moves the mesh to this placement; it stays there until PreEvaluate or LazyEval moves
            // it for a later state.
            _hullMesh.TransformToWorldCoordinates(hullToWorld);

            // Analysis against the forcing wave at time 0 gives the initial wet area, which seeds
            // both the reported average and the integrator's starting sample.
            _hullMesh.ComputeAnalysisData(this._waveEnvironment.GetStateful(0), false, true);
            this.IntegrateWetSurfaceComponents();
            _hullWetAreaTimeAvgOffset = _hullWetArea;
            _averagingIntegrator.Reset(0, new double[] { _hullWetArea }, _padInitialIntegral);

            // return true if the body is initialized 
            return (_body != null && _simulation != null && _waveEnvironment != null && _hull != null && _hullMesh != null);
        }

        /// <summary>
        /// Drops references and the stored state, so LazyEval has nothing to evaluate; Initialize
        /// must run again before state-dependent elements are read.
        /// </summary>
        public override void Cleanup()
        {
            base.Cleanup();
            _hullMesh = null;
            _hull = null;
            _waveEnvironment = null;
            _gravityEnvironment = null;
            _simulation = null;
            _initialEulerStateVector = null;
            _cachedState = null;
        }

        #region IDynamicForceModelDataService Members

        /// <summary>
        /// Always true: this service relies on PreEvaluate to advance the wet-area average.
        /// </summary>
        public virtual bool RequiresPreEvaluation
        {
            get { return true; }
        }

        /// <summary>
        /// Stores the state and marks the cache dirty, then advances the wet-area average. When
        /// PreEvaluateWaves is on, it also places the mesh and computes wave data now, for LazyEval
        /// to use.
        /// </summary>
        public virtual void PreEvaluate(IDynamicState state)
        {
            _cachedState = state;
            _needsEval = true;
            // Steps with the total wet area from the last integration, which belongs to an earlier
            // state, because this state has not been evaluated yet.
            _averagingIntegrator.Step(state.Time, new double[] { _hullWetArea });
            // The average is the integrated area over the covered time span; for example, 500
            // area·time over a 10 time-unit span gives 50. With a zero span, the initial wet area
            // is reported.
            _hullWetAreaTimeAvg = _hullWetAreaTimeAvgOffset;
            double interval = _averagingIntegrator.Range.Span;
            if (interval > 0)
                _hullWetAreaTimeAvg = _averagingIntegrator.Area[0] / interval;

            if (_preEvaluateWaves)
            {
                // ComputeAnalysisData runs here with its first flag true, unlike every other call
                // in this class.
                _hullMesh.TransformToWorldCoordinates(state.BodyToWorld);
                IWaveSystem stateful = _waveEnvironment.GetStateful(state.Time);
                _hullMesh.ComputeAnalysisData(stateful, true, true);
            }
        }

        /// <summary>
        /// Only records the state. Integration waits until a getter calls LazyEval, so states whose
        /// elements are never read are not integrated. A state that is not an IDynamicState throws
        /// ArgumentException.
        /// </summary>
        public virtual void Evaluate(IStaticState state)
        {
            _cachedState = state as IDynamicState;
            if (_cachedState == null)
                throw new ArgumentException(this.FormatExceptionString("state could not be cast to an IDynamicState"));
            _needsEval = true;
        }

        #endregion

        #region Private Lazy Evaluation Helpers
            /// <summary>
            /// Obviously this is conditional on "Dirty", since we don't want to waste time if we don't have to.
            /// </summary>
            private void LazyEval()
            {
                // Integrates at most once per stored state: _needsEval is cleared afterwards and
                // set again only by Evaluate or PreEvaluate.
                if (_needsEval && _cachedState != null)
                {
                    IWaveSystem stateful = _waveEnvironment.GetStateful(_cachedState.Time);
                    // The series path uses the mesh placement and wave data that PreEvaluate
                    // computed. Otherwise the mesh is moved to the state's BodyToWorld and
                    // analysed now.
                    if (_preEvaluateWaves)
                    {
                        _hullMesh.ComputeTaylorSeriesApproximatePressure(_cachedState, stateful.FluidMassDensity, stateful.GravitationalConstant);
                    }
                    else
                    {
                        _hullMesh.TransformToWorldCoordinates(_cachedState.BodyToWorld);
                        _hullMesh.ComputeAnalysisData(stateful, false, true);
                    }
                    this.IntegrateWetSurfaceComponents();
                    _needsEval = false;
                }
            }

            /// <summary>
            /// Recomputes the wet extents in both frames and the totals from the mesh's current
            /// analysis data; the per-type dictionaries are written only when face types exist.
            /// </summary>
            private void IntegrateWetSurfaceComponents()
            {
                _hullWetExtents = _hullMesh.GetWetExtent(CoordinateFrame.Local);
                _hullWetExtentsInertialFrame = _hullMesh.GetWetExtent(CoordinateFrame.Inertial);
                this._hullWetArea = 0.0;
                this._hullWetAreaMoment = new Vector3DVal();
                this._hullPressureForce = new Vector3DVal();
                this._hullPressureMoment = new Vector3DVal();

                // Without face types, one integration over all faces with a null filter writes
                // straight into the totals.
                if (this._hullFaceTypes.Count == 0)
                {
                    this._hullMesh.IntegrateWetSurface(out _hullWetArea, out _hullWetAreaMoment,
                                                      out _hullPressureForce, out _hullPressureMoment,
                                                      null, CoordinateFrame.Local, true);
                    return;
                }

                // Totals are sums of the filtered per-type results; for example, face types with
                // wet areas 120 and 30 give a total of 150, and forces and moments add
                // componentwise the same way.
                foreach (HullFaceType hft in _hullFaceTypes)
                {
                    double wetArea;
                    Vector3DVal moment, pressureIntegral, pressureMoment;
                    _hullMesh.IntegrateWetSurface(out wetArea, out moment,
                                                  out pressureIntegral, out pressureMoment,
                                                  new HullFaceTypeFilter(hft), CoordinateFrame.Local, true);
                    this._hullWetAreas[hft] = wetArea;
                    this._hullWetAreaMoments[hft] = moment;
                    this._hullForces[hft] = pressureIntegral;

                    this._hullMoments[hft] = pressureMoment;
                    this._hullWetArea += wetArea;
                    this._hullWetAreaMoment += moment;
                    this._hullPressureForce += pressureIntegral;
                    this._hullPressureMoment += pressureMoment;
                }

            }
        #endregion

        #region Member Serialization
            /// <summary>
            /// Writes the five user settings under the same keys that DeserializeSimpleTypeMembers
            /// reads.
            /// </summary>
            public override void SerializeSimpleTypeMembers(IFenleLioSimpleTypeWriter writer)
            {
                base.SerializeSimpleTypeMembers(writer);
                writer.WriteValue("IsHydrostaticsUnconstrained", this._isHydrostaticsUnconstrained);
                writer.WriteValue("PreEvaluateWaves", this._preEvaluateWaves);
                writer.WriteValue("ApplyFreeFloat", this._applyFreeFloat);
                writer.WriteValue("PadInitialIntegral", this._padInitialIntegral);
                writer.WriteValue("AveragingInterval", this._averagingIntegrator.AveragingInterval);
            }

            public override void DeserializeSimpleTypeMembers(IFenleLioSimpleTypeReader reader)
            {
                base.DeserializeSimpleTypeMembers(reader);
                reader.ReadValue("IsHydrostaticsUnconstrained", out this._isHydrostaticsUnconstrained);
                reader.ReadValue("PreEvaluateWaves", out this._preEvaluateWaves);
                reader.ReadValue("ApplyFreeFloat", out _applyFreeFloat);
                reader.ReadValue("PadInitialIntegral", out _padInitialIntegral);
                double ttl;
                // AveragingInterval is applied only if present; otherwise the integrator keeps its
                // current window, 15 by default.
                if (reader.ReadValue("AveragingInterval", out ttl))
                    this._averagingIntegrator.AveragingInterval = ttl;
            }
        #endregion
    }
}
