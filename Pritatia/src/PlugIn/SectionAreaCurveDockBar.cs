using System;

namespace Pritatia.PlugIn
{
    /// <summary>
    /// The real-time section area curve dock bar, and its id.
    /// </summary>
    internal class SectionAreaCurveDockBar : RealTimeSectionAreaCurveBar
    {
        public SectionAreaCurveDockBar(Guid id, string name)
            : base(id, name)
        {
        }

        public static Guid DockBarId()
        {
            return RealTimeSectionAreaCurveBar.BarId();
        }
    }
}
