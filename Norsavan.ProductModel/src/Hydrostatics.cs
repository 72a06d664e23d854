/*
 * Holds one hydrostatic and stability result for a floating body: volume, areas, righting arms,
 * metacentric heights, the centres of buoyancy, flotation and mass, bounding extents, section
 * samples and the body placement. Derived values such as form coefficients, angles, ratios and
 * metacentre heights are computed from these fields each time they are read. Instances are filled
 * from a key-value dictionary, which also derives displacement, weight to immerse, moment to trim
 * and a fitted peak section, or from a copy of another result, from deserialization, or from the
 * static helpers that shift the CG or blend two results by heel. ToExternal produces a
 * display-unit copy flagged as external, and from then on the angle properties of that copy
 * convert their output. A small named element table exposes selected values through evaluator
 * delegates, and the persistence overrides write and read the fields under fixed key names.
 */
using System;
using System.Diagnostics;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.InteropServices;
using System.Data;

using FenleLio.Geometry;
using FenleLio.Math;
using FenleLio.ProductModel;
using FenleLio.Framework;

namespace Norsavan.ProductModel {
    /// <summary>
    /// Fields are kept in internal units until ToExternal builds a converted copy. Most properties
    /// are plain reads, while the derived ones (coefficients, angles, metacentres, ratios) are
    /// recomputed on every get and never cached.
    /// </summary>
    [ComVisible(true)]
    public class Hydrostatics : PersistableBase, IHydrostatics, IEquilibrium {
        #region Data
        /// <summary>
        /// Set by ToExternal, and otherwise only copied from another Hydrostatics or read back by
        /// deserialization. When true, List and Trim pass their radian results through the
        /// display-unit conversion, so the object holds display values.
        /// </summary>
        protected bool _isExternal;
        /// <summary>
        /// Chooses the sign List reports when the body is upside-down: -π when true and +π
        /// otherwise. It is set only from a boolean "piIsStbd" dictionary entry or copied from
        /// another Hydrostatics.
        /// </summary>
        protected bool _piIsStbd;
        /// <summary>
        /// Displacement is a weight, not a mass. The dictionary constructor sets it to volume ×
        /// fluid mass density × Gravity.StandardG, and TransverseRightingMoment multiplies it by
        /// the arm.
        /// </summary>
        protected double _volume;
        protected double _displacement;
        protected double _wetArea;
        protected double _wpArea;
        /// <summary>
        /// Weight per unit of sinkage, computed as waterplane area × density × StandardG.
        /// ToExternal rescales it to a per-centimetre or per-inch figure.
        /// </summary>
        protected double _weightToImmerse;
        /// <summary>
        /// Derived in the dictionary constructor from displacement, longitudinal GM (or BMl) and
        /// waterline length. ShiftVcg lowers it when the CG is raised.
        /// </summary>
        protected double _momentToTrim;
        protected double _transverseRightingArm;
        protected double _longitudinalRightingArm;
        /// <summary>
        /// NaN means the value was not supplied. ToExternal passes NaN through unconverted, and
        /// ShiftVcg leaves it NaN, because NaN minus a shift is still NaN.
        /// </summary>
        protected double _transverseGM;
        protected double _longitudinalGM;
        /// <summary>
        /// Free surface correction per unit mass: the X component (transverse) or Y component
        /// (longitudinal) of the load case's free surface moment, divided by its mass. It is 0 when
        /// the mass is zero or there are no fluid loads.
        /// </summary>
        protected double _transverseFsCorr;
        protected double _longitudinalFsCorr;
        /// <summary>
        /// Peak immersed section area from the station fit, with _xax as its X location. Both stay
        /// 0 when fewer than three stations are supplied.
        /// </summary>
        protected double _ax;
        protected double _xax;
        protected Point3DVal _cb;                // Position of BG in model space 
        protected Point3DVal _cf;                // Position of FG in model space 
        /// <summary>
        /// NaN in every component marks a CG that has not been evaluated. ToExternal keeps NaN
        /// components as NaN instead of converting them.
        /// </summary>
        protected Point3DVal _cg;                // Position of mass center in model space 
        /// <summary>
        /// X serves as the transverse inertia (It, BMt) and Y as the longitudinal one (Il, BMl,
        /// moment to trim). Z is carried and converted but feeds no derived value here.
        /// </summary>
        protected Vector3DVal _wpInertia;        // Moment of inertia of surface area about X and Y axes through F.  
        protected DateTime _when;
        /// <summary>
        /// _freeSurfaceExtent supplies the waterline length and beam used by every ratio and
        /// coefficient. _wetExtent supplies the draft and the immersed depth, and _maxExtent
        /// supplies Loa, Boa and Depth. Each derived value returns 0 when its extent reports
        /// IsValid false.
        /// </summary>
        protected Extent3d _maxExtent;
        protected Extent3d _wetExtent;
        protected Extent3d _freeSurfaceExtent;
        /// <summary>
        /// Section samples along X (location, immersed area, girth, id). The dictionary constructor
        /// stores the list it is given, while the copy constructor, ToExternal and the StationData
        /// getter each build new entries.
        /// </summary>
        protected IList<StationData> _stationData;
        /// <summary>
        /// Identity of this result and of the result it was derived from. Guid.Empty is exposed as
        /// an empty string, and InterpolateByHeel accepts a pair only when these ids link the two
        /// results.
        /// </summary>
        protected Guid _hydrostaticsGuid;
        protected Guid _hydrostaticsBaseGuid;
        protected StabilityResultType _resultType;
        /// <summary>
        /// May be null. In that case TrimBoundaryConditionValue and ListBoundaryConditionValue
        /// return 0, and ToExternal produces a null load case.
        /// </summary>
        protected ILoadCase _loadCase;
        protected string _analysisDescription;
        protected string _conditionName;
        /// <summary>
        /// The two endpoints given to InterpolateByHeel must agree on this flag.
        /// </summary>
        protected bool _mirrorGeometry;
        /// <summary>
        /// Supplies the fluid mass density used for displacement and weight to immerse, and the
        /// values of FluidDensity and DisplacerFluidType. It is a CalmWaterEnvironment unless a
        /// "waveEnvironment" dictionary entry replaces it.
        /// </summary>
        protected IWaveEnvironment _water;
        /// <summary>
        /// Name-to-element table built by SetupElements and read through Elements and the indexer.
        /// </summary>
        protected IDictionary<string, IElement> _dataElements;
        /// <summary>
        /// Body frame in model space. List, Trim and Sinkage are read from its axes and origin, and
        /// the metacentre heights and the LCB/LCF ratios use it to move centres into model space.
        /// InitializeParameters replaces this initial instance.
        /// </summary>
        protected IAxis2Placement _placement = new Axis2Placement();
        
        // local copy units
        protected string _lengthUnitSymbol = UnitScaleManager.Current.GetSIDisplayedUnitAbbreviation("Length");
        /// <summary>
        /// Each symbol starts as the SI displayed abbreviation current when the object is created.
        /// The copy constructor, ToExternal and deserialization overwrite them, so they describe
        /// the numbers actually stored.
        /// </summary>
        protected string _areaUnitSymbol = UnitScaleManager.Current.GetSIDisplayedUnitAbbreviation("Area");
        protected string _volumeUnitSymbol = UnitScaleManager.Current.GetSIDisplayedUnitAbbreviation("Volume");
        protected string _inertiaUnitSymbol = UnitScaleManager.Current.GetSIDisplayedUnitAbbreviation("Inertia");
        protected string _weightUnitSymbol = UnitScaleManager.Current.GetSIDisplayedUnitAbbreviation("Weight");
        protected string _massUnitSymbol = UnitScaleManager.Current.GetSIDisplayedUnitAbbreviation("Mass");
        /// <summary>
        /// The composite symbols are weight or moment over length, joined by "/". ToExternal later
        /// reads the text after the first "/" to find the length unit.
        /// </summary>
        protected string _weightToImmerseUnitSymbol = UnitScaleManager.Current.GetSIDisplayedUnitAbbreviation("Weight") + "/" + UnitScaleManager.Current.GetSIDisplayedUnitAbbreviation("Length");
        protected string _momentToTrimUnitSymbol = UnitScaleManager.Current.GetSIDisplayedUnitAbbreviation("Moment") + "/" + UnitScaleManager.Current.GetSIDisplayedUnitAbbreviation("Length");
        protected string _momentUnitSymbol = UnitScaleManager.Current.GetSIDisplayedUnitAbbreviation("Moment");
        protected string _planeAngleUnitSymbol = UnitScaleManager.Current.GetSIDisplayedUnitAbbreviation("PlaneAngle");
        protected string _massDensityUnitSymbol = UnitScaleManager.Current.GetSIDisplayedUnitAbbreviation("MassDensity");
        
        // hard coded strings
        protected const string _companyName = "Company Name";
        /// <summary>
        /// Returned by CompanyName and ProjectTitle and written during serialization. Being
        /// constants, they are never read back.
        /// </summary>
        protected const string _projectTitle = "Project";
        #endregion Data
        
        #region Constructor
        /// <summary>
        /// InitializeParameters creates the placement, extents, station list and water environment
        /// that every constructor then fills in or mutates in place, so it must run before anything
        /// else.
        /// </summary>
        public Hydrostatics() {
            InitializeParameters();
            SetupElements();
        }

        /// <summary>
        /// Constructor explicitly for use in linking various results types (rollover, grounding). Copies the source and replaces the hydrostatic and baseHydrostatic Guids with new values
        /// </summary>
        /// <param name="other">Hydrostatics source to copy</param>
        /// <param name="copyAsReference">Link the base Guid to avoid a null reference error</param>
        public Hydrostatics(IHydrostatics other, bool copyAsReference) : this(other) {
            // Without the flag, the result is an exact copy that shares both ids with other. With
            // it, the copy's base id points at other's id and the copy gets a fresh id, so
            // InterpolateByHeel treats the two as linked. An empty id on other leaves the base id
            // as Guid.Empty.
            if (copyAsReference) {
                // This would create a reference to other in a different results object
                _hydrostaticsBaseGuid = (String.IsNullOrEmpty(other.HydrostaticsID)) ? Guid.Empty : new System.Guid(other.HydrostaticsID);
                _hydrostaticsGuid = System.Guid.NewGuid();
            }
        }
        /// <summary>
        /// Generate a new hydrostatics object by translating vertically along a <code>shiftDir</code>, defaulting to the current Z axis
        /// </summary>
        /// <param name="sourceHydros">The object to be translated</param>
        /// <param name="deltaCG">The offset distance</param>
        public static Hydrostatics ShiftVcg(Hydrostatics sourceHydros, double deltaCG, Vector3DVal? shiftDir = null) {
            // Starts from a full copy, so the ids, extents, station data and load case carry over
            // and only the CG and the stability values below change. The shifted object keeps the
            // source's HydrostaticsID.
            Hydrostatics base_object = new Hydrostatics(sourceHydros);
            
            // set up local axes
            Vector3DVal localZ = sourceHydros._placement.ZAxis;
            // A supplied direction is scaled to unit length, so deltaCG is always a distance along
            // a unit vector. A null or zero-length direction falls back to the body Z axis.
            if (shiftDir != null) {
                if (MathUtil.IsNotZero(shiftDir.Value.Length)) {
                    localZ = shiftDir.Value / shiftDir.Value.Length;
                }
            }
            // For rollover results, each arm is reduced by deltaCG × the sine of the source's list
            // or trim, and GM and moment to trim are left as copied. Example: deltaCG 0.2 at a
            // list of 0.5 rad lowers the transverse arm by 0.2 × sin 0.5 ≈ 0.096.
            if (sourceHydros.ResultType == StabilityResultType.Rollover) {
                // The restoring lever is offset by the cosine of the heeling angle, whereas the metacentric height is just the difference
                // and not dependant on the hydrostatics as static stability is.
                base_object._cg = sourceHydros._cg + localZ * deltaCG;
                base_object._transverseRightingArm = sourceHydros._transverseRightingArm - deltaCG * Math.Sin(sourceHydros.List);
                base_object._longitudinalRightingArm = sourceHydros._longitudinalRightingArm - deltaCG * Math.Sin(sourceHydros.Trim);
            }
            else {
                // static stability is characterized by restoring moments determined by the GM and trim moment which are functions
                // of the displacement.  Inertial and free surface corrections are accounted for in the longitudinal and transverse GM
                // so we just need to adjust.
                base_object._cg = sourceHydros._cg + localZ * deltaCG;
                // Both GMs drop by exactly the shift, so 1.5 with deltaCG 0.1 becomes 1.4.
                base_object._transverseGM = sourceHydros._transverseGM - deltaCG;
                base_object._longitudinalGM = sourceHydros._longitudinalGM - deltaCG;
                // The trimming moment drops by deltaCG times the displacement over the waterline
                // length. For example, 0.1 × 20000 / 10 lowers it by 200.
                if (MathUtil.IsNotZero(sourceHydros.Lwl)) {
                    // Runs only when the source has a nonzero waterline length. Otherwise the
                    // copied moment to trim is kept unchanged.
                    base_object._momentToTrim = sourceHydros._momentToTrim - deltaCG * sourceHydros._displacement / sourceHydros.Lwl;
                }
            }
            return base_object;
        }

