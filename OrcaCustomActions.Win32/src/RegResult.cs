namespace OrcaCustomActions.Win32
{
    /// <summary>
    /// Disposition returned by RegCreateKeyEx, with the values Windows defines
    /// </summary>
    public enum RegResult : int
    {
        /// <summary>
        /// REG_CREATED_NEW_KEY
        /// </summary>
        CreatedNewKey = 0x00000001,
        /// <summary>
        /// REG_OPENED_EXISTING_KEY
        /// </summary>
        OpenedExistingKey = 0x00000002
    }
}
