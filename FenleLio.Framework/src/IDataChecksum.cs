/*
 * Declares a single method returning an object's data checksum as text.
 */
namespace FenleLio.Framework
{
    public interface IDataChecksum
    {
        string CalculateChecksum();
    }
}
