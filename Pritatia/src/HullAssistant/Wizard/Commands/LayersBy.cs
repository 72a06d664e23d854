namespace Pritatia.HullAssistant.Wizard.Commands
{
    /// <summary>
    /// Where new section curves go: on new layers named after their section type, or on
    /// sub-layers (named with a prefix) of an existing layer.
    /// </summary>
    public enum LayersBy
    {
        Newbuild,
        Existing,

        /// <summary>Same as <see cref="Newbuild"/>: one new layer per section type.</summary>
        LayerByType = Newbuild
    }
}
