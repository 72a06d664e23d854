using System.IO;
using Pritatia.Forms;
using RMA.Rhino;

namespace Pritatia
{
    /// <summary>
    /// The planing resistance prediction under the names the planing command uses (see
    /// <see cref="PlaningAnalysisDragLibraryHelper"/>).
    /// </summary>
    public class PlaningPrediction : PlaningAnalysisDragLibraryHelper
    {
        public bool SetMassAndSpeeds(double displacement, double lcg, double vcg, double lce, double vce, double shaftAngle, double margin,
            double minSpeed, double maxSpeed, double speedIncrement, ref bool plungingOutOfRange)
        {
            return SetMassAndGeometry(displacement, lcg, vcg, lce, vce, shaftAngle, margin, minSpeed, maxSpeed, speedIncrement, ref plungingOutOfRange);
        }

        public bool Calculate(ref PlaningResult results)
        {
            if (results == null)
                results = new PlaningResult();
            DragLibraryResult result = results;
            return CalculatePlaningResistance(ref result);
        }

    }

    /// <summary>A planing prediction result (see <see cref="DragLibraryResult"/>).</summary>
    public class PlaningResult : DragLibraryResult
    {
    }

    /// <summary>A note of a planing prediction (see <see cref="XMLMessage"/>).</summary>
    public class PlaningNote : XMLMessage
    {
        public PlaningNote(string message) : base(message) { }
    }
}
