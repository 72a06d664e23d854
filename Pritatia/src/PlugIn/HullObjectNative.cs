using System;
using System.Collections.Generic;
using RMA.OpenNURBS;
using RMA.Rhino;

namespace Pritatia.PlugIn
{
    /// <summary>
    /// Control-point state of document objects reached by their handles, and the brep-edit
    /// callbacks registered for them.
    /// </summary>
    public static class HullObjectNative
    {
        private static readonly Dictionary<IntPtr, HostGlue.BrepEditHandler> brepEditCallbacks = new Dictionary<IntPtr, HostGlue.BrepEditHandler>();

        /// <summary>Turns the object's control points on: 1 when they are on, 0 for a polysurface or no object.</summary>
        public static int IsPointsOn(IntPtr rhinoObject)
        {
            MRhinoObject o = MRhinoObject.WrapNativePointer(rhinoObject, true, false);
            OnBrep brep = o == null ? null : o.Geometry() as OnBrep;
            if (o != null && o.GripsOn() == 0 && (brep == null || brep.m_F.Count() == 1))
                o.EnableGrips(true);
            return o != null && o.GripsOn() != 0 ? 1 : 0;
        }

        /// <summary>As <see cref="IsPointsOn(IntPtr)"/>, and registers the callback told of brep edits.</summary>
        public static int IsPointsOn(IntPtr rhinoObject, HostGlue.BrepEditHandler brepEditCallback)
        {
            if (brepEditCallback != null && rhinoObject != IntPtr.Zero)
            {
                lock (brepEditCallbacks)
                    brepEditCallbacks[rhinoObject] = brepEditCallback;
            }
            return IsPointsOn(rhinoObject);
        }

        /// <summary>The brep-edit callback registered for the object, or null.</summary>
        public static HostGlue.BrepEditHandler BrepEditCallback(IntPtr rhinoObject)
        {
            lock (brepEditCallbacks)
            {
                HostGlue.BrepEditHandler callback;
                return brepEditCallbacks.TryGetValue(rhinoObject, out callback) ? callback : null;
            }
        }
    }
}
