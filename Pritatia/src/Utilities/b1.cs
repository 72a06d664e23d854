namespace Pritatia.Utilities
{
    /// <summary>
    /// Report kinds of the weight and cost report form, as its callers name them.
    /// </summary>
    public enum b1
    {
        b
    }
}
