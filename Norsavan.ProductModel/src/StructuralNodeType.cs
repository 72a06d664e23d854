namespace Norsavan.ProductModel
{
    /// <summary>
    ///     Specifies the manner by which the node should be handled when waterline evolution occurs.
    /// </summary>
    public enum StructuralNodeType
    {
        /// <summary>
        ///     A hydrodynamic node that behaves like a typical structural node, but is projected to the waterline.
        /// </summary>
        Node = 0,

        /// <summary>
        ///     Behaves like a structural node, but vertical offsets are fixed relative to the waterline.
        /// </summary>
        NodeWet = 1
    }
}
