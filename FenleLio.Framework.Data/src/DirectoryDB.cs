/*
 * Stores a database as a directory: Config.xml holds the database guid, EntryPoints.xml holds the
 * entry-point list, and each instance is a separate <guid>.xml file written and read through the
 * base class. Binding either creates a new database, with a new guid and a directory under the
 * default database directory, or locates an existing directory and loads both documents. PreSave
 * creates the directory and writes the two documents before the base class writes object files.
 * The database can also persist its own location as a directory name plus hint path, and it can
 * produce a checksum over the files in its directory.
 */
using System;
using System.Collections.Generic;
using System.Xml;
using System.IO;
using System.Globalization;
using FenleLio.Framework.Utilities;

namespace FenleLio.Framework.Data
{
    /// <summary>
    /// Instance data stored in a directory
    /// </summary>
    public class DirectoryDB : DatabaseBase, IDataChecksum
    {
    #region Construction


        public DirectoryDB()
        {
            // A new instance starts dirty, so a newly created database is written on its first
            // Save.
            _isDirty = true;
        }


        /// <summary>
        /// The name may be absolute or relative; relative or missing paths are resolved against the
        /// search paths at binding time.
        /// </summary>
        public DirectoryDB(string filename)
            : this()
        {
            _filename = filename;
        }

    #endregion // Construction

    #region Binding

        /// <summary>
        /// Binds once: on later calls _guid is no longer empty and the method returns true
        /// immediately.
        /// </summary>
        protected override bool LazyBindToDatabase()
        {
            using (TraceLock DatasetLock = TraceLock.Lock(_lockObject))
            {
                // Guid.Empty marks an unbound database; the named branch below loads an existing
                // one and the unnamed branch creates a new one.
                if (Guid.Empty == _guid)
                {
                    // This is a new database
                    if (String.IsNullOrEmpty(_filename))
                    {
                        // A database with no name gets a new guid, and its directory is named from
                        // that guid in "N" form, which is 32 hex digits without hyphens.
                        _guid = Guid.NewGuid();

                        // Since this is a new database, is must be dirty.
                        _filename = Path.Combine(DatabaseManager.DefaultDatabaseDirectory,
                            _guid.ToString("N", CultureInfo.InvariantCulture));
                        // A new database has never been saved, so it must be dirty.
                        _isDirty = true;

                        // The config root stores the guid in "B" form, with braces, which the Guid
                        // constructor below can parse back on load.
                        _configDOM.LoadXml(String.Format(CultureInfo.InvariantCulture,
                            "<XmlDatabase  guid=\"{0}\"/>",
                            _guid.ToString("B", CultureInfo.InvariantCulture)));
                        // The new database starts with an empty entry-point list.
                        _entryPointsDOM.LoadXml("<EntryPoints/>");
                        return true;
                    }
                    else
                    {
                        //  If we're absolute and we exist, it works
                        //  If we're absolute and we don't exist, it fails
                        //  If we're relative, we need to walk our search paths looking for
                        //      a REAL place to load from
                        if (!Path.IsPathRooted(_filename) || !Directory.Exists(_filename))
                        {
                            // Keeps only the last path segment: for "data\\mydb", the directory
                            // name "data" plus one separator is skipped, leaving "mydb"; for a
                            // bare "mydb" the directory name is empty and nothing is skipped.
                            string directoryName = Path.GetDirectoryName(_filename);
                            directoryName = _filename.Substring(directoryName.Length +
                                (directoryName.Length > 0 ? 1 : 0));

                            // if we're searching and we fail, the filename will be empty
                            // because this is the hint that we did not find this database
                            foreach (string searchPath in DatabaseManager.GetSearchPaths())
                            {
                                // The first search path that contains a directory with that name
                                // wins.
                                _filename = Path.Combine(searchPath, directoryName);
                                if (Directory.Exists(_filename))
                                {
                                    break;
                                }
                                // Reset after each miss, so after a full unsuccessful search the
                                // filename is empty, which the next check treats as not found.
                                _filename = String.Empty;
                            }
                        }

                        // An empty filename means the search failed and binding fails, leaving
                        // _guid empty so that a later call tries again.
                        if (_filename != String.Empty)
                        {
                            // Fresh documents replace the default ones created at construction; a
                            // missing file makes Load throw out of binding.
                            _configDOM = new XmlDocument();
                            _configDOM.Load(Path.Combine(_filename, "Config.xml"));

                            _entryPointsDOM = new XmlDocument();
                            _entryPointsDOM.Load(Path.Combine(_filename, "EntryPoints.xml"));

                            // The database guid comes from Config.xml, so monikers saved earlier
                            // match after a reload.
                            _guid = new Guid(_configDOM.DocumentElement.Attributes[
                                "guid"].Value);
                            // A just-loaded database matches what is on disk.
                            _isDirty = false;
                            return true;
                        }
                        else
                        {
                            return false;
                        }
                    }
                }
                // Already bound.
                return true;
            } // DatasetLock
        }
    #endregion // Binding

