/*
 * Holds one hydrostatics result as a plain record behind IHydrostatics: every property has a
 * public setter and none checks or derives a value, so the code that fills it decides units and
 * consistency. The constructor gives the identifying strings, lists, extents and placement
 * non-null starting values, marks both metacentric heights as unknown, and stamps a fresh id and
 * time. A record read before it is filled therefore yields empty text, empty lists and NaN heights
 * for those members. The unit symbols and CenterOfBuoyancy get no starting value here.
 */
using System.Collections.Generic;
using FenleLio.Geometry;

namespace Pritatia.Stability
{
    /// <summary>
    /// A hydrostatics result as the hydrostatics computation fills it.
    /// </summary>
    public class Hydrostatics : IHydrostatics
    {
        public Hydrostatics()
        {
            // The chained assignment gives all four strings the same empty value.
            ProjectTitle = CompanyName = AnalysisDescription = ConditionName = string.Empty;
            // A new GUID per instance keeps the ids of results distinct, which matters because
            // STIXResult takes the HydrostaticsID of the first result that is not a righting-arm
            // result as its base id.
            HydrostaticsID = System.Guid.NewGuid().ToString();
            // An empty base id means this instance refers to no other result until one is set.
            HydrostaticsBaseID = string.Empty;
            // VCG is text rather than a number, so the lack of a height is shown by this wording
            // instead of NaN.
            VCG = "None available";
            // DateTime.Now gives local time, not UTC.
            When = System.DateTime.Now;
            DisplacerData = new List<DisplacerObject>();
            PointsOfInterest = new List<IPointOfInterest>();
            StationData = new List<IStationData>();
            // NaN keeps an uncomputed GM from reading as zero: any arithmetic with it stays NaN.
            LongitudinalGM = double.NaN;
            TransverseGM = double.NaN;
            WaterplaneExtent = new Extent3d();
            WetExtent = new Extent3d();
            MaxExtent = new Extent3d();
            Placement = new Axis2Placement();
        }

        public string ProjectTitle { get; set; }

        public string CompanyName { get; set; }

        public string AnalysisDescription { get; set; }

        public string ConditionName { get; set; }

        public string HydrostaticsID { get; set; }

        public string HydrostaticsBaseID { get; set; }

        public System.DateTime When { get; set; }

        /// <summary>
        /// Until set, this holds the enum's zero value; STIXResult skips results whose type is
        /// RightingArm when it looks for the base condition.
        /// </summary>
        public StabilityResultType ResultType { get; set; }

        public bool MirrorGeometry { get; set; }

        public Pritatia.Utilities.DisplacerFluidType DisplacerFluidType { get; set; }

        public double FluidDensity { get; set; }

        public double MeshDensity { get; set; }

        public double MeshMaxAngle { get; set; }

        public double MeshMaxAspectRatio { get; set; }

        public int MeshMinQuads { get; set; }

        public bool MeshRefine { get; set; }

        public double MeshMinEdgeLength { get; set; }

        public double MeshMaxEdgeLength { get; set; }

        public double MeshMaxDistance { get; set; }

        public bool MeshJaggedSeams { get; set; }

        public bool MeshSimplePlanes { get; set; }

        public IList<DisplacerObject> DisplacerData { get; set; }

        public IList<IPointOfInterest> PointsOfInterest { get; set; }

        public IList<IStationData> StationData { get; set; }

        public string LengthUnitSymbol { get; set; }

        public string AreaUnitSymbol { get; set; }

        public string VolumeUnitSymbol { get; set; }

        public string WeightUnitSymbol { get; set; }

        public string PlaneAngleUnitSymbol { get; set; }

        public string MassDensityUnitSymbol { get; set; }

        public string MomentUnitSymbol { get; set; }

        public string MomentToTrimUnitSymbol { get; set; }

        public string WeightToImmerseUnitSymbol { get; set; }

        public double Sinkage { get; set; }

        public double Trim { get; set; }

        public double List { get; set; }

        public double Displacement { get; set; }

        public string VCG { get; set; }

        public double Volume { get; set; }

        public double DLRatio { get; set; }

        public double LCB { get; set; }

        public double TCB { get; set; }

        public double VCB { get; set; }

        public double LCB_Lwl { get; set; }

        public double LCF_Lwl { get; set; }

        /// <summary>
        /// STIXResult copies Loa, Lwl, Boa and Bwl from the base result unless the caller passes
        /// its own dimensions.
        /// </summary>
        public double Loa { get; set; }

        public double Boa { get; set; }

        public double Depth { get; set; }

        public double Lwl { get; set; }

        public double Bwl { get; set; }

        public double Draft { get; set; }

        public double WetArea { get; set; }

        public double WaterplaneArea { get; set; }

        public double LCF { get; set; }

        public double TCF { get; set; }

        public double VCF { get; set; }

        public double Ax { get; set; }

        public double XAx { get; set; }

        public double BMl { get; set; }

        public double BMt { get; set; }

        public double LongitudinalGM { get; set; }

        public double TransverseGM { get; set; }

        public double LongitudinalMetacenter { get; set; }

        public double TransverseMetacenter { get; set; }

        public double MomentToTrim { get; set; }

        public double WeightToImmerse { get; set; }

        public double Cb { get; set; }

        public double Cp { get; set; }

        public double Cvp { get; set; }

        public double Cwp { get; set; }

        public double Cws { get; set; }

        public double Cx { get; set; }

        public double TransverseRightingArm { get; set; }

        public double TransverseRightingMoment { get; set; }

        public double HeaveBoundaryConditionValue { get; set; }

        public double TrimBoundaryConditionValue { get; set; }

        public double ListBoundaryConditionValue { get; set; }

        public IExtent3d WaterplaneExtent { get; set; }

        public IExtent3d WetExtent { get; set; }

        public IExtent3d MaxExtent { get; set; }

        public IAxis2Placement Placement { get; set; }

        public Point3DVal CenterOfBuoyancy { get; set; }
    }
}
