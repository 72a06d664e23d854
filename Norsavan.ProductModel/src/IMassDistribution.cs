using FenleLio.Framework;
using FenleLio.Geometry;
using FenleLio.Math;

namespace Norsavan.ProductModel
{
    /// <summary>
    /// Describes the longitudinal mass distribution property of a ship as a list of 1D "segments".
    /// </summary>
    public interface IMassDistribution : IPersistable, IFenleLioSerializable, IImmutable
    {
        #region Methods

        /// <summary>Reads the loading data from a VERES Hulk.lon file.</summary>
        /// <remarks>This method provides for importing the full 4th order weight distribution.</remarks>
        /// <param name="file">The full file path to the veres hulk.lon file.</param>
        bool ReadVeres(string file);

        /// <summary>Computes the total weight of the segments and optionally the centroids of the segments.</summary>
        /// <param name="segment">The segment range to evaluate.</param>
        /// <param name="centers">The n-vector of local centers of each region, providing a quadratic representation of the load distribution.</param>
        double Evaluate(IExtent1d segment, out Vector3DVal centers);

        #endregion Methods
    }
}
