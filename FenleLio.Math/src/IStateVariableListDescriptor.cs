using System;
using System.Collections.Generic;
using FenleLio.Framework;

namespace FenleLio.Math
{
  /// <summary>
  /// Describes a state variable whose value is a list: the extent and units of a state variable
  /// together with the names of the list items.
  /// </summary>
  public interface IStateVariableListDescriptor : IStateVariableDescriptor, IVariableListDescriptor
  {
  }
}
