using FenleLio.Framework;
using FenleLio.Geometry;
using FenleLio.Math;

namespace FenleLio.ProductModel
{
  /// <summary>
  /// Allows for component placement.  This model, when used in conjunction with the WBS, allows for conceptual
  /// build up of a component.
  /// </summary>
  public interface IComponentTaxonomy : IRootTaxon, IComponentTaxon, IConceptContainable
  {
    /// <summary>
    /// Computes a placement from one component to another.
    /// </summary>
    /// <param name="fromComponent">The start node.</param>
    /// <param name="toComponent">The final node.</param>
    /// <returns>
    /// An <see cref="Axis2Placement"/> instance.
    /// </returns>
    IAxis2Placement ComputeComponentToComponentPlacement(IComponentTaxon fromComponent, IComponentTaxon toComponent);

    /// <summary>
    /// Computes the component to root placement, using the concept that all component placements are relative to
    /// its parent.
    /// </summary>
    /// <param name="descendent">The start node.</param>
    /// <returns>
    /// An <see cref="Axis2Placement"/> instance.
    /// </returns>
    IAxis2Placement ComputeComponentToRootPlacement(IComponentTaxon descendent);
  }
}
