namespace Pritatia.HullAssistant.Wizard.Commands
{
    /// <summary>
    /// Which halves of the hull a hull assistant builds, and whether it closes them into a solid.
    /// </summary>
    public enum GeometryCreationOption
    {
        CreateStbdHull,
        CreatePortHull,
        CreateStbdAll,
        CreatePortAll,
        CreateSolid,
        All,

        /// <summary>Both halves; same as <see cref="All"/>.</summary>
        Both = All
    }
}
