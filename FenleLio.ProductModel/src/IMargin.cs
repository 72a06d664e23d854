using FenleLio.Framework;

namespace FenleLio.ProductModel
{
    /// <summary>
    /// Represents elements of model fidelity assessment for a design margin.
    /// </summary>
    public interface IMargin : IPersistable
    {
        /// <summary>
        /// Gets the factor of safety.
        /// </summary>
        /// <value>
        /// The factor of safety.
        /// </value>
        double Margin { get; }

        /// <summary>
        /// Evaluates the margin for the given base value (including the present margin).
        /// </summary>
        /// <param name="baseValue">The base value.</param>
        /// <returns>The result of the margin evaluation.</returns>
        double EvaluateMargin(double baseValue);

        /// <summary>
        /// Evaluates this margin of the given base value.
        /// </summary>
        /// <param name="baseValue">The base value.</param>
        /// <returns>The result of the margin evaluation.</returns>
        double Evaluate(double baseValue);
    }
}
