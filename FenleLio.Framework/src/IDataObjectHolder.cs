/*
 * Re-declares Data with type T, hiding the untyped object version.
 */
namespace FenleLio.Framework
{
    public interface IDataObjectHolder<T> : IDataObjectHolder
    {
        new T Data { get; }
    }
}
