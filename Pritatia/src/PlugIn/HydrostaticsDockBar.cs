using System;

namespace Pritatia.PlugIn
{
    /// <summary>
    /// The real-time hydrostatics dock bar, and its id.
    /// </summary>
    internal class HydrostaticsDockBar : RealTimeHydrostaticsBar
    {
        public HydrostaticsDockBar(Guid id, string name)
            : base(id, name)
        {
        }

        public static Guid HydroBarGuid
        {
            get { return RealTimeHydrostaticsBar.BarId(); }
        }

        public static Guid DockBarId()
        {
            return RealTimeHydrostaticsBar.BarId();
        }
    }
}
