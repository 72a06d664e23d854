/*
 * Declares the application document, which owns a DatabaseManager and adds and deletes
 * referenceable instances and named entry points. An instance goes either to the default store or
 * to the database whose Guid is given. GetEntryPoints maps each entry-point object to its name,
 * optionally across all databases. Loading goes through a compound-type reader, and writing goes
 * to a file or through a writer.
 */
using System;
using System.Collections.Generic;

namespace FenleLio.Framework
{
    /// <summary>
    /// Interface for the document model of your application
    /// </summary>
    public interface IDocument : IDisposable
    {
        DatabaseManager DatabaseManager { get; }

        event EventHandler Loaded;

        void AddInstance(IReferenceable refObj);

        void AddInstance(IReferenceable refObj, Guid database);

        void DeleteInstance(IReferenceable refObj);

        void AddEntryPoint(string name, IReferenceable refObj);

        void DeleteEntryPoint(string name);

        IReferenceable GetEntryPoint(string name);

        IDictionary<IReferenceable, string> GetEntryPoints(bool allDatabases);

        void Save();

        void Save(string fileName);

        void ReadFrom(IFenleLioCompoundTypeReader reader);

        void WriteTo(string fileName);

        void WriteTo(IFenleLioCompoundTypeWriter writer);
    }
}
