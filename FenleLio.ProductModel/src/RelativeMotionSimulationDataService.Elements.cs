using System.Collections.Generic;
using System.ComponentModel;
using FenleLio.Framework;

namespace FenleLio.ProductModel
{
    /// <summary>
    /// The <see cref="IDataService"/> members of the service: its elements are the tracked pairs of
    /// points, by name.
    /// </summary>
    public partial class RelativeMotionSimulationDataService
    {
        /// <summary>
        /// The tracked pairs of points as data elements, keyed by name; read only.
        /// </summary>
        [Browsable(false)]
        public IDictionary<string, IElement> Elements
        {
            get
            {
                Dictionary<string, IElement> elements = new Dictionary<string, IElement>();
                foreach (KeyValuePair<string, RelativeMotionElement> pair in _elements)
                    elements.Add(pair.Key, pair.Value);
                return new ReadOnlyDictionary<string, IElement>(elements);
            }
        }

        /// <summary>
        /// The names of the tracked pairs of points.
        /// </summary>
        [Browsable(false)]
        public IEnumerable<string> DataElementNames
        {
            get { return _elements.Keys; }
        }

        /// <summary>
        /// The tracked pair of points of the given name; throws KeyNotFoundException for an unknown
        /// name.
        /// </summary>
        public IElement GetElement(string elementName)
        {
            return _elements[elementName];
        }
    }
}
