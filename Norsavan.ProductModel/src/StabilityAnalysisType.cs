using System.ComponentModel;

namespace Norsavan.ProductModel
{
    /// <summary>
    ///     The different types of analyses that may be performed on a ship.
    /// </summary>
    public enum StabilityAnalysisType
    {
        /// <summary>
        ///     The ship is in a condition of equilibrium at the specified upright angle of heel.
        /// </summary>
        [Description("Equilibrium Hydrostatic Analysis")]
        UprightHydrostatics,

        /// <summary>
        ///     The ship is in a condition of equilibrium at the specified upright angle of heel and shifted roll angle.
        /// </summary>
        [Description("Equilibrium Stability Analysis with Righting Arm")]
        RightingArmCurve,

        /// <summary>
        ///     Determines if the ship meets customizable stability criteria.
        /// </summary>
        [Description("Stability Criteria Evaluation")]
        CriteriaEvaluation,

        /// <summary>
        ///     Determines the maximum allowable damaged length of the ship at ever x-location of consideration.
        /// </summary>
        [Description("Floodable Length Analysis")]
        FloodableLengths,

        /// <summary>
        ///     Determines the shear forces and bending moments along the length of the ship.
        /// </summary>
        [Description("Longitudinal Strength Analysis")]
        LongitudinalStrength,

        /// <summary>
        ///     Determines the GZ vs Displacement relationship as a function of angle of heel.
        /// </summary>
        [Description("Cross Curves of Stability Analysis")]
        StabilityCrossCurves,

        /// <summary>
        ///     Determines the VCG where the ship would no longer be stable for each displacement.
        /// </summary>
        [Description("Maximum Allowable VCG Stability Analysis")]
        MaxVCG,

        /// <summary>
        ///     Determines the capacities of all the listed tanks.
        /// </summary>
        [Description("Tank Capacities Analysis")]
        TankCapacities,

        /// <summary>
        /// Values here are implicit, so Launching is 8. Inserting a member anywhere above renumbers
        /// this one and every member after it. The Description text is the label that readers of
        /// the attribute get, not the member name.
        /// </summary>
        [Description("Ship Launching Analysis")]
        Launching,

        /// <summary>
        /// Inclining is 9 by the same implicit numbering, and it carries a Description like every
        /// other member.
        /// </summary>
        [Description("Ship Inclining Analysis")]
        Inclining,

        /// <summary>
        /// Salvage is 10, and CurvesOfForm after it is 11, the highest value.
        /// </summary>
        [Description("Ship Salvage Analysis")]
        Salvage,

        /// <summary>
        ///     Determines the hydrostatic characteristics of the ship form at a single draft value.
        /// </summary>
        [Description("Hydrostatic Curves Of Form Analysis")]
        CurvesOfForm
    }
}
