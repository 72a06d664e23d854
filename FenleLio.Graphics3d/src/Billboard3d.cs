/*
 * Draws a bitmap as a textured rectangle in the scene graph. A derived class supplies the bitmap
 * through GetBitmap, or pushes one with UpdateCache. UpdateCache copies it into a power-of-two
 * bitmap that becomes the face material's texture. PreDrawGeometry then builds the quad's vertex
 * array object lazily from Width, Height, Alignment and the image boundaries, and Draw renders
 * that object. Changing size or alignment discards the cached bitmap or the vertex array object so
 * the next PreDrawGeometry rebuilds it, and raises UpdateScene.
 */
using System.Collections.Generic;
using System.Drawing;
using System;
using OpenTK;
using OpenTK.Graphics.OpenGL;

namespace FenleLio.Graphics3d
{
    public class Billboard3d : IRenderDraw, IRenderNode
    {
        private double            _height;
        private double            _width;
        private RenderAttributes  _attributes;
        private IVertexArrayObject _vao;
        /// <summary>
        /// Returned as the node's Transformation; null means the node adds no transformation of its
        /// own.
        /// </summary>
        private Matrix4?          _position;
        /// <summary>
        /// Which point of the rectangle sits at the local origin; BottomLeft puts the quad in the
        /// positive x and y quadrant.
        /// </summary>
        private ContentAlignment  _ca = ContentAlignment.BottomLeft;
        /// <summary>
        /// Source bitmap as supplied; its pixel size drives the default quad size, the bounding box
        /// and the texture-coordinate scale.
        /// </summary>
        private Bitmap            _cache;
        /// <summary>
        /// Power-of-two copy of _cache that is uploaded as the texture; the image fills only its
        /// top-left corner.
        /// </summary>
        private Bitmap            _resized;
        public Billboard3d(Matrix4? pos, double width = 0, double height = 0)
        {
            _position = pos;
            _attributes = new RenderAttributes();
            _attributes.Primitive = new RenderAttribute<PrimitiveType>(PrimitiveType.Default);
            // A fresh material per billboard, so the texture UpdateCache assigns does not leak to
            // other nodes.
            _attributes.FaceMaterial = new RenderAttribute<IMaterial>(new Material());
            // Goes through the setters; a value of 0 matches the field default and triggers no
            // cache clearing.
            Width = width;
            Height = height;
        }

        public double Height
        {
            get
            {
                return _height;
            }
            set
            {
                // Setting the same value does nothing, so redundant assignments do not force the
                // bitmap to be rebuilt.
                if ( value != _height )
                {
                    _height = value;
                    // Drops the bitmap as well as the quad, so the next PreDrawGeometry asks
                    // GetBitmap again.
                    ClearCache();
                    RaiseNotifyUpdateScene();
                }
            }
        }
        public double Width
        {
            get
            {
                return _width;
            }
            set
            {
                if (value != _width)
                {
                    _width = value;
                    ClearCache();
                    RaiseNotifyUpdateScene();
                }
            }
        }
        public ContentAlignment Alignment
        {
            get
            {
                return _ca;
            }
            set
            {
                _ca = value;
                ClearVAO();
                RaiseNotifyUpdateScene();
            }
        }
        /// <summary>
        /// Overridden by derived classes to say what they want minS, etc., to be.
        /// Default - return them the whole bitmap.
        /// </summary>
        /// <param name="minS"></param>
        /// <param name="maxS"></param>
        /// <param name="minT"></param>
        /// <param name="maxT"></param>
        protected virtual void GetImageBoundaries( out float minS, out float maxS, out float minT, out float maxT )
        {
            // Fractions of the source image in 0..1, with T growing down the bitmap; derived
            // classes can narrow them to show part of the image.
            minS = 0;
            maxS = 1;
            minT = 0;
            maxT = 1;
        }
        private void ClearVAO()
        {
            if (_vao != null)
            {
                _vao.Dispose();
                _vao = null;
            }
        }
        /// <summary>
        /// Disposes the cached source bitmap, so any bitmap passed to UpdateCache is owned by this
        /// node from then on.
        /// </summary>
        protected void ClearCache()
        {
            if ( _cache != null )
            {
                _cache.Dispose();
                _cache = null;
            }
            ClearVAO();
            RaiseNotifyUpdateScene();
        }
        /// <summary>
        /// Returning null, as here, leaves nothing to draw: PreDrawGeometry then builds no quad and
        /// returns false.
        /// </summary>
        protected virtual Bitmap GetBitmap()
        {
            return null;
        }
        private void UpdateCache()
        {
            // Only fetches when empty, so GetBitmap runs once per ClearCache rather than once per
            // frame.
            if ( _cache == null )
            {
                UpdateCache( GetBitmap() );
            }
        }
        protected Bitmap CachedImage
        {
            get
            {
                return _cache;
            }
        }
        /// <summary>
        /// Lets a derived class install a bitmap directly; the previous power-of-two copy is
        /// disposed and its size remembered to decide whether the quad must be rebuilt.
        /// </summary>
        protected void UpdateCache( Bitmap newBitmap )
        {
            Size oldsz = new Size();
            if ( _resized != null )
            {
                oldsz = _resized.Size;
                _resized.Dispose();
                _resized = null;
            }
            _cache = newBitmap;
            if (_cache != null)
            {
                // Rounds the height up to a power of two, e.g. 50 gives log2 5.64, ceiling 6, so
                // 64.
                int textureH   = (int)System.Math.Pow(2, System.Math.Ceiling(System.Math.Log(_cache.Height, 2.0)));
                // Width keeps the aspect ratio at the new height and then rounds up: a 100x50
                // image gives 64*100/50 = 128, so the texture is 128x64. Since textureH is at
                // least the height, this is never narrower than the image.
                int textureW   = (int)System.Math.Pow(2, System.Math.Ceiling(System.Math.Log((double)textureH * _cache.Width / _cache.Height, 2.0)));

                _resized = new Bitmap(textureW, textureH);
                int cacheH = _cache.Height;
                // Copies pixel by pixel into the top-left corner; the rest of the larger bitmap
                // stays blank.
                for (int i = 0; i != _cache.Width; ++i)
                {
                    for (int j = 0; j != cacheH; ++j)
                    {
                        _resized.SetPixel(i, j, _cache.GetPixel(i, j));
                    }
                }
                _attributes.FaceMaterial.Value.Texture = new Texture(_resized);
                // The texture coordinates depend on the texture size, so a new size forces the
                // quad to be rebuilt; an unchanged size keeps the existing quad.
                if ( oldsz.Width != textureW || oldsz.Height != textureH )
                {
                    ClearVAO();
                }
            }
        }