    #region Instance Data

            private string _filename;
            /// <summary>
            /// Directory path of the database; it can be changed only before binding, because
            /// binding fixes the guid to that directory.
            /// </summary>
            public string FileName
            {
                get
                {
                    return _filename;
                }

                set
                {
                    using (TraceLock DatasetLock = TraceLock.Lock(_lockObject))
                    {
                        // A non-empty guid means binding already happened.
                        if (Guid.Empty != _guid)
                        {
                            throw new InvalidOperationException("You can't set the filename on an database that has already been bound");
                        }
                        _filename = value;
                    } // DatasetLock
                }
            }

        /// <summary>
        /// An instance exists in storage when its &lt;D-format guid&gt;.xml file exists in the
        /// database directory.
        /// </summary>
        protected override bool Contains(Guid guid)
        {
            string fqnPath = Path.Combine(_filename, FormatDocName(guid) + ".xml");
            return File.Exists(fqnPath);
        }

        protected override XmlReader CreateReader(IFenleLioMoniker mon, XmlReaderSettings rs)
        {
            // Opening a missing file throws from the FileStream constructor; the stream is closed
            // by the returned reader because RetrieveInstanceData sets CloseInput.
            FileStream retVal = new FileStream(Path.Combine(_filename, FormatDocName(mon.InstanceGuid) + ".xml"),
                    FileMode.Open, FileAccess.Read);
            if (retVal == null)
            {
                throw new InvalidOperationException("This database does not contain the data for the specified object");
            }
            // The caller owns the returned reader.
            return XmlReader.Create(retVal, rs);
        }

        /// <summary>
        /// FileMode.Create replaces any existing file, so each save rewrites the whole instance
        /// document.
        /// </summary>
        protected override int InternalUpdateInstanceData(IReferenceable target)
        {
            using (FileStream writeStrm = new FileStream(Path.Combine(_filename, FormatDocName(target.Moniker.InstanceGuid) + ".xml"),
                    FileMode.Create, FileAccess.Write))
            {
                this.WriteReferenceableObjectToStream(target, writeStrm);
                // The writer left the stream open, so the length can still be read here; it is the
                // number of bytes written.
                int rVal = (int)writeStrm.Length;
                writeStrm.Close();
                return rVal;
            }
        }

        /// <summary>
        /// Called only from Save for queued monikers; File.Delete does nothing for a file that no
        /// longer exists.
        /// </summary>
        protected override void PhysicalDeleteObject(IFenleLioMoniker target)
        {
            File.Delete(Path.Combine(_filename, FormatDocName(target.InstanceGuid) + ".xml"));
        }

    #endregion Instance Data

    #region Entry Points

        /// <summary>
        /// The root element of EntryPoints.xml, which is the container the base class edits.
        /// </summary>
        protected override XmlNode EntryPointNode
        {
            get 
            {
                using (TraceLock DatasetLock = TraceLock.Lock(_lockObject))
                {
                    return _entryPointsDOM.DocumentElement;
                } //DatasetLock
            }
        }

    #endregion // Entry Points

