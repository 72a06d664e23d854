/*
 * Declares the referenceable root of a taxonomy tree. It is a factory for composite and leaf taxa,
 * names the concrete types it creates, and supplies the separator used in full names.
 */
using System;
using System.ComponentModel;

namespace FenleLio.Framework
{
    public interface IRootTaxon : ITaxonomy, IReferenceable, INotifyPropertyChanged
    {
        ITaxonomy CreateCompositeTaxon(string name, IRestriction restriction, bool makeImmutable);

        Type CompositeTaxonType { get; }

        Type LeafTaxonType { get; }

        ILeafTaxon CreateLeafTaxon(string name, IPersistable data, bool makeImmutable);

        char FullnameSeparator { get; }
    }
}
