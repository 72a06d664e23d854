/*
 * Identifies a variable by Guid and gives it editable names.
 */
using System;

using System.Xml.Serialization;
using System.ComponentModel;

using System.Diagnostics.CodeAnalysis;
using ProtoBuf;
using FenleLio.Framework;

namespace FenleLio.Math
{
  public interface IVariableDescriptor : IPersistable, IPersistableEvents, IFenleLioSerializable, ICloneable, IImmutable
  {
    Guid Guid { get; }
    string Name { get; set; }
    string DisplayName { get; set; }

    /// <summary>
    /// newGuid chooses whether the clone keeps or replaces the Guid.
    /// </summary>
    IVariableDescriptor Clone(bool newGuid);
  }
}