        /// <summary>
        /// Interpolate/extrapolate given the two hydrostatics endpoints, with preference for load case continuity, and not mirrored
        /// </summary>
        /// <param name="hydro0">hydrostatics object, 0 ≤ m ≤ 1</param>
        /// <param name="hydro1">hydrostatics object, 0 ≤ m ≤ 1</param>
        /// <param name="heelAngle">Angle from 0 .. hydro1.Heel</param>
        /// <param name="extrapolate">Bypass the validity check and extrapolate based on the internal geometry</param>
        public static Hydrostatics InterpolateByHeel(Hydrostatics hydro0, Hydrostatics hydro1, double heelAngle, bool extrapolate = false) {
            // heelRatio places heelAngle between the two results' list angles. With hydro0 at 0.1
            // rad, hydro1 at 0.3 rad and heelAngle 0.15, the ratio is 0.25, so each blended value
            // is 0.75 × hydro0 + 0.25 × hydro1.
            double heelRatio = (heelAngle - hydro0.List) / (hydro1.List - hydro0.List);
            // Without extrapolate, a ratio outside 0..1 means heelAngle is not between the two
            // lists, and null is returned. With extrapolate, the same formulas extend the line
            // past the endpoints: ratio 1.5 gives hydro1 + 0.5 × (hydro1 − hydro0).
            if (!extrapolate)
                if (heelRatio < 0 || heelRatio > 1) {
                // i.e. if the heel angle isn't bracketed, then the interpolation is invalid
                return null;
            }

            // need load cases, and make sure they're continuous if both are available
            if ((hydro0 is { } && hydro1 is { }) && (hydro0._mirrorGeometry == hydro1._mirrorGeometry) && (hydro0._loadCase == hydro1._loadCase)) {
                // The endpoints must share mirroring and the same load case reference, have CGs
                // within 1e-5 of each other and equal fluid density, and carry ids that link them:
                // the same base id, or one's base id equal to the other's id. Any mismatch falls
                // through to the final null.
                var cgDelta = hydro0._cg - hydro1._cg;
                const double epsilon = 0.00001;
                // Unless one is a new, unevaluated equilibrium, these must be identical.
                if (!(cgDelta.Length > epsilon) && ((hydro0._hydrostaticsBaseGuid == hydro1._hydrostaticsBaseGuid) || (hydro0._hydrostaticsBaseGuid == hydro1._hydrostaticsGuid) || (hydro0._hydrostaticsGuid == hydro1._hydrostaticsBaseGuid)) && !MathUtil.IsNotZero(hydro0.FluidDensity - hydro1.FluidDensity)) {
                    // Every scalar is blended with the same two weights. Displacement is blended
                    // directly, not recomputed from the blended volume. Extents, station data,
                    // unit symbols and the new object's own id stay at the defaults of the
                    // parameterless constructor.
                    Hydrostatics retVal = new Hydrostatics {
                        // hydrostatics properties are just linearized
                        _volume = hydro1._volume * heelRatio + hydro0._volume * (1 - heelRatio),
                        _displacement = hydro1._displacement * heelRatio + hydro0._displacement * (1 - heelRatio),
                        _wetArea = hydro1._wetArea * heelRatio + hydro0._wetArea * (1 - heelRatio),
                        _wpArea = hydro1._wpArea * heelRatio + hydro0._wpArea * (1 - heelRatio),
                        _momentToTrim = hydro1._momentToTrim * heelRatio + hydro0._momentToTrim * (1 - heelRatio),
                        _transverseRightingArm = hydro1._transverseRightingArm * heelRatio + hydro0._transverseRightingArm * (1 - heelRatio),
                        _longitudinalRightingArm = hydro1._longitudinalRightingArm * heelRatio + hydro0._longitudinalRightingArm * (1 - heelRatio),
                        _weightToImmerse = hydro1._weightToImmerse * heelRatio + hydro0._weightToImmerse * (1 - heelRatio),
                        _ax = hydro1._ax * heelRatio + hydro0._ax * (1 - heelRatio),
                        _xax = hydro1._xax * heelRatio + hydro0._xax * (1 - heelRatio),
                        _transverseGM = hydro1._transverseGM * heelRatio + hydro0._transverseGM * (1 - heelRatio),
                        _longitudinalGM = hydro1._longitudinalGM * heelRatio + hydro0._longitudinalGM * (1 - heelRatio),
                        _transverseFsCorr = hydro1._transverseFsCorr * heelRatio + hydro0._transverseFsCorr * (1 - heelRatio),
                        _longitudinalFsCorr = hydro1._longitudinalFsCorr * heelRatio + hydro0._longitudinalFsCorr * (1 - heelRatio)};
                    //Geometric properties are positions of center of volume (buoyancy)
                    // and center of floation in the body frame
                    var cbh0 = hydro0._cb;
                    var cbh1 = hydro1._cb;
                     // The centres are blended as points whose weights sum to 1, along the same
                     // line as the scalars. For example, CB X values of 2.0 and 2.4 at ratio 0.25
                     // give 2.1.
                     retVal._cb = cbh1.ScalarMultiply(heelRatio).Add(cbh0.ScalarMultiply(1 - heelRatio));
                    var cfh0 = hydro0._cf;
                    var cfh1 = hydro1._cf;
                    retVal._cf = cfh1.ScalarMultiply(heelRatio).Add(cfh0.ScalarMultiply(1 - heelRatio));

                    // Moment of inertia of the SA about the x and y hydrostatic waterplane axes about center of floatation, m4
                    retVal._wpInertia = hydro1._wpInertia * heelRatio + hydro0._wpInertia * (1 - heelRatio);

                    // The calculated CG is a body-frame attribute when not evaluated, or a model space attribute when
                    //   a new equilibrium is evaluated.
                    // Note that no point interpolation happens for the cg
                    retVal._cg = new Point3DVal(hydro0._cg);
                    
                    // Interpolate the placement origins
                    var aH1Origin = (hydro1._placement.Origin.ScalarMultiply(heelRatio)).Add(hydro0._placement.Origin.ScalarMultiply(1 - heelRatio));

                    // Blend X and Y axes
                    var aH1XAxis = (hydro1._placement.XAxis) * heelRatio + hydro0._placement.XAxis * (1 - heelRatio);
                    // The X and Y axes are blended component-wise and passed to Axis2Placement
                    // together with the blended origin. No Z axis is blended here.
                    var aH1YAxis = (hydro1._placement.YAxis) * heelRatio + hydro0._placement.YAxis * (1 - heelRatio);
                    retVal._placement = new Axis2Placement(aH1Origin, aH1XAxis, aH1YAxis);
                    // Mirroring, load case and fluid density were checked to match above. The
                    // fluid properties, result type and base id are simply taken from hydro0.
                    retVal._water.FluidProperties = new FluidProperties(hydro0._water.FluidProperties);
                    retVal._mirrorGeometry = hydro0._mirrorGeometry;
                    retVal._loadCase = hydro0._loadCase;
                    retVal._resultType = hydro0._resultType;
                    retVal._hydrostaticsBaseGuid = hydro0._hydrostaticsBaseGuid;
                    return retVal;
                }
            }
            return null;
        }

        /// <summary>
        /// Copies through the IHydrostatics interface, so any implementation can be the source.
        /// Values are copied as they stand, with no unit conversion, while _isExternal is copied
        /// only when the source is a concrete Hydrostatics.
        /// </summary>
        public Hydrostatics(IHydrostatics other) {
            InitializeParameters();
            SetupElements();

            // units symbols
            _lengthUnitSymbol = other.LengthUnitSymbol;
            _areaUnitSymbol = other.AreaUnitSymbol;
            _volumeUnitSymbol = other.VolumeUnitSymbol;
            _inertiaUnitSymbol = other.InertiaUnitSymbol;
            _weightUnitSymbol = other.WeightUnitSymbol;
            _weightToImmerseUnitSymbol = other.WeightToImmerseUnitSymbol;
            _momentToTrimUnitSymbol = other.MomentToTrimUnitSymbol;
            _momentUnitSymbol = other.MomentUnitSymbol;
            _planeAngleUnitSymbol = other.PlaneAngleUnitSymbol;
            _massDensityUnitSymbol = other.MassDensityUnitSymbol;

            // load scalars w/ copy on write
            _volume = other.Volume;                // Volume of hull form
            _displacement = other.Displacement;            // Displacement of hull form
            _wetArea = other.WetArea;               // Area of wetted surface of hull form
            _wpArea = other.WaterplaneArea;                // Area of waterplane AT THIS POSITION
            _weightToImmerse = other.WeightToImmerse;
            _momentToTrim = other.MomentToTrim;       // Moment to change trim by unit length m
            _transverseRightingArm = other.TransverseRightingArm;     // Transverse righting arm (RH)
            _longitudinalRightingArm = other.LongitudinalRightingArm;    // Longitudinal righting arm (RH)
            _transverseGM = other.TransverseGM;  // Transverse metacentric height (SA)
            _longitudinalGM = other.LongitudinalGM; // Longitudinal metacentric height (SA)
            _transverseFsCorr = other.TransverseFreeSurfaceCorrection;    // Free surface transverse inertial correction
            _longitudinalFsCorr = other.LongitudinalFreeSurfaceCorrection;   // Free surface longitudinal inertial correction
            _ax = other.Ax;   // Ax is the area of the section at X axis
            _xax = other.XAx;

            _cb = other.CenterOfBuoyancy;        // Center of volume with respect to body geometry
            _cf = other.CenterOfFlotation;        // Center of waterplane area with respect to body geometry
            _wpInertia = other.WaterplaneInertia;   // Moment of inertia of waterplane area

            // load sub-objects with copy
            _maxExtent = new Extent3d(other.MaxExtent);     // Bounding box of whole geometry
            _wetExtent = new Extent3d(other.WetExtent);      // Box of wetted surface area
            _freeSurfaceExtent = new Extent3d(other.WaterplaneExtent); // Box of waterplane area
            _when = other.When;              // Date/Time analysis performed
            // Ids arrive from the interface as strings. An empty string maps to Guid.Empty, and
            // any other text must parse as a Guid or the Guid constructor throws.
            _hydrostaticsGuid = (String.IsNullOrEmpty(other.HydrostaticsID)) ? Guid.Empty : new System.Guid(other.HydrostaticsID);
            _hydrostaticsBaseGuid = (String.IsNullOrEmpty(other.HydrostaticsBaseID)) ? Guid.Empty : new System.Guid(other.HydrostaticsBaseID);
            _resultType = other.ResultType;
            _analysisDescription = other.AnalysisDescription;
            _conditionName = other.ConditionName;
            _mirrorGeometry = other.MirrorGeometry;

            _placement = new Axis2Placement(other.Placement);

            // Clear StationData
            _stationData.Clear();
            // Load StationData with copy
            foreach (StationData stationData in other.StationData) {
                // The list from InitializeParameters is already empty, and each source entry is
                // rebuilt as a new StationData. Every entry's HydrostaticsID must parse as a Guid.
                _stationData.Add(new StationData(stationData.Location,
                    stationData.ImmersedArea, stationData.ImmersedGirth,
                    new System.Guid(stationData.HydrostaticsID)));
            }

            // A concrete Hydrostatics exposes its private water, flags and full CG. Any other
            // implementation provides only the density, the fluid type name and the VCG.
            Hydrostatics temp = other as Hydrostatics;
            if (temp != null) {
                _water.FluidProperties = new FluidProperties(temp._water.FluidProperties);
                _isExternal = temp._isExternal;
                _piIsStbd = temp._piIsStbd;

                // Center of mass WRT model-space body frame
                _cg = temp._cg;
            }
            else {
                // this is a terrestial object so need to perform
                //  an assignment for compatibility.

                _water.FluidProperties.MassDensity = other.FluidDensity;
                // The fluid type arrives as its enum name, the text DisplacerFluidType produces.
                // An unrecognised name leaves the default fluid type in place.
                FluidType fluidType;
                if (Enum.TryParse(other.DisplacerFluidType, out fluidType)) {
                    _water.FluidProperties.FluidType = fluidType;
                }

                // X and Y are still the NaN values set by InitializeParameters, so only the
                // vertical CG is known for such a source: a VCG of 2.5 gives (NaN, NaN, 2.5).
                _cg = new Point3DVal(_cg.X, _cg.Y, (double)other.VCG);
            }
            // The load case is shared by reference, not copied.
            _loadCase = other.LoadCase;
        }

