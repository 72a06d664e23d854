using System;
using System.Collections;

namespace FenleLio.Framework
{
    /// <summary>
    /// Use in the <see cref="ICommonDictionary"/> for events that indicate the structure or membership of the dictionary has changed.
    /// </summary>
    public class StructureChangedEventArgs : EventArgs
    {
        private Object _parent = null;
        private ArrayList _affectedChildren;

        /// <summary>
        /// The object from which the structure change emanates.
        /// </summary>
        public Object Parent
        {
            get
            {
                return _parent;
            }
        }

        /// <summary>
        /// The collection of child objects that changed.
        /// </summary>
        public IEnumerable AffectedChildren
        {
            get
            {
                return _affectedChildren;
            }
        }

        /// <summary>
        /// Constructor for <see cref="StructureChangedEventArgs"/>
        /// </summary>
        public StructureChangedEventArgs(Object parent, IEnumerable affectedChildren)
        {
            // The children are copied into a private list when the event is built, so later
            // changes to the source collection do not alter what handlers see. A null source
            // throws here.
            _affectedChildren = new ArrayList();
            // Only the enumerated items are kept; the original collection object is not held.
            foreach (Object o in affectedChildren)
            {
                _affectedChildren.Add(o);
            }
            _parent = parent;
        }
    }
}
