namespace FenleLio.Graphics3d
{
    /// <summary>
    /// Base class for 3d render attributes.
    /// </summary>
    public class RenderAttribute<T> : IRenderAttribute<T>
    {
        /// <summary>
        /// RenderAttribute&lt;T&gt; holds one value together with a lock flag. By default Combine
        /// keeps this attribute and ignores the parent.
        /// </summary>
        protected T    _value;
        private   bool _locked;

        /// <summary>
        /// Construct an unitialized attribute.
        /// </summary>
        public RenderAttribute() {}

        /// <summary>
        /// Contstruct a new attribute with the specified value.
        /// </summary>
        public RenderAttribute(T value)
        {
            _value = value;
        }

        /// <summary>
        /// Construct a new attribute with the specified value and lock state.
        /// </summary>
        public RenderAttribute(T value, bool locked)
        {
            _value  = value;
            _locked = locked;
        }

        /// <summary>
        /// Construct a new copy of the specified attribute.
        /// </summary>
        /// <param name="rhs">the specified attribute.</param>
        public RenderAttribute(IRenderAttribute<T> rhs)
        {
            _value  = rhs.Value;
            _locked = rhs.Locked;
        }

        /// <summary>
        /// Legacy function.
        /// Override this function to define each derived attribute's combine behavior.
        /// </summary>
        /// <param name="parent"> The parent node of this attribute's node in the tree.</param>
        /// <returns>New attribute </returns>
        public virtual IRenderAttribute Combine( IRenderAttribute parent )
        {
            return Combine( ( IRenderAttribute<T> )parent );
        }

        /// <summary>
        /// Override this function to define each derived attribute's combine behavior.
        /// </summary>
        /// <param name="parent">the parent node's attribute (the attribute for our node's parent..)</param>
        /// <returns>A new combined attribute</returns>
        public virtual IRenderAttribute<T> Combine(IRenderAttribute<T> parent)
        {
            return this;
        }

        /// <summary>
        /// Returns the Value of this attribute as a general object
        /// </summary>
        object IRenderAttribute.Value
        {
            get
            {
                return _value;
            }
            // The cast throws if the value is not a T; a null unboxed into a value-type T also
            // throws.
            set
            {
                _value = (T)value;
            }
        }

        /// <summary>
        /// Returns value of this attribute (typed)
        /// </summary>
        public T Value
        {
            get
            {
                return _value;
            }
            set
            {
                _value = value;
            }
        }

        /// <summary>
        /// Find out if this attribute is locked or not.
        /// </summary>
        /// <returns>True if this attribute is locked, false otherwise.</returns>
        public bool Locked
        {
            get
            {
                return _locked;
            }
            set
            {
                _locked = value;
            }
        }
    }
}
