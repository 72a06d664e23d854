using System;
using System.ComponentModel;

namespace FenleLio.Framework
{
    public class StructureChangedPropertyEventArgs : PropertyChangedEventArgs
    {
        /// <summary>
        /// Holds a pointer to the object that generated the event.  If the system is
        /// hooked up > O(2) then we may provide this instance, which will be convenient,
        /// but may not be the actual source.
        /// </summary>
        Object _signallingObject;
        public Object SignallingObject { get { return _signallingObject; } }

        /// <summary>
        /// The signalling object may be null and is not checked.
        /// </summary>
        public StructureChangedPropertyEventArgs(Object signallingObject, string propertyName)
            : base(propertyName)
        {
            _signallingObject = signallingObject;
        }
    }
}
