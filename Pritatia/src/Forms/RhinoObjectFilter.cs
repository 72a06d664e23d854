using RMA.OpenNURBS;
using RMA.Rhino;

namespace Pritatia.Forms
{
    /// <summary>Objects the move panel leaves alone.</summary>
    public static class RhinoObjectFilter
    {
        /// <summary>True for grips, the plug-in's own section curves, and locked or hidden objects.</summary>
        public static bool IsExcluded(IRhinoObject rhinoObject)
        {
            if (rhinoObject == null)
                return true;
            if (rhinoObject is MRhinoGripObject)
                return true;
            if (Pritatia.PlugIn.HostGlue.IsSectionCurve(rhinoObject))
                return true;
            return rhinoObject.IsLocked() || !rhinoObject.IsVisible();
        }
    }
}
