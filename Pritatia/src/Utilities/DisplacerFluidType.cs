namespace Pritatia.Utilities
{
    /// <summary>
    /// The fluid a hull floats in; each has a standard density.
    /// </summary>
    public enum DisplacerFluidType
    {
        Salt,
        Fresh,
        Other
    }
}
