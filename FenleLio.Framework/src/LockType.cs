/*
 * Flag set of lock kinds; Read | Write combines to 3.
 */
using System;

namespace FenleLio.Framework
{
    [Flags]
    public enum LockType
    {
        None = 0,
        Read = 1,
        Write = 2
    }
}
