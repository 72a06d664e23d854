using System.Collections.Generic;

namespace FenleLio.Math
{
    /// <summary>
    /// A list of three member tuples.
    /// </summary>
    public class PersistableTupleList<T1, T2, T3> : List<PersistableTuple<T1, T2, T3>>
    {
    }
}
