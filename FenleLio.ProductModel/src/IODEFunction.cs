using FenleLio.Framework;
using FenleLio.Math;

namespace FenleLio.ProductModel
{
    /// <summary>
    /// Represents a prescribed first-order ordinary differential equation function of a single independent variable.
    /// </summary>
    public interface IODEFunction : IFunction<double, double>, IPersistable
    {
        /// <summary>
        /// Evaluates the ordinary differential equation function at the given time.
        /// </summary>
        /// <param name="time">The time.</param>
        /// <param name="firstDerivative">An output that provides the first derivative of the function at the given time.</param>
        /// <param name="integralFrom0">An output that provides the integral of the function from time 0 to the given time.</param>
        /// <returns>The function evaluated at the given independent variable.</returns>
        double Evaluate(double time, out double firstDerivative, out double integralFrom0);
    }
}
