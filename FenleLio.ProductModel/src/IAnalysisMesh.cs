/*
 * Declares a mesh computing its analysis data for given environments.
 */
using System.Collections.Generic;

namespace FenleLio.ProductModel
{
  public interface IAnalysisMesh 
  {
     void ComputeAnalysisData(IList<IEnvironment> environments);
  }
}
