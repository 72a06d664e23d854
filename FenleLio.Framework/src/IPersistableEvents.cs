/*
 * Declares one event signalling a change in an object's persisted state.
 */
using System;

namespace FenleLio.Framework
{
    public interface IPersistableEvents
    {
        event EventHandler PersistableStateChanged;
    }
}
