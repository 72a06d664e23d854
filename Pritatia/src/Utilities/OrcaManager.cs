using System;
using System.Collections.Generic;
using System.IO;
using FenleLio.Framework;
using FenleLio.Geometry;
using RMA.OpenNURBS;
using RMA.Rhino;
using GeoPoint3d = FenleLio.Geometry.Point3d;

namespace Pritatia.Utilities
{
    /// <summary>
    /// The plug-in's one manager: its settings (project, company, directions of the ship in the
    /// model, fluid, gravity, meshing, display and report choices), its units, and the product-model
    /// document that holds the studies. The callers reach the one instance under many names
    /// (<see cref="b"/>, <see cref="Instance"/>, <see cref="Singleton"/>, <see cref="GetInstance"/> ...).
    /// </summary>
    public partial class OrcaManager
    {
        private static OrcaManager instance = new OrcaManager();

        private readonly UnitsManager units = UnitsManager.Singleton;
        private readonly Dictionary<string, bool> customReport = new Dictionary<string, bool>();
        private readonly Dictionary<string, string> reportPath = new Dictionary<string, string>();
        private readonly List<MRhinoViewport> cachedViewports = new List<MRhinoViewport>();
        private ShipConceptDirection forward = ShipConceptDirection.ShipForward;
        private ShipConceptDirection up = ShipConceptDirection.ShipVertical;
        private DisplacerFluidType fluidType = DisplacerFluidType.Salt;
        private double customFluidDensity = SaltWater;
        private OnMeshParameters meshParameters;
        private IDocument document;

        private const double SaltWater = 1025.0;
        private const double FreshWater = 1000.0;

        /// <summary>Standard gravity, m/s^2.</summary>
        public const double StandardGravity = 9.80665;

        public OrcaManager()
        {
            ProjectTitle = string.Empty;
            CompanyName = string.Empty;
            LogoFileName = string.Empty;
            MpExecutablePath = string.Empty;
            GravitationalConstant = StandardGravity;
            HeelThreshold = 0.01;
            TrimThreshold = 0.01;
            Gridlines = true;
            Axes = true;
            WorldAxes = true;
            AlphaFactor = 0.5;
            UColor = new OnColor(0, 0, 255);
            VColor = new OnColor(255, 0, 0);
            ChineColor = new OnColor(0, 160, 0);
            AlphaColor = new OnColor(128, 128, 128);
            HullAssistantFrontColor = new OnColor(255, 255, 255);
            HullAssistantBackColor = new OnColor(200, 200, 200);
            DimensionColor = new OnColor(0, 0, 0);
            meshParameters = OrcaMeshDefaults;
        }

        #region The one instance under its callers' names

        public static OrcaManager GetInstance() { return instance; }

        public static OrcaManager getInstance() { return instance; }

        public static OrcaManager GetManager() { return instance; }

        public static OrcaManager GetSettings() { return instance; }

        public static OrcaManager GetSingleton() { return instance; }

        public static OrcaManager Get() { return instance; }

        public static OrcaManager Manager() { return instance; }

        public static OrcaManager TheOrcaManager() { return instance; }

        public static OrcaManager Instance { get { return instance; } }

        public static OrcaManager Singleton { get { return instance; } }

        public static OrcaManager Current { get { return instance; } }

        public static OrcaManager Orca { get { return instance; } }

        /// <summary>
        /// Starts over with default settings (a new document is being read).
        /// </summary>
        public void Reset()
        {
            IDocument current = document;
            instance = new OrcaManager();
            instance.document = current;
        }

        #endregion

        #region Settings

        public string ProjectTitle { get; set; }

        public string ProjectName { get { return ProjectTitle; } set { ProjectTitle = value; } }

        public string Project() { return ProjectTitle; }

        public string GetProjectTitle() { return ProjectTitle; }

        public string CompanyName { get; set; }

        public string Company() { return CompanyName; }

        public string GetCompanyName() { return CompanyName; }

        public string LogoFileName { get; set; }

        public string CompanyLogo { get { return LogoFileName; } }

        public string LogoFile() { return LogoFileName; }

        public string GetLogoFileName() { return LogoFileName; }

        public string GetModelName()
        {
            MRhinoDoc doc = RhUtil.RhinoApp().ActiveDoc();
            string path = doc != null ? doc.GetPathName() : null;
            return string.IsNullOrEmpty(path) ? ProjectTitle : Path.GetFileNameWithoutExtension(path);
        }

