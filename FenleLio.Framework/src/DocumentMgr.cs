using System.Collections.Generic;
using FenleLio.Framework.Utilities;
using System;

namespace FenleLio.Framework
{
    /// <summary>
    /// Repository for every IDocument in the project. This should be used in lieu of a
    /// collection for containing all IDocuments because it provides additional UI services,
    /// such as specifying which IDocument is active.
    /// </summary>
    public static class DocumentMgr
    {
        /// <summary>
        /// Provides reading and writing for the active IDocument in the project. This is
        /// the IDocument to which most commands will apply.
        /// </summary>
        public static IDocument ActiveDoc
        {
            // Slot 0 holds the active document; the list starts with one null entry, so this
            // returns null until a document is made active.
            get
            {
                using (TraceLock.Lock(_adLock))
                {
                    return _activeDoc[0];
                }
            }
            set
            {
                using (TraceLock.Lock(_adLock))
                {
                    // Moves the document to the front rather than adding a duplicate, so the list
                    // stays in most-recently-activated order with each document listed once.
                    int index = _activeDoc.IndexOf(value);
                    if (0 != index)  // value is not already the first member in the list...
                    {
                        if (-1 != index) // value already exists in the list, but not in first position...
                        {
                            _activeDoc.RemoveAt(index);
                        }
                        // A null value is also inserted, which makes no document active while the
                        // previous ones stay searchable.
                        _activeDoc.Insert(0, value);
                    }
                }
            }
        }

        /// <summary>
        /// Call this method when an IDocument is destroyed (as when a document window is closed),
        /// to cleanly remove it from the repository.
        /// </summary>
        /// <param name="doc">The doucment to remove; should not be null.</param>
        public static void RemoveDoc(IDocument doc)
        {
            using (TraceLock.Lock(_adLock))
            {
                // Removes only the first occurrence; if the active document is removed, the next
                // most recent one becomes active, or null if the list becomes empty.
                _activeDoc.Remove(doc);
            }
        }

        /// <summary>
        /// Searches all IDocuments managed by DocuemntMgr for a database matching the parameter. The first match
        /// returned.
        /// </summary>
        /// <param name="dbid">UniqueIdentifier of the database being sought.</param>
        /// <returns>The matching IDatabase, or null if not found.</returns>
        public static IDatabase SearchForDatabase(Guid dbid)
        {
            // Runs without taking _adLock, so a concurrent change to the list during the search
            // can make the enumeration throw.
            foreach (IDocument d in _activeDoc)
            {
                // Skips the null placeholder seeded into the list and any null made active.
                if (null != d)
                {
                    IDatabase db = null;
                    if (d.DatabaseManager.RetrieveDatabase(dbid, out db))
                    {
                        return db;
                    }
                }
            }
            return null;
        }

        // Manage Active Document
        //
        static private List<IDocument> _activeDoc = new List<IDocument>(new IDocument[] { null });
        /// <summary>
        /// Every read or write of _activeDoc except SearchForDatabase goes through this lock.
        /// </summary>
        static private object _adLock = new object();

    }
}