    #region Save

        /// <summary>
        /// The base hook runs first, and its result is returned only after the directory and both
        /// documents have been written.
        /// </summary>
        protected override bool PreSave()
        {
            bool bRetVal = base.PreSave();  // base up front

            // A new database's directory is created here, so it exists before the base class
            // writes object files into it.
            if (!Directory.Exists(_filename))
            {
                Directory.CreateDirectory(_filename);
            }

            // Rewritten on every save, even when only objects changed.
            if (_configDOM != null)
            {
                _configDOM.Save(Path.Combine(_filename, "Config.xml"));
            }

            if (_entryPointsDOM != null)
            {
                _entryPointsDOM.Save(Path.Combine(_filename, "EntryPoints.xml"));
            }

            return bRetVal;
        }


    #endregion // Save

    #region Persist

        /// <summary>
        /// Persists the database location as its last directory segment plus a hint path computed
        /// with PathHelpers, so that it can be found again on load.
        /// </summary>
        public override void SerializeSimpleTypeMembers(IFenleLioSimpleTypeWriter writer)
        {
            using (TraceLock DatasetLock = TraceLock.Lock(_lockObject))
            {
                base.SerializeSimpleTypeMembers(writer);
                // The bare directory name is what LazyBindToDatabase later searches for when the
                // hint is not usable.
                writer.WriteValue("DirectoryName",
                    Path.GetFileName(_filename));
                // The parent of the relative path is stored as the hint.
                string hintPath = PathHelpers.RelativePath(Path.GetDirectoryName(_filename), _filename);
                hintPath = Path.GetDirectoryName(hintPath);
                writer.WriteValue("HintPath", hintPath);
            } // DatasetLock
        }

        /// <summary>
        /// Restores the location written by SerializeSimpleTypeMembers; nothing changes if
        /// DirectoryName is absent.
        /// </summary>
        public override void DeserializeSimpleTypeMembers(IFenleLioSimpleTypeReader reader)
        {
            using (TraceLock DatasetLock = TraceLock.Lock(_lockObject))
            {
                base.DeserializeSimpleTypeMembers(reader);
                string dirName;
                // On its own the bare name is relative, so binding resolves it through the search
                // paths.
                if (reader.ReadValue("DirectoryName", out dirName))
                {
                    _filename = dirName;
                    string hintPath;
                    if (reader.ReadValue("HintPath", out hintPath))
                    {
                        // The hint is used only if that directory exists relative to the current
                        // directory; otherwise the bare name and the search paths are used.
                        if (Directory.Exists(hintPath))
                        {
                            _filename = Path.Combine(hintPath, dirName);
                        }
                    }
                }
            } // DatasetLock
        }
    #endregion // Persist

    #region Disposal

        /// <summary>
        /// The directory database keeps no open resources between calls, so disposal has nothing to
        /// release.
        /// </summary>
        protected override void OnDispose(bool disposing)
        {
        }
    #endregion // Disposal

    #region Private Variables

        /// <summary>
        /// Replaced with loaded documents when an existing database binds; for a new database,
        /// binding fills them with a root element.
        /// </summary>
        private XmlDocument _configDOM = new XmlDocument();
        private XmlDocument _entryPointsDOM = new XmlDocument();

    #endregion // Private Variables

    #region IDataChecksum Members

        /// <summary>
        /// Returns an empty string when there is no location or the directory does not exist;
        /// otherwise it returns SecurityHelper's checksum over the directory's files.
        /// </summary>
        public string CalculateChecksum()
        {
            if (_filename != String.Empty)
            {
                if (Directory.Exists(_filename))
                {
                    // Only files directly in the directory are included, not subdirectories.
                    List<string> fileList = new List<string>(Directory.GetFiles(_filename));
                    
                    // Sort it so we can repeat it
                    fileList.Sort();

                    // Sorting gives a stable file order, so the same directory content produces
                    // the same checksum.
                    return SecurityHelper.SHA512ChecksumFIPS(fileList);
                }
            }
            return "";
        }

    #endregion
    }
}
