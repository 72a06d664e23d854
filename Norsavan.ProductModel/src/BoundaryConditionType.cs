namespace Norsavan.ProductModel
{
    /// <summary>
    /// Different boundary condition types.
    /// </summary>
    public enum BoundaryConditionType : int
    {
        /// <summary>
        /// Values start at 1, so a default of 0 matches no member.
        /// </summary>
        Dirichlet = 1,
        Neumann = 2
    }
}
