using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.IO.Packaging;
using System.Xml;
using FenleLio.Framework.Utilities;

namespace FenleLio.Framework.Data
{
    /// <summary>
    /// A database that uses a proprietary package format. This is meant for more efficiency than
    /// the XmlDatabase, especially for large images.
    /// </summary>
    public class PackageDB : DatabaseBase
    {
        /// <summary>
        /// Stays null until the first bind opens an existing file or PreSave creates a new one; the
        /// FileName setter and Contains both rely on that.
        /// </summary>
        private string _filename;
        private Package _package;
        private XmlDocument _configDOM=new XmlDocument();
        private XmlDocument _entryPointsDOM=new XmlDocument();

        /// <summary>
        /// A new instance starts dirty, so an unbound database is still written out on its first
        /// save.
        /// </summary>
        public PackageDB()
            : base()
        {
            _isDirty = true;
            _allowConcurrentAccess = false;
        }

        public PackageDB(string filename)
            : this()
        {
            _filename = filename;
        }

        #region private Helper Functions
        /// <summary>
        /// Every part lives at the package root as "/&lt;name&gt;.xml"; "Config" and "EntryPoints"
        /// share this namespace with instance parts named from their GUIDs.
        /// </summary>
        private Uri CreateUri(string name)
        {
            return new Uri(string.Format("/{0}.xml", name), UriKind.Relative);
        }

        private Uri CreateUri(Guid guid)
        {
            return CreateUri(DatabaseBase.FormatDocName(guid));
        }

        /// <summary>
        /// Some of the package features throw exceptions if you use them and it's not there. This
        /// routine takes the punch out of it.
        /// </summary>
        /// <param name="uri"></param>
        /// <param name="createIfNeeded"></param>
        /// <returns></returns>
        private PackagePart SafeGetPart(Uri uri, bool createIfNeeded)
        {
            // Returns null only when the part is missing and createIfNeeded is false, so callers
            // that pass true may dereference the result directly.
            PackagePart ret = null;

            if (_package.PartExists(uri))
            {
                ret = _package.GetPart(uri);
            }
            else if (createIfNeeded)
            {
                // New parts are always created as text/xml, whatever they will hold.
                ret = _package.CreatePart(uri, "text/xml", CompressionOption.Normal);
            }

            return ret;
        }
        #endregion
        #region DatabaseBase Overrides
        /// <summary>
        /// This function's efficacy is proven through demand. We don't
        /// actually open the database until we have to.
        /// </summary>
        /// <returns></returns>
        protected override bool LazyBindToDatabase()
        {
            // If GUID is valid, then we've already been initialized
            using (TraceLock.Lock(_lockObject))
            {

                // An empty GUID means not yet bound, so this block runs at most once per
                // successful bind.
                if (Guid.Empty == _guid)
                {
                    // You can't set any parameters after it's bound, so if the 
                    // filename is empty, we have to generate a new GUID.
                    if (string.IsNullOrEmpty(_filename))
                    {
                        // Create new database, need to generate a GUID
                        _guid = Guid.NewGuid();    // Generate a fresh new GUID
                        // A new database is named after its own GUID in the default directory, but
                        // the package file itself is not created until PreSave.
                        _filename = Path.Combine(DatabaseManager.DefaultDatabaseDirectory, _guid.ToString("N", CultureInfo.InvariantCulture) + ".thpkgx");
                        _isDirty = true;
                        // Until the first save, the config and entry points exist only in memory.
                        _configDOM.LoadXml(string.Format("<XmlDatabase  guid=\"{0}\"/>", _guid.ToString("B", CultureInfo.InvariantCulture)));
                        _entryPointsDOM.LoadXml("<EntryPoints/>");

                        return true;
                    }
                    else
                    {
                        // We've been asked to look for a particular file name. Search around the
                        // various directory paths, and if found return true
                        IList<string> paths = DatabaseManager.SearchDatabasePathsForFile(_filename);
                        // Only the first search hit is used, and it must still exist on disk.
                        if (paths.Count > 0 && File.Exists(paths[0]))
                        {
                            _filename = paths[0];
                            // FileShare.None holds the file exclusively until OnDispose closes the
                            // package.
                            _package = Package.Open(_filename, FileMode.Open, FileAccess.ReadWrite, FileShare.None);  //<-- if this throws, it means there are two instances of the database already open
                            // Load up the config
                            PackagePart part = SafeGetPart(CreateUri("Config"), false);
                            if (null != part)
                            {
                                Stream configStream = part.GetStream();
                                _configDOM.Load(configStream);
                                configStream.Close();
                            }

                            // A missing Config or EntryPoints part leaves that DOM empty.
                            part = SafeGetPart(CreateUri("EntryPoints"), false);
                            if (null != part)
                            {
                                Stream entryPointStream = part.GetStream();
                                _entryPointsDOM.Load(entryPointStream);
                                entryPointStream.Close();
                            }

                            // This needs a Config part whose root has a guid attribute; without
                            // one the DocumentElement or attribute lookup throws.
                            _guid = new Guid(_configDOM.DocumentElement.Attributes["guid"].Value);
                            _isDirty = false;
                            return true;
                        }
                        else
                        {
                            // database wasn't found.  In some cases (base objects), we want to return false, and in some cases
                            // (the database is for an import file or something), we want to throw an exception. That should be decided on who calls this function
                            return false;
                        }
                    }
                }
                else
                {
                    // GUID already valid, we are already initialized
                    return true;
                }
            }
        }

