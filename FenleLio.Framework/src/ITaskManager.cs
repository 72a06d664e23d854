/*
 * Loads against a context, unloads, and exposes an untyped list of controls.
 */
using System.Collections.Generic;
using System.Collections;

using FenleLio.Framework;

namespace FenleLio.Framework
{
    public interface ITaskManager
    {
        void Load(IContext context);
        void UnLoad();

        IList Controls { get; }
    }
}
