/*
 * Declares a persistable, disposable store identified by a Guid. It creates, retrieves and deletes
 * instance data addressed by monikers, with deletion by object or by moniker. It also keeps named
 * entry points that map names to monikers, and Save reports success as a bool.
 */
using System;
using System.Collections.Generic;

namespace FenleLio.Framework
{
    public interface IDatabase : IPersistable, IDisposable
    {
        Guid Guid { get; }

        bool IsDirty { get; }

        bool Contains(IFenleLioMoniker moniker);

        void CreateInstanceData(IReferenceable target);

        IReferenceable RetrieveInstanceData(IFenleLioMoniker moniker);

        void DeleteInstanceData(IReferenceable target);

        void DeleteInstanceData(IFenleLioMoniker target);

        IList<string> GetEntryPointNames();

        IFenleLioMoniker GetEntryPointMoniker(string name);

        void AddEntryPoint(string name, IFenleLioMoniker moniker);

        void RemoveEntryPoint(string name);


        bool Save();

        bool IsObjectBound(IFenleLioMoniker moniker);


    }
}
