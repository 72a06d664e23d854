namespace FenleLio.Framework
{
    /// <summary>
    /// The two mutability states.
    /// </summary>
    public enum MutabilityState
    {
        Mutable = 0,
        Immutable = 1,

        /// <summary>
        /// The state of a catalog original: immutable.
        /// </summary>
        Original = Immutable
    }
}
