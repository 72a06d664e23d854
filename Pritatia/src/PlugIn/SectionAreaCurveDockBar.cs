using System;

namespace Pritatia.PlugIn
{
    /// <summary>
    /// The real-time section area curve dock bar, and its id.
    /// </summary>
    internal class SectionAreaCurveDockBar : Class2
    {
        public SectionAreaCurveDockBar(Guid id, string name)
            : base(id, name)
        {
        }

        public static Guid DockBarId()
        {
            return Class2.smethod_0();
        }
    }
}
