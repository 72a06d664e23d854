/*
 * Base contract for geometric objects: persistence, attributes, cloning and a Guid identity. Place
 * and Transform change the object in place, while GetPlacedGeometry and GetTransformedGeometry
 * return a new geometry instead.
 */
using System;

using FenleLio.Framework;

namespace FenleLio.Geometry
{
    public interface IGeometry : IAttributedPersistable, IPersistable, IPersistableEvents, IFenleLioSerializable, ICloneable, IImmutable, IGeometryID
    {
        void Place(IAxis2Placement axis2Placement);
        IGeometry GetPlacedGeometry(IAxis2Placement axis2Placement);
        /// <summary>
        /// Lets callers test whether a transformation applies before they call Transform.
        /// </summary>
        bool CanTransform(ITransformation transformation);
        void Transform(ITransformation transformation);
        IGeometry GetTransformedGeometry(ITransformation transformation);
        bool IsValidGeometry { get; }
        event EventHandler GeometryChanged;
    }
}
