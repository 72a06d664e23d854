using RMA.OpenNURBS;
using RMA.Rhino;

namespace Pritatia.PlugIn
{
    /// <summary>
    /// The section-curve glue as the older document reader names it (see <see cref="HostGlue"/>).
    /// </summary>
    public static class PritatiaPlugIn
    {
        /// <summary>Sets the colours the section curves are drawn with and the polyline type.</summary>
        public static void SetCurveColors(IOnColor first, IOnColor second, IOnColor third, int polylineType)
        {
            HostGlue.SetSectionColors(first, second, third, polylineType);
        }

        /// <summary>A new, empty section-curve object.</summary>
        public static MRhinoCurveObject CreateMRhinoCurveObject()
        {
            return HostGlue.CreateSectionCurveObject();
        }
    }
}
