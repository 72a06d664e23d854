/*
 * Gives an object a settable Record of a persistable reference type.
 */
using FenleLio.Framework;

namespace Norsavan.ProductModel
{
    public interface IHasRecord<T>
        where T : class, IPersistable
    {
        Record<T> Record { get; set; }
    }
}
