namespace Pritatia.Stability
{
    /// <summary>
    /// A station as the stability report lists it.
    /// </summary>
    public interface IStationData : IStation
    {
    }
}
