/*
 * Declares context-bound exception publishing with a bool result, plus Save.
 */
using System;

namespace FenleLio.Framework
{
    public interface IExceptionManager
    {
        IContext Context { get; set; }

        bool Publish(Exception exception);

        void Save();
    }
}
