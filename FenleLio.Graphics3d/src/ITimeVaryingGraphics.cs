using System.Collections.Generic;
using FenleLio.Math;
using FenleLio.Geometry;
using FenleLio.ProductModel;

namespace FenleLio.Graphics3d
{
  /// <summary>
  /// These additional, abstract concepts weren't part of the Google SketchUp metaphor.
  /// I need a way for one object to inform another of a selected configuration after import.
  ///  In the initial regeneration of history, I want to pass the selected configuration to the 
  /// factory prior to generating the current state of the part.  Thus, I need this other interface.
  /// </summary>
  public interface ITimeVaryingGraphics : IRenderBase
  {
    /// <summary>
    /// Moves the graphics to the state given by a placement and a record value; the bool reports
    /// the outcome.
    /// </summary>
    bool Update (IAxis2Placement currentTransform, IRecord<double> currentRecord);
  }
  // Factory for ITimeVaryingGraphics components, so
  // users can ask it how to configure custom history.
  public interface ITimeVaryingGraphicsFactory
  {
    void InitHistory (IHistory hist, out string name, out IList<string> options);
    /// <summary>
    /// Returns the replacement through the out parameter for the chosen option.
    /// </summary>
    bool ReplaceComponent (IHistory hist, IComponent comp, string option, out ITimeVaryingGraphics replacement);
  }
}
