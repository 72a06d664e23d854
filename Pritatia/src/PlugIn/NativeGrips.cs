using System;
using RMA.OpenNURBS;
using RMA.Rhino;

namespace Pritatia.PlugIn
{
    /// <summary>Turns control points on for document objects reached by their handles.</summary>
    public static class NativeGrips
    {
        /// <summary>
        /// Turns the object's control points on and registers the brep-edit callback. Returns 0
        /// (nothing done) for polysurfaces and unknown objects, 1 otherwise.
        /// </summary>
        public static int EnableGrips(IntPtr rhinoObject, HostGlue.BrepEditHandler brepEditCallback)
        {
            MRhinoObject o = MRhinoObject.WrapNativePointer(rhinoObject, false, false);
            if (o == null)
                return 0;
            OnBrep brep = o.Geometry() as OnBrep;
            if (brep != null && brep.m_F.Count() > 1)
                return 0;
            HullObjectNative.IsPointsOn(rhinoObject, brepEditCallback);
            o.EnableGrips(true);
            return o.GripsOn() != 0 ? 1 : 0;
        }
    }
}
