using System;

namespace Pritatia
{
    /// <summary>
    /// Ids of the plug-in's dock bars.
    /// </summary>
    internal static class DockBarIds
    {
        public static Guid MoveObjectDockBarId()
        {
            return Pritatia.PlugIn.MoveObjectBar.BarId();
        }
    }
}
