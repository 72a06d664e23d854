using FenleLio.Framework;
using FenleLio.Math;

namespace FenleLio.ProductModel
{
    /// <summary>
    /// Represents metadata regarding the scenario, including common and unique parameters.
    /// </summary>
    public interface IScenarioMetadata : IPersistable
    {
        /// <summary>
        /// Adds the common parameter.
        /// </summary>
        /// <param name="parameter">The parameter.</param>
        /// <returns>
        /// <c>False</c> if this collection already contains a parameter of the same name.
        /// </returns>
        bool AddCommonParameter(IVariable parameter);

        /// <summary>
        /// Adds the unique parameter.
        /// </summary>
        /// <param name="parameter">The parameter.</param>
        /// <returns>
        /// <c>False</c> if this collection already contains a parameter of the same name.
        /// </returns>
        bool AddUniqueParameter(IVariable parameter);

        /// <summary>
        /// Adds the common parameter range.
        /// </summary>
        /// <param name="parameters">The parameters.</param>
        void AddCommonParameterRange(IEnumerable<IVariable> parameters);

        /// <summary>
        /// Adds the unique parameter range.
        /// </summary>
        /// <param name="parameters">The parameters.</param>
        void AddUniqueParameterRange(IEnumerable<IVariable> parameters);

        /// <summary>
        /// Gets the common parameters.
        /// </summary>
        /// <value>
        /// The common parameters.
        /// </value>
        ICollection<IVariable> CommonParameters { get; }

        /// <summary>
        /// Gets the unique parameters.
        /// </summary>
        /// <value>
        /// The unique parameters.
        /// </value>
        ICollection<IVariable> UniqueParameters { get; }

        /// <summary>
        /// Finds the parameter.
        /// </summary>
        /// <param name="predicate">The predicate.</param>
        /// <returns>The first parameter matching the given predicate; <c>null</c> if none are found.</returns>
        IVariable? FindParameter(Predicate<IVariable> predicate);
    }
}
