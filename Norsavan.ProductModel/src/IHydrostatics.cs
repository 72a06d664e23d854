using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Runtime.InteropServices;
using FenleLio.Framework;
using FenleLio.Geometry;
using FenleLio.Geometry.Plot;
using FenleLio.ProductModel;
using DisplayNameAttribute = FenleLio.Framework.DisplayNameAttribute;

namespace Norsavan.ProductModel
{
    /// <summary>
    /// Describes a 3D solid terrestrial hydrostatics.
    /// </summary>
    [ComVisible(true)]
    public interface IHydrostatics : IPersistable, IFenleLioSerializable, IImmutable
    {
        /// <summary>
        /// Converts this hydrostatics to become associated with external loads.
        /// </summary>
        /// <param name="simView">The simulation view to use to compute external operators.</param>
        IHydrostatics ToExternal(ITerrestialSimulationView simView);

        /// <summary>
        /// Gets load case that these hydrostatics represent.
        /// </summary>
        [Browsable(false)]
        ILoadCase LoadCase { get; }

        /// <summary>
        /// Gets result type, a mask of possible results attached to this.
        /// </summary>
        [Browsable(false)]
        StabilityResultType ResultType { get; }

        /// <summary>
        /// Gets an identifier for the hydrostatics.
        /// </summary>
        [Browsable(false)]
        string HydrostaticsID { get; }

        /// <summary>
        /// Gets the base identifier for the hydrostatics.
        /// </summary>
        [Browsable(false)]
        string HydrostaticsBaseID { get; }

        /// <summary>
        /// Gets a description of the analysis that produced the table.
        /// </summary>
        [DisplayName("Analysis Description")]
        string AnalysisDescription { get; }

        /// <summary>
        /// Gets the load condition name.
        /// </summary>
        [DisplayName("Condition Name")]
        string ConditionName { get; }

        /// <summary>
        /// Gets the ship company name.
        /// </summary>
        [DisplayName("Company Name")]
        string CompanyName { get; }

        /// <summary>
        /// Gets a title for the project.
        /// </summary>
        [DisplayName("Project Title")]
        string ProjectTitle { get; }

        /// <summary>
        /// Gets the symbol for the user length unit.
        /// </summary>
        [Browsable(false)]
        string LengthUnitSymbol { get; }

        /// <summary>
        /// Gets the symbol for the user area unit.
        /// </summary>
        [Browsable(false)]
        string AreaUnitSymbol { get; }

        /// <summary>
        /// Gets the symbol for the user volume unit.
        /// </summary>
        [Browsable(false)]
        string VolumeUnitSymbol { get; }

        /// <summary>
        /// Gets the symbol for the user inertia unit.
        /// </summary>
        [Browsable(false)]
        string InertiaUnitSymbol { get; }

        /// <summary>
        /// Gets the symbol for the user weight unit.
        /// </summary>
        [Browsable(false)]
        string WeightUnitSymbol { get; }

        /// <summary>
        /// Gets the symbol for the user weight to immerse unit.
        /// </summary>
        [Browsable(false)]
        string WeightToImmerseUnitSymbol { get; }

        /// <summary>
        /// Gets the symbol for the user moment unit.
        /// </summary>
        [Browsable(false)]
        string MomentUnitSymbol { get; }

        /// <summary>
        /// Gets the symbol for the user moment to trim unit.
        /// </summary>
        [Browsable(false)]
        string MomentToTrimUnitSymbol { get; }

        /// <summary>
        /// Gets the symbol for the user plane angle unit.
        /// </summary>
        [Browsable(false)]
        string PlaneAngleUnitSymbol { get; }

        /// <summary>
        /// Gets the symbol for the user mass density unit.
        /// </summary>
        [Browsable(false)]
        string MassDensityUnitSymbol { get; }

        /// <summary>Gets a display string for the type of hydrostatics.</summary>
        string DisplacerFluidType { get; }

        /// <summary>
        /// Gets the fluid density.
        /// </summary>
        [Browsable(false)]
        [Unit("mass density")]
        [DisplayName("Fluid Density")]
        double FluidDensity { get; }

        /// <summary>
        /// Gets the center of buoyancy.
        /// </summary>
        [Unit("length")]
        [DisplayName("Center of Buoyancy")]
        Point3DVal CenterOfBuoyancy { get; }

        /// <summary>
        /// Gets the center of flotation.
        /// </summary>
        [Unit("length")]
        [DisplayName("Center of Flotation")]
        Point3DVal CenterOfFlotation { get; }

        /// <summary>
        /// Gets the weight displacement.
        /// </summary>
        [Unit("weight")]
        double Displacement { get; }

        /// <summary>
        /// Gets the transform from (rotated) 1-centered to zero origin point, if known.
        /// </summary>
        [Unit("length")]
        IAxis2Placement Placement { get; }

        /// <summary>
        /// Gets the vertical center of gravity.
        /// </summary>
        [Unit("length")]
        double VCG { get; }

