namespace FenleLio.Math
{
    /// <summary>
    /// Wrapper for normally used continuous math distributions used for statistics.
    /// </summary>
    public interface IContinuousDistribution : IFunction<double, double>
    {
        /// <summary>
        /// Same as WindowDensity
        /// </summary>
        double M0 { get; }
        /// <summary>
        /// Integration over function of x
        /// </summary>
        double M1 { get; }
        /// <summary>
        /// Integration over function of x, x, ...
        /// </summary>
        double M2 { get; }
    }
}
