using System.Collections.Generic;

using FenleLio.Framework;
using FenleLio.Geometry;
using FenleLio.Math;

namespace FenleLio.ProductModel
{
    /// <summary>
    /// Represents a force/moment computation service pipeline and collection of data relevant to the force/moment computation.
    /// </summary>
    /// <remarks>
    /// The force/moment pipeline is executed only if the term data are dependent on vehicle state or if there are no acceleration
    /// dependendent terms.
    /// <para>
    /// The term data are evaluated prior to the force/moment pipeline.  Some data are only evaluated when the force/moment
    /// pipeline is executed.  The results of the force/moment pipeline are entered into the derivative state.
    /// </para>
    /// Note that force/moment elements and data services also have full access to any data stored by the rigid body
    /// (this class) in the underlying rigid body state.
    /// </remarks>
    public interface IForceModelMediator : IForceModel, IForceModelDataService
    {
        /// <summary>
        /// Gets the force model configuration.
        /// </summary>
        /// <value>
        /// The force model configuration.
        /// </value>
        /// <remarks>
        /// The configuration of a force model mediator should only be
        /// changed by the managing body, and not by clients of this interface.
        /// The configuration enum value should depend upon comparable properties
        /// of the underlying force model collection (which is internal to this object).
        /// This enables the managing force model to track important characteristics
        /// of the underlying force model lists for profoundly performant decisions.
        /// </remarks>
        ForceModelConfiguration ForceModelConfiguration { get; }

        /// <summary>
        /// Gets a force model (IForceModel/IForceModelDataService)
        /// by its name.
        /// </summary>
        /// <param name="name"></param>
        /// <returns></returns>
        IForceModel GetForceModel(string name);

        /// <summary>
        /// Gets the force model names.
        /// </summary>
        /// <value>
        /// The names of all registered (i.e., assigned) force models.
        /// </value>
        IEnumerable<string> ForceModelNames { get; }

        /// <summary>
        /// Gets a data service (IForceModelDataService/IDataService)
        /// by its name.
        /// </summary>
        /// <param name="name"></param>
        /// <returns></returns>
        IDataService GetDataService(string name);
    }
}
