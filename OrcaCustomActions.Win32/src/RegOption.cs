namespace OrcaCustomActions.Win32
{
    /// <summary>
    /// Options for creating a registry key, with the values Windows defines
    /// </summary>
    public enum RegOption : int
    {
        /// <summary>
        /// REG_OPTION_NON_VOLATILE: the key is kept when the system restarts
        /// </summary>
        NonVolatile = 0x00000000
    }
}
