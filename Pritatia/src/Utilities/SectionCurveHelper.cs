using Pritatia.PlugIn;
using RMA.Rhino;

namespace Pritatia.Utilities
{
    /// <summary>
    /// Tells the plug-in's section curves from other objects.
    /// </summary>
    public static class SectionCurveHelper
    {
        /// <summary>True when the object is one of the plug-in's section curves.</summary>
        public static bool IsSectionCurve(IRhinoObject rhinoObject)
        {
            return rhinoObject != null && HostGlue.IsSectionCurve(rhinoObject);
        }
    }
}
