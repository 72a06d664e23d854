using System;

namespace FenleLio.Framework
{
    /// <summary>
    /// This class exists so that we can enable late binding of workflow
    /// references to their backing data objects in a more subtle way than just
    /// having the schema writers know where each object in a graph appears.
    /// Only referenceable objects with a valid moniker may be set as its data.
    /// </summary>
    public class LateBoundMoniker<T> : LateBoundObject<T>
        where T : class, IReferenceable
    {
        public LateBoundMoniker()
            : base()
        {
        }
        public LateBoundMoniker(T theObject)
            : base(theObject)
        {
        }
        public LateBoundMoniker(IFenleLioMoniker theMoniker)
            : base(theMoniker)
        {
        }

        public event EventHandler MonikerChanged;

        /// <summary>
        /// Only objects with a valid moniker may be stored, so DataMoniker can always rebuild the
        /// reference. Null is rejected here even though the base class accepts it.
        /// </summary>
        protected override void InternalSetObject(T newObject)
        {
            if (newObject == null)
                throw new ArgumentNullException("newObject");
            if (newObject.Moniker == null || !newObject.Moniker.IsValid)
                throw new InvalidOperationException("Cannot set a referenceable object without a valid moniker string as Data on a LateBoundMoniker object.");

            // The base call clears the stored moniker; identity comes from the object's own
            // moniker from then on.
            base.InternalSetObject(newObject);


            // We fire the Moniker changed event after InternalSetObject to eliminate the opportunity for loops.
            if (MonikerChanged != null)
                MonikerChanged(this, null);
        }
    }
}
