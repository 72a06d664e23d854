/*
 * Exposes a Guid identity, GeomID, for a geometry object.
 */
using System;

namespace FenleLio.Geometry
{
    public interface IGeometryID
    {
        Guid GeomID { get; }
    }
}
