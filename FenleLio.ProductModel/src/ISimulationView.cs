using FenleLio.Framework;
using FenleLio.Framework.Business;

namespace FenleLio.ProductModel;

/// <summary>
/// Represents an <see cref="IEntity"/> that describes a collection of <see cref="ISimulation"/>s, their environments, initial conditions and
/// force elements (not necessarily force models).
/// </summary>
public interface ISimulationView : IView<ISimulationViewMemento>, IAttributedPersistable, IReferenceable
{
    /// <summary>
    /// Gets the owning concept to which this view may proper.
    /// </summary>
    /// <value>
    /// The concept in ownership context.
    /// </value>
    IConcept? OwningConcept { get; }

    /// <summary>
    /// Creates the simulation environment.
    /// </summary>
    /// <param name="prototypeEnvironment">The prototype environment.</param>
    /// <returns></returns>
    /// <remarks>
    /// The environment must be unique in identifier to each environment that comprises the
    /// simulation.  Preferably, the name of the environment should refer to what it is
    /// being used for.
    /// </remarks>
    IEnvironment CreateSimulationEnvironment(IEnvironment prototypeEnvironment);
}

/// <summary>
/// Represents an <see cref="IEntity"/> that describes a collection of <see cref="IConcept"/>s, their environments, initial conditions and
/// force elements (not necessarily force models).
/// </summary>
/// <typeparam name="TOwner">The type of the owner.</typeparam>
public interface ISimulationView<out TOwner> : ISimulationView
    where TOwner : IConcept
{
    /// <summary>
    /// Gets the owning concept to which this view may proper.
    /// </summary>
    /// <value>
    /// The concept in ownership context.
    /// </value>
    new TOwner OwningConcept { get; }
}

/// <summary>
/// Represents an <see cref="ISimulationView"/> with a collection of <see cref="IConcept"/>s in its view.
/// </summary>
/// <typeparam name="TOwner">The type of the owner.</typeparam>
/// <typeparam name="TBody">The type of the body.</typeparam>
/// <remarks>
/// This class binds an analytical framework for <see cref="IConcept"/> s, their
/// behaviors and environments with an owning <see cref="IConcept"/> that provides
/// patrons of a simulation.  It also describes the <see cref="IMarginPolicy"/> of
/// any <see cref="IMission"/>s of interest to the evaluation including their importance,
/// <see cref="IRequirement"/>s, and <see cref="PointOfInterest"/>.  Finally,
/// it asserts desired <see cref="V:ForceElement">force elements</see> and <see cref="TestParameter"/>
/// conditions for sensitivity-based adjustments of certain requirements, special procedures and
/// policies.
/// </remarks>
public interface ISimulationView<TOwner, TBody> : ISimulationView<TOwner>, IView<ISimulationViewMemento<TBody>>
    where TOwner : IConcept
    where TBody : IConcept
{
    /// <summary>
    /// Gets the items.
    /// </summary>
    /// <value>
    /// The items.
    /// </value>
    new ICollection<ISimulationViewMemento<TBody>> Items { get; }
}
