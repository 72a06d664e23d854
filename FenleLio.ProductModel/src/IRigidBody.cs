using System.ComponentModel;

using FenleLio.Framework;
using FenleLio.Geometry;
using FenleLio.Math;

namespace FenleLio.ProductModel;

/// <summary>
/// Represents a 6-DOF rigid body that can contain force model and controller feedback components and capable of history
/// collection.
/// </summary>
/// <remarks>
/// History collection is user-configurable and governed by the attributes <see cref="HistoryGeneration" /> and
/// <see cref="TransientDataAttribute" />.
/// </remarks>
/// <seealso cref="ForceModelTypeDescriptionProvider" />
[TypeConverter(typeof(SortedGlobalizedObjectConverter))]
public interface IRigidBody : IRootTaxon, IMass, IDataService
{
    /// <summary>
    /// Gets the owning simulation for this body.
    /// </summary>
    /// <value>
    /// The owning simulation.
    /// </value>
    ISimulation OwningSimulation { get; }

    /// <summary>
    /// Gets or sets the initial state of the body (quicker than using a <see cref="IScenario2ModelSetter" />.
    /// </summary>
    /// <value>The initial state.</value>
    IState InitialState { get; set; }

    /// <summary>
    /// Gets the concept to which this body belongs.
    /// </summary>
    /// <value>The concept.</value>
    IConcept Concept { get; }

    /// <summary>
    /// Gets the internal list of forces.
    /// </summary>
    IList<IForceModel> ForceModels { get; }

    /// <summary>
    /// Gets the internal list of controllers.
    /// </summary>
    IList<IController> Controllers { get; }

    /// <summary>
    /// Gets a value indicating whether this instance has added mass.
    /// </summary>
    /// <value>
    ///   <c>true</c> if this instance has added mass; otherwise, <c>false</c>.
    /// </value>
    bool HasAddedMass { get; }

    /// <summary>
    /// Gets the system of equations simulated.
    /// </summary>
    /// <value>
    /// The system of equations.
    /// </value>
    ISystemOfEquations SystemOfEquations { get; }


    /// <summary>
    /// Gets a snapshot of the <see cref="Histories" />.
    /// </summary>
    IList<IHistory> Histories { get; }

    /// <summary>
    /// Gets the current, active history from the <see cref="BodyVariableHistory" /> collection (i.e., the last history
    /// element of <see cref="Histories" /> unless <see cref="HistoryOptions" />.<see cref="HistoryOptions.OverwriteHistories" /> is false).
    /// </summary>
    /// <value>
    /// The current history.
    /// </value>
    IHistory CurrentRunningHistory { get; }

    /// <summary>
    /// Gets a snapshot (constant-valued property) of the current simulation disposition result for this body.
    /// </summary>
    /// <value>The simulation disposition.</value>
    ISimulationDisposition CurrentDisposition { get; }

    /// <summary>
    /// Gets a flag indicating whether this instance has any available history data for collection.
    /// </summary>
    /// <value>
    /// <c>true</c> if this instance has history; otherwise, <c>false</c>.
    /// </value>
    bool HasHistory { get; }

    /// <summary>
    /// Gets or sets the scenario history options.
    /// </summary>
    /// <value>
    /// The scenario history options.
    /// </value>
    HistoryOptions HistoryOptions { get; set; }

    /// <summary>
    /// Gets the force model taxonomy of this body.
    /// </summary>
    /// <value>
    /// The force model taxonomy.
    /// </value>
    ITaxonomy ForceModelTaxonomy { get; }

    /// <summary>
    /// Gets the controller taxonomy of this body.
    /// </summary>
    /// <value>
    /// The controller taxonomy.
    /// </value>
    ITaxonomy ControllerTaxonomy { get; }

    /// <summary>
    /// Gets a value indicating whether this instance has completed objective.
    /// </summary>
    /// <value>
    ///   <c>true</c> if this instance has completed objective; otherwise, <c>false</c>.
    /// </value>
    bool HasCompletedObjective { get; }

    /// <summary>
    /// Gets a value indicating whether this instance has reached stop condition.
    /// </summary>
    /// <value>
    /// <c>true</c> if this instance has reached stop condition; otherwise, <c>false</c>.
    /// </value>
    bool HasReachedStopConditions { get; }

    /// <summary>
    /// Gets the stop conditions.
    /// </summary>
    /// <value>
    /// The stop conditions.
    /// </value>
    IList<PersistableTuple<string?, string?, double, bool>> StopConditions { get; }

    /// <summary>
    /// Gets a value indicating whether this instance has defined objective.
    /// </summary>
    /// <value>
    ///   <c>true</c> if this instance has defined objective; otherwise, <c>false</c>.
    /// </value>
    bool HasDefinedObjective { get; }

