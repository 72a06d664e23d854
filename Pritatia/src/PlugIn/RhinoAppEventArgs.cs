/*
 * Wraps the Rhino application object in an EventArgs so handlers can read it through App.
 */
using System;

namespace Pritatia.PlugIn
{
    public class RhinoAppEventArgs : EventArgs
    {
        private RMA.Rhino.MRhinoApp app;
        public RMA.Rhino.MRhinoApp App { get { return app; } }
        public RhinoAppEventArgs(RMA.Rhino.MRhinoApp rhinoApp) { app = rhinoApp; }
    }
}
