namespace FenleLio.Graphics3d
{
    /// <summary>
    /// An attribute whose value is a set of PrimitiveType flags merged bitwise with the inherited
    /// value.
    /// </summary>
    public class PrimitiveTypeRenderAttribute : RenderAttribute<PrimitiveType>
    {
        /// <summary>
        /// Flags cleared from the parent's value before this attribute's own flags are added.
        /// </summary>
        protected PrimitiveType _removeFlags;

        /// <summary>
        /// Construct a primitive attribute with no value.
        /// </summary>
        public PrimitiveTypeRenderAttribute() {}

        /// <summary>
        /// Contstruct a primitive attribute with the specified value.
        /// </summary>
        /// <param name="value">The value of the attribute.</param>
        public PrimitiveTypeRenderAttribute(PrimitiveType value) : base(value) {}

        /// <summary>
        /// Construct a primitive attribute with the specified value and
        /// flags to suppress from Parents.
        /// </summary>
        /// <param name="value">The value of the attribute.</param>
        /// <param name="removeFlags">The flags removed from the inherited value</param>
        public PrimitiveTypeRenderAttribute( PrimitiveType value, PrimitiveType removeFlags ) : base( value )
        {
            _removeFlags = removeFlags;
        }

        /// <summary>
        /// Construct a primitive attribute with the specified value and lock state,
        /// and flags to suppress from Parents.
        /// </summary>
        /// <param name="value">The value of the attribute.</param>
        /// <param name="removeFlags">The flags removed from the inherited value</param>
        /// <param name="locked">The locked state</param>
        public PrimitiveTypeRenderAttribute( PrimitiveType value, PrimitiveType removeFlags, bool locked ) : base( value, locked )
        {
            _removeFlags = removeFlags;
        }


        /// <summary>
        /// Construct a primitive attribute with the specified value and lock state.
        /// </summary>
        /// <param name="value">The value of the attribute.</param>
        /// <param name="locked">The locked state</param>
        public PrimitiveTypeRenderAttribute( PrimitiveType value, bool locked ) : base( value, locked ) {}

        /// <summary>
        /// Construct a copy of the specified primitive attribute.
        /// </summary>
        /// <param name="rhs"></param>
        public PrimitiveTypeRenderAttribute(IRenderAttribute<PrimitiveType> rhs) : base(rhs) {}

        public PrimitiveType FlagsToRemove
        {
            get
            {
                return _removeFlags;
            }
            set
            {
                _removeFlags = value;
            }
        }

        /// <summary>
        /// Combine the passed in attribute with this one, and produce a new attribute
        /// as a result.
        /// </summary>
        /// <param name="parent">The attribute used for the merge..</param>
        /// <returns>A new merged attribute</returns>
        public override IRenderAttribute<PrimitiveType> Combine(IRenderAttribute<PrimitiveType> parent)
        {
            return new PrimitiveTypeRenderAttribute( ( PrimitiveType ) ( ( ( uint ) parent.Value & ~( uint )_removeFlags ) |  ( uint ) _value ), Locked );
        }
    }
}
