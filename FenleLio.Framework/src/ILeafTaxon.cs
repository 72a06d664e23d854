/*
 * Typed leaf taxon whose Data is T, hiding the inherited untyped Data properties.
 */
using System;

namespace FenleLio.Framework
{
    public interface ILeafTaxon<T> : ILeafTaxon, ITaxon, IAttributedPersistable, IPersistable, ICloneable, IImmutable, IAnnotatable, IVisitable, IDataObjectHolder, IDataObjectHolder<T>
    {
        new T Data { get; set; }
    }
}
