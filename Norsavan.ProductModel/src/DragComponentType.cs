namespace Norsavan.ProductModel
{
    /// <summary>
    /// Specifies which parts of the crossflow calculation are displayed by <see cref="CrossFlowDragResults.CrossFlowCalculationStep"/>.
    /// </summary>
    enum DragComponentType : int
    {
        /// <summary>
        /// The drag itself, shown on its own.
        /// </summary>
        Resistance = 0,
        /// <summary>
        /// <see cref="CrossFlowDragCoefficientEvaluator">The Cd operator</see> applied to the beam-draft ratio
        /// at the station.
        /// </summary>
        Coefficient = 1,
        /// <summary>
        /// Resistance and coefficient both shown; this is not a flag combination.
        /// </summary>
        Both = 2
    }
}
