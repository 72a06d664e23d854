namespace FenleLio.Framework
{
    /// <summary>
    /// The two mutability states.
    /// </summary>
    public enum MutabilityState
    {
        Mutable = 0,
        Immutable = 1
    }
}