        public string MpExecutablePath { get; set; }

        public double GravitationalConstant { get; set; }

        public double GravityConstant { get { return GravitationalConstant; } }

        public double Gravity() { return GravitationalConstant; }

        public double Gee() { return GravitationalConstant; }

        public double GravitationalAcceleration() { return GravitationalConstant; }

        public double GetGravitationalConstant() { return GravitationalConstant; }

        /// <summary>
        /// Pounds of weight per pound of mass under the current gravity (weight in N of one lbm).
        /// </summary>
        public double Lb { get { return UnitsManager.Pound * GravitationalConstant; } }

        public DisplacerFluidType FluidType { get { return fluidType; } set { fluidType = value; } }

        public DisplacerFluidType GetFluidType() { return fluidType; }

        /// <summary>
        /// Density of the fluid in use, kg/m^3. Setting it keeps a custom density.
        /// </summary>
        public double FluidDensity
        {
            get
            {
                switch (fluidType)
                {
                    case DisplacerFluidType.Salt: return SaltWater;
                    case DisplacerFluidType.Fresh: return FreshWater;
                    default: return customFluidDensity;
                }
            }
            set
            {
                customFluidDensity = value;
                fluidType = DisplacerFluidType.Other;
            }
        }

        /// <summary>Density of sea water, kg/m^3.</summary>
        public double DensitySaltWater { get { return SaltWater; } }

        /// <summary>Density of fresh water, kg/m^3.</summary>
        public double DensityFreshWater { get { return FreshWater; } }

        public double DensityOfWater() { return FluidDensity; }

        public double GetDensity() { return FluidDensity; }

        public double HeelThreshold { get; set; }

        public double HeelingThreshold { get { return HeelThreshold; } }

        public double GetHeelThreshold() { return HeelThreshold; }

        public double TrimThreshold { get; set; }

        public double GetTrimThreshold() { return TrimThreshold; }

        public bool RequirePreFloat { get; set; }

        public bool GetRequirePreFloat() { return RequirePreFloat; }

        public void SetRequirePreFloat(bool requirePreFloat) { RequirePreFloat = requirePreFloat; }

        public bool Gridlines { get; set; }

        public bool GetGridlines() { return Gridlines; }

        public bool Axes { get; set; }

        public bool GetAxes() { return Axes; }

        public bool WorldAxes { get; set; }

        public bool GetWorldAxes() { return WorldAxes; }

        public bool ControlPolygons { get; set; }

        public bool GetControlPolygons() { return ControlPolygons; }

        public bool BowLeft { get; set; }

        public OnColor HullAssistantFrontColor { get; set; }

        public OnColor HullAssistantBackColor { get; set; }

        public OnColor UColor { get; set; }

        public OnColor VColor { get; set; }

        public OnColor ChineColor { get; set; }

        public OnColor AlphaColor { get; set; }

        public OnColor DimensionColor { get; set; }

        public double AlphaFactor { get; set; }

        public IOnColor GetUColor() { return UColor; }

        public IOnColor GetVColor() { return VColor; }

        public IOnColor GetChineColor() { return ChineColor; }

        public int GetOrcaDynamicAnalysisPolylineType() { return OrcaDynamicAnalysisPolylineType; }

        public int OrcaDynamicAnalysisPolylineType { get; set; }

        public bool RTHydrostatics { get; set; }

        public bool RTHydrostaticsModalDisplay { get; set; }

        public bool RTSectionAreaCurve { get; set; }

        public bool IsRealTimeHydroEnabled() { return RTHydrostatics; }

        public bool IsRealTimeSacEnabled() { return RTSectionAreaCurve; }

        public void SetRealTimeHydro(bool enabled) { RTHydrostatics = enabled; }

        public void SetRealTimeSac(bool enabled) { RTSectionAreaCurve = enabled; }

        public bool GetRTHydrostatics() { return RTHydrostatics; }

        public bool GetRTSectionAreaCurve() { return RTSectionAreaCurve; }

        /// <summary>
        /// True when hydrostatics take their sections from the hull mesh rather than from the surfaces.
        /// </summary>
        public bool UseMeshSections { get; set; }

        /// <summary>
        /// True when the hull needs the special (closed, trimmed) treatment in real-time sections.
        /// </summary>
        public bool HullSpecial { get; set; }

