using FenleLio.Framework;
using FenleLio.Geometry.Plot;

namespace Norsavan.ProductModel
{
    /// <summary>
    /// Describes the concept of data wrangling for the LinearSeakeeping solution.
    /// </summary>
    public interface ISeakeepingData
    {
        /// <summary>
        /// Gets a value indicating parameters by which the surface is non-dimensionalized.
        /// </summary>
        NondimParameters Parameters { get; }

        /// <summary>
        /// Gets the RAO plot for the specified DOF.
        /// </summary>
        /// <param name="raoType">The kind of RAO to retrieve.</param>
        /// <param name="speedKey">The speed key to retrieve.</param>
        /// <param name="jKey">The heading key to retrieve.</param>
        /// <param name="iDof">The index of the degree of freedom to retrieve.</param>
        RAODataSetPlot GetRAOPlot(SeakeepingRAOType raoType, string speedKey, int jKey, int iDof);
    }
}