        /// <summary>
        /// Returns the stored reference, which may be null.
        /// </summary>
        public ILoadCase LoadCase {
            get {
                return _loadCase;
            }
        }

        /// <summary>
        /// Reads optional entries by fixed key names, and absent keys leave the defaults from
        /// InitializeParameters. Order matters: placement before load case (mass and free surface
        /// moment are taken in that placement), water before volume and waterplane area (density
        /// feeds displacement and weight to immerse), cg before vcg, and volume, inertia,
        /// longitudinal GM and free surface extent before moment to trim.
        /// </summary>
        public Hydrostatics(IDictionary<string, object> values) {
            InitializeParameters();
            SetupElements();
            try {
                // Set the hydrostatic result type
                if (values.ContainsKey("resultType")) {
                    // Cast directly, so an entry that does not unbox to StabilityResultType throws
                    // and is rewrapped by the outer catch.
                    _resultType = (StabilityResultType)values["resultType"];
                }
                if (values.ContainsKey("when")) {
                    DateTime t = Convert.ToDateTime(values["when"], System.Globalization.CultureInfo.InvariantCulture);
                    _when = DateTime.SpecifyKind(t, t.Kind);  // kind lost on deserialization
                }
                if (values.ContainsKey("waveEnvironment")) {
                    IWaveEnvironment waterobj = values["waveEnvironment"] as IWaveEnvironment;
                    if (waterobj is { }) {
                        _water = waterobj;
                    }
                }
                if (values.ContainsKey("placement")) {
                    IAxis2Placement updateAxis = values["placement"] as IAxis2Placement;
                    if (updateAxis is { }) {
                        // The existing placement object is updated through SetCanonical with the
                        // given origin and X and Y axes, not replaced. A value that is not an
                        // IAxis2Placement is ignored.
                        _placement.SetCanonical(updateAxis.Origin, updateAxis.XAxis, updateAxis.YAxis);
                    }
                }
                if (values.ContainsKey("loadCase")) {
                    ILoadCase loadCaseObj = values["loadCase"] as ILoadCase;
                    if (loadCaseObj is { }) {
                        _loadCase = loadCaseObj;
                        if (loadCaseObj.FluidLoads is { }) {
                            // Example: a free surface moment with X 300 and Y 50 and a mass of
                            // 1000 give corrections of 0.3 and 0.05. A zero mass gives 0 for both
                            // instead of dividing.
                            var mass = loadCaseObj.GetMass(_placement);
                            _transverseFsCorr = MathUtil.IsZero(mass) ? 0 : loadCaseObj.GetFreeSurfaceMoment(_placement).X / mass;
                            _longitudinalFsCorr = MathUtil.IsZero(mass) ? 0 : loadCaseObj.GetFreeSurfaceMoment(_placement).Y / mass;
                        }
                        else {
                            _transverseFsCorr = _longitudinalFsCorr = 0;
                        }
                    }
                }
                // Only a boxed bool is accepted. Any other type leaves the flag false.
                if (values.ContainsKey("piIsStbd") && values["piIsStbd"] is bool) {
                    _piIsStbd = Convert.ToBoolean(values["piIsStbd"]);
                }
                if (values.ContainsKey("volume")) {
                    _volume = Convert.ToDouble(values["volume"], System.Globalization.CultureInfo.InvariantCulture);
                }
                // Computed whether or not "volume" was given, so a missing volume gives zero
                // displacement. Example: volume 2 in a fluid of density 1000 gives 2000 ×
                // StandardG.
                _displacement = _volume * _water.FluidProperties.MassDensity * Gravity.StandardG;
                if (values.ContainsKey("wetArea")) {
                    _wetArea = Convert.ToDouble(values["wetArea"], System.Globalization.CultureInfo.InvariantCulture);
                }
                if (values.ContainsKey("wpArea")){
                    _wpArea = Convert.ToDouble(values["wpArea"], System.Globalization.CultureInfo.InvariantCulture);
                }
                // Weight per unit of sinkage from the waterplane area: an area of 30 at density
                // 1000 gives 30000 × StandardG. A missing area gives 0.
                _weightToImmerse = _wpArea * _water.FluidProperties.MassDensity * Gravity.StandardG;
                if (values.ContainsKey("transverseRightingArm")) {
                    _transverseRightingArm = Convert.ToDouble(values["transverseRightingArm"], System.Globalization.CultureInfo.InvariantCulture);
                }
                if (values.ContainsKey("longitudinalRightingArm")) {
                    _longitudinalRightingArm = Convert.ToDouble(values["longitudinalRightingArm"], System.Globalization.CultureInfo.InvariantCulture);
                }
                // Missing GM entries become NaN. For the longitudinal GM, NaN makes the
                // moment-to-trim step below use BMl instead.
                _transverseGM = (values.ContainsKey("transverseGM")) ? (Convert.ToDouble(values["transverseGM"], System.Globalization.CultureInfo.InvariantCulture)) : Double.NaN;
                _longitudinalGM = (values.ContainsKey("longitudinalGM")) ? (Convert.ToDouble(values["longitudinalGM"], System.Globalization.CultureInfo.InvariantCulture)) : Double.NaN;
                if (values.ContainsKey("cb")) {
                    // The cb, cf, cg and wpInertia entries must hold the exact boxed struct type,
                    // and each is copied component by component.
                    Point3DVal orig = (Point3DVal)values["cb"];
                    _cb = new Point3DVal(orig.X, orig.Y, orig.Z);
                }
                if (values.ContainsKey("cf")) {
                    Point3DVal orig = (Point3DVal)values["cf"];
                    _cf = new Point3DVal(orig.X, orig.Y, orig.Z);
                }
                if (values.ContainsKey("description")) {
                    _analysisDescription = values["description"] as string;
                }
                if (values.ContainsKey("name")) {
                    _conditionName = values["name"] as string;
                }
                // Potential problem in that cg can be set before a new placement
                //   so below we update cg in world-frame coordinates.  However, in the case
                //   of old rollover or grounding calculations, the vcg was preset when the hydros
                //   object was created and placed in the results tree.  Setting the placement before
                //   an outcome is achieved means it is never changed afterward.
                if (values.ContainsKey("cg")) {
                    // Center of mass WRT model-space body frame
                    Point3DVal orig = (Point3DVal)values["cg"];
                    _cg = new Point3DVal(orig.X, orig.Y, orig.Z);
                } else {
                    // Center of mass WRT model-space body frame - not yet evaluated
                    _cg = new Point3DVal(Double.NaN, Double.NaN, Double.NaN);
                }
                // Vertical position of center of gravity (m) (should be replaced by CG and COM)
                var vcg = values.ContainsKey("vcg") ? Convert.ToDouble(values["vcg"], System.Globalization.CultureInfo.InvariantCulture) : Double.NaN;
                // A vcg entry replaces only Z and overrides the Z of the cg entry. With no cg
                // entry, the result is (NaN, NaN, vcg).
                if (!Double.IsNaN(vcg) && vcg != _cg.Z) {
                    _cg = new Point3DVal(_cg.X, _cg.Y, vcg);
                }
                // Converted with Convert.ToBoolean, so a "True" string or a nonzero number also
                // counts as true.
                _mirrorGeometry = values.ContainsKey("mirrorGeometry") ? Convert.ToBoolean(values["mirrorGeometry"]) : false;
                if (values.ContainsKey("wpInertia")) {
                    Vector3DVal orig = (Vector3DVal)values["wpInertia"];
                    _wpInertia = new Vector3DVal(orig.X, orig.Y, orig.Z);
                }
                // The extents are updated in place on the instances created by
                // InitializeParameters. An entry that is not an IExtent3d is ignored.
                if (values.ContainsKey("maxExtent")) {
                    IExtent3d extent = values["maxExtent"] as IExtent3d;
                    if (extent is { }) {
                        _maxExtent.Max = extent.Max;
                        _maxExtent.Min = extent.Min;
                    }
                }
                if (values.ContainsKey("wetExtent")) {
                    IExtent3d extent = values["wetExtent"] as IExtent3d;
                    if (extent is { }) {
                        _wetExtent.Max = extent.Max;
                        _wetExtent.Min = extent.Min;
                    }
                }
                if (values.ContainsKey("freeSurfaceExtent")) {
                    IExtent3d extent = values["freeSurfaceExtent"] as IExtent3d;
                    if (extent is { } ) {
                        _freeSurfaceExtent.Max = extent.Max;
                        _freeSurfaceExtent.Min = extent.Min;
                    }
                }
                if (values.ContainsKey("hydrostaticsBaseID")) {
                    // Both ids are parsed from the entry's string form. A malformed value throws
                    // and is rewrapped by the outer catch.
                    _hydrostaticsBaseGuid = new Guid(values["hydrostaticsBaseID"].ToString());
                }
                if (values.ContainsKey("hydrostaticsID")) {
                    _hydrostaticsGuid = new Guid(values["hydrostaticsID"].ToString());
                }
                // Moment to trim is 0 when the volume is zero or the free surface extent is
                // invalid. Otherwise it is displacement × lever / waterline length, where the
                // lever is BMl (Y inertia / volume) unless a longitudinal GM was supplied.
                if (MathUtil.IsZero(_volume) || !_freeSurfaceExtent.IsValid) {
                    _momentToTrim = 0.0;
                } else {
                    
                    double waterlineLength = (_freeSurfaceExtent.Max.X - _freeSurfaceExtent.Min.X);
                    
                    // "Our assumption of a linear moment about the center of waterplane as trim varies is made invalid by thin stock along the
                    // bottom or rail that trim is changed through.  As trim changes, the moment about F of the area formed by trimming this
                    // bottom becomes a much larger portion of the total moment about F of the displaced volume, and our assumption becomes
                    // invalid." (Fisher p.285.)  Using the inertia as a proxy for moment causes too large a correction moment at trim = b/l
                    double beamOnS = _wpInertia.Y / _volume;
                    // If we've provided longitudinal GM, then it is the better way to evaluate the moment par
                    if (!Double.IsNaN(_longitudinalGM)) {
                        beamOnS = _longitudinalGM;
                    }
                    


                    // Example: displacement 20000, BMl 12 and a waterline length of 10 give 24000.
                    // With a supplied longitudinal GM of 11.5, the result is 23000 instead.
                    _momentToTrim = (_displacement) * beamOnS / waterlineLength;
                }

                if (values.ContainsKey("stationData")) {
                    IList<StationData> stationData = values["stationData"] as IList<StationData>;
                    if (stationData is { }) {
                        // The list object passed in is stored itself, not a copy. With fewer than
                        // three stations, the fit below is skipped and _ax and _xax stay 0.
                        _stationData = stationData;

                        // This routine attempts to take an "optimal" three-point sample of the area and create a quadratic model
                        // Eta = (-b^2/4a)piVals[2] + b*X/2a + c
                        if (_stationData.Count > 2) {

                            // Compute the maximum and where it occurs
                            double immersedArea = 0.0;
                            // The search below starts from 0 and also accepts equal areas, so
                            // maxIndex ends on the last station with the largest non-negative
                            // area. Areas 1, 4, 5, 5 give maxIndex 3. If every area is negative,
                            // maxIndex stays -1 and no fit is made.
                            int maxIndex = -1;
                            int strIndex = 0;
                            // Find max index
                            for (int idx = 0; idx < _stationData.Count; idx++) {
                                if (!(_stationData[idx].ImmersedArea < immersedArea)) {
                                    maxIndex = idx;  // find index of max immersed area
                                    immersedArea = _stationData[idx].ImmersedArea;
                                }
                            }

                            double[] solution = new double[3];
                            double[,] matX = new double[3, 3];
                            try {

                                if (maxIndex > -1) {

                                    // Process endpoints
                                    if (maxIndex > 0 && maxIndex < (_stationData.Count() - 1)) {
                                        // triple-step in case of end point or bumps in the curve
                                        int minIdx = Math.Max(maxIndex - 2, 0);
                                        // For an interior peak, window starts run from maxIndex −
                                        // 2 (but not below 0) to maxIndex (but not past the last
                                        // full window), so every three-station window contains the
                                        // peak. The largest sum wins, and the earlier window wins
                                        // a tie. Areas 1, 4, 5, 4, 1 with maxIndex 2 compare sums
                                        // 10, 13 and 10, so the window starts at 1.
                                        int srchMaxIdx = Math.Min(maxIndex, (_stationData.Count() - 1) - 2);
                                        double maximumTripleSum = 0;
                                        for (int idx = minIdx; idx <= srchMaxIdx; idx++) {
                                            double sum = 0;
                                            for (int iny = idx; iny < idx + 3; iny++) {
                                                sum += _stationData[iny].ImmersedArea;
                                            }
                                            if (sum > maximumTripleSum) {
                                                maximumTripleSum = sum;
                                                strIndex = idx;
                                            }
                                        }
                                    }
                                    else if (maxIndex == 0) {
                                        // A peak at the first station uses the first three
                                        // stations.
                                        strIndex = maxIndex;
                                    }
                                    else if (maxIndex == _stationData.Count() - 1) {
                                        // A peak at the last station uses the last three stations,
                                        // so with five stations the window starts at 2.
                                        strIndex = maxIndex - 2;
                                    }

                                    int midIndex = strIndex + 1;
                                    int endIndex = strIndex + 2;
                                    // The three sampled areas form the row vector A. Column j of
                                    // matX holds (Xj², Xj, 1) for the j-th sampled location, so A
                                    // = [a b c] × matX and the quadratic's coefficients come from
                                    // A × matX⁻¹.
                                    solution[0] = _stationData[strIndex].ImmersedArea; // (A1) solution vector
                                    solution[1] = _stationData[midIndex].ImmersedArea; // (A2)
                                    solution[2] = _stationData[endIndex].ImmersedArea; // (A3)

                                    // fill out the matrix of values
                                    for (int ix = 0; ix < 3; ix++) {
                                        // Solution is [Ai] = [X^2, X, 1] * [matX]
                                        matX[ix, 0] = Math.Pow(_stationData[strIndex].Location, 2 - ix); // (X1^2, X1^1, X1^0) matrix of values
                                        matX[ix, 1] = Math.Pow(_stationData[midIndex].Location, 2 - ix); // (X2^2 ... )
                                        matX[ix, 2] = Math.Pow(_stationData[endIndex].Location, 2 - ix); // (X3^2 ... )
                                    }
                                    RowVector solVec = new RowVector(solution);
                                    Matrix mtrxX = new Matrix(matX);

                                    // retVal holds (a, b, c) of area = a·X² + b·X + c. Example:
                                    // locations 0, 1 and 2 with areas 1, 3 and 3 give a = -1, b =
                                    // 3 and c = 1. Two samples at the same location make matX
                                    // singular.
                                    double[] retVal = (solVec.MatrixMultiply(mtrxX.Inverse)).ExtractRow(0);

                                    // This will always be true, but doesn't hurt to check
                                    if (retVal.GetLength(0) == 3) {
                                        // A zero quadratic term leaves no vertex to find, so the
                                        // largest sampled station is used directly.
                                        if (MathUtil.IsZero(retVal[0])) {
                                            _xax = _stationData[maxIndex].Location;
                                            _ax = _stationData[maxIndex].ImmersedArea;
                                        }
                                        else {
                                            // Vertex of the parabola: value c − b²/(4a) at X =
                                            // −b/(2a). The example above gives 1 + 9/4 = 3.25 at X
                                            // 1.5.
                                            double _MaxValue = (-Math.Pow(retVal[1], 2) / (4.0 * retVal[0])) + retVal[2];
                                            double _MaxLocation = -retVal[1] / (2.0 * retVal[0]);

                                            _ax = _MaxValue;
                                            _xax = _MaxLocation;

                                            // The fitted peak is dropped in favour of the largest
                                            // sampled station when it is below that station's area
                                            // or lies outside the span from the window's first to
                                            // last location. This also rejects an upward-opening
                                            // fit, whose vertex lies below every sample.
                                            if (_MaxValue < _stationData[maxIndex].ImmersedArea || ((_MaxLocation < _stationData[strIndex].Location && _MaxLocation < _stationData[endIndex].Location) || (_MaxLocation > _stationData[strIndex].Location && _MaxLocation > _stationData[endIndex].Location))) {
                                                _xax = _stationData[maxIndex].Location;
                                                _ax = _stationData[maxIndex].ImmersedArea;
                                            }
                                        }
                                    }
                                }
                            }
                            catch (Exception ex) {
                                // A failure inside the fit is only written to the console.
                                // Construction goes on with whatever values _ax and _xax already
                                // held.
                                System.Console.WriteLine(ex.Message);
                            }
                        }
                    }
                }
            } catch(Exception ex) {
                // Any failure is written to the console and then rethrown wrapped, with the
                // original exception as InnerException.
                Console.WriteLine(ex.Message);
                throw new Exception("Exception encountered in hydrostatics object constructor.",ex);
            }
        }

