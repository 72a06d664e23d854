namespace Norsavan.ProductModel
{
    /// <summary>
    ///     Specifies well the trajectory of the contour passes all the way around the hull; partially around the hull; is entirely
    ///     under the hull; or represents something strange and probably an error.
    /// </summary>
    public enum WetContourType
    {
        /// <summary>
        /// Unknown is 0, the default for an unset value, and it is distinct from Degenerate.
        /// </summary>
        Unknown,
        FullyImmersed,
        PartiallyImmersed,
        FluidFilled,
        Degenerate
    }
}
