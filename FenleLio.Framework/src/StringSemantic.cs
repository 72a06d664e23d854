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
        File = Filename,
        /// <summary>A file name; same as Filename.</summary>
        FileName = Filename,
        /// <summary>A directory name; same as Directory.</summary>
        DirectoryName = Directory,
        /// <summary>A taxon, picked in the taxonomy tree; same as TaxonFullName.</summary>
        Taxon = TaxonFullName,
        /// <summary>A taxon shown in the taxonomy tree; same as TaxonFullName.</summary>
        InTree = TaxonFullName,
        /// <summary>A regular expression.</summary>
        Regex = TaxonFullName + 1
    }
}
