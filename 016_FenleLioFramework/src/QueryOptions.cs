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
        RetryCancel
    }
}
