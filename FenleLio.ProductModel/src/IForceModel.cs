using FenleLio.Framework;
using FenleLio.Geometry;
using FenleLio.Math;

namespace FenleLio.ProductModel;

/// <summary>
/// Represents a force element, which computes the force and moment from the given
/// state and parameters, all with respect to a common frame.
/// </summary>
public interface IForceModel : IPersistable
{
    /// <summary>
    /// Initializes the specified components.
    /// </summary>
    /// <param name="body">The body.</param>
    /// <returns>False if the component cannot support the defined <see cref="ForceModelComponentCapabilities"/>.</returns>
    bool Initialize(IRigidBody body);

    /// <summary>
    /// Cleans up everything that was allocated in the Intializer() function.
    /// </summary>
    void Cleanup();

    /// <summary>
    /// Resets the synchronization object associated with the multithreaded synammic model.
    /// </summary>
    /// <remarks>
    /// An asynchronous update at the calculation callback level is required without a common data store if more than
    /// one force or controller is to be permitted. An independent thread service will manage the update call and
    /// then this synchronization object will be set.  The functional (callback main) thread will wait for this
    /// event to trigger and then reset the event.
    /// </remarks>
    void ResetSynchronization();

    /// <summary>
    /// Gets the force model's parameters.
    /// </summary>
    /// <value>
    /// The parameters.
    /// </value>
    IDictionary<string, IElement> Elements { get; }

    /// <summary>
    /// Gets the names of the data elements on which this force model depends.
    /// </summary>
    /// <value>
    /// The data element dependencies.
    /// </value>
    IEnumerable<string> DataElementDependencies { get; }

    /// <summary>
    /// Evaluates the force model at the given state.
    /// </summary>
    /// <param name="outputFrame">The coordinate frame in which outputs are expected.</param>
    /// <param name="state">The body state for evaluation.</param>
    /// <param name="force">The evaluated force.</param>
    /// <param name="moment">The evaluated moment.</param>
    void Evaluate(CoordinateFrame outputFrame, IStaticState state, out Vector3DVal force, out Vector3DVal moment);

    /// <summary>
    /// Evaluates the element at the evaluation state provided in the spatial frame.
    /// </summary>
    /// <param name="worldToEvaluate">The spatial transform from where the elements are defined (currently body frame) to the spatial frame
    /// in which the evaluation state is given.</param>
    /// <param name="state">The evaluation state as a spatial element (frame).</param>
    /// <param name="force">The evaluated force.</param>
    /// <param name="moment">The evaluated moment.</param>
    void Evaluate(IAxis2Placement worldToEvaluate, IStaticState state, out Vector3DVal force, out Vector3DVal moment);
}
