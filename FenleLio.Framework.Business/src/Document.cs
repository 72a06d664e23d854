/*
 * Holds a set of databases behind a DatabaseManager and persists them together with a small header
 * of source, version, dates and the default database GUID. The constructors and ReadFrom register
 * the instance as DocumentMgr.ActiveDoc, and Dispose removes it. Objects are created either in the
 * default database or in one chosen by GUID, and named entry points map names to monikers stored
 * in the databases. Save first asks every database to save itself and then writes the document XML
 * through FenleLioXmlSerializer. Most members take _lockObject before touching _dbMgr.
 */
using System;
using System.Configuration;
using System.IO;
using System.Reflection;
using System.Xml;
using System.ComponentModel;
using FenleLio.Framework.Data;
using System.Collections.Generic;
using FenleLio.Framework.Utilities;
using static FenleLio.Framework.Utilities.ReflectionComparison;

namespace FenleLio.Framework.Business
{
    [DefaultEvent("Loaded")]
    [DefaultProperty("FileName")]
    public class Document : PersistableBase, IDocument, IDisposable
    {
        /// <summary>
        /// GUID of the database that AddInstance(refObj) and GetEntryPoint try first. It is
        /// persisted as defaultDatabase and may match no held database, in which case
        /// DefaultDatabase falls back to the first one.
        /// </summary>
        private Guid _defaultDatabase;

        [Ignore]
        private string _fileName;
        /// <summary>
        /// These four header values are written as source, version, dateCreated and
        /// dateLastModified. CommonConstruct seeds them, and nothing in Save updates _lastModified.
        /// </summary>
        private string _source;
        private string _version;
        private string _createDate;
        private string _lastModified;

        // Must lock around all access to _dbMgr
        [Ignore]
        private object _lockObject = TraceLock.IDLock("Document", new object());
        /// <summary>
        /// Owns every database of the document. Dispose disposes it and sets it to null, so the
        /// DatabaseManager property returns null afterwards.
        /// </summary>
        private DatabaseManager _dbMgr = new DatabaseManager();

        /// <summary>
        /// The dates are today's date formatted as a short date string, so their text depends on
        /// the current culture.
        /// </summary>
        private void CommonConstruct()
        {
            _source = "FenleLio";
            _version = "1.0.0";
            _createDate = DateTime.Today.ToShortDateString();
            _lastModified = DateTime.Today.ToShortDateString();
        }
        /// <summary>
        /// Like the public constructors, this makes the new instance the active document, but it
        /// adds no database.
        /// </summary>
        private Document()
        {
            _fileName = "FenleLio.xml";
            CommonConstruct();
            DocumentMgr.ActiveDoc = this;
        }

        /// <summary>
        /// Adds the given databases in list order but does not set _defaultDatabase, so
        /// DefaultDatabase uses its first-database fallback unless a database matches the unset
        /// GUID.
        /// </summary>
        public Document(IList<IDatabase> databases)
        {
            _fileName = "FenleLio.xml";
            foreach (IDatabase db in databases)
            {
                _dbMgr.AddDatabase(db);
            }
            CommonConstruct();
            DocumentMgr.ActiveDoc = this;
        }

        /// <summary>
        /// Validates the directory part of fileName, then creates one database of dbType (or
        /// DefaultDatabaseType) through its parameterless constructor, public or not, and makes it
        /// the default. A bare name such as "doc.xml" has an empty directory part and skips the
        /// existence check, while "missing/doc.xml" with no such folder throws ArgumentException. A
        /// type with no parameterless constructor, or whose instance is not an IDatabase, throws
        /// ApplicationException.
        /// </summary>
        public Document(string fileName, Type dbType = null)
        {
            CommonConstruct();

            string fileNameOnlyPath = Path.GetDirectoryName(fileName);
            if ((fileNameOnlyPath.Length > 0) && !Directory.Exists(fileNameOnlyPath))
            {
                throw new ArgumentException(string.Format("Document not successfully initialized. Invalid path in filename (\"{0}\").", fileName));
            }
            // Assigned through the property, so a relative path becomes absolute and the current
            // directory changes before the database is created.
            FileName = fileName;

            if (null == dbType)
                dbType = DefaultDatabaseType;

            IDatabase db = null;
            // Look for a constructor with a zero-length parameter signature
            ConstructorInfo ci = dbType.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null);
            if (null != ci)
            {
                db = ci.Invoke(null) as IDatabase;
            }
            if (db == null)
            {
                throw new ApplicationException("Could not create the specified database type");
            }

            _dbMgr.AddDatabase(db);
            _defaultDatabase = db.Guid;
        
