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
        ExOr = 3
    }
}
