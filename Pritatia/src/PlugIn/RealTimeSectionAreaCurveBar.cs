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
            return RealTimeSacDockBar.DockBarId();
        }

        /// <summary>Shows the sectional areas of the result against the target curve.</summary>
        public void ShowSectionAreas(IHydrostatics hydrostatics, IDictionary<double, double> targetSac, bool show)
        {
            ShowResults(hydrostatics, targetSac, show);
        }

        public void ShowResults(IHydrostatics hydrostatics, IDictionary<double, double> targetSac, bool show)
        {
            SetObject(hydrostatics, targetSac, false);
            if (show)
                MRhinoDockBarManager.ShowDockBar(BarId(), true, false);
        }
    }
}