    /// <summary>
    /// Gets or sets the operational quantities metadata.
    /// </summary>
    /// <value>
    /// The oqe metadata.
    /// </value>
    IVariable OQEMetadata { get; set; }

    /// <summary>
    /// Gets or sets the element name separator used to concatenate child element names to the
    /// parent element name.
    /// </summary>
    /// <value>
    /// The element name separator.
    /// </value>
    string ElementSeparator { get; set; }

    /// <summary>
    /// Gets a regular expression match template key for biasing (e.g. "Mass/Ballistic/").
    /// </summary>
    /// <value>
    /// The force and service name TRXP.
    /// </value>
    public string ForceAndServiceNameSearchRegex { get; set; }

    /// <summary>
    /// Gets a regular expression replacment template that replaces the match in <see cref="ForceAndServiceNameSearchRegex"/>, if there
    /// is any match, with another element (usually "").  This template can be used along with instances
    /// of this type to separate element names by force and/or service name into independent groups.
    /// </summary>
    /// <value>
    /// The force and service name trxp.
    /// </value>
    public string ForceAndServiceNameReplaceRegex { get; set; }

    /// <summary>
    /// Sets the mass (mutator/accessor not exposed for window binding).
    /// </summary>
    /// <param name="value">The value.</param>
    void SetMass(double value);

    /// <summary>
    /// Sets the center of mass (mutator/accessor not exposed for window binding).
    /// </summary>
    /// <param name="value">The value.</param>
    void SetCenterOfMass(Point3DVal value);

    /// <summary>
    /// Sets the ixx (mutator/accessor not exposed for window binding).
    /// </summary>
    /// <param name="value">The value.</param>
    void SetIxx(double value);

    /// <summary>
    /// Sets the iyy (mutator/accessor not exposed for window binding).
    /// </summary>
    /// <param name="value">The value.</param>
    void SetIyy(double value);

    /// <summary>
    /// Sets the izz (mutator/accessor not exposed for window binding).
    /// </summary>
    /// <param name="value">The value.</param>
    void SetIzz(double value);

    /// <summary>
    /// Sets the ixy (mutator/accessor not exposed for window binding).
    /// </summary>
    /// <param name="value">The value.</param>
    void SetIxy(double value);

    /// <summary>
    /// Sets the ixz (mutator/accessor not exposed for window binding).
    /// </summary>
    /// <param name="value">The value.</param>
    void SetIxz(double value);

    /// <summary>
    /// Sets the iyz (mutator/accessor not exposed for window binding).
    /// </summary>
    /// <param name="value">The value.</param>
    void SetIyz(double value);

    /// <summary>
    /// Initializes the specified owning simulation.
    /// </summary>
    /// <param name="owningSimulation">The owning simulation.</param>
    /// <param name="runID">The simulation <see cref="ISimulationRunID" />.</param>
    void Initialize(ISimulation owningSimulation, ISimulationRunID runID);

    /// <summary>Cleans up this body's external data sources.</summary>
    void Cleanup();

    /// <summary>Updates this instance based on new data provided to the <see cref="SystemOfEquations" />.</summary>
    /// <param name="stateVector">The state vector.</param>
    /// <param name="solverData">The solver data.</param>
    void Update(IList<double> stateVector, object solverData);

    /// <summary>
    /// Gets the requested component of this body, if present.
    /// </summary>
    /// <typeparam name="T">The desired component type.</typeparam>
    /// <returns>The component or a default value if not found.</returns>
    /// <remarks>Useful for filtering results of string searches.</remarks>
    IList<T> GetComponents<T>() where T : class?, IComponent;

    /// <summary>
    /// Returns each component of type T keyed to its placement, so callers get where a component
    /// sits on the body and not just what it is. Keys are the components themselves, so a component
    /// placed twice can appear only once here. The class constraint on T lets a reference lookup
    /// fail to a default value, in the same way as GetComponents, and the IComponent bound keeps
    /// the query limited to parts that were attached to this body. Use this overload when forces or
    /// moments must be moved between frames, because the placement carries the transform that ties
    /// the body to the component.
    /// </summary>
    public IDictionary<T, IAxis2Placement> GetPlacedComponents<T>()
        where T : class?, IComponent;

    /// <summary>
    /// Returns the taxons that hold components of type T, which links each component back to its
    /// node in the body taxonomy for naming and lookup. Entries are nullable, so a component may
    /// have no taxon, and callers must skip null entries instead of assuming one taxon per
    /// component. This list is separate from GetComponents and GetPlacedComponents, so nothing here
    /// guarantees that the three results share a length or an order; pair them by the component and
    /// not by index. The same class and IComponent constraints on T apply as on the other component
    /// queries of this body.
    /// </summary>
    public IList<ILeafTaxon?> GetComponentTaxons<T>() where T : class?, IComponent;

    /// <summary>
    /// Updates the history associated with this body.
    /// </summary>
    void UpdateHistory();
}
