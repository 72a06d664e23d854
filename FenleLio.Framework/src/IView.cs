/*
 * Typed view whose Items are an ICollection of T, hiding the untyped collection.
 */
using System.Collections.Generic;

namespace FenleLio.Framework
{
    public interface IView<T> : IView, IAttributedPersistable
    {
        new ICollection<T> Items { get; }
    }
}
