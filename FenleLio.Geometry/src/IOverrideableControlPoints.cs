/*
 * Indexed control points, any of which a metapole collection may override. OverrideControlPoint
 * ties the point at an index to a collection and returns the overrider. WhoOverridesControlPoint
 * and IsControlPointOverridden report the current state, and CanOverrideControlPoint says whether
 * an override is allowed.
 */
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;

using FenleLio.Math;
using FenleLio.Framework;

namespace FenleLio.Geometry
{
    public interface IOverrideableControlPoints<T> : IGeometryID where T : IControlPoint<T>, FenleLio.Framework.IImmutable, new()
    {
        bool CanOverrideControlPoint(int index);
        bool IsControlPointOverridden(int index);
        T this[int index] { get; set; }
        IControlPointOverrider<T> OverrideControlPoint(IMetapoleCollection<T> collection, int index);
        IList<IMetapoleCollection<T>> MetapoleCollections();
        IMetapoleCollection<T> WhoOverridesControlPoint(int index);
        int Count { get; }
    }
}
