/*
 * Narrows an interactive agent by a Type and a taxonomy scope.
 */
using System;

namespace FenleLio.Framework
{
    public interface IInteractiveAgentFilter
    {
        Type Type { get; set; }
        ITaxonomy Scope { get; set; }
    }
}
