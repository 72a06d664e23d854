using System.Collections.Generic;
using FenleLio.Math;

namespace FenleLio.ProductModel
{
  /// <summary>
  /// Maintains information about an immutable point of interest (POI).
  /// <seealso cref="IPointOfInterest"/>
  /// </summary>
  /// <remarks>
  /// A POI is a location that is used for analysis of the model's performance.  Forces on the body
  /// may be evaluated at its location, for instance, by the solver.  It is not the same as a
  /// node in the Cayley tree since it extends beyond the mass properties defined therein.
  /// </remarks>
  public interface IAnalysisPointOfInterest : IPointOfInterest
  {
    
      /// <summary>
    /// Gets a value indicating whether the evaluated data should subtract the added gravity state defined 
    /// in an <see cref="IEnvironment"/> from the linear acceleration state of this POI.
    /// </summary>
    /// <value>
    /// 	<c>true</c> if using added gravity; otherwise, <c>false</c>.
    /// </value>
    bool UseAddedGravity
    {
      // When true, the added gravity defined in an environment is subtracted from this point's
      // linear acceleration.
      get;
    }

    /// <summary>
    /// Gets a value indicating whether [use reverse polarity of g].
    /// </summary>
    /// <value>
    /// 	<c>true</c> if [use reverse polarity of g]; otherwise, <c>false</c>.
    /// </value>
    bool UseReversePolarity
    {
      // When true, g is applied with reversed polarity in the evaluated data.
      get;
    }

    /// <summary>
    /// Evaluates this object for the specified poi state.
    /// </summary>
    /// <param name="state">The state.</param>
    /// <param name="environments">The environments.</param>
    /// <param name="poiState">State of the poi.</param>
    void Evaluate(IState state, IEnumerable<IEnvironment> environments, out IState poiState); 

    /// <summary>
    /// Evaluates this object for the specified poi state.
    /// </summary>
    /// <param name="state">The state.</param>
    /// <param name="environments">The environments.</param>
    void Evaluate(IState state, IEnumerable<IEnvironment> environments); 
  }
}