        /// <summary>
        /// Gets the center of mass of the displacer.
        /// </summary>
        [Unit("length")]
        Point3DVal CenterOfMass { get; }

        /// <summary>
        /// Gets the transverse metacentric height.
        /// </summary>
        [Unit("length")]
        [DisplayName("GMt")]
        double TransverseGM { get; }

        /// <summary>
        /// Gets the transverse free surface correction.
        /// </summary>
        [Unit("length")]
        [DisplayName("FScorrT")]
        double TransverseFreeSurfaceCorrection { get; }

        /// <summary>
        /// Gets the longitudinal metacentric height.
        /// </summary>
        [Unit("length")]
        [DisplayName("GMl")]
        double LongitudinalGM { get; }

        /// <summary>
        /// Gets the longitudinal free surface correction.
        /// </summary>
        [Unit("length")]
        [DisplayName("FScorrL")]
        double LongitudinalFreeSurfaceCorrection { get; }

        /// <summary>
        /// Gets the transverse metacenter.
        /// </summary>
        [Unit("length")]
        [DisplayName("Mt")]
        double TransverseMetacenter { get; }

        /// <summary>
        /// Gets the longitudinal metacenter.
        /// </summary>
        [Unit("length")]
        [DisplayName("Ml")]
        double LongitudinalMetacenter { get; }

        /// <summary>
        /// Gets the moment to trim 1 inch.
        /// </summary>
        [DisplayName("Moment to TrimVar")]
        double MomentToTrim { get; }

        /// <summary>
        /// Gets the weight to immerse 1 inch.
        /// </summary>
        [DisplayName("Weight to Immerse")]
        double WeightToImmerse { get; }

        /// <summary>
        /// Gets the zero trim and list heave value.
        /// </summary>
        [Browsable(false)]
        double HeaveBoundaryConditionValue { get; }

        /// <summary>
        /// Gets the zero trim and list heave name.
        /// </summary>
        [Browsable(false)]
        string HeaveBoundaryConditionName { get; }

        /// <summary>
        /// Gets the zero trim and list heave unit.
        /// </summary>
        [Browsable(false)]
        string HeaveBoundaryConditionUnit { get; }

        /// <summary>
        /// Gets the zero heave and list value.
        /// </summary>
        [Browsable(false)]
        double ListBoundaryConditionValue { get; }

        /// <summary>
        /// Gets the zero heave and list name.
        /// </summary>
        [Browsable(false)]
        string ListBoundaryConditionName { get; }

        /// <summary>
        /// Gets the zero heave and list unit.
        /// </summary>
        [Browsable(false)]
        string ListBoundaryConditionUnit { get; }

        /// <summary>
        /// Gets the zero heave and trim value.
        /// </summary>
        [Browsable(false)]
        double TrimBoundaryConditionValue { get; }

        /// <summary>
        /// Gets the zero heave and trim name.
        /// </summary>
        [Browsable(false)]
        string TrimBoundaryConditionName { get; }

        /// <summary>
        /// Gets the zero heave and trim unit.
        /// </summary>
        [Browsable(false)]
        string TrimBoundaryConditionUnit { get; }

        /// <summary>
        /// Gets the waterplane area.
        /// </summary>
        [Unit("area")]
        [DisplayName("Awp")]
        double WaterplaneArea { get; }

        /// <summary>
        /// Gets the waterplane inertia.
        /// </summary>
        [Unit("inertia")]
        [DisplayName("Iwp")]
        Vector3DVal WaterplaneInertia { get; }

        /// <summary>
        /// Gets the wetted surface area.
        /// </summary>
        [Unit("area")]
        [DisplayName("Wetted Surface")]
        double WetArea { get; }

        /// <summary>
        /// Gets the longitudinal center of buoyancy from the placement origin.
        /// </summary>
        [Unit("length")]
        double LCB { get; }

        /// <summary>
        /// Gets the transverse center of buoyancy from the placement origin.
        /// </summary>
        [Unit("length")]
        double TCB { get; }

        /// <summary>
        /// Gets the vertical center of buoyancy from the placement origin.
        /// </summary>
        [Unit("length")]
        double VCB { get; }

        /// <summary>
        /// Gets the transverse inertia of the waterplane w.r.t. the placement origin.
        /// </summary>
        [Unit("inertia")]
        double It { get; }

        /// <summary>
        /// Gets the longitudinal inertia of the waterplane w.r.t. the placement origin.
        /// </summary>
        [Unit("inertia")]
        double Il { get; }

        /// <summary>
        /// Gets the transverse metacentric radius.
        /// </summary>
        [Unit("length")]
        double BMt { get; }

        /// <summary>
        /// Gets the longitudinal metacentric radius.
        /// </summary>
        [Unit("length")]
        double BMl { get; }

        /// <summary>
        /// Gets the list angle.
        /// </summary>
        [Unit("plane angle")]
        double List { get; }

