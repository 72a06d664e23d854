/*
 * Converts an object to a simple string and back, with the parse reporting success.
 */
namespace FenleLio.Framework
{
    public interface ISimpleRoundTrip : IPersistableEvents
    {
        string ToSimpleRoundTripString();
        bool TryParseSimpleRoundTripString(string toParse);
    }
}
