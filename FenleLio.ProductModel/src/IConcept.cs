using System.Collections.Generic;
using FenleLio.Framework;
using FenleLio.Geometry;
using FenleLio.Math;
using FenleLio.Geometry.Topology;

namespace FenleLio.ProductModel
{
  /// <summary>
  /// Combines the attributes of <see cref="IRootTaxon"/> and <see cref="IComponent"/> with an attached <em>conceptual</em>
  /// <see cref="IComponentTaxonomy"/>.  <see cref="IComponent"/> objects may be placed into one or more taxonomies.  Each taxonomy can not declare, however,
  /// more than one defining component...or in otherwords, must have a root component.  
  /// </summary>
  public interface IConcept : IRootTaxon, IComponent, INote
  {
    /// <summary>
    /// Gets the <see cref="IWorkBreakdownStructure"/> of which this <see cref="IComponent"/> is a part.
    /// </summary>
    IWorkBreakdownStructure WorkBreakdownStructure
    {
      // The WBS that owns this concept and supplies its mass and cost estimates.
      get;
    }
    
    /// <summary>
    /// The component taxonomy that defines the concept of the manufacturing process.
    /// </summary>
    IComponentTaxonomy ComponentTaxonomy
    {
      get;
    }
    
    /// <summary>
    /// Returns an enumerable collection of non-root taxons used by this component (e.g., in build-up if user has defined
    /// a tree of aggregate parts rather than a simple list)
    /// </summary>
    IEnumerable<IComponentTaxon> Components
    {
      get;
    }
    
    /// <summary>
    /// Declares whether this concept is considered a rigid body.
    /// </summary>
    new bool IsBody
    {
      // Hides the inherited IsBody with a setter, so a concept can be marked as a rigid body or
      // not.
      get; set;
    }
    
    /// <summary>
    /// Returns a collection of rigid bodies.
    /// </summary>
    IEnumerable<IConcept> GetBodies();
    
    /// <summary>
    /// Gets the point of interest at a specified index.
    /// </summary>
    /// <param name="index">The zero-based index of the desired point of interest.</param>
    IPointOfInterest GetPointOfInterest(int index);

    /// <summary>
    /// Finds the point of interest with specified name.
    /// </summary>
    /// <param name="name">The name to find.</param>
    IPointOfInterest FindPointOfInterest(string name);
    
    /// <summary>
    /// Gets the number of points of interest.
    /// </summary>
    /// <value>The number of points of interest.</value>
    int PointsOfInterestCount
    {
      // Valid indexes for GetPointOfInterest run from zero to this count minus one.
      get;
    }
    
    /// <summary>
    /// Adds a point of interest (POI) to this rigid body.  This POI must
    /// not already exist and the rule is enforced that it must have a unique
    /// name.
    /// </summary>
    /// <param name="pointOfInterest">Point of interest.</param>
    bool AddPointOfInterest(IPointOfInterest pointOfInterest);
    
    /// <summary>
    /// Removes a point of interest (POI) from this rigid body.  This POI must
    /// exist.
    /// </summary>
    /// <param name="pointOfInterest">Point of interest.</param>
    bool RemovePointOfInterest(IPointOfInterest pointOfInterest);
    
    /// <summary>
    /// Clears the points of interest.
    /// </summary>
    void ClearPointsOfInterest();

    /// <summary>
    /// Generates a brep from this object, using its component taxonomy.
    /// </summary>
    IBrep NonAggregateBrep
    {
      // Built from the component taxonomy instead of from the aggregate Brep of IComponent.
      get;
    }
  }
}
