/*
 * Declares three events: an item added to a structure, an item removed from it, or a property
 * change within it.
 */
using System;

namespace FenleLio.Framework
{
    public interface IStructureChangedEvents
    {
        event EventHandler<StructureChangedEventArgs> StructureChangedAdd;

        event EventHandler<StructureChangedEventArgs> StructureChangedRemove;

        event EventHandler<StructureChangedPropertyEventArgs> StructureChangedProperty;
    }
}
