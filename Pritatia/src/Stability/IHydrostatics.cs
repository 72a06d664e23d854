using System.Collections.Generic;
using FenleLio.Geometry;

namespace Pritatia.Stability
{
    /// <summary>
    /// One hydrostatics result: the hull floated at a condition, with its form coefficients,
    /// centres, stations and points of interest, in the units named by the *UnitSymbol members.
    /// </summary>
    public interface IHydrostatics
    {
        /// <summary>Project the analysis belongs to.</summary>
        string ProjectTitle { get; }

        string CompanyName { get; }

        string AnalysisDescription { get; }

        /// <summary>Name of the loading condition.</summary>
        string ConditionName { get; }

        /// <summary>Id of this result.</summary>
        string HydrostaticsID { get; }

        /// <summary>Id of the upright result a heeled result was computed from; empty for an upright result.</summary>
        string HydrostaticsBaseID { get; }

        /// <summary>When the result was computed.</summary>
        System.DateTime When { get; }

        StabilityResultType ResultType { get; }

        /// <summary>True when half-hull displacers were mirrored across the centreplane.</summary>
        bool MirrorGeometry { get; }

        Pritatia.Utilities.DisplacerFluidType DisplacerFluidType { get; }

        /// <summary>Fluid mass density, kg/m^3.</summary>
        double FluidDensity { get; }

        double MeshDensity { get; }

        double MeshMaxAngle { get; }

        double MeshMaxAspectRatio { get; }

        int MeshMinQuads { get; }

        bool MeshRefine { get; }

        double MeshMinEdgeLength { get; }

        double MeshMaxEdgeLength { get; }

        double MeshMaxDistance { get; }

        bool MeshJaggedSeams { get; }

        bool MeshSimplePlanes { get; }

        /// <summary>The displacing objects.</summary>
        IList<DisplacerObject> DisplacerData { get; }

        /// <summary>The points of interest, floated with the hull.</summary>
        IList<IPointOfInterest> PointsOfInterest { get; }

        /// <summary>Sectional areas along the hull.</summary>
        IList<IStationData> StationData { get; }

        /// <summary>Unit symbols the values of this result are given in.</summary>
        string LengthUnitSymbol { get; }

        string AreaUnitSymbol { get; }

        string VolumeUnitSymbol { get; }

        string WeightUnitSymbol { get; }

        string PlaneAngleUnitSymbol { get; }

        string MassDensityUnitSymbol { get; }

        string MomentUnitSymbol { get; }

        string MomentToTrimUnitSymbol { get; }

        string WeightToImmerseUnitSymbol { get; }

        double Sinkage { get; }

        double Trim { get; }

        /// <summary>Heel angle.</summary>
        double List { get; }

        /// <summary>Displacement (weight).</summary>
        double Displacement { get; }

        /// <summary>Vertical centre of gravity, or "None available" when the condition gave none.</summary>
        string VCG { get; }

        double Volume { get; }

        /// <summary>Displacement-length ratio.</summary>
        double DLRatio { get; }

        double LCB { get; }

        double TCB { get; }

        double VCB { get; }

        /// <summary>LCB as a fraction of Lwl from the forward end of the waterline.</summary>
        double LCB_Lwl { get; }

        /// <summary>LCF as a fraction of Lwl, measured as LCB_Lwl is.</summary>
        double LCF_Lwl { get; }

        double Loa { get; }

        double Boa { get; }

        double Depth { get; }

        double Lwl { get; }

        double Bwl { get; }

        double Draft { get; }

        double WetArea { get; }

        double WaterplaneArea { get; }

        double LCF { get; }

        double TCF { get; }

        double VCF { get; }

        /// <summary>Largest immersed section area.</summary>
        double Ax { get; }

        /// <summary>Location of the largest section.</summary>
        double XAx { get; }

        double BMl { get; }

        double BMt { get; }

        /// <summary>NaN when VCG is not known.</summary>
        double LongitudinalGM { get; }

        /// <summary>NaN when VCG is not known.</summary>
        double TransverseGM { get; }

        double LongitudinalMetacenter { get; }

        double TransverseMetacenter { get; }

        double MomentToTrim { get; }

        double WeightToImmerse { get; }

        double Cb { get; }

        double Cp { get; }

        double Cvp { get; }

        double Cwp { get; }

        double Cws { get; }

        double Cx { get; }

        double TransverseRightingArm { get; }

        double TransverseRightingMoment { get; }

        /// <summary>The weight or sinkage the hull was floated at.</summary>
        double HeaveBoundaryConditionValue { get; }

        /// <summary>The LCG or trim the hull was floated at.</summary>
        double TrimBoundaryConditionValue { get; }

        /// <summary>The TCG or heel the hull was floated at.</summary>
        double ListBoundaryConditionValue { get; }

        IExtent3d WaterplaneExtent { get; }

        IExtent3d WetExtent { get; }

        /// <summary>Extent of the whole displacer.</summary>
        IExtent3d MaxExtent { get; }

        /// <summary>Placement of the floated hull, in the product model's frame (x aft, y to port, z up).</summary>
        IAxis2Placement Placement { get; }

        /// <summary>Centre of buoyancy in body coordinates of that frame.</summary>
        Point3DVal CenterOfBuoyancy { get; }
    }
}
