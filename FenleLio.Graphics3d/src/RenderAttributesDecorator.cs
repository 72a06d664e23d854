/*
 * Resolves four render attributes against a wrapped attribute set. A value set on this object
 * wins, and a null value falls through to the inner set, or to null if there is none.
 */
namespace FenleLio.Graphics3d
{
    public class RenderAttributesDecorator : RenderAttributes
    {
        IRenderAttributes _inner;

        public RenderAttributesDecorator( IRenderAttributes inner )
        {
            _inner = inner;
        }

        public override IRenderAttribute<bool> Visible
        {
            get
            {
                // Falls through only when this level has no value. A value that is set but holds
                // false still hides the inner visibility.
                if ( _visible == null )
                {
                    return ( _inner == null ) ? null : _inner.Visible;
                }
                return _visible;
            }
        }

        public override IRenderAttribute<PrimitiveType> Primitive
        {
            get
            {
                if ( _primitive == null )
                {
                    // Same fallback as Visible. LineWidth and PointSize below repeat it, and the
                    // remaining attributes come from RenderAttributes unchanged.
                    return ( _inner == null ) ? null : _inner.Primitive;
                }
                return _primitive;
            }
        }

        public override IRenderAttribute<float> LineWidth
        {
            get
            {
                if ( _lineWidth == null )
                {
                    return ( _inner == null ) ? null : _inner.LineWidth;
                }
                return _lineWidth;
            }
        }

        public override IRenderAttribute<float> PointSize
        {
            get
            {
                if ( _pointSize == null )
                {
                    return ( _inner == null ) ? null : _inner.PointSize;
                }
                return _pointSize;
            }
        }
    }
}
