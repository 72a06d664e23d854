using FenleLio.Framework;
using FenleLio.Geometry;

namespace FenleLio.ProductModel
{
  /// <summary>
  /// A component that may move throughout the workcell.  Adds support for a <see cref="IRootTaxon"/> access to a 
  /// reference component.
  /// </summary>
  public interface IComponentItem : IComponent
  {
    /// <summary>
    /// Gets or sets the prototype <see cref="IComponent"/> that this taxon represents.
    /// Changes to this property will push out the current placement to all children
    /// after it has actualized the prototype and set it.
    /// </summary>
    IComponent Prototype
    {
      // Setting this actualizes the prototype, sets it, and then pushes the current placement out
      // to all children.
      get; set;
    }
  }
}
