using System.Collections.Generic;
using FenleLio.Framework;
using FenleLio.Math;

namespace FenleLio.ProductModel
{
  /// <summary>
  /// Interface implemented by a data source based on an input-output relationship, supporting evaluation
  /// of a point (as defined by an <see cref="IAnalysisPoint"/> instance).  Data may be a number (e.g., heat),
  /// a vector (e.g., gravitational force), or result from a mapping from an input vector to an output vector.
  /// </summary>
  public interface IDataService : IPersistableEvents
  {
    /// <summary>
    /// Returns the data structure (e.g., vector, tensor, series, scalar) that is defined by
    /// this service.
    /// </summary>
    IDictionary<string, IElement> Elements
    {
      // Keyed by element name, matching DataElementNames.
      get;
    }

    /// <summary>
    /// Returns an enumerable collection of all valid data element names.
    /// </summary>
    IEnumerable<string> DataElementNames
    {
      // Only names listed here are valid arguments for GetElement.
      get;
    }

    /// <summary>
    /// Returns a specified element.
    /// </summary>
    /// <param name="elementName">Name of the element.</param>
    IElement GetElement(string elementName);
  }
}
