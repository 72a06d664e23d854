using System;
using System.Collections;
using System.Collections.Generic;

using FenleLio.Framework;

namespace FenleLio.ProductModel
{
    /// <summary>
    /// Registry of data services available to a <see cref="ForceModelBase"/> implementation.
    /// </summary>
    public class ForceModelDataServiceRegistry
    {
        #region Data

        /// <summary>
        /// The body this registry is associated with.
        /// </summary>
        IRigidBody _body;

        /// <summary>
        /// The registered data services keyed by service name.
        /// </summary>
        Dictionary<string, IDataService> _services;

        /// <summary>
        /// A simulation element service name keyed by each successfully registered element of the associated service.
        /// </summary>
        private Dictionary<string, string> _elementServiceMap;

        #endregion Data

        #region Constructors

        /// <summary>
        /// Shared by the public constructor so both maps always exist.
        /// </summary>
        private ForceModelDataServiceRegistry()
        {
            _services = new Dictionary<string, IDataService>();
            _elementServiceMap = new Dictionary<string, string>();
        }

        /// <summary>
        /// A constructor that accepts a body for bookkeeping only.
        /// </summary>
        /// <param name="body">The owning rigid body.</param>
        public ForceModelDataServiceRegistry(IRigidBody body)
            : this()
        {
            _body = body;
        }

        #endregion Constructors

        #region Methods

        /// <summary>
        /// Register a data service.
        /// </summary>
        /// <param name="serviceName">The simulation element service name.</param>
        /// <param name="service">The simulation element service.</param>
        /// <returns>A list of any variables names that failed to register.</returns>
        public IList<string> RegisterDataService(string serviceName, IDataService service)
        {
            List<string> result = new List<string>();
            // Dictionary.Add throws on a duplicate service name before any of that service's
            // elements are mapped.
            _services.Add(serviceName, service);
            foreach (var e in service.Elements.Keys)
            {
                // The first service registered for an element keeps it. Later services still
                // register, and their clashing element names are returned to the caller instead.
                if (!_elementServiceMap.ContainsKey(e))
                    _elementServiceMap.Add(e, serviceName);
                else
                    result.Add(e);
            }
            return result;
        }

        /// <summary>
        /// Unregister a data service.
        /// </summary>
        /// <param name="serviceName">The simulation element service name.</param>
        public void UnregisterDataService(string serviceName)
        {
            _services.Remove(serviceName);
            List<string> staleElements = new List<string>();
            foreach (var pair in _elementServiceMap)
                if (pair.Value == serviceName)
                    staleElements.Add(pair.Key);
            foreach (var e in staleElements)
                _elementServiceMap.Remove(e);
        }

        /// <summary>
        /// Return a list of all registered data service names.
        /// </summary>
        public IEnumerable<string> DataServiceNames
        {
            get { return _services.Keys; }
        }

        /// <summary>
        /// Returns a list of the names of the available data elements.
        /// </summary>
        public IEnumerable<string> AvailableDataElementNames
        {
            get { return _elementServiceMap.Keys; }
        }

        /// <summary>
        /// Attempt to find and return a named data service from the registry.
        /// </summary>
        /// <param name="dataServiceName">The name of the requested data service.</param>
        /// <returns>The requested data service.</returns>
        public IDataService GetNamedDataService(string dataServiceName)
        {
            return _services[dataServiceName];
        }

        /// <summary>
        /// Attempt to find and return a data service for the named element.
        /// </summary>
        /// <param name="elementName">The requested element name.</param>
        /// <param name="requiredService">The data service used to service the element, or null if the element is not found in any registered data service.</param>
        /// <returns><code>true</code> if the named elements is found in at least one registerd data service.</returns>
        public bool TryGetDataService(string elementName, out IDataService requiredService)
        {
            requiredService = null;
            if (_elementServiceMap.ContainsKey(elementName))
            {
                // Looks up the service through the element map; an element maps to exactly one
                // service name.
                requiredService = _services[_elementServiceMap[elementName]];
                return true;
            }
            return false;
        }

        /// <summary>
        /// Attempt to find and return a data service for the named element.
        /// </summary>
        /// <param name="elementName">The requested element name.</param>
        /// <returns>The requested data service.</returns>
        /// <exception cref="System.ArgumentOutOfRangeException">Thrown if the named element is not found in the element service map.</exception>
        public IDataService GetDataService(string elementName)
        {
            // Unlike TryGetDataService, an unknown element throws instead of returning false.
            if (_elementServiceMap.ContainsKey(elementName))
                return _services[_elementServiceMap[elementName]];
            else
                throw new ArgumentOutOfRangeException("elementName", elementName, "The specified element name does not exist in any of the registered data services");
        }

        #endregion Methods
    }
}
