using FenleLio.Framework;

namespace FenleLio.ProductModel
{
    /// <summary>
    /// Represents a greater taxonomy i.e.the entire program or dataset.
    /// </summary>
    /// <remarks>
    /// This collection is the major means for executing a concept analysis through time.  It interacts with the taxonomy of
    /// components to itereate towards a solution to the analysis problem.
    /// <para>
    /// As each shard is segregated, new components are added by associating the appropriate known behavior modification.
    /// After the component is moved from the catalog to the topic set of simulations, the chosen inheritance and behavior
    /// are applied on execute of the analysis sequence. Given the computation involved, some parallelization is also
    /// to be expected.
    /// </para>
    /// <para>
    /// Simulations are expected to be run in parallel through time, however, some may run asynchronously (i.e., required
    /// user input).  The results of simulations run in parallel are governed by post-processes, some of which are required,
    /// others which are optional.  Post-processes are chances to reduce simulation results into a more meaningful context
    /// for the problem at hand.
    /// </para>
    /// Any execution of this taxonomy or its constituent taxonomies corresponds to the simulation of an experiment, either physical
    /// or virtual (as represented by the given environment and behavior).  That is to say that this report represents the
    /// results of a strand of science given the ability of its formalized process to reveal knowledge.
    /// </remarks>
    public interface ISimulationTaxonomy : IRootTaxon, ISimulationTaxon
    {
        /// <summary>
        /// Gets the post processes.
        /// </summary>
        /// <value>
        /// The post processes.
        /// </value>
        IList<IPostProcess> PostProcesses { get; }

        /// <summary>
        /// Adds the post process.
        /// </summary>
        /// <param name="postProcess">The post process.</param>
        /// <returns><c>false</c> if this element already contains a post process.</returns>
        bool AddPostProcess(IPostProcess postProcess);

        /// <summary>
        /// Removes the post process.
        /// </summary>
        /// <param name="postProcess">The post process.</param>
        /// <returns><c>false</c> if this element does not contain the post process.</returns>
        bool RemovePostProcess(IPostProcess postProcess);

        /// <summary>
        /// Clears the post process.
        /// </summary>
        void ClearPostProcesses();

        /// <summary>
        /// Processes this instance, if any post-processes have been requested to be added.
        /// </summary>
        /// <returns><c>true</c> if there are unprocessed post-processes; otherwise, <c>false</c>.</returns>
        bool Process();
    }
}
