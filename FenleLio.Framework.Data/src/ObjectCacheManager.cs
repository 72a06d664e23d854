/*
 * Caches referenceable objects by instance guid, holding each object weakly and strongly only
 * while it is dirty, so clean objects can be garbage collected while unsaved changes stay in
 * memory. Each cache entry object also serves as the monitor that serializes loading and saving of
 * that instance. Entries may be placeholders without an object, created by ReserveLockCacheObject
 * while a load is in progress. Every instance registers itself in a static weak list, which lets
 * the shared Singleton instance rebuild itself from the live objects of all other caches. The
 * class itself does no locking on _cache; callers such as DatabaseBase guard it with their own
 * lock.
 */
using System;
using System.Collections.Generic;
using System.Text;

namespace FenleLio.Framework.Data
{

    public class ObjectCacheManager
    {
        public ObjectCacheManager()
        {
            _cache = new Dictionary<Guid, WeakAndStrongReference>();
            // Registered weakly, so the static list does not keep discarded caches alive; dead
            // references are pruned in UpdateReferenceableObjects.
            lock (_allManagers)
                _allManagers.Add(new WeakReference(this));
        }

        /// <summary>
        /// Weak references to every cache created in the process, guarded by locking the list
        /// itself.
        /// </summary>
        private static readonly List<WeakReference> _allManagers = new List<WeakReference>();
        /// <summary>
        /// Created lazily on first access to Singleton, under the same lock as the manager list.
        /// </summary>
        private static ObjectCacheManager _singleton;

        /// <summary>
        /// The process-wide cache: after <see cref="UpdateReferenceableObjects"/> it holds every
        /// live object of every database's cache, by instance guid.
        /// </summary>
        public static ObjectCacheManager Singleton
        {
            get
            {
                lock (_allManagers)
                {
                    if (_singleton == null)
                        _singleton = new ObjectCacheManager();
                    return _singleton;
                }
            }
        }

        /// <summary>
        /// Refills this cache with the live objects of all the other caches (the databases' caches).
        /// </summary>
        public void UpdateReferenceableObjects()
        {
            // Collects the other live managers under the list lock, then copies their entries
            // outside that lock.
            List<ObjectCacheManager> managers = new List<ObjectCacheManager>();
            lock (_allManagers)
            {
                // Pruning collected managers keeps the static list from growing without bound.
                _allManagers.RemoveAll(w => !w.IsAlive);
                foreach (WeakReference w in _allManagers)
                {
                    ObjectCacheManager manager = w.Target as ObjectCacheManager;
                    if (manager != null && !ReferenceEquals(manager, this))
                        managers.Add(manager);
                }
            }
            // The previous contents are dropped, so only objects that are currently live in
            // another cache remain.
            _cache.Clear();
            foreach (ObjectCacheManager manager in managers)
            {
                // Iterates over a copy of the other manager's dictionary so that changes to it
                // cannot break the enumeration; placeholders and collected objects are skipped.
                foreach (KeyValuePair<Guid, WeakAndStrongReference> entry in new List<KeyValuePair<Guid, WeakAndStrongReference>>(manager._cache))
                {
                    IReferenceable live = entry.Value.StrongRef;
                    // When two caches hold the same guid, the first manager visited wins.
                    if (live != null && !_cache.ContainsKey(entry.Key))
                        _cache.Add(entry.Key, new WeakAndStrongReference(live));
                }
            }
        }

        /// <summary>
        /// True only for an entry whose object is still reachable; placeholder entries and
        /// collected objects give false.
        /// </summary>
        public bool ReferenceableObjectExists(Guid guid)
        {
            bool retVal = false;
            WeakAndStrongReference cachedRef;
            if (_cache.TryGetValue(guid, out cachedRef))
            {
                // StrongRef falls back to the weak target, so a clean but still alive object
                // counts.
                retVal = (null != cachedRef.StrongRef);
            }
            return retVal;
        }

