using RMA.OpenNURBS;

namespace Pritatia.PlugIn
{
    /// <summary>
    /// Passes the display settings of the properties command to the section display.
    /// </summary>
    public static class ViewManager
    {
        /// <summary>
        /// Sets the colours of the section curves and the polyline type they are drawn with.
        /// </summary>
        public static void ViewManagerUpdateUnits(IOnColor first, IOnColor second, IOnColor third, int polylineType)
        {
            HostGlue.SetSectionColors(first, second, third, polylineType);
        }
    }
}
