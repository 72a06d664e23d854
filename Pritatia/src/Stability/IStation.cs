namespace Pritatia.Stability
{
    /// <summary>
    /// A station of a hydrostatics result.
    /// </summary>
    public interface IStation : ISectionalPoint
    {
    }
}
