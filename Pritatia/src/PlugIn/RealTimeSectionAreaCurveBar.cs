using System;
using System.Collections.Generic;
using Pritatia.Stability;
using RMA.UI;

namespace Pritatia.PlugIn
{
    /// <summary>
    /// The real-time section area curve dock bar.
    /// </summary>
    internal class RealTimeSectionAreaCurveBar : RealTimeSacDockBar
    {
        public RealTimeSectionAreaCurveBar(Guid id, string name)
            : base(id, name)
        {
        }

        /// <summary>Id of the bar.</summary>
        public static Guid BarId()
        {
            // This is the same id as the base class's bar.
            return RealTimeSacDockBar.DockBarId();
        }

        public void ShowResults(IHydrostatics hydrostatics, IDictionary<double, double> targetSac, bool show)
        {
            SetObject(hydrostatics, targetSac, false);
            // The results are set even when the bar is not shown.
            if (show)
                MRhinoDockBarManager.ShowDockBar(BarId(), true, false);
        }
    }
}