        /// <summary>
        /// Resets the computed fields to a "no result" state: zero sizes, NaN GMs and CG, empty
        /// extents and station list, empty ids, an Unknown result type, calm water and the current
        /// local time. Being virtual, a subclass override runs from these constructors before the
        /// subclass's own constructor body.
        /// </summary>
        protected virtual void InitializeParameters() {
            _placement = new Axis2Placement();
            _volume = 0.0;                // Volume of hull form
            _wetArea = 0.0;               // Area of wetted surface of hull form
            _wpArea = 0.0;                // Area of waterplane AT THIS POSITION
            _transverseRightingArm = 0.0;     // Transverse righting arm (RH)
            _longitudinalRightingArm = 0.0;    // Longitudinal righting arm (RH)
            _transverseGM = double.NaN;  // Transverse metacentric height (SA)
            _longitudinalGM = double.NaN; // Longitudinal metacentric height (SA)
            _ax = 0.0;
            _xax = 0.0;
            _cb = new Point3DVal();        // Center of volume with respect to body geometry
            _cf = new Point3DVal();        // Center of waterplane area with respect to body geometry
            _cg = new Point3DVal(Double.NaN, Double.NaN, Double.NaN);
            _wpInertia = new Vector3DVal();   // Moment of inertia of waterplane area
            _when = DateTime.Now;              // Assigned in constructor only
            _maxExtent = new Extent3d();     // Bounding box of whole geometry
            _wetExtent = new Extent3d();      // Box of wetted surface area
            _freeSurfaceExtent = new Extent3d(); // Box of waterplane area
            _stationData = new List<StationData>();
            _hydrostaticsGuid = Guid.Empty;
            _hydrostaticsBaseGuid = Guid.Empty;
            _resultType = StabilityResultType.Unknown;
            _analysisDescription = "Hydrostatics Analysis";
            _conditionName = "Load Condition";
            _mirrorGeometry = false;
            _water = new CalmWaterEnvironment();
        }
            
