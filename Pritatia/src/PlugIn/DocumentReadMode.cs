namespace Pritatia.PlugIn
{
    /// <summary>
    /// How document data is being read: into a newly opened document or imported into the open one.
    /// </summary>
    public enum DocumentReadMode
    {
        No,
        Open,
        Import,

        /// <summary>Same as <see cref="Open"/>.</summary>
        Read = Open
    }
}
