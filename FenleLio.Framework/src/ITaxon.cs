/*
 * Declares a taxonomy node with an ID, a name, a full name, a root, a settable parent and a depth,
 * plus an ancestor walk that can include the node itself.
 */
using System;
using System.Collections.Generic;

namespace FenleLio.Framework
{
    public interface ITaxon : IAttributedPersistable, IPersistable, IAnnotatable, IVisitable
    {
        Guid TaxonID { get; }

        string Name { get; set; }

        string Fullname { get; }

        IRootTaxon Root { get; }

        ITaxonomy Parent { get; set; }

        int Depth { get; }
        
        IEnumerable<ITaxon> GetAncestors(bool includeSelf);
    }
}