        /// <summary>
        /// Builds a new object instead of converting in place, so this instance keeps its internal
        /// units. Each field the output needs is set explicitly, and anything not listed stays at
        /// the parameterless-constructor default.
        /// </summary>
        public virtual IHydrostatics ToExternal(ITerrestialSimulationView simView) {
            UnitScaleManager unitScale = UnitScaleManager.Current;

            // Handles the conversion of units from internal to those of the
            // application so that output is consistent.

            // Create copy of internal object
            Hydrostatics external = new Hydrostatics();

            // Declare object as external - any more operations performed
            // will be grossly wrong;
            external._isExternal = true;

            // Set preferred unit abbreviations
            external._lengthUnitSymbol = UnitScaleManager.Current.GetPreferredDefinition("Length").Symbol;
            external._areaUnitSymbol = UnitScaleManager.Current.GetPreferredDefinition("Area").Symbol;
            external._volumeUnitSymbol = UnitScaleManager.Current.GetPreferredDefinition("Volume").Symbol;
            external._inertiaUnitSymbol = UnitScaleManager.Current.GetPreferredDefinition("Inertia").Symbol;
            external._weightUnitSymbol = UnitScaleManager.Current.GetPreferredDefinition("Weight").Symbol;
            external._massUnitSymbol = UnitScaleManager.Current.GetPreferredDefinition("Mass").Symbol;
            // Weight to immerse and moment to trim are shown per centimetre when the default unit
            // system's name contains "SI", and per inch otherwise, independent of the preferred
            // length unit.
            external._weightToImmerseUnitSymbol = UnitScaleManager.Current.GetPreferredDefinition("Weight").Symbol + "/" + (UnitScaleManager.Current.DefaultSystemName.Contains("SI") ? "cm" : "in");
            external._momentToTrimUnitSymbol = UnitScaleManager.Current.GetPreferredDefinition("Moment").Symbol + "/" + (UnitScaleManager.Current.DefaultSystemName.Contains("SI") ? "cm" : "in");
            external._momentUnitSymbol = UnitScaleManager.Current.GetPreferredDefinition("Moment").Symbol;
            external._planeAngleUnitSymbol = UnitScaleManager.Current.GetPreferredDefinition("PlaneAngle").Symbol;
            external._massDensityUnitSymbol = UnitScaleManager.Current.GetPreferredDefinition("MassDensity").Symbol;

            UnitAttribute noUnits = new UnitAttribute(BaseDimension.None);
            UnitAttribute areaUnits = new UnitAttribute(DerivedDimension.Area);
            UnitAttribute volumeUnits = new UnitAttribute(DerivedDimension.Volume);
            UnitAttribute inertiaUnits = new UnitAttribute(DerivedDimension.Inertia);
            UnitAttribute weightUnits = new UnitAttribute(DerivedDimension.Weight);
            UnitAttribute momentUnits = new UnitAttribute(DerivedDimension.Moment);
            UnitAttribute angleUnits = new UnitAttribute(DerivedDimension.Angle);

            // Do the conversions - copying internal variables explicitly (this list should match the included output fields
            // for the gpb object stream
            external._volume = unitScale.GetDisplayedDouble(volumeUnits, _volume);
            external._displacement = unitScale.GetDisplayedDouble(weightUnits, _displacement);
            external._wetArea = unitScale.GetDisplayedDouble(areaUnits, _wetArea);
            external._wpArea = unitScale.GetDisplayedDouble(areaUnits, _wpArea);

            // Weight/Length here which is two conversions
            var ctrd = external._momentToTrimUnitSymbol.Substring(external._momentToTrimUnitSymbol.IndexOf('/') + 1);
            string outputUnitstring = UnitScaleManager.Current.DefaultSystemName.Contains("SI") ? "SI." + ctrd : "Imperial." + ctrd;
            UnitAttribute lengthUnitsExternal = new UnitAttribute(BaseDimension.None);
            var toSIMultiplier = UnitScaleManager.Current.GetSIEquivalent(lengthUnitsExternal, outputUnitstring, 1.0);

            external._weightToImmerse = unitScale.GetDisplayedDouble(weightUnits, _weightToImmerse) * toSIMultiplier;
            external._momentToTrim = unitScale.GetDisplayedDouble(momentUnits, _momentToTrim) * toSIMultiplier;

            // Arms, lengths and positions go through the noUnits attribute, while areas, volumes,
            // inertias, weights and moments use their own dimensions.
            external._transverseRightingArm = unitScale.GetDisplayedDouble(noUnits, _transverseRightingArm);
            external._longitudinalRightingArm = unitScale.GetDisplayedDouble(noUnits, _longitudinalRightingArm);
            // NaN GMs bypass conversion, so "not supplied" survives in the external copy.
            external._transverseGM = Double.IsNaN(_transverseGM) ? _transverseGM : unitScale.GetDisplayedDouble(noUnits, _transverseGM);
            external._longitudinalGM = Double.IsNaN(_longitudinalGM) ? _longitudinalGM : unitScale.GetDisplayedDouble(noUnits, _longitudinalGM);
            external._ax = unitScale.GetDisplayedDouble(areaUnits, _ax);
            external._xax = unitScale.GetDisplayedDouble(noUnits, _xax);

            external._cb = new Point3DVal(unitScale.GetDisplayedDouble(noUnits, _cb.X),
                                          unitScale.GetDisplayedDouble(noUnits, _cb.Y),
                                          unitScale.GetDisplayedDouble(noUnits, _cb.Z));
            external._cf = new Point3DVal(unitScale.GetDisplayedDouble(noUnits, _cf.X),
                                          unitScale.GetDisplayedDouble(noUnits, _cf.Y),
                                          unitScale.GetDisplayedDouble(noUnits, _cf.Z));
            // Note special case to compensate for early definitions of the hydrostatics object that do not provide a 
            // model-space CG reference.
            external._cg = new Point3DVal(Double.IsNaN(_cg.X) ? _cg.X : unitScale.GetDisplayedDouble(noUnits, _cg.X),
                                          Double.IsNaN(_cg.Y) ? _cg.Y : unitScale.GetDisplayedDouble(noUnits, _cg.Y),
                                          Double.IsNaN(_cg.Z) ? _cg.Z : unitScale.GetDisplayedDouble(noUnits, _cg.Z));
            external._wpInertia = new Vector3DVal(unitScale.GetDisplayedDouble(inertiaUnits, _wpInertia.X),
                                                  unitScale.GetDisplayedDouble(inertiaUnits, _wpInertia.Y),
                                                  unitScale.GetDisplayedDouble(inertiaUnits, _wpInertia.Z));

            external._maxExtent = new Extent3d(new Point3DVal(unitScale.GetDisplayedDouble(noUnits, _maxExtent.Min.X),
                                                              unitScale.GetDisplayedDouble(noUnits, _maxExtent.Min.Y),
                                                              unitScale.GetDisplayedDouble(noUnits, _maxExtent.Min.Z)),
                                               new Point3DVal(unitScale.GetDisplayedDouble(noUnits, _maxExtent.Max.X),
                                                              unitScale.GetDisplayedDouble(noUnits, _maxExtent.Max.Y),
                                                              unitScale.GetDisplayedDouble(noUnits, _maxExtent.Max.Z)));
            external._wetExtent = new Extent3d(new Point3DVal(unitScale.GetDisplayedDouble(noUnits, _wetExtent.Min.X),
                                                              unitScale.GetDisplayedDouble(noUnits, _wetExtent.Min.Y),
                                                              unitScale.GetDisplayedDouble(noUnits, _wetExtent.Min.Z)),
                                               new Point3DVal(unitScale.GetDisplayedDouble(noUnits, _wetExtent.Max.X),
                                                              unitScale.GetDisplayedDouble(noUnits, _wetExtent.Max.Y),
                                                              unitScale.GetDisplayedDouble(noUnits, _wetExtent.Max.Z)));

            external._freeSurfaceExtent = new Extent3d(new Point3DVal(unitScale.GetDisplayedDouble(noUnits, _freeSurfaceExtent.Min.X),
                                                                      unitScale.GetDisplayedDouble(noUnits, _freeSurfaceExtent.Min.Y),
                                                                      unitScale.GetDisplayedDouble(noUnits, _freeSurfaceExtent.Min.Z)),
                                                       new Point3DVal(unitScale.GetDisplayedDouble(noUnits, _freeSurfaceExtent.Max.X),
                                                                      unitScale.GetDisplayedDouble(noUnits, _freeSurfaceExtent.Max.Y),
                                                                      unitScale.GetDisplayedDouble(noUnits, _freeSurfaceExtent.Max.Z)));

            // The fluid properties come from the simulation view, not from this object's water.
            external._water.FluidProperties = simView.WaterProperties;
            // Each station is rebuilt with its location and girth passed through noUnits and its
            // area passed through the area dimension.
            for (int i = 0; i < _stationData.Count; i++) {
                double loc = unitScale.GetDisplayedDouble(noUnits, _stationData[i].Location);
                double immersedArea = unitScale.GetDisplayedDouble(areaUnits, _stationData[i].ImmersedArea);
                double girth = unitScale.GetDisplayedDouble(noUnits, _stationData[i].ImmersedGirth);
                external._stationData.Add(new StationData(loc, immersedArea, girth,
                                          new System.Guid(_stationData[i].HydrostaticsID)));
            }

            // Time, ids and result type are copied unchanged, so the external copy keeps the same
            // HydrostaticsID as its source.
            external._when = _when;
            external._hydrostaticsGuid = _hydrostaticsGuid;
            external._hydrostaticsBaseGuid = _hydrostaticsBaseGuid;
            external._resultType = _resultType;

            // Each degree of freedom picks which value is shown. If it is free, the mass or the
            // centre-of-mass coordinate is used. If it is fixed, the initial state entry (sinkage
            // or angle) is used instead. A result without a load case gives one without.
            var degreesOfFreedom = _loadCase?.GetDegreesOfFreedom();
            // Flags and initial state entries 2, 4 and 3 pair with the heave, X and Y boundary
            // conditions, matching the Heave, Trim and List properties. With entry 2 free, the
            // weight InitialMass × StandardG is shown, and when it is fixed, state entry 2 is
            // shown. The first argument is the converted initial Z of the centre of mass.
            external._loadCase = _loadCase is null ? null : new LoadCase(unitScale.GetDisplayedDouble(noUnits, _loadCase.InitialCenterOfMass.Z),
                                              degreesOfFreedom[2] ? unitScale.GetDisplayedDouble(weightUnits, _loadCase.InitialMass * Gravity.StandardG) :
                                                          unitScale.GetDisplayedDouble(noUnits, _loadCase.GetInitialStateVector()[2]),
                                              degreesOfFreedom[2], degreesOfFreedom[4] ? unitScale.GetDisplayedDouble(noUnits, _loadCase.InitialCenterOfMass.X) :
                                                                        unitScale.GetDisplayedDouble(angleUnits, _loadCase.GetInitialStateVector()[4]),
                                              degreesOfFreedom[4], degreesOfFreedom[3] ? unitScale.GetDisplayedDouble(noUnits, _loadCase.InitialCenterOfMass.Y) :
                                                                        unitScale.GetDisplayedDouble(angleUnits, _loadCase.GetInitialStateVector()[3]),
                                              degreesOfFreedom[3], string.Empty);
            external._analysisDescription = _analysisDescription;
            external._conditionName = _conditionName;
            external._mirrorGeometry = _mirrorGeometry;
            // Origin and axis components all pass through the noUnits attribute.
            external._placement = new Axis2Placement(
                new Point3DVal(unitScale.GetDisplayedDouble(noUnits, _placement.Origin.X),
                               unitScale.GetDisplayedDouble(noUnits, _placement.Origin.Y),
                               unitScale.GetDisplayedDouble(noUnits, _placement.Origin.Z)),
                new Vector3DVal(unitScale.GetDisplayedDouble(noUnits, _placement.XAxis.X),
                               unitScale.GetDisplayedDouble(noUnits, _placement.XAxis.Y),
                               unitScale.GetDisplayedDouble(noUnits, _placement.XAxis.Z)),
                new Vector3DVal(unitScale.GetDisplayedDouble(noUnits, _placement.YAxis.X),
                               unitScale.GetDisplayedDouble(noUnits, _placement.YAxis.Y),
                               unitScale.GetDisplayedDouble(noUnits, _placement.YAxis.Z)));

            return external;
        }

        /// <summary>
        /// Each element wraps an evaluator delegate that reads its property when called, so element
        /// values follow later field changes. Dictionary.Add throws if the same name is added
        /// twice.
        /// </summary>
        private void SetupElements() {
            _dataElements = new Dictionary<string, IElement>();
            _dataElements.Add("analysisDescription", new Element<string>(false, false, new
                ElementEvaluator<string>(EvaluateAnalysisDescription)));
            _dataElements.Add("volume", new Element<double>(false, false, new ElementEvaluator<double>(EvaluateVolume)));
            _dataElements.Add("longitudinalRightingArm", new Element<double>(false, false, new
                ElementEvaluator<double>(EvaluateLongitudinalRightingArm)));
            _dataElements.Add("longitudinalGM", new Element<double>(false, false, new ElementEvaluator<double>(EvaluateLongitudinalGM)));
            _dataElements.Add("transverseGM", new Element<double>(false, false, new ElementEvaluator<double>(EvaluateTransverseGM)));
            _dataElements.Add("displacement", new Element<double>(false, false, new ElementEvaluator<double>(EvaluateDisplacement)));
            _dataElements.Add("dlRatio", new Element<double>(false, false, new ElementEvaluator<double>(EvaluateDLRatio)));
        }
        #endregion Constructor

        #region Public Implementation
        /// <summary>
        /// These adapters match the ElementEvaluator signature and give SetupElements methods to
        /// bind as delegates.
        /// </summary>
        private double EvaluateTransverseGM() {
            return TransverseGM;
        }
        private double EvaluateLongitudinalGM() {
            return LongitudinalGM;
        }

        private double EvaluateVolume() {
            return Volume;
        }

