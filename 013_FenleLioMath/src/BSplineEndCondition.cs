namespace FenleLio.Math
{
    /// <summary>
    /// Options for end conditions when creating a B-Spline
    /// </summary>
    public enum BSplineEndCondition
    {
        /// <summary>
        /// No end conditions. Must specify whole knot vector.
        /// </summary>
        None, 
        /// <summary>
        /// Add some zero knots and calculate derivative to provide new point that matches start or end derivative slope
        /// </summary>
        Slope, 
        /// <summary>
        /// Add some zero and 1 knots and force weight at that point to zero to 
        /// have no affect on the rest of the fit.
        /// </summary>
        Natural
    }
}
