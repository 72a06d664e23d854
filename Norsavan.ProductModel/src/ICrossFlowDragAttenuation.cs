/*
 * Describes a persistable, cloneable attenuation whose Evaluate returns a value computed from a
 * scalar and a maneuvering state.
 */
using System;

using FenleLio.Framework;

namespace Norsavan.ProductModel
{
    public interface ICrossFlowDragAttenuation : IPersistable, IPersistableEvents, IFenleLioSerializable,
                                                 ICloneable, IImmutable
    {
        double Evaluate(double x, ManeuveringState state);
    }
}