            DocumentMgr.ActiveDoc = this;
        }

        /// <summary>
        /// Runs only if Dispose was never called. With disposing false it unregisters the document
        /// but does not touch _dbMgr.
        /// </summary>
        ~Document()
        {
            Dispose(false);
        }

        /// <summary>
        /// Resolved on each read. A type assigned through the setter wins; otherwise the
        /// DefaultDatabaseType app setting is looked up by name. When that setting is absent,
        /// Type.GetType throws ArgumentNullException for typeName, so the setting is filled with
        /// DirectoryDB's globalized name and read again. Any other failure, or a name that does not
        /// resolve, ends in DirectoryDB.
        /// </summary>
        public static Type DefaultDatabaseType
        {
            get
            {
                try
                {
                    if (null != _defaultDBType)
                        return _defaultDBType;

                    Type dbtype = null;
                    try
                    {
                        dbtype = Type.GetType(ConfigurationManager.AppSettings["DefaultDatabaseType"], false);
                    }
                    catch (ArgumentNullException ex)
                    {
                        if (ex.ParamName == "typeName")
                        {
                            ConfigurationManager.AppSettings.Set("DefaultDatabaseType", Globalization.ToGlobalizedString(typeof(FenleLio.Framework.Data.DirectoryDB)));
                            dbtype = Type.GetType(ConfigurationManager.AppSettings["DefaultDatabaseType"], false);
                        }
                    }
                    if (null != dbtype)
                        return dbtype;
                }
                catch { }

                return typeof(DirectoryDB);
            }
            set
            {
                _defaultDBType = value;
            }
        }
        private static Type _defaultDBType = null;

        /// <summary>
        /// The getter does not throw for a stale GUID: it returns the database matching
        /// _defaultDatabase, otherwise the first one in the manager. The setter adds a database the
        /// manager does not yet hold and then points _defaultDatabase at its GUID.
        /// </summary>
        protected IDatabase DefaultDatabase
        {
            get
            {
                using (TraceLock.Lock(_lockObject))
                {
                    IDatabase retval;
                    if (!_dbMgr.RetrieveDatabase(_defaultDatabase, out retval))
                    {
                        // If the default database (being pointed to by _defaultDatabase) is not valid,
                        // return some database, instead of throwing an exception
                        IList<IDatabase> dbs = _dbMgr.Databases;
                        if (dbs.Count > 0)
                            retval = dbs[0];
                    }
                    return retval;
                }
            }
            set
            {
                using (TraceLock.Lock(_lockObject))
                {
                    if (!_dbMgr.Databases.Contains(value))
                        _dbMgr.AddDatabase(value);
                    _defaultDatabase = value.Guid;
                }
            }
        }


        #region IDocument Members
        /// <summary>
        /// Raises Loaded only when a caller invokes it; Load does not call it.
        /// </summary>
        public void OnLoaded()
        {
            if (Loaded != null)
                Loaded(this, new EventArgs());
        }

