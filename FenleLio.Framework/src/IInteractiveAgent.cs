/*
 * Declares a filtered agent that exposes Invoke, a value with its string form and HasValue, and a
 * ValueRetrieved event.
 */
using System;

namespace FenleLio.Framework
{
    public interface IInteractiveAgent
    {
        IInteractiveAgentFilter Filter { get; set; }
        bool HasValue { get; }
        object Value { get; }
        string ValueString { get; }

        void Invoke();
        event EventHandler ValueRetrieved;
    }
}