        /// <summary>
        /// Viewports saved by the layout command, restored later.
        /// </summary>
        public IList<MRhinoViewport> CachedViewports() { return cachedViewports; }

        #endregion

        #region Reports

        private static string ReportKey(object reportType)
        {
            return reportType.GetType().Name + "." + reportType;
        }

        public void SetReportParameters(ReportType reportType, bool useCustom, string path)
        {
            customReport[ReportKey(reportType)] = useCustom;
            reportPath[ReportKey(reportType)] = path ?? string.Empty;
        }

        public bool UseCustomFluidForReport(ReportType reportType)
        {
            return customReport.TryGetValue(ReportKey(reportType), out bool value) && value;
        }

        public string ReportPath(ReportType reportType)
        {
            return reportPath.TryGetValue(ReportKey(reportType), out string value) ? value : string.Empty;
        }

        public string ReportFile(ReportType reportType) { return ReportPath(reportType); }

        public bool ReportDisplayOption(ReportType reportType) { return UseCustomFluidForReport(reportType); }

        /// <summary>True when a user report file is set for the report.</summary>
        public bool HasUserReportFile(Enum reportType) { return customReport.TryGetValue(ReportKey(reportType), out bool value) && value; }

        /// <summary>The user report file set for the report.</summary>
        public string UserReportFile(Enum reportType) { return reportPath.TryGetValue(ReportKey(reportType), out string value) ? value : string.Empty; }

        public bool HasCustomReport(Enum reportType) { return HasUserReportFile(reportType); }

        public string GetReportPath(Enum reportType) { return UserReportFile(reportType); }

        public void EnsureFolderExists(string folder)
        {
            if (!string.IsNullOrEmpty(folder) && !Directory.Exists(folder))
                Directory.CreateDirectory(folder);
        }

        #endregion

        #region Meshing

        /// <summary>
        /// Meshing the plug-in starts with.
        /// </summary>
        public OnMeshParameters OrcaMeshDefaults
        {
            get
            {
                OnMeshParameters defaults = new OnMeshParameters();
                defaults.m_grid_min_count = 16;
                return defaults;
            }
        }

        public OnMeshParameters MeshParameters { get { return meshParameters; } }

        public OnMeshParameters HullMeshParameters { get { return meshParameters; } }

        public OnMeshParameters GetMeshParameters() { return meshParameters; }

        public OnMeshParameters MeshingParameters() { return meshParameters; }

        public void SetMeshParameters(IOnMeshParameters parameters)
        {
            meshParameters = parameters == null ? OrcaMeshDefaults : new OnMeshParameters(parameters);
        }

        /// <summary>Same as <see cref="SetMeshParameters(IOnMeshParameters)"/>, from the newer SDK's settings.</summary>
        public void SetMeshParameters(Rhino.Geometry.MeshingParameters parameters)
        {
            SetMeshParameters((IOnMeshParameters)(parameters == null ? null : (OnMeshParameters)parameters));
        }

        /// <summary>Same as <see cref="SetMeshParameters(IOnMeshParameters)"/>.</summary>
        public void SetMeshParameters(OnMeshParameters parameters)
        {
            SetMeshParameters((IOnMeshParameters)parameters);
        }

        #endregion

        #region Units

        public UnitsManager GetUnitsManager() { return units; }

        public UnitsManager UnitSystem { get { return units; } }

        public UnitsManager Units { get { return units; } }

        public UnitsManager UnitsVM { get { return units; } }

        public UnitsManager UnitsOfMeasureInfo { get { return units; } }

        public UnitsManager LengthUnits { get { return units; } }

        public UnitsManager LengthConverter { get { return units; } }

        public UnitsManager ShipUnits { get { return units; } }

        public UnitsManager Aquiva { get { return units; } }

        public UnitsManager DimensionSetting { get { return units; } }

        public UnitsManager DisplayUnitSystem { get { return units; } }

        public UnitsManager UnitScaleFactor { get { return units; } }

        public UnitsManager GetUnitsService() { return units; }

        public UnitsManager GetUnitManager() { return units; }

        public UnitsManager GetUnits() { return units; }

        public UnitsManager GetCurrentUnits() { return units; }

        public UnitsManager GetUnitConverter() { return units; }

