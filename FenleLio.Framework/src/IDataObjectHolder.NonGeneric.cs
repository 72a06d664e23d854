/*
 * Exposes a held data object untyped, plus a test against a given Type.
 */
using System;

namespace FenleLio.Framework
{
    public interface IDataObjectHolder
    {
        bool IsDataOfType(Type t);

        Object Data { get; }
    }
}
