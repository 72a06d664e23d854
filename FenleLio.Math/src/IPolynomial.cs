using System;
using System.Collections.Generic;

namespace FenleLio.Math
{
    /// <summary>
    /// Abstraction of a polyomial function.
    /// </summary>
    public interface IPolynomial: IFunction<double, double>
    {
        /// <summary>
        /// Fit a pre-sorted list of independent and dependent variables.
        /// <example>
        /// input(0) &lt;= input(1) &lt;= input(2) &lt;= ...
        /// </example>
        /// </summary>
        /// <param name="input">Independant variable List</param>
        /// <param name="output">Dependant variable List</param>
        void Fit(IList<double> input, IList<double> output);     // Step 1, find the best coefficients

        int Degree { get; }  // polynomial degree
        int Order { get; }
        /// <summary>
        /// Settable, so a polynomial can be given coefficients without calling Fit.
        /// </summary>
        IList<double> Coefficients { get; set;}  // to allow different implementations
    }
}
