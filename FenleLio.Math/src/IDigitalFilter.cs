using System.Collections.Generic;

namespace FenleLio.Math
{
    /// <summary>
    /// The wrapper of the filter interface
    /// </summary>
    public interface IDigitalFilter
    {
        /// <summary>
        /// The filter invocation method.
        /// </summary>
        /// <param name="x">The new data value.</param>
        /// <returns>The target value (y).</returns>
        IList<double> Filter(IList<double> x);
    }
}
