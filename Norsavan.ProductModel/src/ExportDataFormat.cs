namespace Norsavan.ProductModel
{
    /// <summary>
    /// Check list of pre-canned data files to be exported and also available
    /// to support core and graftable curve editors.
    /// </summary>
    public enum ExportDataFormat : int
    {
        /// <summary>
        /// A selection of export formats; None is the default.
        /// </summary>
        None = 0,
        All = 1,
        StandardColumn = 2,
        StandardRow = 3,
        Tecplot = 4,
        Vtk = 5
    }
}
