using System;
using System.Collections.Generic;
using System.Xml;
using System.IO;
using System.Globalization;
using FenleLio.Framework.Utilities;

namespace FenleLio.Framework.Data
{
    /// <summary>
    /// An Agent Class that wraps a physical database.
    /// </summary>
    public class XmlDatabase : DatabaseBase, IDataChecksum
    {
        /// <summary>
        /// Null means not yet bound; ReadFrom and LazyBindToDatabase both check it to decide
        /// whether loading is needed.
        /// </summary>
        private XmlDocument      _xmlDocument;
        private string           _filename;
        private XmlElement       _assemblies;
        private XmlElement       _entryPoints;

        public XmlDatabase()
            : base()
        {
            _allowConcurrentAccess = false;
        }

        public XmlDatabase(string filename)
            : this()
        {
            _filename = filename;
        }

        /// <summary>
        /// This function's efficacy is proven through demand. We don't
        /// actually open the database until we have to.
        /// </summary>
        /// <returns></returns>
        protected override bool LazyBindToDatabase()
        {
            using (TraceLock.Lock(_lockObject))
            {
                if (null == _xmlDocument)
                {
                    try
                    {
                        _xmlDocument = new XmlDocument();
                        // A null or empty name creates a new in-memory database, and PostSave
                        // later writes it under a GUID-based name.
                        if (null == _filename || 0 == _filename.Length)
                        {
                            // Create new database, need to generate a GUID
                            _guid = Guid.NewGuid();    // Generate a fresh new GUID
                            XmlElement root = _xmlDocument.CreateElement("XmlDatabase");
                            root.SetAttribute("guid", _guid.ToString("B", CultureInfo.InvariantCulture));
                            _xmlDocument.AppendChild(root);
                            _isDirty = true;
                            _filename = Path.Combine(DatabaseManager.DefaultDatabaseDirectory, _guid.ToString("N", CultureInfo.InvariantCulture) + ".xml");
                        }
                        else
                        {
                            IList<string> paths = DatabaseManager.SearchDatabasePathsForFile(_filename);
                            // If the search finds nothing, the document stays empty, and
                            // CacheTopLevelNodes then throws on the missing DocumentElement. The
                            // catch below resets the document so the next bind tries again.
                            if (0 < paths.Count)
                            {
                                _filename = paths[0];
                                _xmlDocument.Load(_filename);
                                DatabasePostLoad();
                                _isDirty = false;
                            }
                        }

                        // This must run after the load, because every later query starts from
                        // _assemblies and _entryPoints.
                        CacheTopLevelNodes();
                    }
                    catch (Exception exc)
                    {
                        exc.ToString(); // <-- for debugging
                        // No luck, abort render
                        _xmlDocument = null;
                        // Rethrowing with a plain throw keeps the original stack trace.
                        throw;
                    }
                }

                return true;
            }
        }
        /// <summary>
        /// Called after load, resets stuff
        /// </summary>
        void DatabasePostLoad()
        {
            if (null != _xmlDocument && null != _xmlDocument.DocumentElement)
            {
                string tmpGuidString = _xmlDocument.DocumentElement.GetAttribute("guid");

                // A root element without a guid attribute gets a fresh GUID, which is not written
                // back until the next save.
                if (String.Empty == tmpGuidString)
                {
                    _guid = Guid.NewGuid();
                } 
                else 
                {
                    _guid = new Guid(tmpGuidString);
                }
            }
        }

        /// <summary>
        /// The Database Top level keeps nodes for "quick access", cache them here
        /// </summary>
        void CacheTopLevelNodes()
        {
            String searchString = "Assemblies";
            _assemblies = _xmlDocument.DocumentElement.SelectSingleNode(searchString) as XmlElement;
            if (null == _assemblies)
            {
                _assemblies = _xmlDocument.CreateElement(searchString);
                _xmlDocument.DocumentElement.AppendChild(_assemblies);
            }
            searchString = "EntryPoints";
            _entryPoints = _xmlDocument.DocumentElement.SelectSingleNode(searchString) as XmlElement;
            if (null == _entryPoints)
            {
                _entryPoints = _xmlDocument.CreateElement(searchString);
                _xmlDocument.DocumentElement.AppendChild(_entryPoints);
            }
        }

