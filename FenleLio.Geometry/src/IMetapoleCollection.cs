/*
 * Geometry that groups control-point values of type T. Metapoles are addressed by integer index.
 * Managed poles are addressed by Guid, and GetManagedPoles yields each id with a list of doubles
 * and two T values.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;

using FenleLio.Math;

namespace FenleLio.Geometry
{
    public interface IMetapoleCollection<T> : IGeometry where T : IControlPoint<T>
    {
        int Dimension { get; }

        int MetapoleCount { get; }
        int ManagedPoleCount { get; }

        T GetManagedPolePosition(Guid poleId);
        IEnumerable<Tuple<Guid, IList<double>, T, T>> GetManagedPoles();
        void ProjectPolePosition(Guid poleId);

        T GetMetapolePosition(int index);
        void SetMetapolePosition(int index, T newPosition);

        bool IsControlPointOverridden(int index);
    }
}
