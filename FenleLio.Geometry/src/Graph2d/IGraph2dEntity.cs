/*
 * Describes a named 2D graph entity tied to a single axis, with persistence, cloning and
 * immutability contracts.
 */
using System;

using FenleLio.Framework;

namespace FenleLio.Geometry.Graph2d
{
    public interface IGraph2dEntity : IPersistable, IPersistableEvents, IFenleLioSerializable, ICloneable, IImmutable
    {
        string Name { get; }
        Axis2dType AxisType { get; }
    }
}
