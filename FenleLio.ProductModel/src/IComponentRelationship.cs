using System;
using FenleLio.Framework;
using FenleLio.Geometry;

namespace FenleLio.ProductModel
{
  /// <summary>
  /// A relationship between components.
  /// </summary>
  public interface IComponentRelationship : IPersistable, IPersistableEvents, IEquatable<IComponentRelationship>
  {
    /// <summary>
    /// Gets or sets the component.
    /// </summary>
    /// <value>The component.</value>
    IComponent Component
    {
      // The component at the other end of this relationship.
      get; set;
    }

    /// <summary>
    /// Gets or sets the type of the relationship.
    /// </summary>
    /// <value>The type of the relationship.</value>
    ComponentRelationshipType RelationshipType
    {
      // See ComponentRelationshipType for what each kind means.
      get; set;
    }
  }
}
