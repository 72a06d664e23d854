namespace Pritatia.Stability
{
    /// <summary>
    /// A displacer as the stability report lists it.
    /// </summary>
    public interface IStabilityDisplacerData : IRhinoObjectData
    {
    }
}
