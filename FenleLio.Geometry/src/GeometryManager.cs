/*
 * Keeps a process-wide map from Guid to weakly held geometry. The map is created on first access
 * of Singleton. Entries are WeakReference, so being registered does not keep a geometry alive.
 */
using System;

using System.Collections.Generic;
using FenleLio.Math.Blossoming;

namespace FenleLio.Geometry
{
    public class GeometryManager
    {
        #region Construction

        protected static GeometryManager _singleton;

        /// <summary>
        /// Contains checks only the keys, so it still reports true after a weakly held target has
        /// been collected.
        /// </summary>
        protected Dictionary<Guid, WeakReference> _loadedGeom = new Dictionary<Guid, WeakReference>();

        /// <summary>
        /// Gets the singleton geometry manager instance.
        /// </summary>
        public static GeometryManager Singleton
        {
            get
            {
                if (_singleton == null)
                {
                    _singleton = new GeometryManager();
                }
                return _singleton;
            }
        }

        protected GeometryManager()
        {

        }
        #endregion // Construction

        #region Public API

        public bool Contains(Guid geomID)
        {
            return _loadedGeom.ContainsKey(geomID);
        }

        /// <summary>
        /// A null geometry gives false. Otherwise the lookup goes by its Guid.
        /// </summary>
        public bool Contains(IGeometryID geom)
        {
            return (geom != null) && this.Contains(geom.GeomID);
        }

        internal void AddGeometry(Guid geomID, IGeometryID geom)
        {
        }

        public void AddGeometry(IGeometryID geom)
        {

        }

        /// <summary>
        /// Finds a geometry in this manager.
        /// </summary>
        /// <typeparam name="T">Type of result</typeparam>
        /// <param name="key">Key geometry was stored under.</param>
        /// <returns>Desired polymorphic instance.</returns>
        public T FindGeometry<T>(Guid key) where T : class
        {
            WeakReference geom = null;

            // Returns null when the key is absent, when the target has been collected, or when the
            // target is not a T.
            if (_loadedGeom.TryGetValue(key, out geom))
            {
                return (geom.Target as T);
            }
            return default(T);
        }


        public bool RemoveGeometry(Guid key)
        {
            return false;
        }

        public bool RemoveGeometry(IGeometryID geom)
        {
            return false;
        }

        #endregion
    }
}