        /// <summary>
        /// Returns true only when a new entry is created; an existing entry gets the object swapped
        /// in and returns false, as does a guid mismatch.
        /// </summary>
        public bool AddToCache(IReferenceable refObj, Guid instanceGuid)
        {
            if (refObj.Moniker != null)
            {
                // An empty guid means "use the object's own moniker guid".
                if (instanceGuid == Guid.Empty)
                {
                    instanceGuid = refObj.Moniker.InstanceGuid;
                }
                else
                {
                    // A guid that disagrees with the object's moniker is refused without touching
                    // the cache.
                    if (refObj.Moniker.InstanceGuid != instanceGuid)
                    {
                        return false;
                    }
                }
            }

            WeakAndStrongReference wasr;

            if (_cache.TryGetValue(instanceGuid, out wasr))
            {
                // Reusing the entry keeps the same monitor object for any thread waiting on it,
                // which is what completes a placeholder reserved by ReserveLockCacheObject.
                wasr.StrongRef = refObj;
                return false;
            }
            // A new entry holds the object weakly and also strongly if it is dirty.
            _cache.Add(instanceGuid, new WeakAndStrongReference(refObj));
            return true;
        }

        /// <summary>
        /// The entry itself is the lock object, so every caller locking the same guid uses the same
        /// monitor; null means the guid has no entry.
        /// </summary>
        public object GetLockObject(Guid objGuid)
        {
            WeakAndStrongReference wasr;
            if (_cache.TryGetValue(objGuid, out wasr))
            {
                // Callers lock on this returned entry.
                return wasr;
            }
            return null;
        }

        /// <summary>
        /// Returns an entry that the calling thread has entered and must exit, or null; it is
        /// called under the dataset lock so that check and insert happen together.
        /// </summary>
        public object ReserveLockCacheObject(Guid guid)
        {
            WeakAndStrongReference wasr = null;

            // Lock the cache
            if (_cache.TryGetValue(guid, out wasr))
            {
                // An entry that already holds a live object needs no load, so no reservation is
                // given.
                if (null != wasr.StrongRef)
                {
                    wasr = null;
                }
                else if (!System.Threading.Monitor.TryEnter(wasr))
                {
                    // TryEnter fails while another thread holds the placeholder, which tells
                    // RetrieveInstanceData to wait for that thread; monitors are reentrant, so the
                    // same thread succeeds again.
                    wasr = null;
                }
            }
            else
            {
                // No entry yet: a placeholder without an object is inserted, so Contains and
                // GetLockObject see the guid while it loads.
                wasr = new WeakAndStrongReference(null);
                _cache.Add(guid, wasr);
                // The entry is new and not yet shared, so entering it cannot block.
                System.Threading.Monitor.Enter(wasr);
            }

            return wasr;
        }

        /// <summary>
        /// A cache slot that always keeps a weak reference to its object and adds a strong
        /// reference only while the object is dirty; the slot also doubles as the instance's
        /// monitor.
        /// </summary>
        private class WeakAndStrongReference
        {
            public WeakAndStrongReference(IReferenceable strongRef)
            {
                StrongRef = strongRef;
            }

            public IReferenceable StrongRef
            {
                get
                {
                    // Prefers the strong reference and otherwise returns the weak target while it
                    // is alive, so a collected clean object reads as null.
                    IReferenceable retVal = _strongRef;
                    if (null != _weakRef && _strongRef == null && _weakRef.IsAlive)
                    {
                        retVal = (IReferenceable)_weakRef.Target;
                    }
                    return retVal;
                }

                set
                {
                    // The handler is detached from the old object first, so a replaced object can
                    // no longer change this entry's pinning.
                    IReferenceable oldStrongRef = this.StrongRef;
                    if (null != oldStrongRef)
                    {
                        oldStrongRef.ReferenceableStateChanged -= _strongRef_ReferenceableStateChanged;
                    }
                    _strongRef = null;
                    _weakRef = null;

                    // A null value leaves an empty placeholder entry.
                    if (null != value)
                    {
                        _weakRef = new WeakReference(value);
                        // Only dirty objects are pinned, so unsaved changes cannot be lost to
                        // garbage collection.
                        if (value.IsDirty)
                        {
                            _strongRef = value;
                        }

                        // Subscribing lets a later state change pin the object if it becomes dirty
                        // while it is held only weakly.
                        value.ReferenceableStateChanged += _strongRef_ReferenceableStateChanged;
                    }
                }
            }

            /// <summary>
            /// Pins the object when a state change leaves it dirty and it is currently held only
            /// weakly.
            /// </summary>
            private void _strongRef_ReferenceableStateChanged(object sender, EventArgs e)
            {
                if (null == _strongRef && this.StrongRef.IsDirty)
                {
                    _strongRef = (IReferenceable)_weakRef.Target;
                }
            }


