namespace FenleLio.ProductModel
{
    /// <summary>
    /// Represents a post process to be applied to a collection of simulations.
    /// </summary>
    /// <typeparam name="T"></typeparam>
    /// <remarks>
    /// The simulations will be queried for their current dispositions with respect to the particular post process, which
    /// assumes that specific data are available in the simulation results (e.g., flight attitude results that characterize
    /// the particular post-process needed there).
    /// </remarks>
    public interface IPostProcess<out T> : IPostProcess
    {
        /// <summary>
        /// Gets the results of this post process as an abstract <see cref="DataSet" />.
        /// </summary>
        /// <value>The results.</value>
        /// <remarks>If the process generates a DataSet, the simulation will persist these results to its data store.</remarks>
        T Results { get; }
    }
}
