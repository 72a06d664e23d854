using FenleLio.Framework;
using FenleLio.Math;

namespace FenleLio.ProductModel
{
  /// <summary>
  /// Interface that allows a force model to act appropriately when dynamic states are involved.  This interface is 
  /// used to specify a dynamic input state that is rigid body oriented as compared to <see cref="IStateVariableDescriptor"/>
  /// state variables.  By also implementing <see cref="IDataService"/>, it is only used in conjunction with an 
  /// <see cref="IForceModel"/> however, which specifies the dependent variable(s) of interest.
  /// </summary>
  public interface IDynamicForceModelDataService : IForceModelDataService, IDataService
  {
    /// <summary>
    /// Gets a value indicating whether this instance requires pre evaluation.
    /// </summary>
    /// <value>
    /// 	<c>true</c> if this instance has a preevaluate; otherwise, <c>false</c>.
    /// </value>
    bool RequiresPreEvaluation
    {
      // When true, PreEvaluate must run before the service is evaluated for a state.
      get;
    }

    /// <summary>
    /// Allows this object to pre-evaluate a given state to compute any data that should be pre-computed
    /// by the solver call (prior to child and parent iteration) for this entity.
    /// </summary>
    /// <param name="state">The state.</param>
    void PreEvaluate(IDynamicState state);
  }
}
