/*
 * Outcome of a restriction test: Pass is 0, Fail is 1.
 */
namespace FenleLio.Framework
{
    public enum RestrictionTest
    {
        Pass,
        Fail
    }
}
