using System.ComponentModel;

using FenleLio.Framework;
using FenleLio.Math;

namespace FenleLio.ProductModel
{
    /// <summary>
    /// Represents a request for the results of analysis of a concept to be felt as a quantitative figure of merit with generally an objective and a threshold.
    /// </summary>
    /// <remarks>
    /// Missions can also report their mathematical significance.  E.g., a mission to compute the minimum value of a search can report this property.
    /// From this type of reported value, the client may beneficially adjust the algorithm used to achieve the mission (e.g., an optimization algorithm).
    /// </remarks>
    public interface IMission : IReferenceable, INotifyPropertyChanged
    {
        /// <summary>
        /// Gets the description.
        /// </summary>
        /// <value>
        /// The description.
        /// </value>
        string Description { get; }

        /// <summary>
        /// Gets a string describing the units of this mission in terms of one of the <see cref="DerivedDimension"/> members.
        /// </summary>
        /// <value>
        /// The string corresponding to the base dimensions of this unit.
        /// </value>
        string UnitDimension { get; }

        /// <summary>
        /// Gets the threshold.
        /// </summary>
        /// <value>
        /// The threshold.
        /// </value>
        double Threshold { get; }

        /// <summary>
        /// Gets the objective.
        /// </summary>
        /// <value>
        /// The objective.
        /// </value>
        double Objective { get; }

        /// <summary>
        /// Gets or sets the weight.
        /// </summary>
        /// <value>
        /// The weight.
        /// </value>
        double Weight { get; set; }

        /// <summary>
        /// Evaluates this instance.
        /// </summary>
        /// <param name="relationship">The relationship.</param>
        /// <returns>The metric qualifying this evaluation and the mission weight.</returns>
        PersistableTuple<double, double> Evaluate(IRelationship relationship);

        /// <summary>
        /// Evaluates the mission metrics of the simulations of the given concept.
        /// </summary>
        /// <param name="concept">The concept.</param>
        /// <returns>The metric qualifying this evaluation and the mission weight.</returns>
        PersistableTuple<double, double> Evaluate(IConcept concept);
    }
}
