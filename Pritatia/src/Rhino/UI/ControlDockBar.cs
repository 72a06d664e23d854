/*
 * Dock bar that passes its id, name and hosted control to the base class, and returns one fixed
 * Guid as its dock bar identifier.
 */
using System;
using System.Windows.Forms;

using RMA.UI;

namespace Rhino.UI
{
    internal class ControlDockBar : MRhinoUiDockBar
    {
        public ControlDockBar()
        {
        }

        public ControlDockBar(Guid id, string name, Control control)
            : base(id, name, control)
        {
        }

        public static Guid DockBarId()
        {
            return new Guid("{17F3819E-F95F-41a1-A2D8-F94DC2AE5FDB}");
        }
    }
}