        public UnitsManager GetUnitSystem() { return units; }

        public UnitsManager GetStudyUnits() { return units; }

        public UnitsManager GetMassCostUnitScheme() { return units; }

        public UnitsManager LengthSetting() { return units; }

        public string UnitQuantityToUnitLabel(string quantity) { return units.Label(quantity); }

        #endregion

        #region Directions of the ship in the model

        private static On3dVector DirectionVector(ShipConceptDirection direction)
        {
            switch (direction)
            {
                case ShipConceptDirection.ShipForward: return new On3dVector(1, 0, 0);
                case ShipConceptDirection.ShipAft: return new On3dVector(-1, 0, 0);
                case ShipConceptDirection.ShipPort: return new On3dVector(0, 1, 0);
                case ShipConceptDirection.ShipStarboard: return new On3dVector(0, -1, 0);
                case ShipConceptDirection.ShipVertical: return new On3dVector(0, 0, 1);
                default: return new On3dVector(0, 0, -1);
            }
        }

        /// <summary>
        /// World direction the bow points to.
        /// </summary>
        public ShipConceptDirection Forward
        {
            get { return forward; }
            set { forward = value; }
        }

        /// <summary>
        /// World direction of the ship's up.
        /// </summary>
        public ShipConceptDirection Up
        {
            get { return up; }
            set { up = value; }
        }

        public ShipConceptDirection ForwardDirection() { return forward; }

        public ShipConceptDirection UpDirection() { return up; }

        public ShipConceptDirection StabilityForwardDirection { get { return forward; } }

        public ShipConceptDirection StabilityUpDirection { get { return up; } }

        public ShipConceptDirection GetForward() { return forward; }

        public ShipConceptDirection GetUp() { return up; }

        /// <summary>Unit vector toward the bow.</summary>
        public On3dVector ForwardVector() { return DirectionVector(forward); }

        /// <summary>Unit vector toward the ship's up.</summary>
        public On3dVector UpVector() { return DirectionVector(up); }

        /// <summary>Unit vector toward port (up x forward).</summary>
        public On3dVector PortVector()
        {
            On3dVector f = ForwardVector(), u = UpVector();
            return new On3dVector(u.y * f.z - u.z * f.y, u.z * f.x - u.x * f.z, u.x * f.y - u.y * f.x);
        }

        public bool IsPositiveForward()
        {
            On3dVector f = ForwardVector();
            return f.x + f.y + f.z > 0;
        }

        public bool UpToStern() { return !IsPositiveForward(); }

        public On3dVector GetForwardVector() { return ForwardVector(); }

        public On3dVector GetUpVector() { return UpVector(); }

        public On3dVector GetTransverseVector() { return PortVector(); }

        public On3dVector GetForwardDirection() { return ForwardVector(); }

        public On3dVector GetUpDirection() { return UpVector(); }

        public On3dVector LongitudinalVector() { return ForwardVector(); }

        public On3dVector TransverseVector() { return PortVector(); }

        public On3dVector VerticalVector() { return UpVector(); }

        public On3dVector XAxis() { return ForwardVector(); }

        public On3dVector YAxis() { return PortVector(); }

        public On3dVector ZAxis() { return UpVector(); }

        public On3dVector GetLppXyzUnitVector() { return ForwardVector(); }

        public On3dVector GetBeamXyzUnitVector() { return PortVector(); }

        public On3dVector GetDepthXyzUnitVector() { return UpVector(); }

        public On3dVector GlobalX() { return new On3dVector(1, 0, 0); }

        public On3dVector GlobalY() { return new On3dVector(0, 1, 0); }

        public On3dVector GlobalZ() { return new On3dVector(0, 0, 1); }

        /// <summary>The editing planes' axes (OrcaEditPlane): X across the ship, Y along it, Z up, so a station plane spans X and Z.</summary>
        public On3dVector GetWorldXAxis() { return PortVector(); }

        public On3dVector GetWorldYAxis() { return ForwardVector(); }

        public On3dVector GetWorldZAxis() { return UpVector(); }

        public On3dVector CenterplaneNormal() { return PortVector(); }

        public On3dVector LongitudinalAxis { get { return ForwardVector(); } }

        /// <summary>Gravity points against the ship's up.</summary>
        public On3dVector LocalGravity { get { return -1.0 * UpVector(); } }

