namespace FenleLio.Framework
{
    /// <summary>
    /// The button sets offered by QueryUser.
    /// </summary>
    public enum QueryOptions
    {
        OK,
        OKCancel,
        AbortRetryIgnore,
        YesNoCancel,
        YesNo,
        RetryCancel,
        /// <summary>
        /// OKCancel as part 018's callers spell it.
        /// </summary>
        OkCancel = OKCancel
    }
}
