using FenleLio.Framework;

using FenleLio.Math;

namespace FenleLio.Geometry.Plot
{
   /// <summary>
   /// Line style used when drawing a plotted series; None draws no connecting line.
   /// </summary>
   public enum LineStyle
   {
      None, Solid, Dash, Dot, DashDot
   }

   public enum MarkerType
   {
      None, Circle, Square, Diamond, Triangle, Plus, Cross
   }

   /// <summary>
   /// Chooses how a complex-valued series is split into plotted components.
   /// </summary>
   public enum PlotPairType
   {
      RealImaginary, //< Show real, and imaginary components
      AmplitudePhase, //< Show amplitude and phase
      AllInOne, //< Show real, imaginary, amplitude, and phase all in one plot.
      OnlyA, //< Only plot component A's
      OnlyB, //< Only plot component B's
      BasicPair = RealImaginary, //< Named as part 003's callers spell it: two plots, A below B
      VertPair = AmplitudePhase, //< Named as part 003's callers spell it: amplitude below phase
      SpectralPair = RealImaginary, //< Named as part 003's callers spell it: two spectra, A below B
   }
}