        /// <summary>
        /// Gets the trim angle.
        /// </summary>
        [Unit("plane angle")]
        double Trim { get; }

        /// <summary>
        /// Gets the sinkage from the nominal waterline.
        /// </summary>
        [Unit("length")]
        double Sinkage { get; }

        /// <summary>
        /// Gets the overall length of the hull.
        /// </summary>
        [Unit("length")]
        double Loa { get; }

        /// <summary>
        /// Gets the overall breadth of the hull.
        /// </summary>
        [Unit("length")]
        double Boa { get; }

        /// <summary>
        /// Gets the overall depth of the hull.
        /// </summary>
        [Unit("length")]
        double Depth { get; }

        /// <summary>
        /// Gets the waterline length of the hull.
        /// </summary>
        [Unit("length")]
        double Lwl { get; }

        /// <summary>
        /// Gets the breadth of the hull at the waterline.
        /// </summary>
        [Unit("length")]
        double Bwl { get; }

        /// <summary>
        /// Gets the mean draft of the hull.
        /// </summary>
        [Unit("length")]
        double Draft { get; }

        /// <summary>
        /// Gets the volume displacement of the hull.
        /// </summary>
        [Unit("volume")]
        double Volume { get; }

        /// <summary>
        /// Gets the longitudinal center of flotation.
        /// </summary>
        [Unit("length")]
        double LCF { get; }

        /// <summary>
        /// Gets the transverse center of flotation.
        /// </summary>
        [Unit("length")]
        double TCF { get; }

        /// <summary>
        /// Gets the vertical center of flotation.
        /// </summary>
        [Unit("length")]
        double VCF { get; }

        /// <summary>
        /// Gets Ax, max beam cross-section area.
        /// </summary>
        [Unit("area")]
        double Ax { get; }

        /// <summary>
        /// Gets XAx, the longitudinal position of Ax (+ aft).
        /// </summary>
        [Unit("length")]
        double XAx { get; }

        /// <summary>
        /// Gets the current environmental time as a result of dynamic hydrostatics.
        /// </summary>
        DateTime When { get; }

        /// <summary>
        /// Gets the transverse righting arm per GZ = BZsinPhi - GYcosPhi.
        /// </summary>
        [Unit("length")]
        [DisplayName("Transverse Righting Arm")]
        double TransverseRightingArm { get; }

        /// <summary>
        /// Gets the transverse righting moment per weight times transverse righting arm.
        /// </summary>
        [Unit("moment")]
        [DisplayName("Transverse Righting Moment")]
        double TransverseRightingMoment { get; }

        /// <summary>
        /// Gets the longitudinal righting arm.
        /// </summary>
        [Unit("length")]
        [DisplayName("Longitudinal Righting Arm")]
        double LongitudinalRightingArm { get; }

        /// <summary>Gets the block coefficient (ratio of displacement to Lwl*Bwl*Draft).</summary>
        double Cb { get; }

        /// <summary>Gets the waterplane coefficient.</summary>
        double Cwp { get; }

        /// <summary>Gets the wetted surface coefficient.</summary>
        double Cws { get; }

        /// <summary>Gets the prismatic coefficient (or the ratio of volume displacement volume to the product of Lwl, amidships area and Bwl).</summary>
        double Cp { get; }

        /// <summary>Gets the volume prismatic coefficient for waterlength.</summary>
        double Cvp { get; }

        /// <summary>Gets the midship section or Max-beam coefficient (or the ratio of Ax to the product of the breadth and draft of hull at Ax).</summary>
        double Cx { get; }

        /// <summary>Compute the displacement-length ratio.</summary>
        [DisplayName("Displacement-Length Ratio")]
        double DLRatio { get; }

        /// <summary>Computes LCB/Lwl assuming zero longitudinal placement.</summary>
        [DisplayName("FB/Lwl")]
        double LCB_Lwl { get; }

        /// <summary>Computes LCF/Lwl assuming zero longitudinal placement.</summary>
        [DisplayName("FF/Lwl")]
        double LCF_Lwl { get; }

        /// <summary>A formatted string presenting the result type for the object.</summary>
        [Browsable(false)]
        string ResultTypeString { get; }

        /// <summary>
        /// Gets a value indicating whether or not the hull is to have the geometry mirrored.
        /// </summary>
        bool MirrorGeometry { get; }

        /// <summary>Gets the collection of station data.</summary>
        IList<StationData> StationData { get; }

        /// <summary>
        /// Gets a 3d extent representing the bounds of the project.
        /// </summary>
        Extent3d MaxExtent { get; }

        /// <summary>
        /// Gets a 3d extent representing the bounds of wet part of the project.
        /// </summary>
        Extent3d WetExtent { get; }

        /// <summary>
        /// Gets a 3d extent representing the bounds of the waterplane of the project.
        /// </summary>
        Extent3d WaterplaneExtent { get; }
    }
}
