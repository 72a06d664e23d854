using System;

using FenleLio.Math;
using FenleLio.Geometry;
using FenleLio.Framework;

namespace Norsavan.ProductModel
{
    /// <summary>
    /// Allows users to get and store added mass ("<m>\tilde{a}</m>") data for user functions later in an input specification.
    /// </summary>
    public interface IAddedMass : IPersistable
    {

        /// <summary>
        /// Loads a single added mass matrix.
        /// </summary>
        /// <param name="index">An index for the frequency samples.</param>
        /// <param name="frequency">The frequency.</param>
        /// <param name="addedMassCoefficients">A 6x6 matrix of coefficients</param>
        /// <returns></returns>
        bool LoadAddedMass(int index, double frequency, double[] addedMassCoefficients);

        /// <summary>
        /// Overload of LoadAddedMass() which accepts a <see cref="Matrix"/> as addedMassCoefficients.
        /// </summary>
        /// <param name="index">the index of the array</param>
        /// <param name="frequency">the wave frequency in radians per second</param>
        /// <param name="addedMassCoefficients">a 6x6 array of <see cref="Double"/></param>
        /// <returns>successful completion</returns>
        bool LoadAddedMass(int index, double frequency, Matrix addedMassCoefficients);

        /// <summary>
        /// Interpolate the added mass data.
        /// </summary>
        /// <param name="omegaE">the commanded frequency</param>
        /// <returns>the interpolated mass</returns>
        Matrix InterpolateAddedMass(double omegaE);

        /// <summary>
        /// Check list of frequencies where added mass matrices arie.
        /// </summary>
        double[] Frequencies { get; }

        /// <summary>
        /// Retrieve an added mass matrix
        /// </summary>
        /// <param name="i">the index into the list</param>
        /// <returns>the added mass at the index</returns>
        Matrix this[int i] { get; }

    }
}
