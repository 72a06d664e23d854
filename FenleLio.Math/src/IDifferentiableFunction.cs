using System.Collections.Generic;

namespace FenleLio.Math
{
    /// <summary>
    /// A differentiable function y = f(x) and y' = df/dx
    /// </summary>
    public interface IDifferentiableFunction
    {
        /// <summary>
        /// Gets the state variable descriptors.
        /// </summary>
        /// <value>The state variable descriptors.</value>
        IList<IStateVariableDescriptor> StateVariableDescriptors
        {
            // The property cannot be reassigned through this interface. Whether the list itself
            // can change depends on the implementation.
            get;
        }

        /// <summary>
        /// Computes the value of y = f(x) and partialDerivatives = df/dx
        /// </summary>
        /// <param name="state">Value of x</param>
        /// <param name="partialDerivatives">Partial derivatives df/dx</param>
        /// <returns>y</returns>
        double Evaluate(IList<double> state, IList<double> partialDerivatives);
    }
}