        public virtual bool OkToDraw
        {
            get
            {
                return true;
            }
        }
        public virtual bool PreDrawGeometry( IRenderContext rc )
        {
            // Also runs when a bitmap is already cached, so it only calls GetBitmap after a
            // ClearCache.
            UpdateCache();
            if ( _cache != null && _resized != null && _vao == null )
            {
                float minS;
                float maxS;
                float minT;
                float maxT;
                GetImageBoundaries(out minS, out maxS, out minT, out maxT);

                float widthMultiplier = maxS - minS;
                float heightMultiplier = maxT - minT;
                double height = Height;
                double width  = Width;
                // A zero Width or Height means "derive it". With both zero the quad is the
                // bitmap's pixel size. With only one zero, the other follows the visible part's
                // aspect ratio: Width 10 and a 100x50 image with full boundaries give height
                // 10*50/100 = 5.
                if ( 0 == height && 0 == width )
                {
                    height = _cache.Height;
                    width  = _cache.Width;
                }
                else if ( 0 == height )
                {
                    height = width * ( heightMultiplier * _cache.Height ) / ( widthMultiplier * _cache.Width );
                }
                else if ( 0 == width )
                {
                    width = height * ( widthMultiplier * _cache.Width ) / ( heightMultiplier * _cache.Height );
                }

                double x0 = 0;
                double x1 = 0;
                double y0 = 0;
                double y1 = 0;
                // Vertical placement: Bottom alignments span y 0..height, Middle ones span
                // -h/2..+h/2, and Top ones span -height..0.
                switch ( Alignment )
                {
                    case ContentAlignment.BottomLeft:
                    case ContentAlignment.BottomCenter:
                    case ContentAlignment.BottomRight:
                        y1 = height;
                        break;
                    case ContentAlignment.MiddleRight:
                    case ContentAlignment.MiddleCenter:
                    case ContentAlignment.MiddleLeft:
                        y1 = +0.5 * height;
                        y0 = -0.5 * height;
                        break;
                    case ContentAlignment.TopRight:
                    case ContentAlignment.TopCenter:
                    case ContentAlignment.TopLeft:
                        y0 = -height;
                        break;
                }

                // Horizontal placement: Left alignments span x 0..width, Center ones span
                // -w/2..+w/2, and Right ones span -width..0.
                switch ( Alignment )
                {
                    case ContentAlignment.TopCenter:
                    case ContentAlignment.MiddleCenter:
                    case ContentAlignment.BottomCenter:
                        x1 = 0.5 * width;
                        x0 = -0.5 * width;
                        break;
                    case ContentAlignment.TopLeft:
                    case ContentAlignment.MiddleLeft:
                    case ContentAlignment.BottomLeft:
                        x1 = width;
                        break;
                    case ContentAlignment.TopRight:
                    case ContentAlignment.MiddleRight:
                    case ContentAlignment.BottomRight:
                        x0 = -width;
                        break;
                }
                _vao = rc.CreateNewVertexArrayObject();
                // Bound before the data calls so that the vertices, indices and texture
                // coordinates are stored in this object.
                _vao.Bind();
                // Corners run counter-clockwise from bottom-left: (x0,y0), (x1,y0), (x1,y1),
                // (x0,y1). The indices split them into two triangles.
                _vao.SetVertices(new double[] { x0, y0, 0, x1, y0, 0, x1, y1, 0, x0, y1, 0 });
                _vao.SetIndices(new UInt32[] { 0, 1, 2, 0, 2, 3 });

                // Rescales the boundaries to the part of the power-of-two texture the image
                // occupies: with a 100-pixel-wide image in a 128-wide texture, maxS 1 becomes
                // 0.78125.
                minS = minS * (float)_cache.Width / (float)_resized.Width;
                minT = minT * (float)_cache.Height/ (float)_resized.Height;
                maxS = maxS * (float)_cache.Width/ (float)_resized.Width;
                maxT = maxT * (float)_cache.Height / (float)_resized.Height;
                // The bottom-left vertex gets maxT because bitmap rows run top-down, so the image
                // appears upright.
                _vao.SetTexCoords(new float[] { minS, maxT, maxS, maxT, maxS, minT, minS, minT });
            }
            // A false result tells the caller there is nothing to draw, so Draw, which binds _vao
            // without a check, is reached only after a true result.
            return _vao != null;
        }

