using System;

namespace Pritatia.PlugIn
{
    /// <summary>
    /// The dock bar holding the move-object control.
    /// </summary>
    internal static class MoveObjectBar
    {
        /// <summary>Fixed id of the bar, so the host finds it again on every load.</summary>
        public static Guid BarId()
        {
            return new Guid("{6B2A3E51-0F77-4C4B-9E0D-3C1A8E5B7D42}");
        }
    }
}
