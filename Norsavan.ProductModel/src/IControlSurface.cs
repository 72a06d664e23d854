using System;

using FenleLio.Framework;
using FenleLio.Geometry;
using FenleLio.ProductModel;

namespace Norsavan.ProductModel
{
    /// <summary>
    /// External surface that is attached to a ship to provide a stabilizing means or control the platform motion.
    /// </summary>
    /// <remarks>This design is left-handed with +X port to starboard, +Y aft to forward, +Z up.</remarks>
    public interface IControlSurface : IComponent, IGeometry, IAttributedPersistable, IGeometryID, IMass
    {
        #region Public Properties

        /// <summary>
        /// Optional, the control used to specify the transverse angle between the appendage and the lateral plane, or
        /// zero if the appendage sits in the vertical plane.
        /// </summary>
        IControl ShaftAngleControl { get; }

        /// <summary>
        /// The finite-difference discretization for the analysis.
        /// </summary>
        AnalysisMesh AnalysisMesh { get; }

        /// <summary>
        /// The full projected planform area
        /// </summary>
        double PlanformArea { get; }

        /// <summary>
        /// The fixed portion of the projected area
        /// </summary>
        double FixedPlanformArea { get; }

        /// <summary>
        /// Computes the ratio of the area of the control surface that is immersed in the specified environment.
        /// </summary>
        /// <param name="environment">The current wave environment</param>
        /// <param name="controlSurfaceToWorld">The orientation of the body that the control surface is mounted on</param>
        /// <param name="worldVelocityPoint">Returns the transformation of <see cref="LocalVelocityPoint"/> into world coordinates based
        /// on the transform \c bodyToWorld.</param>
        double AreaSubmergedRatio(IWaveSystem environment, IAxis2Placement controlSurfaceToWorld, out Point3DVal worldVelocityPoint);

        /// <summary>
        /// Specifies how the span of the control surface geometry is defined.
        /// </summary>
        /// <remarks>
        /// When set to <c>WettedInterface</c>, the span is defined by the outermost point of the control surface along the
        /// span axis, regardless of whether or not it's wetted.  When set to <c>IntactWaterLine</c>, the span is defined
        /// by the first wetted point along the span axis (stepping outward).  Generally, the latter is the more accurate
        /// representation of a control surface.
        /// </remarks>
        ControlSurfaceTipType TipType { get; set; }

        /// <summary>
        /// The chord of the foil section where it interfaces with the body.
        /// </summary>
        double RootChord { get; set; }

        /// <summary>
        /// The chord of the section at the tip of the foil.
        /// </summary>
        double TipChord { get; set; }

        /// <summary>
        /// Separation of the foil from the FrameLine of its owning body.
        /// </summary>
        double StoolHeight { get; set; }

        /// <summary>
        /// The length of the surface, measured from root to tip.
        /// </summary>
        /// <remarks>
        /// The semi-span used for analysis purposes is depends on the value of <see cref="TipType"/>.
        /// </remarks>
        double Span { get; set; }

        /// <summary>
        /// The sweep angle of the quarter chord.
        /// </summary>
        double SweepAngle { get; set; }

        /// <summary>
        /// Gets the quarter-chord point at the root of the foil interface.
        /// </summary>
        Point3DVal RootQuarterChordPoint { get; }

        /// <summary>
        /// Gets the quarter-chord point at the tip of the foil interface.
        /// </summary>
        Point3DVal TipQuarterChordPoint { get; }

        /// <summary>
        /// Gets the quarter-chord point at the midpoint of the foil interface.
        /// </summary>
        Point3DVal QuarterChordMidspanPoint { get; }

        #endregion Public Properties

        #region Public Methods

        /// <summary>
        /// Returns the angle of attack beyond which the foil is treated as stalled.
        /// </summary>
        double StallAngle();

        #endregion Public Methods

        #region Calculations

        /// <summary>
        /// Aspect ratio used in the lift calculations, which depends on the span chosen by TipType.
        /// </summary>
        double EffectiveAspectRatio { get; }

        /// <summary>
        /// Computes the lift slope coefficient of a set of foils
        /// </summary>
        /// <param name="reynoldsNumber">The Reynolds Number at which to compute.</param>
        /// <param name="factorK">The conversion factor between normal force coefficient and drag.</param>
        /// <returns>The lift Slope.</returns>
        double LiftSlopeCoefficient(double reynoldsNumber, out double factorK);

        /// <summary>
        /// Computes the drag coefficient due to cross-flow effects
        /// </summary>
        /// <returns>The cross-flow drag coefficient.</returns>
        double CrossFlowDragCoefficient();

        #endregion Lift and Drag Calculations

        /// <summary>
        /// Drag coefficient at zero lift, added to the lift-induced and cross-flow drag terms.
        /// </summary>
        double MinimumDragCoefficient { get; set; }

        double NormalForceCoefficient { get; set; }

        double GammaWindward { get; set; }

        double GammaLeeward { get; set; }

        /// <summary>
        /// Multiplier applied to the deflection angle to give the effective angle seen by the flow.
        /// </summary>
        double EffectiveDeltaMultiplier { get; }

        /// <summary>
        /// Point at which the resultant hydrodynamic force is applied when computing moments.
        /// </summary>
        Point3DVal CenterOfPressure { get; }

        /// <summary>
        /// Toe angle about the vertical axis, measured in the left-handed frame described above.
        /// </summary>
        double ToeAngle { get; set; }
    }
}