            /// <summary>
            /// Unpins an object once it is clean, so it becomes eligible for collection again; Save
            /// calls this after writing.
            /// </summary>
            public void CheckStrongRef()
            {
                if (null != _strongRef)
                {
                    if (!_strongRef.IsDirty)
                    {
                        _strongRef = null;
                    }
                }
            }

            /// <summary>
            /// Diagnostic text showing the reference hash codes and liveness.
            /// </summary>
            public string Report()
            {
                if (_weakRef != null)
                {
                    if (_strongRef != null)
                    {
                        return String.Format("WeakRef={0} IsAlive={1} StrongRef={2} class={3}",
                            _weakRef.GetHashCode(), _weakRef.IsAlive, _strongRef.GetHashCode(), _strongRef.GetType().Name);
                    }
                    else
                    {
                        return String.Format("WeakRef={0} IsAlive={1} StrongRef=null",
                            _weakRef.GetHashCode(), _weakRef.IsAlive);
                    }
                }
                else
                {
                    return String.Format("WeakRef=null");
                }
            }

            /// <summary>
            /// Non-null only while the object is dirty.
            /// </summary>
            private IReferenceable _strongRef;
            /// <summary>
            /// Null only for placeholder entries.
            /// </summary>
            private WeakReference _weakRef;
        }

        /// <summary>
        /// Counts placeholder and collected entries too, not only live objects.
        /// </summary>
        public bool Contains(Guid objGuid)
        {
            return _cache.ContainsKey(objGuid);
        }

        /// <summary>
        /// Number of entries, including placeholders and entries whose objects were collected.
        /// </summary>
        public int Count
        {
            get
            {
                return _cache.Values.Count;
            }
        }

        /// <summary>
        /// Null for an unknown guid, a placeholder, or a clean object that has already been
        /// collected.
        /// </summary>
        public IReferenceable GetCachedObject(Guid guid)
        {
            WeakAndStrongReference wasr;
            if (_cache.TryGetValue(guid, out wasr))
            {
                return wasr.StrongRef;
            }
            return null;
        }

        /// <summary>
        /// Drops all entries, including placeholders that another thread may be locking on.
        /// </summary>
        public void ClearCache()
        {
            _cache.Clear();
        }

        /// <summary>
        /// Returns a new list, so callers can iterate it while the cache changes.
        /// </summary>
        public IList<IReferenceable> GetDirtyObjects()
        {
            List<IReferenceable> dirtyObjects = new List<IReferenceable>();
            foreach (WeakAndStrongReference wasr in _cache.Values)
            {
                IReferenceable refObj = wasr.StrongRef;
                if (refObj != null && refObj.IsDirty)
                {
                    dirtyObjects.Add(refObj);
                }
            }
            return dirtyObjects;
        }

        /// <summary>
        /// Stops at the first dirty live object.
        /// </summary>
        public bool IsDirty
        {
            get
            {
                foreach (WeakAndStrongReference wasr in _cache.Values)
                {
                    IReferenceable refObj = wasr.StrongRef;
                    if (refObj != null && refObj.IsDirty)
                    {
                        return true;
                    }
                }
                return false;
            }
        }

        /// <summary>
        /// Unknown guids are ignored.
        /// </summary>
        public void CheckStrongReference(Guid objGuid)
        {
            WeakAndStrongReference wasr;
            if (_cache.TryGetValue(objGuid, out wasr))
            {
                wasr.CheckStrongRef();
            }
        }

        /// <summary>
        /// Unknown guids are ignored; threads already holding the removed entry's monitor keep it.
        /// </summary>
        public void RemoveFromCache(Guid theGuid)
        {
            _cache.Remove(theGuid);
        }

        /// <summary>
        /// Builds one diagnostic line per entry, in the form "Guid=... WeakRef=...", using CRLF
        /// line endings.
        /// </summary>
        private string Report()
        {
            StringBuilder sb = new StringBuilder();
            foreach (KeyValuePair<Guid, WeakAndStrongReference> kvp in _cache)
            {
                sb.AppendFormat("Guid={0} {1}\r\n", kvp.Key.ToString(), kvp.Value.Report());
            }
            return sb.ToString();
        }

        /// <summary>
        /// Keyed by instance guid; not synchronized here, so callers hold their database's lock
        /// while using it.
        /// </summary>
        private Dictionary<Guid, WeakAndStrongReference> _cache;
    }

}