        /// <summary>
        /// Returns an instance node or null.
        /// </summary>
        /// <param name="moniker"></param>
        /// <returns></returns>
        XmlElement GetInstanceNode(IFenleLioMoniker moniker)
        {
            if (LazyBindToDatabase())
            {
                // A moniker that belongs to another database is treated as absent here, not as an
                // error.
                if (moniker.DatabaseGuid != _guid)
                {
                    // No instance
                    return null;
                }

                return GetInstanceNode(moniker.InstanceGuid);
            }

            return null;
        }

        XmlElement GetInstanceNode(Guid guid)
        {
            // Instance lookups match the braced "B" GUID format, which must be the same format
            // used when the instances were written.
            string queryString = String.Format("Assembly/Class/Instance[@guid='{0}']", guid.ToString("B", CultureInfo.InvariantCulture));

            // Find the node
            return _assemblies.SelectSingleNode(queryString) as XmlElement;
        }
        
        protected override bool PostSave()
        {
            bool ret = base.PostSave();
            // Autosave if it's unambiguous
            if (!String.IsNullOrEmpty(_filename))
            {
                _xmlDocument.Save(_filename);
            }
            else
            {
                ret = false;
            }
            return ret;
        }
        
        /// <summary>
        /// Write this database out to a _filename_
        /// </summary>
        /// <param name="fileName"></param>
        public void WriteTo(string fileName)
        {
            if (LazyBindToDatabase())
            {
                // Go ahead and force a save to disk, the blob data is already flushed to disk
                _xmlDocument.Save(fileName);
            }
        }

        public string FileName
        {
            get
            {
                return _filename;
            }
            set
            {
                // We allow setting the filename to something not rooted, but
                // that's an error within the database stack, and it's basecase
                // behavior is to name the file whatever.xml, which is not
                // particularly helpful, so we override it here.
                if (null != _xmlDocument)
                {
                    throw new InvalidOperationException("You can't set the filename on an XmlDatabase that has already been bound");
                }

                // Names that are not rooted resolve against the default database directory, for
                // example "a.xml" becomes DefaultDatabaseDirectory\a.xml.
                if (Path.IsPathRooted(value))
                {
                    _filename = value;
                }
                else
                {
                    _filename = Path.Combine(DatabaseManager.DefaultDatabaseDirectory, value);
                }
            }
        }

        /// <summary>
        /// Write this database out to a stream
        /// </summary>
        /// <param name="writer"></param>
        public void WriteTo(XmlWriter writer)
        {
            if (LazyBindToDatabase())
            {
                _xmlDocument.WriteTo(writer);
            }
        }



        #region DatabaseBase Overrides

        /// <summary>
        /// Returns the entry point node for the current database.
        /// </summary>
        protected override XmlNode EntryPointNode
        {
            get
            {
                using (TraceLock.Lock(_lockObject))
                {
                    return _entryPoints;
                }
            }
        }

        /// <summary>
        /// opens a database
        /// </summary>
        /// <param name="filename">The File to load from</param>
        public void Load(string filename) 
        {
            using (TraceLock.Lock(_lockObject))
            {
                // An instance already bound to a different name drops its document, so the bind
                // below loads the new file.
                if (null != _xmlDocument && _filename != filename)
                {
                    _xmlDocument = null;
                }
                _filename = filename;
                LazyBindToDatabase();
            }
        }

        /// <summary>
        /// This is a "back door" that loads an XML file onto disk *without* assigning it to be
        /// backed by a physical file.  Use it with caution, because the database will not autosave,
        /// you must manually manage the file.
        /// </summary>
        /// <param name="reader"></param>
        public void ReadFrom(XmlReader reader)
        {
            // On an instance that is already bound, this does nothing at all.
            if (null == _xmlDocument)
            {
                // Create new database
                _xmlDocument = new XmlDocument();
                _xmlDocument.Load(reader);
                DatabasePostLoad();
                // The file name is left unchanged, so a later save may overwrite whatever file it
                // names.
                CacheTopLevelNodes();                
            }
        }

        
        /// <summary>
        /// Returns true if "guid" is contained in this database.
        /// </summary>
        /// <param name="guid"></param>
        /// <returns></returns>
        protected override bool Contains(Guid guid)
        {
            // This skips the lazy bind and the database GUID check, so it relies on _assemblies
            // having been cached already.
            XmlElement instanceNode = GetInstanceNode(guid);
            return null != instanceNode;
        }

