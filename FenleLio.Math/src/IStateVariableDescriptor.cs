/*
 * Adds a one-dimensional extent and a unit attribute to the variable descriptor contract.
 */
using System;

using System.Xml.Serialization;

using System.Diagnostics.CodeAnalysis;
using ProtoBuf;
using FenleLio.Framework;

namespace FenleLio.Math
{
  public interface IStateVariableDescriptor : IVariableDescriptor
  {
    IExtent1d Extent { get; }
    UnitAttribute UnitsAttribute { get; }
  }
}