        public On3dPoint Origin { get { return new On3dPoint(0, 0, 0); } }

        /// <summary>Direction of the baseline (the longitudinal axis through the origin).</summary>
        public On3dVector Baseline { get { return ForwardVector(); } }

        private static double Dot(double x1, double y1, double z1, On3dVector axis)
        {
            return x1 * axis.x + y1 * axis.y + z1 * axis.z;
        }

        /// <summary>Longitudinal (toward the bow) component of a world point or vector.</summary>
        public double Longitudinal(IOn3dPoint point) { return Dot(point.x, point.y, point.z, ForwardVector()); }

        public double Longitudinal(IOn3dVector vector) { return Dot(vector.x, vector.y, vector.z, ForwardVector()); }

        /// <summary>Transverse (toward port) component of a world point or vector.</summary>
        public double Transverse(IOn3dPoint point) { return Dot(point.x, point.y, point.z, PortVector()); }

        public double Transverse(IOn3dVector vector) { return Dot(vector.x, vector.y, vector.z, PortVector()); }

        /// <summary>Vertical (toward up) component of a world point or vector.</summary>
        public double Vertical(IOn3dPoint point) { return Dot(point.x, point.y, point.z, UpVector()); }

        public double Vertical(IOn3dVector vector) { return Dot(vector.x, vector.y, vector.z, UpVector()); }

        /// <summary>A world vector's components along the model's longitudinal, transverse and vertical axes.</summary>
        public Rhino.Geometry.Vector3d ShipComponents(Rhino.Geometry.Vector3d vector)
        {
            On3dVector v = new On3dVector(vector.X, vector.Y, vector.Z);
            return new Rhino.Geometry.Vector3d(Longitudinal(v), Transverse(v), Vertical(v));
        }

        public double XComponent(IOn3dVector vector) { return Longitudinal(vector); }

        public double YComponent(IOn3dVector vector) { return Transverse(vector); }

        public double ZComponent(IOn3dVector vector) { return Vertical(vector); }

        public double GetLongitudinalComponent(IOn3dVector vector) { return Longitudinal(vector); }

        public double GetTransverseComponent(IOn3dVector vector) { return Transverse(vector); }

        public double GetVerticalComponent(IOn3dVector vector) { return Vertical(vector); }

        public double LongitudinalCoordinate(IOn3dVector vector) { return Longitudinal(vector); }

        public double LongitudinalCoordinate(IOn3dPoint point) { return Longitudinal(point); }

        public double VerticalComponent(IOn3dVector vector) { return Vertical(vector); }

        public double VerticalComponent(IOn3dPoint point) { return Vertical(point); }

        public double VectorComponentI(IOn3dVector vector) { return Longitudinal(vector); }

        public double VectorComponentJ(IOn3dVector vector) { return Transverse(vector); }

        public double VectorComponentK(IOn3dVector vector) { return Vertical(vector); }

        public double ConvertXWorldToStrip(IOn3dVector vector) { return Longitudinal(vector); }

        public double ConvertYWorldToStrip(IOn3dVector vector) { return Transverse(vector); }

        public double ConvertZWorldToStrip(IOn3dVector vector) { return Vertical(vector); }

        public double GetLCG(IOn3dPoint point) { return Longitudinal(point); }

        public double GetTCG(IOn3dPoint point) { return Transverse(point); }

        public double GetVCG(IOn3dPoint point) { return Vertical(point); }

        /// <summary>
        /// The lines drawing layout's axes: Beam along the ship (the page's x in plan and profile),
        /// Offset across it and Depth up; the vector Length() is the transverse axis.
        /// </summary>
        public double Beam(IOn3dPoint point) { return Longitudinal(point); }

        public double Depth(IOn3dPoint point) { return Vertical(point); }

        /// <summary>Longitudinal component of a vector.</summary>
        public double Beam(IOn3dVector vector) { return Longitudinal(new On3dPoint(vector)); }

        /// <summary>Depth (vertical) component of a vector.</summary>
        public double Depth(IOn3dVector vector) { return Vertical(new On3dPoint(vector)); }

        public double Offset(IOn3dPoint point) { return Transverse(point); }

        public On3dVector Beam() { return ForwardVector(); }

        public On3dVector Offset() { return UpVector(); }

        public On3dVector Length() { return PortVector(); }

