namespace FenleLio.Math
{
    /// <summary>
    /// Abstraction of a single-input function.
    /// </summary>
    public interface IFunction<TArgument, TValue>
    {
        /// <summary>
        /// Evaluate the function.
        /// </summary>
        /// <param name="arg">Value to evaluate</param>
        /// <returns>Result of evaluation</returns>
        /// <error>Arg is outside allowed bounds.</error>
        TValue Evaluate(TArgument arg);
        /// <summary>
        /// lower bound
        /// </summary>
        TArgument LowerBound { get; }
        /// <summary>
        /// upper bound
        /// </summary>
        TArgument UpperBound { get; }
    }
}
