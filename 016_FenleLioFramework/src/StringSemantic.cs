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
        TaxonFullName
    }
}
