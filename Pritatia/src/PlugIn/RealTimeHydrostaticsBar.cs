using System;
using System.ComponentModel;
using RMA.UI;

namespace Pritatia.PlugIn
{
    /// <summary>
    /// The real-time hydrostatics dock bar: shows the hydrostatics of the hull as it is edited.
    /// </summary>
    internal class RealTimeHydrostaticsBar : Rhino.UI.OnRealTimeHydroStatic
    {
        public RealTimeHydrostaticsBar(Guid id, string name)
            : base(id, name)
        {
        }

        /// <summary>Fixed id of the bar.</summary>
        public static Guid BarId()
        {
            return new Guid("{8D3F0C27-5A1E-4B69-A2C4-71E9D05B3F18}");
        }

        /// <summary>Shows the bar with the given result.</summary>
        public void ShowResult(object result)
        {
            SetResult(result);
            MRhinoDockBarManager.ShowDockBar(BarId(), true, false);
        }

        /// <summary>Puts the result in the bar without showing it.</summary>
        public void SetResult(object result)
        {
            SetObject(result);
        }

        public void ShowResults(object results)
        {
            ShowResult(results);
        }

        public void SetResults(object results)
        {
            SetResult(results);
        }

    }
}
