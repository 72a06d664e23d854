using FenleLio.Framework;

namespace FenleLio.ProductModel
{
    /// <summary>
    /// Represents a vector-valued prescribed ordinary differential equation function, each output of which
    /// is a <see cref="V:IODEFunction" />.
    /// </summary>
    public interface IPrescribedODEFunction : IPersistable
    {
        /// <summary>
        /// Evaluates the function rates.
        /// </summary>
        /// <param name="t">The time.</param>
        /// <param name="firstDerivatives">The first derivatives of the functions.</param>
        /// <returns>
        /// The evaluated rate of the function at the given time.
        /// </returns>
        IList<double> EvaluateRates(double t, out IList<double> firstDerivatives);

        /// <summary>
        /// Gets or sets the <see cref="V:IODEFunction" /> at the specified index.
        /// </summary>
        /// <value>
        /// The <see cref="V:IODEFunction" /> at the specified index.
        /// </value>
        /// <param name="i">The index.</param>
        /// <returns>
        /// The <see cref="V:IODEFunction" /> at the given index.
        /// </returns>
        IODEFunction this[int i] { get; set; }

        /// <summary>
        /// Gets the number of components.
        /// </summary>
        /// <value>
        /// The length.
        /// </value>
        int Length { get; }
    }
}
