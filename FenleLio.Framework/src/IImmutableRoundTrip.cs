/*
 * Declares a one-way conversion of an object to a simple round-trip string.
 */
namespace FenleLio.Framework
{
    public interface IImmutableRoundTrip
    {
        string ToSimpleRoundTripString();
    }
}