        /// <summary>
        /// Returns true if "guid" is contained in this database.
        /// </summary>
        /// <param name="guid"></param>
        /// <returns></returns>
        protected override bool Contains(Guid guid)
        {
            // Before the package is opened or created, nothing counts as contained.
            return  null != _package && _package.PartExists(CreateUri(guid));
        }

        /// <summary>
        /// Create a reader for a given instance in the Package DB.
        /// </summary>
        /// <param name="mon"></param>
        /// <param name="rs"></param>
        /// <returns></returns>
        protected override XmlReader CreateReader(IFenleLioMoniker mon, XmlReaderSettings rs)
        {
            // Passing false leaves the package unchanged on a read: a missing instance gives a null
            // part and the exception below.
            PackagePart part=SafeGetPart(CreateUri(mon.InstanceGuid), false);
            if (null == part)
            {
                throw new InvalidOperationException("This database does not contain the data for the specified object");
            }
            Stream strm=part.GetStream(FileMode.Open,FileAccess.Read);

            return XmlReader.Create(strm,rs);
        }
        
        /// <summary>
        /// Update a particular instance, or create it if needed.
        /// </summary>
        /// <param name="target"></param>
        /// <returns></returns>
        protected override int InternalUpdateInstanceData( IReferenceable target)
        {
            // FileMode.Create truncates the part stream, so rewriting an instance with shorter
            // data leaves no old bytes past the new end.
            Stream strm=SafeGetPart(CreateUri(target.Moniker.InstanceGuid), true).GetStream(FileMode.Create);
            WriteReferenceableObjectToStream(target,strm);
            // The returned size is the whole stream length, truncated to int.
            int length=(int)strm.Length;
            strm.Close();
            return length;
        }

        /// <summary>
        /// Called just before saving, derived classes can overload to flush
        /// configuration changes (like additional filenames) if PostSave
        /// is not appropriate.
        /// </summary>
        /// <returns></returns>
        protected override bool PreSave()
        {
            bool ret=base.PreSave();

            // Need to create the package now if the mem stream is empty.
            if (null == _package)
            {
                // Create package
                _package=Package.Open(_filename, FileMode.CreateNew, FileAccess.ReadWrite,FileShare.None);
                _package.Flush();
            }
            // Create Config
            if (null != _configDOM)
            {
                // Config and EntryPoints are rewritten on every save, so changes made to them in
                // memory are persisted here.
                Stream strm=SafeGetPart(CreateUri("Config"), true).GetStream(FileMode.Create);
                _configDOM.Save(strm);
                strm.Close();
            }
            // Create EntryPoints
            if (null != _entryPointsDOM)
            {
                Stream strm=SafeGetPart(CreateUri("EntryPoints"), true).GetStream(FileMode.Create);
                _entryPointsDOM.Save(strm);
                strm.Close();
            }

            return ret;
        }

        /// <summary>
        /// Worker routine. Called after save is successful to do whatever
        /// is required in the derived class.
        /// </summary>
        /// <returns></returns>
        protected override bool PostSave()
        {
            bool ret=base.PostSave();
            // PostSave assumes PreSave has already opened or created the package.
            _package.Flush();
            return ret;
        }

        /// <summary>
        /// Removes entries from the database, typically in response to garbage collection.
        /// </summary>
        /// <param name="target"></param>
        protected override void PhysicalDeleteObject(IFenleLioMoniker target)
        {
            // This needs a bound package; the GUID becomes the part name.
            _package.DeletePart(CreateUri(target.InstanceGuid));
        }

        /// <summary>
        /// Returns the entry point node for the current database.
        /// </summary>
        protected override XmlNode EntryPointNode
        {
            get
            {
                using (TraceLock.Lock(_lockObject))
                {
                    return _entryPointsDOM.DocumentElement;
                }
            }
        }

        /// <summary>
        /// Called when the object is being disposed.  Base does nothing.
        /// </summary>
        /// <param name="disposing">If true, releasing managed resources.
        /// If false, we're being finalized</param>
        protected override void OnDispose(bool disposing)
        {
            using (TraceLock.Lock(_lockObject))
            {
                // The package is only closed on an explicit dispose, never from the finalizer
                // path.
                if (disposing && null != _package)
                {
                    _package.Close();
                    _package=null;
                }
            }
        }



        #endregion

        #region SimpleType Serialization
        /// <summary>
        /// Serialize the content of the database, but nothing else.
        /// Used by the UI.
        /// </summary>
        /// <param name="writer"></param>
        public override void SerializeSimpleTypeMembers(IFenleLioSimpleTypeWriter writer)
        {
            using (TraceLock.Lock(_lockObject))
            {
                base.SerializeSimpleTypeMembers(writer);
                writer.WriteValue("PackageFileName", _filename);
            }
        }

        /// <summary>
        /// Deserialize the content of the database, but nothing else.
        /// </summary>
        /// <param name="reader"></param>
        public override void DeserializeSimpleTypeMembers(IFenleLioSimpleTypeReader reader)
        {
            string inString;
            using (TraceLock.Lock(_lockObject))
            {
                base.DeserializeSimpleTypeMembers(reader);
                if (reader.ReadValue("PackageFileName", out inString))
                {
                    _filename = inString;
                }
            }
        }
        #endregion

        public string FileName
        {
            get
            {
                return _filename;
            }
            set
            {
                using (TraceLock.Lock(_lockObject))
                {
                    // Once a package is open, the file name is fixed; it may still change after a
                    // bind that found nothing.
                    if (null != _package)
                    {
                        throw new InvalidOperationException("You can't set the filename on an database that has already been bound");
                    }
                    _filename = value;
                }
            }
        }

    }
}
