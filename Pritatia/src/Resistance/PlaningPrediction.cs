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
