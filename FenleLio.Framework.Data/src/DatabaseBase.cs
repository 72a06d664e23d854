/*
 * Provides the storage-independent part of an XML object database: objects live in a guid-keyed
 * cache (ObjectCacheManager), and subclasses supply the physical reads, writes, deletes and
 * existence checks through the abstract members. Every public operation first takes the dataset
 * lock on _lockObject and calls LazyBindToDatabase, so a database binds on first use rather than
 * at construction. Creates and deletes only change the cache, the delete list and the dirty flag.
 * Save later writes each dirty cached object through InternalUpdateInstanceData, physically
 * deletes the queued monikers and calls the PreSave/PostSave hooks around that work. When
 * _allowConcurrentAccess is set, the dataset lock is released during file I/O and per-entry cache
 * objects serialize access to individual instances instead.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Xml;
using System.IO;
using System.Reflection;
using System.Globalization;
using FenleLio.Framework.Utilities;

namespace FenleLio.Framework.Data
{
    /// <summary>
    /// A database interface of for one or more ReferenceableObjects
    /// </summary>
    public abstract class DatabaseBase
        : PersistableBase,
        IDatabase
    {

    #region Database

    #region Binding

        /// <summary>
        /// Database-level dirty flag, set by creates, deletes and entry-point edits and cleared by
        /// Save; IsDirty also reports true when any cached object is dirty.
        /// </summary>
        protected bool _isDirty = true;

        /// <summary>
        /// Subclasses can indicate when the database in its entirety should be written back to disk.  This method
        /// is called after all objects in the is database have been updated on the physical media
        /// </summary>
        /// <returns>true to indicate success</returns>
        protected virtual bool PostSave()
        {
            // Default hook result; Save returns whatever this returns, and it clears the dirty
            // flag whether this returns true or false.
            return true;
        }
    
        /// <summary>
        /// Subclasses can do any preparatory work before objects in the database are written to the physical media
        /// </summary>
        /// <returns>true to indicate success</returns>
        protected virtual bool PreSave()
        {
            // Returning false makes Save skip all writes and deletions and return false, leaving
            // everything dirty and queued.
            return true;
        }

    #endregion // Binding

    #region Instance Data

    #region Manipulation

        /// <summary>
        /// Gives the 36-character hyphenated form (8-4-4-4-12 hex digits) that storage subclasses
        /// use as a document name, so the same guid always maps to the same name.
        /// </summary>
        protected static string FormatDocName(Guid instanceGuid)
        {
            return instanceGuid.ToString("D", CultureInfo.InvariantCulture);
        }

        /// <summary>
        /// Serializes one object into memory and hands it back as a FenleLioStream that the caller
        /// owns and must dispose, which also disposes the MemoryStream.
        /// </summary>
        protected FenleLioStream WriteReferenceableObjectToStream(IReferenceable refObj)
        {
            MemoryStream ms = new MemoryStream();
            WriteReferenceableObjectToStream(refObj, ms);
            // Rewinds after writing so the caller reads the XML from the start instead of getting
            // an empty read at the end.
            ms.Position = 0;
            return new FenleLioStream(ms);
        }

        /// <summary>
        /// Overridable so a subclass can change how the writer is built; the XmlWriter is disposed
        /// with the FenleLioXmlWriter, but the target stream stays open because
        /// DefaultWriterSettings sets CloseOutput to false.
        /// </summary>
        protected virtual void WriteReferenceableObjectToStream(IReferenceable refObj, Stream stream)
        {
            using (FenleLioXmlWriter writer = new FenleLioXmlWriter(this, 
                XmlWriter.Create(stream, DefaultWriterSettings)))
            {
                WriteReferenceableObject(refObj, writer);
            }
        }

        /// <summary>
        /// Builds a fresh settings object on every get, so a caller can change its copy without
        /// affecting other writes.
        /// </summary>
        protected XmlWriterSettings DefaultWriterSettings
        {
            get
            {
                XmlWriterSettings ws = new XmlWriterSettings();
                ws.CheckCharacters = true;
                ws.ConformanceLevel = ConformanceLevel.Auto;
                ws.Indent = true;
                ws.Encoding = Encoding.UTF8;
                // Keeps the caller's stream open after the writer is disposed;
                // DirectoryDB.InternalUpdateInstanceData relies on this to read the stream length
                // afterwards.
                ws.CloseOutput = false;
                ws.OmitXmlDeclaration = true;
                ws.NewLineHandling = NewLineHandling.Replace;
                ws.NewLineChars = Environment.NewLine;

                return ws;
            }
        }

        /// <summary>
        /// Writes an Instance element whose assembly, class and guid attributes are exactly what
        /// RetrieveInstanceData reads back to find the type and construct it, followed by the
        /// object's own simple and compound members.
        /// </summary>
        protected virtual void WriteReferenceableObject(IReferenceable refObj, FenleLioXmlWriter writer)
        {
            writer.XmlWriter.WriteStartElement("Instance");
            Type cacheObjType = refObj.GetType();
            writer.XmlWriter.WriteAttributeString("assembly",
                    cacheObjType.Assembly.FullName);
            writer.XmlWriter.WriteAttributeString("class",
                cacheObjType.FullName);
            writer.XmlWriter.WriteAttributeString("guid",
                RoundTrip.ToRoundTripString(refObj.Moniker.InstanceGuid));
            refObj.SerializeSimpleTypeMembers(writer);
            refObj.SerializeCompoundTypeMembers(writer);
            writer.XmlWriter.WriteEndElement();
        }

        /// <summary>
        /// Retrieve a single instance from the database
        /// </summary>
        /// <param name="moniker">The moniker indicating the instance to be retrieved</param>
        /// <returns>A reference to the retrieved instance</returns>
        public IReferenceable RetrieveInstanceData(IFenleLioMoniker moniker)
        {
            // Stays null on every path that does not load or find the object, including a type
            // without a parameterless constructor, so such calls return null.
            IReferenceable targetObj = null;
            Guid instanceGuid = moniker.InstanceGuid;

            // The dataset lock guards binding, the cache lookups and the reservation; it may be
            // released early below so that slow file reads do not block the whole database.
            using (TraceLock DatasetLock = TraceLock.Lock(_lockObject))
            {
                // make sure we're initialized
                if (!LazyBindToDatabase())
                {
                    return null;
                }

                // now make sure this object is contained in this database
                if (moniker.DatabaseGuid != Guid)
                {
                    // Monikers are scoped to one database, so a moniker from another database is
                    // rejected before any cache or storage lookup.
                    throw new InvalidOperationException("The moniker database guid does not match this database");
                }

                // now look for the required instance
                targetObj = _ocm.GetCachedObject(instanceGuid);
                // A live cached object wins over storage, so unsaved edits made through that
                // object are what callers see.
                if (targetObj != null)
                {
                    return targetObj;
                }

#pragma warning disable 168, 219
                // now load up the object from the underlying storage mechanism
                using (TraceLock FileIOLock = new TraceLock())
                {
                    // Either reserves a placeholder cache entry for this guid and enters its
                    // monitor, or gets null when another thread already holds that entry's monitor
                    // or a live object appeared; FileIOLock takes over that monitor so it is
                    // released when the using block ends.
                    FileIOLock.Manage(_ocm.ReserveLockCacheObject(instanceGuid));

                    // In concurrent mode the dataset lock is dropped here, after the reservation
                    // is in place, so other threads can use the database while this thread reads
                    // the file; threads wanting the same instance wait on the placeholder instead.
                    if (_allowConcurrentAccess)
                    {
                        DatasetLock.ReleaseLock();
                    }

                    // This thread owns the placeholder, so it is the one that loads the object;
                    // the else branch handles a thread that lost the race.
                    if (FileIOLock.HasLock)
                    {
                        try
                        {
                            // return an item
                            XmlReaderSettings xrs = new XmlReaderSettings();
                            xrs.IgnoreWhitespace = true;
                            xrs.CloseInput = true;
                            // CloseInput is set so that closing the reader also closes the stream
                            // that CreateReader opened.
                            using (FenleLioXmlReader xmlReader = CreateFenleLioReader(this, CreateReader(moniker, xrs)))
                            {
                                xmlReader.XmlReader.MoveToContent();
                                if (xmlReader == null)
                                {
                                    throw new InvalidOperationException("This database does not contain the data for the specified object");
                                }
                                string className;
                                string assemblyName;
                                string targetGuidString;
                                // These three attributes are the ones WriteReferenceableObject
                                // writes on the Instance element.
                                xmlReader.ReadValue("class", out className);
                                xmlReader.ReadValue("assembly", out assemblyName);
                                xmlReader.ReadValue("guid", out targetGuidString);
                                Guid targetGuid;
                                // The object is cached and given a moniker under the guid read
                                // from the file, not under the guid of the requested moniker.
                                RoundTrip.TryParseRoundTripString(targetGuidString, out targetGuid);
                                // Builds an assembly-qualified name, for example a class name plus
                                // assembly name joined as "Namespace.Class, AssemblyName,
                                // Version=...", and the false argument makes a failed lookup
                                // return null instead of throwing.
                                System.Type objType = Type.GetType(Assembly.CreateQualifiedName(assemblyName, className), false);
                                if (null == objType)
                                {
                                    throw new InvalidOperationException("Could not find the type for the specified object");
                                }
                                // Accepts public or non-public parameterless constructors, so
                                // persisted types can keep their default constructor private.
                                ConstructorInfo ctor = objType.GetConstructor(
                                    BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.Public,
                                    null, Type.EmptyTypes, null);
                                if (null != ctor)
                                {
                                    targetObj = (IReferenceable)ctor.Invoke(null);
                                    if (targetObj != null)
                                    {
                                        // Fills the new instance's members from the XML; the
                                        // reader is then closed before the cache lock is taken, so
                                        // no file stays open while that lock is held.
                                        xmlReader.ReadInstance(targetObj);
                                        xmlReader.XmlReader.Close();

                                        using (TraceLock CacheLock = TraceLock.Lock(_lockObject))
                                        {
                                            // The guid already has the placeholder entry from
                                            // ReserveLockCacheObject, so this stores the object in
                                            // that same entry and keeps the monitor identity that
                                            // waiting threads lock on.
                                            _ocm.AddToCache(targetObj, targetGuid);
                                        }   // CacheLock

                                        // On failure the entry is removed so that a
                                        // half-initialized object without a valid moniker is never
                                        // returned from the cache.
                                        if (!SetMonikerOnObject(targetObj, targetGuid))
                                        {
                                            using (TraceLock CacheLock = TraceLock.Lock(_lockObject))
                                            {
                                                _ocm.RemoveFromCache(targetGuid);
                                            }   // CacheLock
                                            throw new InvalidOperationException("Could not set the object moniker");
                                        }
                                        // The freshly read object matches storage, so it is marked
                                        // clean; otherwise the next Save would rewrite it
                                        // unchanged.
                                        targetObj.SetDirtyState(this, false);
                                    }
                                }
                            }
                        }
                        catch
                        {
                            // Any failure while loading propagates to the caller; the placeholder
                            // entry is left in the cache as it is.
                            targetObj = null;
                            throw;
                        }
                    }
                    else
                    {
                        // Another thread holds this guid's placeholder and is loading it, so this
                        // thread waits for that load to finish instead of reading the file twice.
                        object lock_object;
                        using (TraceLock CacheLock = TraceLock.Lock(_lockObject))
                        {
                            lock_object = _ocm.GetLockObject(instanceGuid);
                        }   // CacheLock

                        // Locking the same entry object blocks until the loading thread's
                        // FileIOLock releases it; the empty body is intended.
                        using (TraceLock FILOLock = TraceLock.Lock(lock_object))
                        {
                            // SERIALIZE - just wait for the other thread to finish
                        }   // FileIOLock

                        using (TraceLock CacheLock = TraceLock.Lock(_lockObject))
                        {
                            // Reads whatever the loading thread cached, which is null if that load
                            // failed or produced no object.
                            targetObj = _ocm.GetCachedObject(instanceGuid);
                        }   // CachLock
                    }
                }
            }

            return targetObj;
#pragma warning restore 168, 219

        }


        /// <summary>
        /// Create a new XmlFenleLioReader
        /// </summary>
        /// <param name="database"></param>
        /// <param name="xmlReader"></param>
        /// <returns></returns>
        /// <seealso cref="FenleLioXmlReader"/>
        protected virtual FenleLioXmlReader CreateFenleLioReader(IDatabase database, XmlReader xmlReader)
        {
            // Extension point for subclasses that need a specialized reader; the default binds the
            // reader to this database.
            return new FenleLioXmlReader(this, xmlReader);
        }

        protected bool SetMonikerOnObject(IReferenceable target, Guid instanceGuid)
        {
            // The new moniker pairs the instance guid with this database's guid and the object's
            // runtime type.
            FenleLioMoniker moniker = new FenleLioMoniker(instanceGuid,
                Guid, target.GetType(), null, null);
            if (!target.InitializeMoniker(moniker, this))
            {
                return false;
            }
            IFenleLioMoniker newMon = target.Moniker;
            // The object may accept or adjust the moniker, so the result is checked against this
            // database and type before it is trusted; a mismatch reports failure.
            if (newMon == null || newMon.DatabaseGuid != Guid ||
                newMon.InstanceType != target.GetType())
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// Detaches an object from the database: its moniker must end up null, and it is then
        /// marked dirty.
        /// </summary>
        protected bool RemoveMonikerOnObject(IReferenceable target)
        {
            if (!target.InitializeMoniker(null, this))
            {
                return false;
            }
            if (null != target.Moniker)
            {
                return false;
            }
            target.SetDirtyState(this, true);
            return true;
        }


        /// <summary>
        /// Delete an instance of a <c>IReferenceable</c> class from this database
        /// </summary>
        /// <param name="target">The object to be deleted</param>
        public virtual void DeleteInstanceData(IFenleLioMoniker target)
        {
            // Deletion is deferred until Save, when PhysicalDeleteObject runs for each queued
            // moniker.
            using (TraceLock DatasetLock = TraceLock.Lock(_lockObject))
            {
                // A cached object goes through the object overload so that it also loses its
                // moniker and leaves the cache.
                IReferenceable refObj = _ocm.GetCachedObject(target.InstanceGuid);
                if (refObj != null)
                {
                    DeleteInstanceData(refObj);
                    return;
                }

                //
                // Store the moniker in the delete list so when the database is saved, it's deleted
                // We don't need to try and lock the PathName, FileName or the associated object.
                //
                _deleteList.Add(target);
                // An uncached instance is only queued, without binding or checking that storage
                // holds it; the guid is checked again only when Contains consults HasBeenDeleted.
                _isDirty = true;
            }
        }

        /// <summary>
        /// Delete an instance of a <c>IReferenceable</c> class from this database
        /// </summary>
        /// <param name="target"></param>
        public virtual void DeleteInstanceData(IReferenceable target)
        {
#pragma warning disable 168, 219
            // Does nothing when binding fails; otherwise the object must be in this database and
            // must not already be queued for deletion, because Contains checks HasBeenDeleted.
            using (TraceLock DatasetLock = TraceLock.Lock(_lockObject))
            {
                // Ensure that the database is initialized and contains the specified instance
                if (LazyBindToDatabase())
                {
                    // Contains returns false for a null moniker, so an object that was never
                    // created here is rejected at this point.
                    if (!Contains(target.Moniker))
                    {
                        throw new InvalidOperationException("This database does not contain the data for the specified object");
                    }

                    // Captured before the moniker is removed, because target.Moniker becomes null
                    // afterwards and the cache entry could no longer be found.
                    Guid guid = target.Moniker.InstanceGuid;


                    //
                    // Store the moniker in the delete list so when the database is saved, it's deleted
                    //
                    _deleteList.Add(target.Moniker);
                    // The moniker is queued before it is cleared because clearing it loses the
                    // reference that the delete list needs.
                    if (!RemoveMonikerOnObject(target))
                    {
                        // Undoes the queueing so that a failed removal leaves the delete list as
                        // it was.
                        _deleteList.Remove(target.Moniker);
                        throw new InvalidOperationException("Failed to remove the object");
                    }
                    // Marks the database dirty so that Save actually runs and processes the delete
                    // list.
                    _isDirty = true;

                    // Wack it from the cache
                    _ocm.RemoveFromCache(guid);
                }
            }   // DatasetLock
#pragma warning restore 168, 219
        }

        /// <summary>
        /// Return true if the guid is a guid that will be deleted in the next call to the database save function
        /// </summary>
        /// <param name="guid"></param>
        /// <returns></returns>
        protected bool HasBeenDeleted(Guid guid)
        {
            // Linear scan of the pending deletions, so the cost grows with the number of unsaved
            // deletes.
            foreach (IFenleLioMoniker dIt in _deleteList)
            {
                if (guid == dIt.InstanceGuid)
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Returns true if an object for the specified moniker is contained in this database
        /// </summary>
        /// <param name="moniker"></param>
        /// <returns>true if this database contains the specified object</returns>
        public virtual bool Contains(IFenleLioMoniker moniker)
        {
            // A null moniker is reported as not contained rather than throwing, which lets
            // CreateInstanceData pass objects that have no moniker yet.
            if (moniker == null)
            {
                return false;
            }

            using (TraceLock DatasetLock = TraceLock.Lock(_lockObject))
            {
                Guid guid = moniker.InstanceGuid;
                // Requires binding, a matching database guid and presence either in the cache
                // (placeholder entries included) or in storage, and it excludes instances queued
                // for deletion; the cache is tried first so that storage is not consulted for
                // known guids.
                return LazyBindToDatabase() 
                    && Guid == moniker.DatabaseGuid 
                    && (_ocm.Contains(guid) || Contains(guid))
                    && !HasBeenDeleted(guid);
            } // DatasetLock

        }

        /// <summary>
        /// Storage-level existence check for one instance guid; the public Contains combines it
        /// with the cache and the delete list.
        /// </summary>
        protected abstract bool Contains(Guid guid);

        /// <summary>
        /// Registers a new object: it gets a fresh guid, a cache entry and a moniker, and is marked
        /// dirty; nothing reaches storage until Save.
        /// </summary>
        public virtual void CreateInstanceData(IReferenceable target)
        {
            using (TraceLock DatasetLock = TraceLock.Lock(_lockObject))
            {
                // Make sure we're database is initialized and that this object doesn't already exist 
                // in the database
                if (LazyBindToDatabase())
                {
                    // Guards against adding an object that already belongs to this database.
                    if (Contains(target.Moniker))
                    {
                        throw new ArgumentException("Instance data record already exists");
                    }
                    // An object with any moniker, including one from another database, cannot be
                    // added here.
                    if (target.Moniker != null)
                    {
                        throw new ArgumentException("Cannot set moniker on this object because it already has a moniker");
                    }

                    // Now create a guid and cache this object in the cache
                    Guid guid = Guid.NewGuid();
                    // The object is cached before its moniker is set because AddToCache uses the
                    // given guid only while the object has no moniker.
                    _ocm.AddToCache(target, guid);

                    // Record the instance information for this instance
                    if (!SetMonikerOnObject(target, guid))
                    {
                        // Rolling back the cache entry keeps the cache free of objects without a
                        // valid moniker; after this check, marking the object dirty makes
                        // GetDirtyObjects return it to the next Save.
                        _ocm.RemoveFromCache(guid);
                        throw new InvalidOperationException("Could not set the object moniker");
                    }

                    // Mark the database dirty
                    _isDirty = true;

                    // Mark the object dirty
                    target.SetDirtyState(this, true);
                }
            }   // DatasetLock
        }

        /// <summary>
        /// The dirty state is cleared only after InternalUpdateInstanceData returns; if the write
        /// throws, the object stays dirty and the exception propagates to Save.
        /// </summary>
        private void CallInternalUpdateInstanceData(IReferenceable refObj)
        {
            try
            {
                InternalUpdateInstanceData(refObj);
                refObj.SetDirtyState(this, false);
            }
            catch (Exception)
            {
                throw;
            }
        }



        /// <summary>
        /// Stream wrapper returned by WriteReferenceableObjectToStream; every Stream member
        /// delegates to the wrapped stream, and disposing the wrapper disposes that stream too.
        /// </summary>
        protected class FenleLioStream
            : Stream
        {
            private Stream _internalStream;
            internal FenleLioStream(Stream internalStream)
            {
                _internalStream = internalStream;
            }
            public override bool CanRead
            {
                get
                {
                    return _internalStream.CanRead;
                }
            }

            public override bool CanSeek
            {
                get
                {
                    return _internalStream.CanSeek;
                }
            }

            public override bool CanWrite
            {
                get
                {
                    return _internalStream.CanWrite;
                }
            }

            public override void Flush()
            {
                _internalStream.Flush();
            }

            public override long Length
            {
                get
                {
                    return _internalStream.Length;
                }
            }

            public override long Position
            {
                get
                {
                    return _internalStream.Position;
                }
                set
                {
                    _internalStream.Position = value;
                }
            }

            public override int Read(byte[] buffer, int offset, int count)
            {
                return _internalStream.Read(buffer, offset, count);
            }

            public override long Seek(long offset, SeekOrigin origin)
            {
                return _internalStream.Seek(offset, origin);
            }

            public override void SetLength(long value)
            {
                _internalStream.SetLength(value);
            }

            public override void Write(byte[] buffer, int offset, int count)
            {
                _internalStream.Write(buffer, offset, count);
            }
            /// <summary>
            /// For a MemoryStream this returns its internal buffer, which can be longer than
            /// Length; for other streams it returns a copy sized to Length.
            /// </summary>
            public byte[] GetBuffer()
            {
                MemoryStream ms = _internalStream as MemoryStream;
                if (ms != null)
                {
                    return ms.GetBuffer();
                }
                return CopyStreamToBuffer();
            }

            /// <summary>
            /// Reads the whole stream into a new array and restores the previous position, so
            /// callers can still use the stream afterwards; this requires a seekable stream.
            /// </summary>
            private byte[] CopyStreamToBuffer()
            {
                long len = _internalStream.Length;
                byte[] buffer = new byte[len];
                long oldPos = _internalStream.Position;
                _internalStream.Position = 0;
                _internalStream.Read(buffer, 0, (int)len);
                _internalStream.Position = oldPos;

                return buffer;
            }

            /// <summary>
            /// Unlike GetBuffer, this returns an array exactly as long as the data for a
            /// MemoryStream.
            /// </summary>
            public byte[] ToArray()
            {
                MemoryStream ms = _internalStream as MemoryStream;
                if (ms != null)
                {
                    return ms.ToArray();
                }
                return CopyStreamToBuffer();
            }

            /// <summary>
            /// The field is nulled so that a second Dispose does not dispose the wrapped stream
            /// again.
            /// </summary>
            protected override void Dispose(bool disposing)
            {
                if (disposing && _internalStream != null)
                {
                    _internalStream.Dispose();
                    _internalStream = null;
                }
                base.Dispose(disposing);
            }
        }

        /// <summary>
        /// Subclasses bind to their storage on first use; a true result means the guid and any
        /// database-level documents are ready, and a false result makes most operations return
        /// without effect.
        /// </summary>
        protected abstract bool LazyBindToDatabase();

        /// <summary>
        /// Opens the stored XML for one instance; RetrieveInstanceData expects it to be positioned
        /// before the Instance element.
        /// </summary>
        protected abstract XmlReader CreateReader(IFenleLioMoniker mon, XmlReaderSettings rs);

        /// <summary>
        /// Removes one instance from storage; Save calls it for each queued moniker after the
        /// object writes.
        /// </summary>
        protected abstract void PhysicalDeleteObject(IFenleLioMoniker target);

        /// <summary>
        /// Writes one object to storage and returns a size count; Save ignores the returned value.
        /// </summary>
        protected abstract int InternalUpdateInstanceData(IReferenceable target);

    #endregion // Manipulation

    #region Cache

        /// <summary>
        /// Per-database cache of instances by guid; it is also the source of lock objects for
        /// per-instance serialization.
        /// </summary>
        protected ObjectCacheManager _ocm = new ObjectCacheManager();

    #endregion // Cache


    #region Delete List

        /// <summary>
        /// Monikers whose storage is deleted at the next Save; HasBeenDeleted hides them from
        /// Contains until then.
        /// </summary>
        protected List<IFenleLioMoniker> _deleteList = new List<IFenleLioMoniker>();

    #endregion // Delete List

    #endregion // Instance Data

    #region Entry Points
    
        /// <summary>
        /// Returns an empty list when binding fails; otherwise it returns one name per EntryPoint
        /// child, with duplicates kept.
        /// </summary>
        public virtual IList<string> GetEntryPointNames()
        {
            using (TraceLock DatasetLock = TraceLock.Lock(_lockObject))
            {
                List<string> retVal = new List<string>();
                if (LazyBindToDatabase())
                {
                    // Only direct EntryPoint children of the subclass's entry-point node are read.
                    foreach (XmlNode node in this.EntryPointNode.SelectNodes("./EntryPoint"))
                    {
                        XmlElement el = node as XmlElement;
                        if (el != null)
                        {
                            // Assumes each EntryPoint element carries a name attribute.
                            retVal.Add(el.Attributes["name"].Value);
                        }
                    }
                }
                return retVal;
            } // DatasetLock
        }

        /// <summary>
        /// Looks up the moniker text stored by AddEntryPoint and rebuilds a moniker scoped to this
        /// database; it returns null when binding fails or the name is absent.
        /// </summary>
        public virtual IFenleLioMoniker GetEntryPointMoniker(string name)
        {
            using (TraceLock DatasetLock = TraceLock.Lock(_lockObject))
            {
                if (LazyBindToDatabase())
                {
                    // With duplicate names, SelectSingleNode returns the first matching element in
                    // document order.
                    XmlNode node = this.EntryPointNode.SelectSingleNode(
                        String.Format(
                            CultureInfo.InvariantCulture, 
                            "./EntryPoint[@name=\"{0}\"]/@moniker",
                            name));
                    if (node != null)
                    {
                        // The stored string is parsed back into a moniker together with this
                        // database's guid.
                        return new FenleLioMoniker(node.Value, Guid);
                    }
                }
                return null;
            } // DatasetLock
        }

        /// <summary>
        /// Adds the entry only when the moniker refers to an object in this database; otherwise the
        /// call does nothing.
        /// </summary>
        public virtual void AddEntryPoint(string name, IFenleLioMoniker moniker)
        {
            using (TraceLock DatasetLock = TraceLock.Lock(_lockObject))
            {
                if (LazyBindToDatabase() && Contains(moniker))
                {
                    IFenleLioMonikerIO monIO = moniker as IFenleLioMonikerIO;
                    XmlNode container = this.EntryPointNode;
                    // A new element is appended even when the name already exists, so repeated
                    // adds create duplicates, and lookups return the first one.
                    XmlElement newNode = container.OwnerDocument.CreateElement("EntryPoint");
                    newNode.SetAttribute("name", name);
                    newNode.SetAttribute("moniker", monIO.ToRoundTripStringButYouHadBetterKnowWhatYouAreDoing_AreYouSure(Guid));
                    // Marks the database dirty so that Save rewrites the entry-point document.
                    container.AppendChild(newNode);
                    _isDirty = true;
                }
            } // DatasetLock
        }

        /// <summary>
        /// Removes every EntryPoint with the given name.
        /// </summary>
        public virtual void RemoveEntryPoint(string name)
        {
            using (TraceLock DatasetLock = TraceLock.Lock(_lockObject))
            {
                if (LazyBindToDatabase())
                {
                    XmlNode container = this.EntryPointNode;
                    // SelectNodes returns a snapshot list, so removing its nodes from the
                    // container while iterating is allowed.
                    XmlNodeList nodesToRemove = container.SelectNodes(
                        String.Format(
                            CultureInfo.InvariantCulture,
                            "./EntryPoint[@name='{0}']",
                            name));
                    foreach (XmlNode nodeToRemove in nodesToRemove)
                    {
                        container.RemoveChild(nodeToRemove);
                    }
                    // Set even when nothing matched, so the next Save rewrites the storage.
                    _isDirty = true;
                }
            } // DatasetLock
        }

        /// <summary>
        /// Root node under which EntryPoint elements are kept; supplied by the storage subclass.
        /// </summary>
        protected abstract XmlNode EntryPointNode { get; }
    #endregion // Entry Points

    #region Properties

        public Guid Guid
        {
            get
            {
                // Reading the guid forces binding, so a new database gets its guid on first
                // access; if binding fails, the unbound value Guid.Empty is returned.
                LazyBindToDatabase();
                return _guid;
            }
        }

        public bool IsDirty
        {
            get
            {
                // Either a database-level change or any dirty cached object makes the database
                // need saving.
                return _isDirty || _ocm.IsDirty;
            }
        }

        /// <summary>
        /// Reports whether the instance is currently loaded with a live object in this database's
        /// cache; storage is not consulted.
        /// </summary>
        public bool IsObjectBound(IFenleLioMoniker moniker)
        {
            // Just to the stuff in the cache mainly...
            if (moniker.DatabaseGuid == this.Guid)
            {
                using (TraceLock DatasetLock = TraceLock.Lock(_lockObject))
                {
                    // Placeholder entries without an object count as not bound.
                    return _ocm.ReferenceableObjectExists(moniker.InstanceGuid);
                }   // DatasetLock
            }
            return false;
        }

    #endregion // Properties

    #region Public functions

        /// <summary>
        /// Returns false when binding or PreSave fails, true when nothing is dirty, and otherwise
        /// PostSave's result after writing dirty objects and applying deletions.
        /// </summary>
        public virtual bool Save()
        {
            bool bRetVal = false;
            using (TraceLock DatasetLock = TraceLock.Lock(_lockObject))
            {
                // Make sure a database is bound
                if (LazyBindToDatabase())
                {
                    // Only update disk (and in process of updating disk do anything) if it is dirty
                    if (IsDirty)
                    {
                        // Save works in this order: PreSave, object writes, physical deletes,
                        // PostSave.
                        if (PreSave())
                        {
                            // In concurrent mode the object writes happen outside the dataset
                            // lock, each guarded by that object's cache entry.
                            if (_allowConcurrentAccess)
                            {
                                // first reserve a lock for each object that is being saved
                                Dictionary<IReferenceable, object> lockObjectMap = new Dictionary<IReferenceable, object>();
                                foreach (IReferenceable refObj in _ocm.GetDirtyObjects())
                                {
                                    // Lock objects are collected while the dataset lock is still
                                    // held, so the list of dirty objects and their entries is
                                    // consistent; RetrieveInstanceData waits on these same entry
                                    // objects.
                                    lockObjectMap.Add(refObj, _ocm.GetLockObject(refObj.Moniker.InstanceGuid));
                                }

                                // Release the lock on the db so other threads can C_RUD objects until this thread finishes
                                // saving those that are cached inside the database
                                DatasetLock.ReleaseLock();

                                // First update the the actual objects and use the objectState to indicate that updating is in progress
                                // If the objectState is updating, another thread will wait until the first thread is done updating the 
                                // object
                                foreach (KeyValuePair<IReferenceable, object> kvp in lockObjectMap)
                                {
                                    // Writing under the entry's monitor keeps a concurrent load of
                                    // the same guid from reading a half-written file.
                                    using (TraceLock ObjectLock = TraceLock.Lock(kvp.Value))
                                    {
                                        CallInternalUpdateInstanceData(kvp.Key);
                                    }   // ObjectLock
                                }

                                // Now re-acquire the dataset lock
                                DatasetLock.AcquireLock(_lockObject);

                                // now perform cleanup on the objects
                                foreach (KeyValuePair<IReferenceable, object> kvp in lockObjectMap)
                                {
                                    // After the dataset lock is reacquired, entries whose objects
                                    // are now clean drop their strong reference and are again only
                                    // weakly held.
                                    _ocm.CheckStrongReference(kvp.Key.Moniker.InstanceGuid);
                                }
                            }
                            else
                            {
                                // Without concurrent access, every write happens under the dataset
                                // lock, one object at a time.
                                foreach (IReferenceable refObj in _ocm.GetDirtyObjects())
                                {
                                    CallInternalUpdateInstanceData(refObj);
                                    _ocm.CheckStrongReference(refObj.Moniker.InstanceGuid);
                                }
                            }

                            // Deletions run after the writes, so the delete list is only touched
                            // while the dataset lock is held again; an exception from a write
                            // leaves them queued and the database dirty.
                            foreach (IFenleLioMoniker mon in _deleteList)
                            {
                                PhysicalDeleteObject(mon);
                            }
                            // Clearing the list makes deleted guids stop being hidden by
                            // HasBeenDeleted, because storage no longer has them.
                            _deleteList.Clear();

                            bRetVal = PostSave();
                            // The database flag is cleared even when PostSave reports failure.
                            _isDirty = false;
                        }
                    }
                    else
                    {
                        // A clean database counts as successfully saved without touching storage.
                        bRetVal = true; // no need to persist to database
                    }
                }
            } // DatasetLock
            return bRetVal;
        }

    #endregion // Public functions

    #region Disposal

        /// <summary>
        /// Standard dispose pattern: OnDispose(true) releases resources, and the finalizer is
        /// suppressed because the work is done.
        /// </summary>
        public void Dispose()
        {
            OnDispose(true);
            GC.SuppressFinalize(this);
        }

        protected abstract void OnDispose(bool disposing);

        /// <summary>
        /// Finalizer path that calls OnDispose(false) and swallows any exception, because
        /// exceptions must not escape a finalizer.
        /// </summary>
        ~DatabaseBase()
        {
            try
            {
                OnDispose(false);
            }
            catch
            {
            }
        }
    #endregion // Disposal

    #region Protected Variables

    /// <summary>
    /// Guid.Empty means the database is not bound yet; DirectoryDB uses this to decide whether to
    /// create or load.
    /// </summary>
    protected Guid _guid = Guid.Empty;

    /// <summary>
    /// When true, RetrieveInstanceData and Save release the dataset lock during per-object I/O.
    /// </summary>
    protected bool _allowConcurrentAccess = true;

    /// <summary>
    /// The dataset lock shared by every operation on this database; the cache itself has no locking
    /// of its own.
    /// </summary>
    protected object _lockObject = TraceLock.IDLock("DatabaseBase", new object());

    #endregion // Protected Variables

    #endregion // Database
        
    }
}
