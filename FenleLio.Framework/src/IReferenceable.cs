using System;
using System.ComponentModel;

namespace FenleLio.Framework
{
    // A subtype of Valued Object includes the state needed to load and store an object in a database. 
    public interface IReferenceable : IPersistable, INotifyPropertyChanged
    {
        /// <summary>
        /// True when the object has changes that are not stored.
        /// </summary>
        bool IsDirty { get; }

        /// <summary>
        /// Database-scoped: the database sets or clears the flag after a save or a load.
        /// </summary>
        void SetDirtyState(IDatabase db, bool isDirty);

        /// <summary>
        /// The moniker for this object's place in its database.
        /// </summary>
        IFenleLioMoniker Moniker { get; }

        /// <summary>
        /// Binds the object to its moniker and database; the result is false if it is already
        /// initialized or binding fails.
        /// </summary>
        bool InitializeMoniker(IFenleLioMoniker moniker, IDatabase db);

        /// <summary>
        /// Raised when the object's referenceable state changes.
        /// </summary>
        event EventHandler ReferenceableStateChanged;
    }
}
