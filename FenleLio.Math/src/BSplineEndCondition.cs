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
        Natural,
        /// <summary>
        /// Names part 003's callers use. Default sets no condition (as None); Zero1p and Flat
        /// make the first derivative zero at that end; Best makes the second derivative zero (as
        /// Natural), which gives the smoothest end.
        /// </summary>
        Default = None,
        Zero1p = 3,
        Flat = 4,
        Best = Natural
    }
}
