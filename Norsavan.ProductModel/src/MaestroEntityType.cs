namespace Norsavan.ProductModel
{
    /// <summary>
    /// Node or Element?
    /// </summary>
    /// <remarks>
    /// Only used by FewDofsHydroMath
    /// </remarks>
    public enum MaestroEntityType
    {
        /// <summary>
        /// Classifies model entities as nodes or elements, wet or dry.
        /// </summary>
        Unknown = 0,
        Node = 1,
        WetNode = 2,
        Element = 3,
        WetElement = 4
    }
}
