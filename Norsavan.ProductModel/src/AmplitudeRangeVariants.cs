using FenleLio.ProductModel;
using FenleLio.Math;

using FenleLio.Framework;

using System.Resources;

using TH = FenleLio.ProductModel;

namespace Norsavan.ProductModel
{
  /// <summary>
  /// Convenient way to keep track of the independent variables for
  /// a set of calculations in which only the amplitude varies
  /// </summary>
  public class AmplitudeRangeVariants: FenleLio.Geometry.Plot.PlotAxes
  {
    /// <summary>
    /// Leaves both axes unset, so Amplitudes and NDAmplitudes depend on this[0] and this[1] being
    /// filled some other way.
    /// </summary>
    protected AmplitudeRangeVariants() { }

    /// <summary>
    /// Initializing constructor
    /// </summary>
    /// <param name="amps">The array of amplitudes</param>
    /// <param name="height">The height of the water to normalize with</param>
    public AmplitudeRangeVariants(double[] amps, double height): base("Wave Amplitude",amps.Length, 2) 
    {
      // Heights below 0.001, including zero and negatives, fall back to 1.0, so the second axis
      // then holds the raw amplitudes rather than dividing by a near-zero height. With height 2.0,
      // an amplitude of 0.5 gives 0.25.
      if(height < 0.001) height = 1.0;
      int n = amps.Length;
      double[] norm = new double[n];
      for(int i = 0; i < n;i++) norm[i] = amps[i]/height;
      // Index 0 must stay the raw amplitudes and index 1 the normalized ones, since the properties
      // read these fixed slots.
      this[0] = new FenleLio.Geometry.Plot.PlotVariableRange(amps, FenleLio.Geometry.Plot.PlotVariable.WaveAmplitude);
      this[1] = new FenleLio.Geometry.Plot.PlotVariableRange(norm,FenleLio.Geometry.Plot.PlotVariable.WaveAmplitudeND);
    }

    /// <summary>
    /// The amplitude values range itself
    /// </summary>
    public FenleLio.Geometry.Plot.PlotVariableRange Amplitudes
    {
      get
      {
        return this[0];
      }
    }

    /// <summary>
    /// The amplitude values over water height range
    /// </summary>
    public FenleLio.Geometry.Plot.PlotVariableRange NDAmplitudes
    {
      get
      {
        return this[1];
      }
    }
  }
}
