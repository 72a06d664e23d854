namespace Pritatia.Utilities
{
    /// <summary>
    /// Shared definitions of the plug-in.
    /// </summary>
    public static class OrcaDefs
    {
        /// <summary>
        /// The order hydrostatics results are reported in.
        /// </summary>
        public enum SortBy
        {
            DoNotSort,
            ByModel,
            ByCondition,
            ByDisplacement,
            ByHeelAngle,

            /// <summary>Same as <see cref="DoNotSort"/>.</summary>
            NormalSlip = DoNotSort,

            /// <summary>Same as <see cref="DoNotSort"/>: plain hydrostatics keep the order computed.</summary>
            Hydrostatics = DoNotSort
        }
    }
}
