/*
 * Result of a QueryUser prompt, one value per button; None is 0.
 */
namespace FenleLio.Framework
{
    public enum QueryUserResult
    {
       None = 0,
       OK = 1,
       Cancel = 2,
       Abort = 3,
       Retry = 4,
       Ignore = 5,
       Yes = 6,
       No = 7
    }
}
