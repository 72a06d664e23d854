/*
 * Pairs a descriptor with an untyped value that callers may read and replace.
 */
using System;
using FenleLio.Framework;

namespace FenleLio.Math
{
  public interface IVariable : IPersistable, IPersistableEvents, IFenleLioSerializable, ICloneable, IImmutable
  {
    IVariableDescriptor Descriptor { get; }
    object Value { get; set; }
  }
}