        /// <summary>
        /// Create a reader for a given instance in the Xml DB.
        /// </summary>
        /// <param name="mon"></param>
        /// <param name="rs"></param>
        /// <returns></returns>
        protected override XmlReader CreateReader(IFenleLioMoniker mon,XmlReaderSettings rs)
        {
            XmlElement instanceNode=GetInstanceNode(mon);
            if (null == instanceNode)
            {
                throw new InvalidOperationException("This database does not contain the data for the specified object");
            }

            return XmlReader.Create(new XmlNodeReader(instanceNode),rs);
        }
        
        /// <summary>
        /// Update a particular instance, or create it if needed.
        /// </summary>
        /// <param name="target"></param>
        /// <returns></returns>
        protected override int InternalUpdateInstanceData(IReferenceable target)
        {
            int length;
            XmlElement newInstanceElement = WriteReferenceableObjectToElement(target, out length);
            XmlElement existingInstanceNode=GetInstanceNode(target.Moniker);
            if (null != existingInstanceNode)
            {
                // Replacing the node keeps the instance's current position under its class
                // element.
                existingInstanceNode.ParentNode.ReplaceChild(newInstanceElement, existingInstanceNode);
            }
            else
            {
                // Instance doesn't exist, need to create the appropriate assembly, class, and instance
                Type tp = target.GetType();
                string assemblyFullName = tp.Assembly.FullName;
                string classFullName = tp.FullName;

                // Find the right assembly tag
                String queryString = String.Format("Assembly[@fullName='{0}']",assemblyFullName);
                XmlElement assmEl=_assemblies.SelectSingleNode(queryString) as XmlElement;
                if (null == assmEl)
                {
                    assmEl=_xmlDocument.CreateElement("Assembly");
                    assmEl.SetAttribute("fullName",assemblyFullName);
                    _assemblies.AppendChild(assmEl);
                }
                // Find the right class tag
                queryString = String.Format("Class[@fullName='{0}']",classFullName);
                XmlElement classEl=assmEl.SelectSingleNode(queryString) as XmlElement;
                if (null == classEl)
                {
                    classEl=_xmlDocument.CreateElement("Class");
                    classEl.SetAttribute("fullName",classFullName);
                    assmEl.AppendChild(classEl);
                }

                // Insert the object into the class EL
                classEl.AppendChild(newInstanceElement);
            }

            return length;
        }
        /// <summary>
        /// Write an element to an element : an easily usable Utility function
        /// </summary>
        /// <returns></returns>
        private XmlElement WriteReferenceableObjectToElement(IReferenceable refObj,out int length)
        {
            // Length is the size of the serialized stream, not of the resulting element.
            FenleLioStream stream = WriteReferenceableObjectToStream(refObj);
            length = (int)stream.Length;
            return _xmlDocument.ReadNode(XmlReader.Create(stream)) as XmlElement;
        }
        
        /// <summary>
        /// Removes entries from the database, typically in response to garbage collection.
        /// </summary>
        /// <param name="target"></param>
        protected override void PhysicalDeleteObject(IFenleLioMoniker target)
        {
            XmlElement existingInstanceNode = GetInstanceNode(target);
            // If the instance is not found, ParentNode dereferences null and throws.
            existingInstanceNode.ParentNode.RemoveChild(existingInstanceNode);
        }

        #endregion

        #region SimpleType Serialization
        /// <summary>
        /// Serialize the content of the database, but nothing else.
        /// </summary>
        /// <param name="writer"></param>
        public override void SerializeSimpleTypeMembers(IFenleLioSimpleTypeWriter writer)
        {
            base.SerializeSimpleTypeMembers(writer);
            writer.WriteValue("DatabaseFileName",_filename);
        }

        public override void DeserializeSimpleTypeMembers(IFenleLioSimpleTypeReader reader)
        {
            base.DeserializeSimpleTypeMembers(reader);
            string inString;
            if (reader.ReadValue("DatabaseFileName", out inString))
            {
                _filename = inString;  
            }
        }
        #endregion

        /// <summary>
        /// Called when the object is being disposed.  Base does nothing.
        /// </summary>
        /// <param name="disposing">If true, releasing managed resources, <c>false</c> otherwise.</param>
        protected override void OnDispose(bool disposing)
        {
            // Nothing special to do here...
        }

        #region IDataChecksum Members

        /// <summary>
        /// The checksum covers the file on disk, so changes not yet saved are not reflected in it.
        /// </summary>
        public string CalculateChecksum()
        {
            // XmlDatabase checksum is checksum of file
            return SecurityHelper.SHA512ChecksumFIPS(_filename);
        }

        #endregion
    }
}
