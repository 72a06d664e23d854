using FenleLio.Framework;
using FenleLio.Geometry;
using FenleLio.Math;

namespace FenleLio.ProductModel
{
  /// <summary>
  /// Interface implemented by a force model that uses a dynamic input state to compute force, moment, and (potentially
  /// added mass).  This model is used by an <see cref="IDynamicRigidBody"/> that has a prototype component with a
  /// concept (<see cref="IConceptContainable"/>)
  /// with an attached WBS (<see cref="IComponentTaxon"/>) that may offer a <see cref="IProductModelDataService"/>
  /// as a source of data - via the model used in its evaluation.
  /// </summary>
  public interface IDynamicForceModel : IForceModel
  {
    /// <summary>
    /// Gets a value indicating whether this instance generates a added mass matrix.
    /// </summary>
    /// <value>
    /// 	<c>true</c> if this instance has added mass; otherwise, <c>false</c>.
    /// </value>
    bool HasAddedMass
    {
      // When false, the addedMass output of Evaluate carries no added mass.
      get;
    }

    /// <summary>
    /// Gets or sets the evaluate modulus base.
    /// </summary>
    /// <value>The evaluate modulus base.</value>
    int EvaluateModulusBase
    {
      // Controls how often the model is evaluated, as a modulus of the step count.
      get; set;
    }

    /// <summary>
    /// Gets a value indicating whether this instance requires pre evaluation.
    /// </summary>
    /// <value>
    /// 	<c>true</c> if this instance has a preevaluate; otherwise, <c>false</c>.
    /// </value>
    bool RequiresPreEvaluation
    {
      // When true, the solver calls PreEvaluate before child and parent iteration.
      get;
    }

    /// <summary>
    /// Allows this object to pre-evaluate a given state to compute any data that should be pre-computed
    /// by the solver call (prior to child and parent iteration) for this entity.
    /// </summary>
    /// <param name="state">The state.</param>
    void PreEvaluate(IDynamicState state);

    /// <summary>
    /// Evaluates force and moment.
    /// </summary>
    /// <param name="outputFrame">The frame that the force and moment vectors are expressed in.  If the model is for a <see cref="IDynamicRigidBody"/>,
    /// then the vector is in the <see cref="CoordinateFrame.CenterOfMass"/> by default.</param>
    /// <param name="dynamicState"></param>
    /// <param name="force">output</param>
    /// <param name="moment">output</param>
    /// <param name="addedMass">output</param>
    void Evaluate(CoordinateFrame outputFrame, IDynamicState dynamicState, out Vector3DVal force, out Vector3DVal moment, out IMatrix addedMass);

    /// <summary>
    /// Evaluates force and moment.
    /// </summary>
    /// <param name="worldToEvaluate">The target frame that the force and moment vectors should be reported in.</param>
    /// <param name="dynamicState"></param>
    /// <param name="force">output</param>
    /// <param name="moment">output</param>
    /// <param name="addedMass">output</param>
    void Evaluate(IAxis2Placement worldToEvaluate, IDynamicState dynamicState, out Vector3DVal force, out Vector3DVal moment, out IMatrix addedMass);
  }
}
