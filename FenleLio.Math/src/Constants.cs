namespace FenleLio.Math
{
    /// <summary>
    /// Mathematical constants.
    /// </summary>
    public static class Constants
    {
        /// <summary>
        /// Two Pi, one turn in radians.
        /// </summary>
        public const double TwoPi = 2.0 * System.Math.PI;
    }
}
