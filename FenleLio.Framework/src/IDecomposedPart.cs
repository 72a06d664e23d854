/*
 * Wraps a data object as a named part of an owner, announcing name changes.
 */
using System;
using System.ComponentModel;

namespace FenleLio.Framework
{
    public interface IDecomposedPart : IDataObjectHolder
    {
        string DisplayName { get; }

        Object Owner { get; }
        event EventHandler DisplayNameChanged;
    }
}