        private double EvaluateLongitudinalRightingArm() {
            return LongitudinalRightingArm;
        }

        private string EvaluateAnalysisDescription() {
            return AnalysisDescription;
        }

        private double EvaluateDisplacement() {
            return Displacement;
        }

        private double EvaluateDLRatio() {
            return DLRatio;
        }
        #endregion Public Implementation

        #region Public Properties

        public virtual double LongitudinalRightingArm { 
            get {
                return _longitudinalRightingArm;
            }
        }

        // Returns a string representing the analysis description
        public virtual string AnalysisDescription {
            get { 
                return _analysisDescription; 
            } 
        }

        // Returns a string representing the load condition name
        public virtual string ConditionName { 
            get { 
                return _conditionName; 
            } 
        }

        // Returns a string representing the company name
        public virtual string CompanyName { 
            get { 
                return _companyName; 
            } 
        }

        // Returns a string representing the project name
        public virtual string ProjectTitle { 
            get {
                return _projectTitle;
            }
        }

        public virtual string LengthUnitSymbol {
            get {
                return _lengthUnitSymbol;
            }
        }

        public virtual string AreaUnitSymbol {
            get {
                return _areaUnitSymbol;
            }
        }

        public virtual string VolumeUnitSymbol {
            get {
                return _volumeUnitSymbol;
            }
        }

        public virtual string InertiaUnitSymbol {
            get {
                return _inertiaUnitSymbol;
            }
        }

        public virtual string WeightUnitSymbol {
            get {
                return _weightUnitSymbol;
            }
        }

        public virtual string WeightToImmerseUnitSymbol {
            get {
                return _weightToImmerseUnitSymbol;
            }
        }

        public virtual string MomentUnitSymbol {
            get {
                return _momentUnitSymbol;
            }
        }

        public virtual string MassDensityUnitSymbol {
            get {
                return _massDensityUnitSymbol;
            }
        }

        /// <summary>
        /// Returns the enum name, which the copy constructor parses back with Enum.TryParse.
        /// </summary>
        public virtual string DisplacerFluidType {
            get {
                return _water.FluidProperties.FluidType.ToString();
            }
        }

        public virtual double FluidDensity {
            get {
                return _water.FluidProperties.MassDensity;
            }
        }

        /// <summary>
        /// NaN while the CG has not been evaluated.
        /// </summary>
        public virtual double VCG {
            get {
                return _cg.Z;
            }
        }

        /// <summary>
        /// Get the location of the center of mass of the hull
        /// </summary>
        public virtual Point3DVal CenterOfMass {
            get {
                return _cg;
            }
        }

        /// <summary>
        /// Height of the metacentre in model space: BMt plus the Z of the centre of buoyancy after
        /// transforming it through the placement. Example: It 600 and volume 120 give BMt 5, and
        /// with CB at model Z 0.8 the result is 5.8.
        /// </summary>
        public virtual  double TransverseMetacenter {
            get {
                return (this.BMt) + _placement.TransformPoint(_cb).Z;
            }
        }

        public virtual double LongitudinalMetacenter {
            get {
                return (this.BMl) + _placement.TransformPoint(_cb).Z;
            }
        }

        public virtual bool MirrorGeometry {
            get {
                return _mirrorGeometry;
            }
        }

        public virtual double MomentToTrim {
            get {
                return _momentToTrim;
            }
        }

        public virtual string MomentToTrimUnitSymbol {
            get {
                return _momentToTrimUnitSymbol;
            }
        }

        public virtual string PlaneAngleUnitSymbol {
            get { 
                return _planeAngleUnitSymbol; 
            }
        }

        public virtual double WeightToImmerse {
            get {
                return _weightToImmerse;
            }
        }

        public virtual double TransverseGM {
            get {
                return _transverseGM;
            }
        }

       public virtual double TransverseFreeSurfaceCorrection {
            get {
                return _transverseFsCorr;
            }
        }
        
        public virtual double LongitudinalGM {
            get {
                return _longitudinalGM;
            }
        }

        public virtual double LongitudinalFreeSurfaceCorrection {
            get {
                return _longitudinalFsCorr;
            }
        }

        /// <summary>
        /// With sinkage free, the boundary condition is the initial mass, and otherwise the initial
        /// sinkage. The Name and Unit properties below apply the same test so the three stay
        /// consistent.
        /// </summary>
        public virtual double HeaveBoundaryConditionValue {
            get {
                if (!_loadCase.SinkageIsFixed) {
                    return _loadCase.InitialMass;
                } else {
                    return _loadCase.InitialSinkage;
                }
            }
        }

        public virtual string HeaveBoundaryConditionName {
            get {
                if (!_loadCase.SinkageIsFixed) {
                    return "Mass";
                } else {
                    return "Sinkage";
                }
            } 
        }

        public virtual string HeaveBoundaryConditionUnit {
            get {
                if (!_loadCase.SinkageIsFixed) {
                    return _massUnitSymbol;
                } else {
                    return _lengthUnitSymbol;
                }
            } 
        }

        /// <summary>
        /// Returns 0 when there is no load case. Otherwise it returns the initial trim when trim is
        /// fixed, or the initial X of the centre of mass when trim is free, matching the name and
        /// unit properties below.
        /// </summary>
        public virtual double TrimBoundaryConditionValue {
            get {
                if (_loadCase == null) {
                    return 0;
                }
                if (_loadCase.TrimIsFixed) {
                    return _loadCase.InitialTrim;
                } else {
                    return _loadCase.InitialCenterOfMass.X;
                }
            }
        }

        public virtual string TrimBoundaryConditionName {
            get {
                if (_loadCase.TrimIsFixed) {
                    return "Trim";
                } else {
                    return "LCG";
                }
            }
        }

        public virtual string TrimBoundaryConditionUnit {
            get {
                if (_loadCase.TrimIsFixed) {
                    return _planeAngleUnitSymbol;
                } else {
                    return _lengthUnitSymbol;
                }
            }
        }

        /// <summary>
        /// Returns 0 when there is no load case. Otherwise it returns the initial heel when heel is
        /// fixed, or the initial Y of the centre of mass when heel is free, matching the name and
        /// unit properties below.
        /// </summary>
        public virtual double ListBoundaryConditionValue {
            get {
                if (_loadCase == null) {
                    return 0;
                }
                if (_loadCase.HeelIsFixed) {
                    return _loadCase.InitialHeel;
                } else {
                    return _loadCase.InitialCenterOfMass.Y;
                }
            }
        }

        public virtual string ListBoundaryConditionName {
            get {
                if (_loadCase.HeelIsFixed) {
                    return "Heel";
                } else {
                    return "TCG";
                }
            }
        }

        public virtual string ListBoundaryConditionUnit {
            get {
                if (_loadCase.HeelIsFixed) {
                    return _planeAngleUnitSymbol;
                } else {
                    return _lengthUnitSymbol;
                }
            }
        }

        /// <summary>
        /// Guid.Empty maps to an empty string, which the copy constructor maps back to Guid.Empty.
        /// </summary>
        public virtual string HydrostaticsID {
            get {
                if (_hydrostaticsGuid != System.Guid.Empty) {
                    return _hydrostaticsGuid.ToString();
                } else {
                    return "";
                }
            } 
        }

        public virtual string HydrostaticsBaseID {
            get {
                if (_hydrostaticsBaseGuid != System.Guid.Empty) {
                    return _hydrostaticsBaseGuid.ToString();
                } else {
                    return "";
                }
            }
        }

        public virtual string ResultTypeString {
            get { 
                return ResultType.ToString(); 
            }
        }

        public virtual StabilityResultType ResultType {
            get {
                return _resultType;
            }
        }

        /// <summary>
        /// Values smaller in magnitude than MathUtil.EffZero are snapped to 0 and written back to
        /// the field, so after one read TransverseRightingMoment also sees 0.
        /// </summary>
        public virtual double TransverseRightingArm {
            get {
                if (Math.Abs(_transverseRightingArm) < MathUtil.EffZero) {
                    _transverseRightingArm = 0.0;
                }
                return _transverseRightingArm;
            }
        }

        /// <summary>
        /// Arm times displacement: an arm of 0.25 with a displacement of 20000 gives 5000.
        /// </summary>
        public virtual double TransverseRightingMoment {
            get {
                return _transverseRightingArm * _displacement;
            }
        }

        public virtual double Displacement {
            get {
                return _displacement;
            }
        }

        /// <summary>
        /// Displacement is multiplied by one constant and divided by a second constant and by the
        /// cube of the free surface X span divided by a third. It uses the raw stored extent span.
        /// </summary>
        public virtual double DLRatio {
            get {
                return (_displacement * 0.224808944) /
                        2240.0 /
                        Math.Pow((_freeSurfaceExtent.Max.X - _freeSurfaceExtent.Min.X) /
                        30.48, 3.0);
            }
        }

        public virtual double Volume {
            get {
                return _volume;
            }
        }

        /// <summary>
        /// Fraction of the waterline length from the waterplane's minimum X to the centre of
        /// buoyancy, with the placement origin X added to move CB into model space. Example: CB X
        /// 4, origin X 1 and an extent from 0 to 10 give 0.5. The absolute value makes a CB before
        /// Min.X come out positive.
        /// </summary>
        public virtual double LCB_Lwl {
            get {
                if (MathUtil.IsZero(this.Lwl) || !_freeSurfaceExtent.IsValid) {
                    return 0.0;
                } else {
                    double fsMinX = _freeSurfaceExtent.Min.X;
                    return Math.Abs(_cb.X + _placement.Origin.X - fsMinX) / (_freeSurfaceExtent.Max.X - _freeSurfaceExtent.Min.X);
                }
            }
        }

        /// <summary>
        /// Same measure as LCB_Lwl, applied to the centre of flotation.
        /// </summary>
        public virtual double LCF_Lwl {
            get {
                if (MathUtil.IsZero(Lwl) || !_freeSurfaceExtent.IsValid) {
                    return 0.0;
                } else {
                    double fsMinX = _freeSurfaceExtent.Min.X;
                    return Math.Abs(_cf.X + _placement.Origin.X - fsMinX) / (_freeSurfaceExtent.Max.X - _freeSurfaceExtent.Min.X);
                }
            }
        }

        /// <summary>
        /// Components within MathUtil's zero tolerance come back as exactly 0.0, so tiny noise does
        /// not show. The stored value is left untouched.
        /// </summary>
        public virtual Point3DVal CenterOfBuoyancy {
            get {
                var retVal = new Point3DVal(
                    MathUtil.IsZero(_cb.X) ? 0.0 : _cb.X,
                    MathUtil.IsZero(_cb.Y) ? 0.0 : _cb.Y,
                    MathUtil.IsZero(_cb.Z) ? 0.0 : _cb.Z);
                return retVal;
            }
        }

        public virtual  Point3DVal CenterOfFlotation {
            get {
                var retVal = new Point3DVal(
                    MathUtil.IsZero(_cf.X) ? 0.0 : _cf.X,
                    MathUtil.IsZero(_cf.Y) ? 0.0 : _cf.Y,
                    MathUtil.IsZero(_cf.Z) ? 0.0 : _cf.Z);
                return retVal;
            }
        }

        public virtual double WaterplaneArea {
            get{
                return _wpArea;
            }
        }

        public virtual Vector3DVal WaterplaneInertia {
            get {
                return new Vector3DVal(_wpInertia.X, _wpInertia.Y, _wpInertia.Z); ;
            }
        }

        public virtual double WetArea {
            get {
                return _wetArea;
            }
        }

        /// <summary>
        /// Returns a new Axis2Placement built from the stored origin and axes, so a caller can
        /// change it without moving this result's placement.
        /// </summary>
        public virtual IAxis2Placement Placement {
            get {
                return new Axis2Placement(new Point3DVal(_placement.Origin.X, _placement.Origin.Y, _placement.Origin.Z), _placement.XAxis, _placement.YAxis);
            }
        }