        public string FileName
        {
            get { return _fileName; }
            // The full path is computed before the current directory changes, so a relative value
            // such as "data/doc.xml" resolves against the old directory, and the process then
            // moves into that folder. A bare file name stays relative and leaves the current
            // directory alone.
            set
            {
                using (TraceLock.Lock(_lockObject))
                {
                    string filePath = Path.GetDirectoryName(value);
                    _fileName = string.IsNullOrEmpty(filePath) ? value : Path.GetFullPath(value);
                    if (!string.IsNullOrEmpty(filePath))
                        System.Environment.CurrentDirectory = filePath;

                    RaiseNotifyPropertyChanged("FileName");
                }
            }
        }
        #endregion

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }
        [Ignore]
        private bool disposed;
        /// <summary>
        /// DocumentMgr.RemoveDoc runs on every call, including repeated ones. The disposed flag
        /// guards only the disposal of the manager, which happens only on an explicit Dispose.
        /// </summary>
        private void Dispose(bool disposing)
        {
            DocumentMgr.RemoveDoc(this);
            if (!disposed)
            {
                if (disposing)
                {
                    _dbMgr.Dispose();
                    _dbMgr = null;
                }
                disposed = true;
            }
        }

        public DatabaseManager DatabaseManager
        {
            get { return _dbMgr; }
        }

        public event EventHandler Loaded;

        /// <summary>
        /// Stores the object's data in whatever DefaultDatabase resolves to, including its
        /// first-database fallback.
        /// </summary>
        public void AddInstance(IReferenceable refObj)
        {
            using (TraceLock.Lock (_lockObject))
            {
                DefaultDatabase.CreateInstanceData(refObj);
            }
        }

        public void DeleteInstance(IReferenceable refObj)
        {
            _dbMgr.DeleteInstanceData(refObj);
        }

        /// <summary>
        /// Unlike the single-argument overload, this one has no fallback: an unknown GUID throws
        /// ArgumentOutOfRangeException.
        /// </summary>
        public void AddInstance(IReferenceable refObj, Guid database)
        {
            using (TraceLock.Lock(_lockObject))
            {
                IDatabase db;
                if (!_dbMgr.RetrieveDatabase(database, out db))
                    throw new ArgumentOutOfRangeException("Unknown database GUID specified in AddInstance()");
                db.CreateInstanceData(refObj);
            }
        }

        /// <summary>
        /// Quick static Load method, to allow for anonymous documents
        /// </summary>
        /// <param name="filename"></param>
        /// <returns></returns>
        public static IDocument Load(string filename)
        {
            // For a rooted path, the current directory is set to the file's folder before
            // deserializing. The later FileName assignment repeats this for any path that has a
            // folder part. Returns null if the serializer yields null.
            if (Path.IsPathRooted(filename))
                Environment.CurrentDirectory = Path.GetDirectoryName(filename);

            Document doc = null;

            FenleLioXmlSerializer ser = new FenleLioXmlSerializer(typeof(Document));
            using (TextReader tr = new StreamReader(filename))
            {
                doc = (Document)ser.Deserialize(tr);
                if (doc != null)
                    doc.FileName = filename;
            }
            return doc;
        }

        /// <summary>
        /// Initiates a save of the document.  All the databases will be re-written.
        /// </summary>
        public void Save()
        {
            // Every database must save before the document XML is written. The first failure
            // throws InvalidOperationException before the file is opened, though databases earlier
            // in the list have already saved.
            using (TraceLock.Lock(_lockObject))
            {
                foreach (IDatabase db in _dbMgr.Databases)
                {
                    if (!db.Save())
                        throw new InvalidOperationException("Could not save database.");
                }

                FenleLioXmlSerializer ser = new FenleLioXmlSerializer(typeof(Document));

                using (XmlTextWriter tw = FenleLioXmlSerializer.GetStandardXmlFileTextWriter(_fileName))
                {
                    ser.Serialize(tw, this);
                    tw.Close();
                }
            }
        }

        public void Save(string fileName)
        {
            using (TraceLock.Lock(_lockObject))
            {
                // Setting FileName first makes Save write to the new, possibly absolute, path and
                // also updates the current directory.
                FileName = fileName;
                Save();
            }
        }

        public void ReadFrom(IFenleLioCompoundTypeReader reader)
        {
            using (TraceLock.Lock(_lockObject))
            {
                // Fills this instance from the reader under the element name "Document" and then
                // makes it the active document.
                reader.ReadSerializableInstance("Document", this);
                DocumentMgr.ActiveDoc = this;
            }
        }

        public void WriteTo(string fileName)
        {
            using (TraceLock.Lock(_lockObject))
            {
                Save(fileName);
            }
        }

        public void WriteTo(IFenleLioCompoundTypeWriter writer)
        {
            using (TraceLock.Lock(_lockObject))
            {
                // Uses the same database-first order as Save, but sends the document to the
                // supplied writer instead of a file.
                foreach (IDatabase db in _dbMgr.Databases)
                {
                    if (!db.Save())
                        throw new InvalidOperationException("Could not save database.");
                }
                writer.WriteSerializableInstance("Document", this);
            }
        }

        /// <summary>
        /// General puprose named object mapping.
        /// Points a name to a IReferenceable object and stores a named reference to the object's location in a database.
        /// </summary>
        public void AddEntryPoint(string name, IReferenceable refObj)
        {
            // The entry goes into the database named by the object's moniker, not the default one.
            // If that GUID is unknown, the call does nothing.
            using (TraceLock.Lock(_lockObject))
            {
                IDatabase db = null;
                if (_dbMgr.RetrieveDatabase(refObj.Moniker.DatabaseGuid, out db))
                    db.AddEntryPoint(name, refObj.Moniker);
            }
        }

        /// <summary>
        /// Remove the named entry point from the document.
        /// </summary>
        /// <param name="name"></param>
        public void DeleteEntryPoint(string name)
        {
            // Removes the name from every database that holds it, so same-named entries across
            // databases all go.
            using (TraceLock.Lock(_lockObject))
            {
                foreach (IDatabase db in _dbMgr.Databases)
                {
                    if (null != db.GetEntryPointMoniker(name))
                        db.RemoveEntryPoint(name);
                }
            }
        }

        /// <summary>
        /// Returns a known entry point object.
        /// </summary>
        /// <param name="name"></param>
        /// <returns>The instance for the specified entry point or null</returns>
        public IReferenceable GetEntryPoint(string name)
        {
            // The default database is searched first, so its entry wins over same-named entries
            // elsewhere; after that, databases are tried in manager order. Returns null when no
            // database has the name or the moniker's Data is not an IReferenceable.
            using (TraceLock.Lock(_lockObject))
            {
                IFenleLioMoniker entryMoniker = null;

                IDatabase db = null;
                if (_dbMgr.RetrieveDatabase(_defaultDatabase, out db))
                    entryMoniker = db.GetEntryPointMoniker(name);

                if (null == entryMoniker)
                {
                    foreach (IDatabase database in _dbMgr.Databases)
                    {
                        entryMoniker = database.GetEntryPointMoniker(name);
                        if (null != entryMoniker)
                            break;
                    }
                }

                return (null != entryMoniker) ? entryMoniker.Data as IReferenceable : null;
            }
        }

        /// <summary>
        /// Gets a dictionary of all the top level objects indexed by their first tags.
        /// </summary>
        /// <param name="allDatabases">If false, restrict access to objects in the default database only.</param>
        /// <returns>The dictionary mapping the entry names to the object instances.</returns>
        public IDictionary<IReferenceable, string> GetEntryPoints(bool allDatabases)
        {
            // Keys are the bound objects and values are their names, so an object reachable under
            // two entry names makes Dictionary.Add throw ArgumentException. With allDatabases
            // false, only DefaultDatabase is read, and a null result is skipped.
            using (TraceLock.Lock(_lockObject))
            {
                IDictionary<IReferenceable, string> objects = new Dictionary<IReferenceable, string>();

                IList<IDatabase> databases;
                if (!allDatabases)
                {
                    IDatabase db = null;
                    db = DefaultDatabase;
                    databases = new List<IDatabase>(new IDatabase[] { db });
                }
                else
                    databases = _dbMgr.Databases;

                foreach (IDatabase database in databases)
                {
                    if (null != database)
                    {
                        foreach (string entryName in database.GetEntryPointNames())
                        {
                            object o = null;
                            database.GetEntryPointMoniker(entryName).BindToObject(out o);
                            objects.Add((IReferenceable)o, entryName);
                        }
                    }
                }

                return objects;
            }
        }

        #region IFenleLioSerializable Members


        /// <summary>
        /// Reads the header under the same names SerializeSimpleTypeMembers writes.
        /// </summary>
        public override void DeserializeSimpleTypeMembers(IFenleLioSimpleTypeReader reader)
        {
            using (TraceLock.Lock(_lockObject))
            {
                base.DeserializeSimpleTypeMembers(reader);
                reader.ReadValue("source", out _source);
                reader.ReadValue("version", out _version);
                reader.ReadValue("dateCreated", out _createDate);
                reader.ReadValue("dateLastModified", out _lastModified);
                reader.ReadValue("defaultDatabase", ref _defaultDatabase);
            }
        }

        public override void DeserializeCompoundTypeMembers(IFenleLioCompoundTypeReader reader)
        {
            using (TraceLock.Lock(_lockObject))
            {
                base.DeserializeCompoundTypeMembers(reader);
                // Databases are read into a fresh list and then added to the manager, so they join
                // any databases it already holds.
                IList<IDatabase> dbs = new List<IDatabase>();
                reader.ReadGenericCollection<IDatabase>("Databases", "Database", dbs);
                foreach (IDatabase db in dbs)
                {
                    _dbMgr.AddDatabase(db);
                }
            }
        }

        public override void SerializeSimpleTypeMembers(IFenleLioSimpleTypeWriter writer)
        {
            using (TraceLock.Lock(_lockObject))
            {
                base.SerializeSimpleTypeMembers(writer);
                writer.WriteValue("source", _source);
                writer.WriteValue("version", _version);
                writer.WriteValue("dateCreated", _createDate);
                writer.WriteValue("dateLastModified", _lastModified);
                writer.WriteValue("defaultDatabase", _defaultDatabase);
            }
        }

        public override void SerializeCompoundTypeMembers(IFenleLioCompoundTypeWriter writer)
        {
            using (TraceLock.Lock(_lockObject))
            {
                base.SerializeCompoundTypeMembers(writer);
                // Writes every held database as a "Database" element inside "Databases".
                writer.WriteGenericCollection<IDatabase>("Databases", "Database", _dbMgr.Databases);
            }
        }
        #endregion
    }
}