        public virtual void Draw( IRenderContext rc, PrimitiveType drawType )
        {
            // Draws only when drawType has no flag outside Faces, i.e. it is Faces or empty.
            if ((drawType | PrimitiveType.Faces) == PrimitiveType.Faces)
            {
                _vao.Bind();

                // Clamping stops the blank padding of the power-of-two texture from wrapping in at
                // the image's edges.
                GL.TexParameter(TextureTarget.Texture2D, TextureParameterName.TextureWrapS, (int)TextureWrapMode.ClampToEdge);
                GL.TexParameter(TextureTarget.Texture2D, TextureParameterName.TextureWrapT, (int)TextureWrapMode.ClampToEdge);
                GL.TexParameter(TextureTarget.Texture2D, TextureParameterName.TextureMinFilter, (int)TextureMinFilter.Linear);
                GL.TexParameter(TextureTarget.Texture2D, TextureParameterName.TextureMinFilter, (int)TextureMinFilter.Linear);

                GL.PolygonMode(MaterialFace.FrontAndBack, OpenTK.Graphics.OpenGL.PolygonMode.Fill);
                GL.DrawElements(BeginMode.Triangles, _vao.IndexCount, DrawElementsType.UnsignedInt, IntPtr.Zero);
            }
        }

        public void BoundingBox(out Vector3 boxMin, out Vector3 boxMax)
        {
            UpdateCache();
            boxMin = new Vector3(0, 0, 0);
            // Uses the bitmap's pixel size from the origin, regardless of Width, Height or
            // Alignment.
            boxMax = _cache != null ? new Vector3((float)_cache.Width, (float)_cache.Height, 0) : new Vector3(0, 0, 0);
        }
        public object Tag { get; set; }
        public Matrix4? Transformation
        {
            get
            {
                return _position;
            }
            set
            {
                _position = value;
                RaiseNotifyUpdateScene();
            }
        }

        protected void RaiseNotifyUpdateScene()
        {
            if ( UpdateScene != null )
            {
                UpdateScene( this );
            }
        }
        public event UpdateSceneDelegate UpdateScene;

        /// <summary>
        /// ClearCache also raises UpdateScene, so subscribers are notified during disposal.
        /// </summary>
        public void Dispose()
        {
            ClearCache();
            ClearVAO();
        }

        public IList<IRenderBase> Children
        {
            get
            {
                // A billboard is a leaf, so the visitor finds no child nodes here.
                return null;
            }
        }

        public IRenderAttributes Attributes
        {
            get
            {
                return _attributes;
            }
            set
            {
                // The attribute set is fixed at construction; callers can change individual
                // attributes through the getter.
                throw new NotSupportedException();
            }
        }
    }
}
