using System;
using System.Collections.Generic;
using FenleLio.Math;
using FenleLio.Framework;
using System.ComponentModel;

namespace FenleLio.ProductModel
{
  /// <summary>
  /// An interface required of behaviors hosted by an <see cref="IComponent"/>.
  /// </summary>
  public interface IBehavior : IPersistable, IPersistableEvents, IEquatable<IBehavior>
  {
    /// <summary>
    /// Gets the state variables of interest to this behavior.
    /// </summary>
    IEnumerable<IVariableDescriptor> StateVariables
    {
      // These are the variables the parameterless Evaluate uses, with their previously supplied
      // values.
      get;
    }

    /// <summary>
    /// Evaluates this instance using the previously supplies values for <see cref="IStateVariableDescriptor"/>.
    /// </summary>
    IEquilibrium Evaluate();

    /// <summary>
    /// Evaluates this instance given the state variables of interest.  Any environment pertinent to those
    /// state variables are used by default (parent then global).
    /// </summary>
    /// <param name="stateVariables">The state variables.</param>
    IEquilibrium Evaluate(IEnumerable<IVariableDescriptor> stateVariables);

    /// <summary>
    /// Evaluates this instance given the state variables of interest.  Any supplied environments that are pertinent to the state variables are considered first,
    /// otherwise the parent and then the global environment is used.
    /// </summary>
    /// <param name="stateVariables">The state variables.</param>
    /// <param name="environments">The environments.</param>
    IEquilibrium Evaluate(IEnumerable<IVariableDescriptor> stateVariables, IEnumerable<IEnvironment> environments);
  }
}
