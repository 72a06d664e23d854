namespace FenleLio.Math
{
    /// <summary>
    /// Describes which tail(s) to access.
    /// </summary>
    /// <seealso cref="ICDFInverse"/>
    public enum HypothesesType : int
    {
        /// <summary>
        /// Two-tailed version.
        /// </summary>
        TwoTailed = 0,
        /// <summary>
        /// Left tail.
        /// </summary>
        LeftTailed = 1,
        /// <summary>
        /// Right tail.
        /// </summary>
        RightTailed = 2
    }
}