        /// <summary>
        /// World point of ship coordinates (longitudinal, transverse, vertical).
        /// </summary>
        public On3dPoint ToModelPoint(double longitudinal, double transverse, double vertical)
        {
            On3dVector f = ForwardVector(), t = PortVector(), u = UpVector();
            return new On3dPoint(
                longitudinal * f.x + transverse * t.x + vertical * u.x,
                longitudinal * f.y + transverse * t.y + vertical * u.y,
                longitudinal * f.z + transverse * t.z + vertical * u.z);
        }

        public On3dVector ModelVector(double longitudinal, double transverse, double vertical)
        {
            return new On3dVector(ToModelPoint(longitudinal, transverse, vertical));
        }

        public On3dVector On3dVectorFromComponents(double longitudinal, double transverse, double vertical)
        {
            return ModelVector(longitudinal, transverse, vertical);
        }

        /// <summary>
        /// World point of an analysis point given in ship coordinates.
        /// </summary>
        public On3dPoint ToModelPoint(IPoint3d shipPoint) { return ToModelPoint(shipPoint.X, shipPoint.Y, shipPoint.Z); }

        public On3dPoint ToModelPoint(Point3DVal shipPoint) { return ToModelPoint(shipPoint.X, shipPoint.Y, shipPoint.Z); }

        public On3dPoint ToOn3dPoint(IPoint3d shipPoint) { return ToModelPoint(shipPoint); }

        public On3dPoint ToOn3dPoint(Point3DVal shipPoint) { return ToModelPoint(shipPoint); }

        public On3dPoint GetPoint(IPoint3d shipPoint) { return ToModelPoint(shipPoint); }

        /// <summary>
        /// Ship coordinates of a world point.
        /// </summary>
        public Rhino.Geometry.Point3d ToShipPoint(Rhino.Geometry.Point3d worldPoint)
        {
            On3dPoint p3 = new On3dPoint(worldPoint.X, worldPoint.Y, worldPoint.Z);
            return new Rhino.Geometry.Point3d(Longitudinal(p3), Transverse(p3), Vertical(p3));
        }

        /// <summary>Analysis point (ship coordinates) of a world point.</summary>
        public IPoint3d ToShipPoint(IPoint3d worldPoint)
        {
            On3dPoint p3 = new On3dPoint(worldPoint.X, worldPoint.Y, worldPoint.Z);
            return new GeoPoint3d(Longitudinal(p3), Transverse(p3), Vertical(p3));
        }

        /// <summary>Vertical coordinate of a world point.</summary>
        public double Vertical(Rhino.Geometry.Point3d worldPoint) { return Vertical(new On3dPoint(worldPoint.X, worldPoint.Y, worldPoint.Z)); }

        /// <summary>Transverse coordinate of a world point.</summary>
        public double Transverse(Rhino.Geometry.Point3d worldPoint) { return Transverse(new On3dPoint(worldPoint.X, worldPoint.Y, worldPoint.Z)); }

        /// <summary>Longitudinal coordinate of an analysis point.</summary>
        public double Longitudinal(IPoint3d point) { return Longitudinal(new On3dPoint(point.X, point.Y, point.Z)); }

        /// <summary>The forward end (along the bow direction) of an extent.</summary>
        public IPoint3d GetForwardPoint(IExtent3d extent)
        {
            return new GeoPoint3d(IsPositiveForward() ? extent.Max : extent.Min);
        }

        /// <summary>The middle of an extent, where a waterplane is drawn.</summary>
        public IPoint3d GetMiddlePoint(IExtent3d extent)
        {
            return new GeoPoint3d((extent.Min.X + extent.Max.X) / 2.0, (extent.Min.Y + extent.Max.Y) / 2.0, (extent.Min.Z + extent.Max.Z) / 2.0);
        }

        public On3dPoint BBoxMin(OnBoundingBox box) { return new On3dPoint(box.m_min); }

        public On3dPoint BBoxMax(OnBoundingBox box) { return new On3dPoint(box.m_max); }

        /// <summary>A document length in the current length unit.</summary>
        public double LenToUserX(double length) { return units.ToDisplay("length", length); }

        public double LenToUserX(IOn3dVector vector) { return units.ToDisplay("length", Longitudinal(vector)); }

        /// <summary>The height (vertical ship coordinate) of a document point, in the display length unit.</summary>
        public double ConvertDocumentUnitsToDisplayUnits(IOn3dPoint point)
        {
            return units.ToDisplay("length", Vertical(point));
        }

