namespace Norsavan.ProductModel
{
    /// <summary>
    ///     Specifies how Wheeler stretching is to be applied to vehicle station hulls for static loads evaluations.
    /// </summary>
    public enum WheelerStretchingType
    {
        /// <summary>
        ///     No Wheeler stretching is to be applied.
        /// </summary>
        None = 0,

        /// <summary>
        ///     Wheeler stretching is applied to the station, pressure, and shear distributions.
        /// </summary>
        All = 1,

        /// <summary>
        ///     Wheeler stretching is applied to the true hydrostatic pressure only.
        /// </summary>
        PressureOnly = 2
    }
}
