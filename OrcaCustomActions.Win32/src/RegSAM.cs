using System;

namespace OrcaCustomActions.Win32
{
    /// <summary>
    /// Access rights for a registry key (REGSAM), with the values Windows defines
    /// </summary>
    [Flags]
    public enum RegSAM : int
    {
        /// <summary>
        /// KEY_READ
        /// </summary>
        Read = 0x00020019,
        /// <summary>
        /// KEY_WRITE
        /// </summary>
        Write = 0x00020006,
        /// <summary>
        /// KEY_WOW64_64KEY: use the 64-bit registry view
        /// </summary>
        WOW64_64Key = 0x00000100
    }
}