        /// <summary>Scale from immersed section area to a drawn height of the area curve.</summary>
        public double GetSectionalAreaScale() { return SectionalAreaScale; }

        public double SectionalAreaScale { get; set; } = 0.1;

        public IOnColor GetSectionalAreaCurveColor() { return ChineColor; }

        public IOnColor FirstCurveColor() { return UColor; }

        public IOnColor SecondCurveColor() { return VColor; }

        public IOnColor ThirdCurveColor() { return ChineColor; }

        public int CurveColorMode() { return OrcaDynamicAnalysisPolylineType; }

        #endregion

        #region Product model document

        /// <summary>
        /// The document holding the product model; set when the plug-in loads.
        /// </summary>
        public IDocument Document
        {
            get { return document; }
            set { document = value; }
        }

        /// <summary>
        /// The databases of the document; the first is the model's own, the others are referenced.
        /// </summary>
        public IList<IDatabase> Databases
        {
            get { return document == null || document.DatabaseManager == null ? new List<IDatabase>() : document.DatabaseManager.Databases; }
        }

        public IReferenceable GetEntryPoint(string name)
        {
            return EnsureDocument().GetEntryPoint(name);
        }

        public void AddInstance(IReferenceable referenceable)
        {
            if (document == null)
                throw new InvalidOperationException("The product model document is not open.");
            document.AddInstance(referenceable);
        }

        /// <summary>
        /// Deletes the object from the document and clears the caller's reference.
        /// </summary>
        public void Delete<T>(ref T referenceable) where T : class
        {
            if (referenceable is IReferenceable target && document != null)
                document.DeleteInstance(target);
            referenceable = null;
        }

        /// <summary>
        /// Marks an object of the document as changed, so its database writes it on the next save.
        /// </summary>
        public void Update(IReferenceable referenceable)
        {
            if (referenceable == null || document == null)
                return;
            // An object its database already holds is flagged dirty there; a new one is added.
            if (referenceable.Moniker != null)
            {
                foreach (IDatabase database in Databases)
                {
                    if (database.Contains(referenceable.Moniker))
                    {
                        referenceable.SetDirtyState(database, true);
                        return;
                    }
                }
            }
            document.AddInstance(referenceable);
        }

        /// <summary>
        /// Gives the product model a new identity, so a copied file no longer shares ids with its
        /// source: the saved model is read back as a copy whose database has a new Guid (monikers
        /// within a database leave its Guid out, so every object keeps its links).
        /// </summary>
        public void ResetProductModelId()
        {
            IReferenceable root = GetEntryPoint("ProductModel");
            FenleLio.Framework.Business.Document doc = document as FenleLio.Framework.Business.Document;
            if (root == null || doc == null)
                return;
            string current = Environment.CurrentDirectory;
            try
            {
                doc.Save();
                string fileName = Path.GetFullPath(doc.FileName);
                string folder = Path.GetDirectoryName(fileName);
                string copy = Path.Combine(Path.GetTempPath(), "Pritatia", Guid.NewGuid().ToString("N"));
                string oldId = root.Moniker.DatabaseGuid.ToString("D"), newId = Guid.NewGuid().ToString("D");
                foreach (string file in Directory.GetFiles(folder, "*", SearchOption.AllDirectories))
                {
                    string target = copy + file.Substring(folder.Length);
                    Directory.CreateDirectory(Path.GetDirectoryName(target));
                    File.WriteAllText(target, File.ReadAllText(file).Replace(oldId, newId));
                }
                document = FenleLio.Framework.Business.Document.Load(Path.Combine(copy, Path.GetFileName(fileName)));
                // The model objects' links to their weight/cost items name the database too.
                foreach (MRhinoObject rhinoObject in new MRhinoObjectIterator(IRhinoObjectIterator.object_state.undeleted_objects, IRhinoObjectIterator.object_category.active_objects))
                {
                    string link = string.Empty;
                    if (rhinoObject.Attributes().GetUserString("OrcaComponent", ref link) && link.Contains(oldId))
                        rhinoObject.Attributes().SetUserString("OrcaComponent", link.Replace(oldId, newId));
                }
            }
            finally
            {
                Environment.CurrentDirectory = current;
            }
        }

        #endregion
    }
}
