/*
 * Declares a composite taxon: an ordered, enumerable list of child taxa that raises
 * structure-change events. Children are inserted relative to a reference child or appended, either
 * as existing taxa or newly built from a name plus data or a restriction. They are removed by
 * object or by index. A restriction decides which objects are acceptable, and navigation covers
 * descendants, leaves, and lookup by name, Guid or index.
 */
using System;
using System.Collections;
using System.Collections.Generic;

namespace FenleLio.Framework
{
    public interface ITaxonomy : ITaxon, IEnumerable<ITaxon>, IStructureChangedEvents
    {
        void Clear();

        int Count { get; }

        ITaxon GetChildAt(int index);

        bool Contains(ITaxon item);

        int IndexOf(ITaxon item);

        // This IS THE MODEL FOR INTERACTIONS WITH THE TAXONOMY. ALL OTHER I/F
        // MUST WRAP THIS ONE INSTEAD.
        ITaxon InsertChildTaxon(ITaxon refChild, string name, IPersistable data);

        void InsertChildTaxon(ITaxon refChild, ITaxon newChild);

        ITaxonomy InsertChildTaxonomy(ITaxon refChild, string name, IRestriction restriction);

        void InsertChildTaxonomy(ITaxon refChild, ITaxonomy child);


        /// <summary>
        /// The overloads that take a makeImmutable flag let the caller choose whether the new node
        /// is made immutable.
        /// </summary>
        ITaxon AppendChildTaxon(string name, IPersistable data);

        ITaxon AppendChildTaxon(string name, IPersistable data, bool makeImmutable);

        void AppendChildTaxon(ITaxon newChild);


        ITaxonomy AppendChildTaxonomy(string name, IRestriction restriction);

        void AppendChildTaxonomy(ITaxonomy child);

        ITaxonomy AppendChildTaxonomy(string name, IRestriction restriction, bool makeImmutable);

        /// <summary>
        /// Both removal methods return the removed taxon as an ITaxon.
        /// </summary>
        ITaxon RemoveChildTaxon(ITaxon childToRemove);

        ITaxon RemoveChildTaxonAt(int index);

        IRestriction Restriction { get; set; }

        IEnumerable<IRestriction> GetAllRestrictions();

        bool IsAcceptable(object targetObj);

        /// <summary>
        /// Builds a leaf from a full path name rather than from a single child name.
        /// </summary>
        ILeafTaxon CreateLeafFromPath(string fullName, IPersistable data);

        //NAVIGATION I/F

        IEnumerable<ITaxon> GetDescendents(bool includeSelf);

        bool HasDescendent(ITaxon item, bool includeSelf);

        IEnumerable<ILeafTaxon> GetLeafDescendents();

        /// <summary>
        /// Find returns one taxon while FindAll returns a list, so a name can match more than one
        /// taxon.
        /// </summary>
        ITaxon Find(string name);

        /// <summary>
        /// The flag decides whether this taxonomy itself is a candidate match.
        /// </summary>
        ITaxon Find(Guid guid, bool includeSelf);

        IList<ITaxon> FindAll(string name);

        /// <summary>
        /// The three indexers mirror GetChildAt and the Guid and name lookups, keyed by int, Guid
        /// or string.
        /// </summary>
        ITaxon this[int index] { get; }

        ITaxon this[Guid guid] { get; }

        ITaxon this[string name] { get; }

    }
}
