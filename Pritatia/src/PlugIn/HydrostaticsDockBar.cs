using System;

namespace Pritatia.PlugIn
{
    /// <summary>
    /// The real-time hydrostatics dock bar, and its id.
    /// </summary>
    internal class HydrostaticsDockBar : Class1
    {
        public HydrostaticsDockBar(Guid id, string name)
            : base(id, name)
        {
        }

        public static Guid HydroBarGuid
        {
            get { return Class1.smethod_0(); }
        }

        public static Guid DockBarId()
        {
            return Class1.smethod_0();
        }
    }
}