        public virtual double LCB {
            get {
                return _cb.X;
            }
        }

        /// <summary>
        /// Snaps a near-zero transverse position to exactly 0.0, as CenterOfBuoyancy does.
        /// </summary>
        public virtual double TCB {
            get {
                if (!MathUtil.IsZero(_cb.Y))
                {
                    return _cb.Y;
                }
                else
                {
                    return 0.0;
                }
            }
        }

        public virtual double VCB {
            get {
                return _cb.Z;
            }
        }

        public virtual double Loa {
            get {
                if (!_maxExtent.IsValid) {
                    return 0.0;
                }
                else {
                    return (_maxExtent.Max.X - _maxExtent.Min.X);
                }
            }
        }

        public virtual double Boa {
            get {
                if (!_maxExtent.IsValid) {
                    return 0.0;
                } else {
                    return (_maxExtent.Max.Y - _maxExtent.Min.Y);
                }
            }
        }

        public virtual double Depth {
            get {
                if (!_maxExtent.IsValid) {
                    return 0.0;
                } else {
                    return (_maxExtent.Max.Z - _maxExtent.Min.Z);
                }
            }
        }

        public virtual double Lwl {
            get {
                if (!_freeSurfaceExtent.IsValid) {
                    return 0.0;
                } else {
                    return (_freeSurfaceExtent.Max.X - _freeSurfaceExtent.Min.X);
                }
            }
        }

        public virtual double Bwl {
            get {
                if (!_freeSurfaceExtent.IsValid) {
                    return 0.0;
                } else {
                    return (_freeSurfaceExtent.Max.Y - _freeSurfaceExtent.Min.Y);
                }
            }
        }

        /// <summary>
        /// Depth of the lowest wetted point below Z = 0: a wet extent with Min.Z of -1.2 gives 1.2.
        /// </summary>
        public virtual double Draft {
            get {
                if (!_wetExtent.IsValid) {
                    return 0.0;
                } else {
                    return -_wetExtent.Min.Z;
                }
            }
        }

        public virtual double LCF {
            get {
                return _cf.X;
            }
        }

        public virtual double TCF {
            get {
                if (!MathUtil.IsZero(_cf.Y)) {
                    return _cf.Y;
                } else {
                    return 0.0;
                }
            }
        }

        public virtual double VCF {
            get {
                return _cf.Z;
            }
        }

        // wpInertia.X
        public virtual double It {
            get {
                return _wpInertia.X;
            }
        }

        // wpInertia.Y
        public virtual double Il {
            get {
                return _wpInertia.Y;
            }
        }

        // if volume is null, this computation fails.
        public virtual double BMt {
            // BMt is It / volume, and 0 only when the volume is exactly 0.0. Example: It 500 and
            // volume 100 give 5.
            get {
                if (_volume != 0.0) {
                    return _wpInertia.X / _volume;
                } else {
                    return 0.0;
                }
            }
        }

        public virtual double BMl {
            get {
                if (_volume != 0.0) {
                    return _wpInertia.Y / _volume;
                } else {
                    return 0.0;
                }
            }
        }

        // area of hull at greatest cross section
        public virtual double Ax {
            get {
                return _ax;
            }
        }

        // X-location of hull at greatest cross
        // section.
        public virtual double XAx {
            get {
                return _xax;
            }
        }

        /// <summary>
        /// Fraction along the waterline from the waterplane minimum X to the peak section location.
        /// It is 0 when the waterline length or the peak area is zero, and unlike LCB_Lwl it does
        /// not add the placement origin to _xax.
        /// </summary>
        public virtual double XAx_Lwl {
            get {
                if (MathUtil.IsZero(Lwl) || !_freeSurfaceExtent.IsValid) {
                    return 0.0;
                } else if (MathUtil.IsZero(Ax)) {
                    return 0.0;
                }
                else {
                    double fsMinX = _freeSurfaceExtent.Min.X;

                    return Math.Abs(_xax - fsMinX) / (_freeSurfaceExtent.Max.X - _freeSurfaceExtent.Min.X);
                }
            }
        }

        public virtual DateTime When {
            get {
                return _when;
            }
        }

        /// <summary>
        /// Removes trim before measuring heel. phi0 is the angle of the X axis in the XZ plane, a
        /// copy is rotated by phi0 about model Y through its origin to level X, and the list is the
        /// angle of the resulting Y axis in the YZ plane. A Y axis of (0, cos 0.1, sin 0.1) gives
        /// 0.1 rad, and ±π takes the sign chosen by _piIsStbd.
        /// </summary>
        public virtual double List {
            get {
                IAxis2Placement rot = new Axis2Placement(_placement.Value);
                double phi0 = Math.Atan2(rot.XAxis.Z, rot.XAxis.X);
                rot.RotateAboutAxisAtPoint(phi0, rot.Origin, Vector3DVal.UnitY);
                double psiList = Math.Atan2(rot.YAxis.Z, rot.YAxis.Y);
                if (MathUtil.IsZero(System.Math.Abs(psiList) - Math.PI)) {
                    // Make heel is port positive if upside-down
                    psiList = this._piIsStbd ? (-Math.PI) : (Math.PI);
                }
                // External objects return the angle in display units, internal ones in radians.
                return (_isExternal) ? UnitScaleManager.Current.GetDisplayedDouble(new UnitAttribute(DerivedDimension.Angle), psiList) : psiList;
            }
        }

        /// <summary>
        /// Trim is minus the angle of the canonical X axis in the XZ plane, so an X axis rising
        /// 0.02 rad toward +Z gives -0.02.
        /// </summary>
        public virtual double Trim {
            get {
                var tmp = new Axis2Placement();
                tmp.SetCanonical(_placement.Origin, _placement.XAxis, _placement.YAxis);
                double theta0 = -Math.Atan2(tmp.XAxis.Z, tmp.XAxis.X);
                return _isExternal ? UnitScaleManager.Current.GetDisplayedDouble(new UnitAttribute(DerivedDimension.Angle), theta0) : theta0;
            }
        }

        /// <summary>
        /// oRprj is the model-space image of the body origin. The magnitude combines its Z with the
        /// X offset between the placement origin and oRprj, and the sign is opposite to oRprj.Z.
        /// Example: Z 0.3 and an X offset of 0.4 give -0.5. A Z of exactly 0 gives 0 whatever the
        /// offset.
        /// </summary>
        public virtual double Sinkage {
            get {
                // Inertial frame points that project to the body frame origin
                var oRprj = _placement.TransformPoint(new Point3DVal(0, 0, 0));

                // Sign(oRprj.z) is the only indicator of heel for an impulse moment about the body frame X-axis (Trim==0) and localY is Z
                return -Math.Sign(oRprj.Z) * Math.Sqrt(Math.Pow(oRprj.Z, 2) + Math.Pow(Placement.Origin.X - oRprj.X, 2));
            }
        }

        /// <summary>
        /// Returns a new list of new entries, so callers cannot change the stored stations. Each
        /// HydrostaticsID must parse as a Guid.
        /// </summary>
        public virtual IList<StationData> StationData {
            get {
                var deepCopyList = _stationData.Select<StationData, StationData>(
                    data => new StationData(data.Location,
                    data.ImmersedArea, data.ImmersedGirth,
                    new System.Guid(data.HydrostaticsID))).ToList();

                return deepCopyList;
            }
        }

        /// <summary>
        /// Volume over the box of waterplane length × beam × wetted depth: a volume of 60 in a 10 ×
        /// 3 × 4 box gives 0.5. An invalid extent or a zero side returns 0.
        /// </summary>
        public virtual double Cb {
            get {
                if (_freeSurfaceExtent.IsValid && _wetExtent.IsValid) {
                    if (MathUtil.IsNotZero(_freeSurfaceExtent.Max.X - _freeSurfaceExtent.Min.X)) {
                        if (MathUtil.IsNotZero(_freeSurfaceExtent.Max.Y - _freeSurfaceExtent.Min.Y)) {
                            if (MathUtil.IsNotZero(_wetExtent.Max.Z - _wetExtent.Min.Z)) {
                                return _volume / ((_freeSurfaceExtent.Max.X - _freeSurfaceExtent.Min.X) *
                                    (_freeSurfaceExtent.Max.Y - _freeSurfaceExtent.Min.Y) *
                                    (_wetExtent.Max.Z - _wetExtent.Min.Z));
                            }
                        }
                    }
                }
                return 0.0;
            }
        }

        /// <summary>
        /// Waterplane area over waterplane length × beam: 21 over 10 × 3 gives 0.7. It is 0 when
        /// the extent is invalid or a side is zero.
        /// </summary>
        public virtual double Cwp {
            get {
                if (_freeSurfaceExtent.IsValid) {
                    if (MathUtil.IsNotZero(_freeSurfaceExtent.Max.X - _freeSurfaceExtent.Min.X)) {
                        if (MathUtil.IsNotZero(_freeSurfaceExtent.Max.Y - _freeSurfaceExtent.Min.Y)) {
                            return _wpArea / ((_freeSurfaceExtent.Max.X - _freeSurfaceExtent.Min.X) *
                                (_freeSurfaceExtent.Max.Y - _freeSurfaceExtent.Min.Y));
                        }
                    }
                }
                return 0.0;
            }
        }

        /// <summary>
        /// Wetted area over the square root of volume × waterline length: 40 with a volume of 40
        /// and a length of 10 gives 40 / 20 = 2.
        /// </summary>
        public virtual double Cws {
            get {
                if (_freeSurfaceExtent.IsValid && _volume != 0.0) {
                    if (MathUtil.IsNotZero(_freeSurfaceExtent.Max.X - _freeSurfaceExtent.Min.X)) {
                        return (_wetArea) / Math.Sqrt((_volume) * (_freeSurfaceExtent.Max.X - _freeSurfaceExtent.Min.X));
                    }
                }
                return 0.0;
            }
        }

        /// <summary>
        /// Volume over peak section area × waterline length: 60 over 8 × 10 gives 0.75. It is 0
        /// when the peak area is exactly 0, which includes the case where the station fit never
        /// ran.
        /// </summary>
        public virtual double Cp {
            get {
                if (_freeSurfaceExtent.IsValid  && _ax != 0.0) {
                    if (MathUtil.IsNotZero(_freeSurfaceExtent.Max.X - _freeSurfaceExtent.Min.X)) {
                        return _volume / (_ax * (_freeSurfaceExtent.Max.X - _freeSurfaceExtent.Min.X));
                    }
                }
                return 0.0;
            }
        }

        /// <summary>
        /// Volume over waterplane area × wetted depth: 60 over 20 × 4 gives 0.75.
        /// </summary>
        public virtual double Cvp {
            get {
                if (_wetExtent.IsValid && (MathUtil.IsNotZero(_wpArea))) {
                    if (MathUtil.IsNotZero(_wetExtent.Max.Z - _wetExtent.Min.Z)) {
                        return _volume / (_wpArea * (_wetExtent.Max.Z - _wetExtent.Min.Z));
                    }
                }
                return 0.0;
            }
        }

        /// <summary>
        /// Peak section area over waterplane beam × wetted depth: 9 over 3 × 4 gives 0.75.
        /// </summary>
        public virtual double Cx {
            get {
                if (_freeSurfaceExtent.IsValid && _wetExtent.IsValid) {
                    if (MathUtil.IsNotZero(_freeSurfaceExtent.Max.Y - _freeSurfaceExtent.Min.Y)) {
                        if (MathUtil.IsNotZero(_wetExtent.Max.Z - _wetExtent.Min.Z)) {
                            return _ax / ((_freeSurfaceExtent.Max.Y - _freeSurfaceExtent.Min.Y) * (_wetExtent.Max.Z - _wetExtent.Min.Z));
                        }
                    }
                }
                return 0.0;
            }
        }

