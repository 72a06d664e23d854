namespace Pritatia.Utilities
{
    /// <summary>
    /// Reports of the sailing-yacht stability index whose definition file can be replaced.
    /// </summary>
    public enum MihStabilityEnum
    {
        STIX
    }
}
