namespace Pritatia.Utilities
{
    /// <summary>
    /// The unit systems; RPINetUnitSystem is the one whose units the user picks.
    /// </summary>
    public enum StandardUnitSystem
    {
        SI,
        US,
        RPINetUnitSystem
    }
}
