using System.Collections.Generic;
using System.IO;
using FenleLio.Geometry;
using Pritatia.Forms;
using Pritatia.Resistance;
using RMA.Rhino;

namespace Pritatia
{
    /// <summary>
    /// The displacement-hull resistance prediction under the names the Holtrop command
    /// uses (see <see cref="DragLibraryHelper"/>).
    /// </summary>
    public class HoltropPrediction : DragLibraryHelper
    {
        /// <summary>
        /// Runs ComputeDerivedGeometry and hands back the hull surfaces it used, wrapped as
        /// DerivedDataSurface. The ref values are only as good as the returned flag.
        /// </summary>
        public bool DeriveGeometry(double lwl, double bwl, double draft, IAxis2Placement placement, IPoint3d waterplanePoint, Extent3d wetExtent,
            bool useSurfaces, IList<DerivedDataSurface> derivedData, ref double halfEntrance, ref double transomArea, ref double sternCoefficient,
            ref double sectionArea, ref double bulbArea, ref double bulbHeight)
        {
            List<Rhino.DocObjects.RhinoObject> surfaces = new List<Rhino.DocObjects.RhinoObject>();
            bool ok = ComputeDerivedGeometry(lwl, bwl, draft, placement, waterplanePoint, wetExtent, useSurfaces, surfaces,
                ref halfEntrance, ref transomArea, ref sternCoefficient, ref sectionArea, ref bulbArea, ref bulbHeight);
            // A null derivedData skips the wrapping, but the geometry values are still computed.
            // Otherwise the list is cleared first, so it only holds the surfaces of this call.
            if (derivedData != null)
            {
                derivedData.Clear();
                foreach (Rhino.DocObjects.RhinoObject surface in surfaces)
                    derivedData.Add(new DerivedDataSurface(surface));
            }
            return ok;
        }

        /// <summary>
        /// A null results is replaced by a new HoltropResult before the calculation. data is a
        /// local copy of the reference, so only changes made to that object reach the caller.
        /// </summary>
        public bool Calculate(ref HoltropResult results)
        {
            if (results == null)
                results = new HoltropResult();
            HoltropReportData data = results;
            return CalculateDragAndPower(ref data);
        }

    }

    /// <summary>A Holtrop-Mennen prediction result (see <see cref="HoltropReportData"/>).</summary>
    public class HoltropResult : HoltropReportData
    {
    }

    /// <summary>A hull surface the derived resistance data were taken from.</summary>
    public class DerivedDataSurface
    {
        public DerivedDataSurface(Rhino.DocObjects.RhinoObject surface) { Surface = surface; }

        public Rhino.DocObjects.RhinoObject Surface { get; private set; }
    }
}
