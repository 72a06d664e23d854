namespace Norsavan.ProductModel
{
    /// <summary>
    /// Chooses how the beam-draft ratio is obtained.
    /// </summary>
    public enum BeamDraftRatioMethod : int
    {
        BeamDraft,
        EquivalentArea,
        /// <summary>
        /// The name the callers use for BeamDraft.
        /// </summary>
        RegularBeamDraft = BeamDraft
    }
}
