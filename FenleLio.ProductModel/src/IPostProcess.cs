using System.Data;

using FenleLio.Framework;

namespace FenleLio.ProductModel
{
    /// <summary>
    /// Represents a post process to be applied to a collection of simulations.
    /// </summary>
    /// <remarks>
    /// The simulations will be queried for their current dispositions with respect to the particular post process, which
    /// assumes that specific data are available in the simulation results (e.g., flight attitude results that characterize
    /// the particular post-process needed there).
    /// </remarks>
    public interface IPostProcess
    {
        /// <summary>
        /// Initializes the post process given the collection of simulations.
        /// </summary>
        /// <param name="simulations">The taxons to which this component is applied.</param>
        /// <returns>
        ///   <c>True</c> if the process could be initialized, which requires that simulation dispositions and the
        ///   availability of specific data.  <c>False</c> response means that the post-process should be skipped
        ///   (e.g., the parent simulation's flight termination run was not successful).
        /// </returns>
        bool Initialize(ICollection<ILeafTaxon> simulations);

        /// <summary>
        /// Executes the post process.  The post process should associate its result with the given simulation appropriately.
        /// </summary>
        void Execute();

        /// <summary>
        /// Gets the results of this post process as an abstract <see cref="DataSet"/>.
        /// </summary>
        /// <value>
        /// The results.
        /// </value>
        /// <remarks>
        /// If the process generates a DataSet, the simulation will persist these results to its data store.
        /// </remarks>
        DataSet Results { get; }
    }
}
