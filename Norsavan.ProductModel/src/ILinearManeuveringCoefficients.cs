using System;
using System.Collections.Generic;
using System.ComponentModel;
using FenleLio.Framework;
using FenleLio.Framework.Business;
using FenleLio.ProductModel;

namespace Norsavan.ProductModel
{
    /// <summary>
    /// Describes the linear model of maneuvering coefficients for a full hull form.
    /// </summary>
    [TypeConverter(typeof(ILinearManeuveringCoefficientsConverter))]
    public interface ILinearManeuveringCoefficients : IPersistable, IFenleLioSerializable, IImmutable, IEquatable<ILinearManeuveringCoefficients>
    {
        #region Properties

        /// <summary>Gets the collection of Froude numbers at which coefficients are defined.</summary>
        IList<double> Fn { get; }

        #endregion Properties

        #region Methods

        /// <summary>Retrieves the list of coefficients for the specified motion term.</summary>
        /// <param name="term">The motion term to retrieve coefficients for.</param>
        /// <returns>The list of coefficients corresponding to the Froude number values.</returns>
        IList<double> GetCoefs(LinearManeuveringCoefficients.Terms term);

        /// <summary>Interpolates a value of the specified coefficient for the specified Froude number.</summary>
        /// <param name="term">The motion term to evaluate.</param>
        /// <param name="fn">The Froude number value to evaluate at.</param>
        /// <returns>The interpolated coefficient value.</returns>
        double Evaluate(LinearManeuveringCoefficients.Terms term, double fn);

        /// <summary>Gets the value of the specified option, or NaN if not set.</summary>
        /// <param name="key">The name of the option.</param>
        /// <returns>The value of the option if set, otherwise NaN.</returns>
        double GetOption(string key);

        /// <summary>Convenience method to get the enumeration of option keys present.</summary>
        IEnumerable<string> OptionKeys { get; }

        #endregion Methods
    }
}
