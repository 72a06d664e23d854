using ProtoBuf;

namespace FenleLio.Framework
{
    /// <summary>
    /// A class that wraps up a single enumeration value to provide
    /// control over whether an object is changeable or not.
    /// </summary>
    [ProtoContract]
    [ProtoContractSubclassFieldID(2)]
    public sealed class Mutability
    {
        // ============================================================
        /// <summary>
        /// Private constructor for just protobuf-net deserialization
        /// </summary>
        // ------------------------------------------------------------
        private Mutability() { }

        // ============================================================
        /// <summary>
        /// Constructor. Defaults to Mutable, but takes an argument if you
        /// prefer to be explicit.
        /// </summary>
        // ------------------------------------------------------------
        public Mutability(MutabilityState state = MutabilityState.Mutable) { _mutabilityState = state; }

        // ============================================================
        /// <summary>
        /// Is Mutability in the Immutable state?
        /// </summary>
        // ------------------------------------------------------------
        public bool IsImmutable => _mutabilityState == MutabilityState.Immutable;

        // ============================================================
        /// <summary>
        /// Is Mutability in the Mutable state?
        /// </summary>
        // ------------------------------------------------------------
        public bool IsMutable => _mutabilityState == MutabilityState.Mutable;

        // ============================================================
        /// <summary>
        /// What's the state?
        /// </summary>
        // ------------------------------------------------------------
        public MutabilityState State => _mutabilityState;

        /// <summary>
        /// The field number must stay 101 for data already serialized with protobuf-net to load.
        /// </summary>
        [ProtoMember(101)]
        private MutabilityState _mutabilityState;
    }

    // ============================================================
    /// <summary>
    /// Extension to objects providing IImmutable, which consumers
    /// use to know whether an object is mutable.
    /// </summary>
    // ------------------------------------------------------------
    public static class MutabilityHelpers
    {
        // ============================================================
        /// <summary>
        /// Is this object immutable?
        /// </summary>
        // ------------------------------------------------------------
        public static bool IsImmutable(this IImmutable obj) => obj.Mutability.IsImmutable;

        // ============================================================
        /// <summary>
        /// Is this object mutable?
        /// </summary>
        // ------------------------------------------------------------
        public static bool IsMutable(this IImmutable obj) => obj.Mutability.IsMutable;
    }
}
