namespace FenleLio.Framework
{
    /// <summary>
    /// Tells what a string holds, such as a file name or a taxon full name.
    /// </summary>
    public enum StringSemantic
    {
        None,
        Filename,
        Directory,
        Database,
        TaxonFullName,
        /// <summary>A file path; same as Filename.</summary>
        FilePath = Filename,
        /// <summary>A file; same as Filename.</summary>
        File = Filename
    }
}
