namespace FenleLio.Framework
{
    /// <summary>
    /// Combining operator for logical operations.
    /// </summary>
    public enum LogicalOperator
    {
        Null = 0,
        Add = 1,
        Or = 2,
        ExOr = 3,

        /// <summary>
        /// The names CompositeRestriction uses; NXOR is true when both sides agree.
        /// </summary>
        AND = Add,
        OR = Or,
        XOR = ExOr,
        NXOR = 4
    }
}
