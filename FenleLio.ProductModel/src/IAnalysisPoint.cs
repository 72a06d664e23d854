using System;
using System.Collections.Generic;
using FenleLio.Framework;
using FenleLio.Geometry;
using FenleLio.Math;

namespace FenleLio.ProductModel
{
  /// <summary>
  /// A non-spatial, evaluatable point, that CANNOT be manipulated.  This is primarily used for 
  /// mesh evaluation.
  /// </summary>
  public interface IAnalysisPoint : IGeometry, IAttributedPersistable, IGeometryID, IEquatable<IAnalysisPoint>
  {
    /// <summary>
    /// Gets the name of this <see cref="IAnalysisPoint"/>;
    /// </summary>
    string Name { get;}
    
    /// <summary>
    /// Returns the inherent location of this point expressed in the reference concept body coordinate system.
    /// This may be the equivalent to <see cref="IGeometryPoint.Location"/>
    /// </summary>
    Point3DVal Location { get;}

    /// <summary>
    /// Evaluates this point for its force model data that is pertinent to the meshing algorithm.
    /// </summary>
    void Evaluate(CoordinateFrame coordinateSystem, FenleLio.Math.IState state);

    /// <summary>
    /// Gets the <see cref="DataServiceBase"/> instances that this instance evaluates.
    /// </summary>
    IDictionary<string, IElement> Elements { get;}
  }
}
