using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.IO;

namespace FenleLio.Framework
{
    /// <summary>
    /// This class manages a database collection.
    /// </summary>
    public class DatabaseManager : IDisposable
    {
        [NoAutoInitialize]
        private DatabaseCollection _databases;
        static IDocument _currentDoc;
        private static string _defaultDatabasePath;

        /// <summary>
        /// Constructor for the <see cref="DatabaseManager"/> class.
        /// </summary>
        public DatabaseManager()
        {
            _databases = new DatabaseCollection();
        }

        /// <summary>
        /// Sets the Current IDocument in which the instances are to be constructed.
        /// </summary>
        public static IDocument CurrentDoc
        {
            set{ _currentDoc = value; }
        }

        /// <summary>
        /// Add a database to the database collection.
        /// </summary>
        public bool AddDatabase(IDatabase database)
        {
            // Membership is by GUID key, so a second database with the same GUID is rejected and
            // false is returned.
            if (!_databases.Contains(database.Guid))
            {
                _databases.Add(database);
                return true;
            }
            return false;
        }

        /// <summary>
        /// The list of databases in this database manager.
        /// </summary>
        public IList<IDatabase> Databases
        {
            // A copy is returned so callers cannot change the manager's collection through it.
            get { return new List<IDatabase>(_databases); }
        }

        /// <summary>
        /// Retrieve a database by its GUID.
        /// </summary>
        public bool RetrieveDatabase(Guid databaseGuid, out IDatabase database)
        {
            bool result = false;
            database = null;

            //If the database has already been loaded, return it
            if (_databases.Contains(databaseGuid))
            {
                database = _databases[databaseGuid];
                result = true;
            }
            return result;
        }

        /// <summary>
        /// Delete instance from the database.
        /// </summary>
        public bool DeleteInstanceData(IReferenceable refObj)
        {
            // Fail gracefully if any of the assumptions in this method are incorrect.
            if (refObj != null)
            {
                IFenleLioMoniker moniker = refObj.Moniker;

                // Donn't check the guid, since it might be Guid.Empty
                if (moniker != null)
                {
                    IDatabase db;

                    // If we find this database.  This shouldn't fail.  If it does, how'd we get an moniker from it?
                    if (this.RetrieveDatabase(moniker.DatabaseGuid, out db))
                    {
                        // If the database is non-null.
                        if (db != null)
                        {
                            // Delete and be done with it.
                            db.DeleteInstanceData(refObj);
                            return true;
                        }
                    }
                }
            }

            // Return false when we don't find it.
            return false;
        }

        /// <summary>
        /// Each directory is searched with the given pattern, without recursion; a missing
        /// directory throws. Duplicates across paths are kept in search order.
        /// </summary>
        private static IList<string> SearchPathForFiles(string match, string[] searchPaths)
        {
            List<string> results = new List<string>();

            foreach (string path in searchPaths)
            {
                results.AddRange(Directory.GetFiles(path, match));
            }
            return results;
        }

        /// <summary>
        /// Search default paths to find database paths.
        /// </summary>
        /// <param name="filename"></param>
        /// <returns></returns>
        public static IList<string> SearchDatabasePathsForFile(string filename)
        {
            // An existing rooted path is returned as the only result without searching; a rooted
            // path that does not exist is reduced to its file name and searched for.
            if (Path.IsPathRooted(filename))
            {
                // If path is rooted and exists return that (fully qualifed).
                if (File.Exists(filename))
                {
                    return new List<string>(new string[] { filename });
                }
                
                // Other just strip the path and let the other logic work.
                filename = Path.GetFileName(filename);
            }

            // Truncates away the current directory in a path if it exists
            // because apparently Windows dude to be tolerant of this and Mono shows returned paths that appear rooted w/ jibberish when this is present
            if (FenleLio.Framework.Utilities.RunningOn.Linux())
            {
                var pos = filename.LastIndexOf("\\");
                // A backslash at position 0 is not stripped here.
                if ((pos > 0) && (pos < filename.Length))
                {
                    filename = filename[pos..].TrimStart(new []{'\\'});
                }
            }

            return SearchPathForFiles(filename, DatabaseManager.GetSearchPaths());
        }

        /// <summary>
        /// Get paths in the Environment Variable "FenleLioDatabasePath".
        /// </summary>
        public static string[] GetSearchPaths()
        {
            // The current directory is always searched first, then the environment path, the
            // new-database directory and the default path, in that order.
            string searchPath = Environment.CurrentDirectory + ";";
            searchPath += Environment.GetEnvironmentVariable("FenleLioDatabasePath");

            string newSearchPath = Environment.GetEnvironmentVariable("FenleLioNewDatabaseDir");
            if (!string.IsNullOrEmpty(newSearchPath))
            {
                searchPath += ";" + newSearchPath;
            }

            if (!string.IsNullOrEmpty(DatabaseManager._defaultDatabasePath))
            {
                searchPath += ";" + DatabaseManager._defaultDatabasePath;
            }

            // Empty segments, such as from an unset variable or doubled semicolons, are dropped.
            return searchPath.Split(new char[] { ';' }, StringSplitOptions.RemoveEmptyEntries);
        }

        /// <summary>
        /// Returns the default database directory or applications directory if no database directory found.
        /// </summary>
        public static string DefaultDatabaseDirectory
        {
            get
            {
                if (!string.IsNullOrEmpty(_defaultDatabasePath))
                {
                    return _defaultDatabasePath;
                }

                // Unlike the search paths, this reads the machine-level variable, so a
                // process-only setting is ignored here.
                string envpath = Environment.GetEnvironmentVariable("FenleLioNewDatabaseDir", EnvironmentVariableTarget.Machine);
                if (!string.IsNullOrEmpty(envpath))
                {
                    return envpath;
                }

                return Environment.CurrentDirectory;
            }
            set
            {
                _defaultDatabasePath = value;
            }
        }

        /// <summary>
        /// Dispose of the database manager.
        /// </summary>
        public void Dispose()
        {
            // Every database is disposed before the collection is cleared, so the manager no
            // longer holds disposed instances afterwards.
            foreach (IDatabase db in _databases)
            {
                db.Dispose();
            }
            _databases.Clear();
        }

        #region DatabaseCollection Class
        class DatabaseCollection : KeyedCollection<Guid, IDatabase>
        {
            public DatabaseCollection()
            {
                // blank constructor
            }
            protected override Guid GetKeyForItem(IDatabase item)
            {
                // Keying on the GUID requires the GUID to stay stable while the database is in the
                // collection.
                return item.Guid;
            }
        }
        #endregion
    }

}