        /// <summary>
        /// Returns a new extent with min and max sorted on each axis, so corners stored in either
        /// order come back ordered: a stored X range of 5 to 2 is returned as 2 to 5. The stored
        /// extent is not changed.
        /// </summary>
        public virtual Extent3d MaxExtent {
            get {
                double Xmin, Xmax, Ymin, Ymax, Zmin, Zmax;

                Xmin = _maxExtent.Min.X;
                Xmax = _maxExtent.Max.X;
                Ymin = _maxExtent.Min.Y;
                Ymax = _maxExtent.Max.Y;
                Zmin = _maxExtent.Min.Z;
                Zmax = _maxExtent.Max.Z;

                return new Extent3d(new Point3DVal(Math.Min(Xmin, Xmax), Math.Min(Ymin, Ymax), Math.Min(Zmin, Zmax)), new Point3DVal(Math.Max(Xmin, Xmax), Math.Max(Ymin, Ymax), Math.Max(Zmin, Zmax)));
            }
        }

        public virtual Extent3d WetExtent {
            get {
                double Xmin, Xmax, Ymin, Ymax, Zmin, Zmax;

                Xmin = _wetExtent.Min.X;
                Xmax = _wetExtent.Max.X;
                Ymin = _wetExtent.Min.Y;
                Ymax = _wetExtent.Max.Y;
                Zmin = _wetExtent.Min.Z;
                Zmax = _wetExtent.Max.Z;
                return new Extent3d(new Point3DVal(Math.Min(Xmin, Xmax), Math.Min(Ymin, Ymax), Math.Min(Zmin, Zmax)),
                   new Point3DVal(Math.Max(Xmin, Xmax), Math.Max(Ymin, Ymax), Math.Max(Zmin, Zmax)));
            }
        }

        public virtual Extent3d WaterplaneExtent {
            get {
                double Xmin, Xmax, Ymin, Ymax, Zmin, Zmax;

                Xmin = _freeSurfaceExtent.Min.X;
                Xmax = _freeSurfaceExtent.Max.X;
                Ymin = _freeSurfaceExtent.Min.Y;
                Ymax = _freeSurfaceExtent.Max.Y;
                Zmin = _freeSurfaceExtent.Min.Z;
                Zmax = _freeSurfaceExtent.Max.Z;
                return new Extent3d(new Point3DVal(Math.Min(Xmin, Xmax), Math.Min(Ymin, Ymax), Math.Min(Zmin, Zmax)), new Point3DVal(Math.Max(Xmin, Xmax), Math.Max(Ymin, Ymax), Math.Max(Zmin, Zmax)));
            }
        }

        /// <summary>
        /// Wraps the element table in a new read-only dictionary on each call.
        /// </summary>
        public FenleLio.Framework.IReadOnlyDictionary<string, IElement> Elements {
            get {
                return new FenleLio.Framework.ReadOnlyDictionary<string, IElement>(_dataElements);
            }
        }
        
        /// <summary>
        /// Unknown names return null instead of throwing.
        /// </summary>
        public IElement this[string name] {
            get {
                if (!_dataElements.ContainsKey(name)) {
                    return null;
                }
                return _dataElements[name];
            }
        }
        #endregion Public Properties

        #region Persistable Override
        /// <summary>
        /// Always reports version 1.0.
        /// </summary>
        public override string CurrentObjectVersion
        {
            get { return (new Version(1, 0)).ToString(); }
        }

        /// <summary>
        /// Each key written here has a matching read with the same key in
        /// DeserializeSimpleTypeMembers, except CompanyName and ProjectTitle, which are constants.
        /// Keys must stay identical on both sides. The base members are written first, then this
        /// class's fields.
        /// </summary>
        public override void SerializeSimpleTypeMembers(IFenleLioSimpleTypeWriter writer)
        {
            base.SerializeSimpleTypeMembers(writer);

            writer.WriteValue("IsExternal", this._isExternal);
            writer.WriteValue("Volume", this._volume);
            writer.WriteValue("Displacement", this._displacement);
            writer.WriteValue("WetArea", this._wetArea);
            writer.WriteValue("WpArea", this._wpArea);
            writer.WriteValue("WeightToImmerse", this._weightToImmerse);
            writer.WriteValue("MomentToTrim", this._momentToTrim);
            writer.WriteValue("TransverseRA", this._transverseRightingArm);
            writer.WriteValue("LongitudinalRA", this._longitudinalRightingArm);
            writer.WriteValue("TransverseGM", this._transverseGM);
            writer.WriteValue("LongitudinalGM", this._longitudinalGM);
            writer.WriteValue("Ax", this._ax);
            writer.WriteValue("XAx", this._xax);
            writer.WriteValue<Point3DVal>("Cb", this._cb);
            writer.WriteValue<Point3DVal>("Cf", this._cf);
            writer.WriteValue<Point3DVal>("Cg", this._cg);
            writer.WriteValue<Vector3DVal>("WpInertia", this._wpInertia);
            writer.WriteValue("When", this._when);
            writer.WriteValue("Id", this._hydrostaticsGuid);
            writer.WriteValue("BaseId", this._hydrostaticsBaseGuid);
            writer.WriteValue("AnalysisDescription", this._analysisDescription);
            writer.WriteValue("ConditionName", this._conditionName);
            writer.WriteValue<StabilityResultType>("ResultType", this._resultType);
            writer.WriteValue("MirrorGeometry", this._mirrorGeometry);
            // Local units copies
            writer.WriteValue("CompanyName", _companyName);
            writer.WriteValue("ProjectTitle", _projectTitle);
            writer.WriteValue("LengthUnitSymbol", _lengthUnitSymbol);
            writer.WriteValue("AreaUnitSymbol", _areaUnitSymbol);
            writer.WriteValue("VolumeUnitSymbol", _volumeUnitSymbol);
            writer.WriteValue("InertiaUnitSymbol", _inertiaUnitSymbol);
            writer.WriteValue("WeightUnitSymbol", _weightUnitSymbol);
            writer.WriteValue("MassUnitSymbol", _massUnitSymbol);
            writer.WriteValue("MassDensityUnitSymbol", _massDensityUnitSymbol);
            writer.WriteValue("AngleUnitSymbol", _planeAngleUnitSymbol);
            writer.WriteValue("MomentUnitSymbol", _momentUnitSymbol);
            writer.WriteValue("WghtToImmerseUnitSymbol", _weightToImmerseUnitSymbol);
            writer.WriteValue("MomToTrimUnitSymbol", _momentToTrimUnitSymbol);
        }

        public override void DeserializeSimpleTypeMembers(IFenleLioSimpleTypeReader reader)
        {
            base.DeserializeSimpleTypeMembers(reader);

            reader.ReadValue("IsExternal", out this._isExternal);
            reader.ReadValue("Volume", out this._volume);
            reader.ReadValue("Displacement", out this._displacement);
            reader.ReadValue("WetArea", out this._wetArea);
            reader.ReadValue("WpArea", out this._wpArea);
            reader.ReadValue("WeightToImmerse", out this._weightToImmerse);
            reader.ReadValue("MomentToTrim", out this._momentToTrim);
            reader.ReadValue("TransverseRA", out this._transverseRightingArm);
            reader.ReadValue("LongitudinalRA", out this._longitudinalRightingArm);
            reader.ReadValue("TransverseGM", out this._transverseGM);
            reader.ReadValue("LongitudinalGM", out this._longitudinalGM);
            reader.ReadValue("Ax", out this._ax);
            reader.ReadValue("XAx", out this._xax);
            reader.ReadValue<Point3DVal>("Cb", out this._cb);
            reader.ReadValue<Point3DVal>("Cf", out this._cf);
            reader.ReadValue<Point3DVal>("Cg", out this._cg);
            reader.ReadValue<Vector3DVal>("WpInertia", out this._wpInertia);
            // When and the two ids are read by ref, unlike the fields above, which are read by
            // out.
            reader.ReadValue("When", ref this._when);
            reader.ReadValue("Id", ref this._hydrostaticsGuid);
            reader.ReadValue("BaseId", ref this._hydrostaticsBaseGuid);
            reader.ReadValue("AnalysisDescription", out this._analysisDescription);
            reader.ReadValue("ConditionName", out this._conditionName);
            reader.ReadValue<StabilityResultType>("ResultType", out this._resultType);
            reader.ReadValue("MirrorGeometry", out this._mirrorGeometry);
            // Local copies of units
            reader.ReadValue("LengthUnitSymbol", out _lengthUnitSymbol);
            reader.ReadValue("AreaUnitSymbol", out _areaUnitSymbol);
            reader.ReadValue("VolumeUnitSymbol", out _volumeUnitSymbol);
            reader.ReadValue("InertiaUnitSymbol", out _inertiaUnitSymbol);
            reader.ReadValue("WeightUnitSymbol", out _weightUnitSymbol);
            reader.ReadValue("MassUnitSymbol", out _massUnitSymbol);
            reader.ReadValue("MassDensityUnitSymbol", out _massDensityUnitSymbol);
            reader.ReadValue("AngleUnitSymbol", out _planeAngleUnitSymbol);
            reader.ReadValue("MomentUnitSymbol", out _momentUnitSymbol);
            reader.ReadValue("WghtToImmerseUnitSymbol", out _weightToImmerseUnitSymbol);
            reader.ReadValue("MomToTrimUnitSymbol", out _momentToTrimUnitSymbol);
        }

        /// <summary>
        /// Placement, water and load case are written through their IFenleLioSerializable
        /// interface, and the station list goes through the generic collection helper.
        /// </summary>
        public override void SerializeCompoundTypeMembers(IFenleLioCompoundTypeWriter writer)
        {
            base.SerializeCompoundTypeMembers(writer);

            writer.WriteSerializableInstance("Placement", (IFenleLioSerializable)this._placement);
            writer.WriteSerializableInstance("MaxExtent", this._maxExtent);
            writer.WriteSerializableInstance("WetExtent", this._wetExtent);
            writer.WriteSerializableInstance("FsExtent", this._freeSurfaceExtent);
            writer.WriteSerializableInstance("WaveEnvironment", (IFenleLioSerializable)this._water);
            writer.WriteSerializableInstance("LoadCase", (IFenleLioSerializable)this._loadCase);
            SerializationHelper.WriteGenericCollection<StationData>(writer, "StationData", this._stationData);

        }

        /// <summary>
        /// Placement, extents and water are read into the instances already created by
        /// InitializeParameters, so this must run on a constructed object. Only the load case is
        /// created by the reader, and it is kept only if it implements ILoadCase. Otherwise the
        /// current reference stays.
        /// </summary>
        public override void DeserializeCompoundTypeMembers(IFenleLioCompoundTypeReader reader)
        {
            base.DeserializeCompoundTypeMembers(reader);

            reader.ReadSerializableInstance("Placement", (IFenleLioSerializable)this._placement);
            reader.ReadSerializableInstance("MaxExtent", this._maxExtent);
            reader.ReadSerializableInstance("WetExtent", this._wetExtent);
            reader.ReadSerializableInstance("FsExtent", this._freeSurfaceExtent);
            reader.ReadSerializableInstance("WaveEnvironment", (IFenleLioSerializable)this._water);
            IFenleLioSerializable instance;
            if (reader.ReadAndCreateInstance("LoadCase",out instance)) {
                if (instance is ILoadCase) {
                    this._loadCase = instance as ILoadCase;
                }
            }
            // Station entries are read into the existing _stationData list.
            SerializationHelper.ReadGenericCollection<StationData>(reader, "StationData", this._stationData);
        }



        #endregion Persistable Override

    }
}
