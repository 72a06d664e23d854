/*
 * Lets one control point be replaced by an override and later restored with
 * UnoverrideControlPoint, when CanOverrideControlPoint allows it.
 */
using FenleLio.Math;

namespace FenleLio.Geometry
{
    public interface IControlPointOverrider<T> where T : IControlPoint<T>, FenleLio.Framework.IImmutable, new()
    {
        bool CanOverrideControlPoint { get; }
        T ControlPoint
        {
            get;
            set;
        }
        void UnoverrideControlPoint();
    }
}
