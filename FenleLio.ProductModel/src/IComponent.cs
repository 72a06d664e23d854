using System.Collections.Generic;
using System.ComponentModel;
using FenleLio.Framework;
using FenleLio.Geometry;
using FenleLio.Geometry.Topology;

namespace FenleLio.ProductModel
{
  /// <summary>
  /// An interface providing component capability.  A component has a bounded shape, has mass
  /// (and so can estimate its costs, can have various controls and tools that it uses
  /// to build itself - or work other components - and can express its behavior.  Components may also
  /// have reference geometry that is owned by them (e.g., more than one descendant refers to
  /// this reference geometry).  Finally, a component can estimate influences on its
  /// mass and center of mass and have multiple configurations (e.g., states) that are bookmarked.
  /// Note that a <see cref="IComponent"/> does not define any transform from one component to another.
  /// </summary>
  public interface IComponent : IEntity, IReferenceable, IPersistableEvents, IAnnotatable, IGeometry,
                                IAttributedPersistable, IGeometryID, IMass
  {
    /// <summary>
    /// Gets the boundary representation of this component.
    /// </summary>
    FenleLio.Geometry.Topology.IBrep Brep { get;}

    /// <summary>
    /// Gets a list of <see cref="IControl"/> that are registered with this component.
    /// </summary>
    IDictionary<string, IControl> Controls { get;}

    /// <summary>
    /// Adds the geometry.
    /// </summary>
    /// <param name="geometry">The geometry.</param>
    void AddGeometry(IGeometry geometry);

    /// <summary>
    /// Adds a range of <see cref="IGeometry"/> objects to this component.
    /// </summary>
    /// <param name="geometry">The geometry to be added.</param>
    void AddGeometryRange(IList<IGeometry> geometry);

    /// <summary>
    /// Clears all of the pertinent geometry of this component.  Does not change the <see cref="Brep"/> property.
    /// </summary>
    void ClearGeometryList();

    /// <summary>
    /// Sets the single geometry and element of this component. Should only be used if child products are not used.
    /// ClearGeometryList may be useful if the latter case is just desired.
    /// </summary>
    /// <param name="geometry">The geometry to be set.</param>
    void SetGeometry(IGeometry geometry);
  }
}
