namespace Norsavan.ProductModel
{
    /// <summary>
    /// Evaluates the cross-flow drag coefficient for a beam-draft ratio.
    /// </summary>
    /// <param name="beamDraftRatio">The beam-draft ratio at the station.</param>
    /// <returns>The drag coefficient.</returns>
    public delegate double CrossFlowDragCoefficientEvaluator(double beamDraftRatio);
}
