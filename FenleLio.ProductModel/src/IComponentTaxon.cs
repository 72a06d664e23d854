using System;
using FenleLio.Framework;
using FenleLio.Geometry;

namespace FenleLio.ProductModel
{
  /// <summary>
  /// An interface describing a node in a Component Taxonomy.
  /// </summary>
  public interface IComponentTaxon : ITaxon, IAttributedPersistable, IGeometry, IGeometryID, IConceptContainable
  {
    /// <summary>
    /// Gets or sets the geometric placement of this component taxon within its parent...
    /// </summary>
    Axis2Placement ToParentPlacement
    {
      // The placement is relative to the parent; a root placement is built by walking up through
      // the parents.
      get; set;
    }

    /// <summary>
    /// The handler of events which signify that a child has changed its geometry.
    /// </summary>
    /// <param name="sender"><seealso cref="IPersistableEvents"/></param>
    /// <param name="e">The <see cref="EventArgs"/> instance containing the event data.</param>
    void OnGeometryChanged(object sender, EventArgs e);
  }
}
