using System.IO;
using Pritatia.Forms;
using RMA.Rhino;

namespace Pritatia
{
    /// <summary>
    /// The planing resistance prediction under the short names the planing command uses (see
    /// <see cref="PlaningAnalysisDragLibraryHelper"/>).
    /// </summary>
    public class w : PlaningAnalysisDragLibraryHelper
    {
        public bool a(IRhinoObject planingSurface) { return SetPlaningHull(planingSurface); }

        public string a() { return GetLastError(); }

        public bool a(double displacement, double lcg, double vcg, double lce, double vce, double shaftAngle, double margin,
            double minSpeed, double maxSpeed, double speedIncrement, ref bool plungingOutOfRange)
        {
            return SetMassAndGeometry(displacement, lcg, vcg, lce, vce, shaftAngle, margin, minSpeed, maxSpeed, speedIncrement, ref plungingOutOfRange);
        }

        public bool a(ref PlaningResult results)
        {
            if (results == null)
                results = new PlaningResult();
            DragLibraryResult result = results;
            return CalculatePlaningResistance(ref result);
        }

        public bool a(StreamWriter writer, PlaningResult results, double propulsiveEfficiency) { return WriteToCSV(writer, results, propulsiveEfficiency); }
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
