using System.ComponentModel;

using FenleLio.Framework;
using FenleLio.Math;

namespace FenleLio.ProductModel
{
    /// <summary>
    /// Represents a collection of analysis missions that seek to achieve satisfactory completion of such missions as context,
    /// space, and time can provide.
    /// </summary>
    /// <remarks>
    /// Note that unlike traditional engineering, where the time from project conception to fielding is planned to be
    /// minimized, for VAL projects, the time can be quite lengthy.  These circumstances can include operational or
    /// policy considerations and funding limitations, including the availability of funding in a planned time horizon.
    /// This means that programs that cannot plan in the near term, that lack the contextual situation for proper valuation
    /// of spaces and control of time, may fail to enable requirement satification.  E.g., if the adversary performs
    /// certain behaviors uncertain in the simulation but with widely differing outcomes from program success, then
    /// program success cannot be forecast, however valiant the effort.
    /// <para>
    /// A requirement also represents a significance within a context in which a product concept is to be evaluated.
    /// Concepts are defined as more preferable if they meet a specified requirement with a favorable rating (i.e., significance); favorable
    /// means at least one.  Requirements are collected by a special element of an enterprise, the product design
    /// and its modeling.  These models are increasingly regarded as the central information repository of product
    /// information resources.
    /// </para>
    /// Requirements can also define the notion of mathematical significance of one product line to another and therefore
    /// specifications of mathematical proximity of concepts to requirements originated by customer analysis.
    /// </remarks>
    public interface IRequirement : IReferenceable, INote, INotifyPropertyChanged
    {
        /// <summary>
        /// Gets or sets the weight.
        /// </summary>
        /// <value>
        /// The weight.
        /// </value>
        double Weight { get; set; }

        /// <summary>
        /// Evaluates the specified relationship.
        /// </summary>
        /// <param name="relationship">The relationship.</param>
        /// <returns>The internal <see cref="IMission">mission</see> metrics.</returns>
        double Evaluate(IRelationship relationship);

        /// <summary>
        /// Evaluates the specified concept.
        /// </summary>
        /// <param name="concept">The concept.</param>
        /// <returns>The net knowledge discounted by requirement satisfaction.</returns>
        double Evaluate(IConcept concept);

        /// <summary>
        /// Evaluates the specified concept.
        /// </summary>
        /// <param name="concept">The concept.</param>
        /// <param name="missionMetrics">The internal <see cref="IMission">mission</see> metrics.</param>
        /// <returns>The net knowledge discounted by requirement satisfaction.</returns>
        double Evaluate(IConcept concept, out IList<PersistableTuple<IMission, double, double>> missionMetrics);

        /// <summary>
        /// Gets the requirement mission metrics.
        /// </summary>
        /// <value>
        /// The requirement mission metrics.
        /// </value>
        IList<IMission> MissionMetrics { get; }
    }
}
