/*
 * Renders a width × height rectangle centred on the origin in its local XY plane, with its normal
 * along +Z. Another constructor can place it with a transformation built from a point and a
 * normal. Vertex data is uploaded lazily in PreDrawGeometry into a vertex array object from the
 * render context, and that must happen before any draw call binds it. Faces are drawn as a
 * four-vertex triangle strip and edges as a line loop. OnDispose releases the vertex array object.
 */
using FenleLio.Geometry;
using FenleLio.Framework;
using OpenTK;
using OpenTK.Graphics.OpenGL;

namespace FenleLio.Graphics3d
{
    public class BoundedPlane3d : RenderGeometryBase
    {
        public BoundedPlane3d() : base() { }
        public BoundedPlane3d(double width, double height)
            : this()
        {
            this._width = width;
            this._height = height;
        }

        public BoundedPlane3d(Vector3 endPoint, Vector3 normal, double width, double height)
            : this(width, height)
        {
            // Vector3.UnitZ is passed because the plane is built with its normal along local +Z,
            // as the normals in PreDrawGeometry show.
            this.Transformation = RenderGeometryBase.TransformationFromPointAndRotation(Vector3.UnitZ, endPoint, normal);
        }

        private double _height = 1.0;
        private uint[] _lineIndices;
        private IVertexArrayObject _vao;

        public double Height
        {
            get
            {
                return _height;
            }
            set
            {
                this._height = value;
                // The vertex data itself is only rebuilt in PreDrawGeometry, which does so when
                // _vao is null or _isDirty is set.
                this.UpdateGeometry();
            }
        }

        private double _width = 1.0;
        public double Width
        {
            get
            {
                return _width;
            }
            set
            {
                this._width = value;
                this.UpdateGeometry();
            }
        }

        public override bool OkToDraw
        {
            get
            {
                // A zero width or height would give a degenerate rectangle, so drawing is skipped
                // for it.
                return base.OkToDraw && !MathUtil.IsZero(_width) && !MathUtil.IsZero(_height);
            }
        }

        public override bool PreDrawGeometry(IRenderContext rc)
        {
            // Update the geometry here if needed
            if (_vao == null || _isDirty)
            {
                // Corners are ordered bottom-left, bottom-right, top-left, top-right, so a
                // triangle strip over 0..3 gives triangles (0,1,2) and (1,2,3) covering the
                // rectangle; a 2 × 1 plane spans x −1..1 and y −0.5..0.5.
                double[] vertices = new double[]{
                    _width/-2, _height/-2, 0,
                    _width/2, _height/-2, 0,
                    _width/-2, _height/2, 0,
                    _width/2, _height/2, 0,
                };
                double[] normals = new double[]{
                    0, 0, 1,
                    0, 0, 1,
                    0, 0, 1,
                    0, 0, 1,
                };
                // For the bounding box, just draw the four edges
                _lineIndices = new uint[]{0,1,3,2};

                // The vertex array object is created once and reused, and later rebuilds only
                // upload new vertices and normals into it.
                if (_vao == null)
                {
                    _vao = rc.CreateNewVertexArrayObject();
                }

                _vao.Bind();
                _vao.SetVertices(vertices);
                _vao.SetNormals(normals);
            }

            return _vao != null;
        }

        protected override void DrawArrays(IRenderContext rc)
        {
            _vao.Bind();
            GL.DrawArrays(BeginMode.TriangleStrip, 0, 4);
        }

        protected override void DrawEdges(IRenderContext rc)
        {
            _vao.Bind();
            // Indices 0,1,3,2 walk the perimeter bottom-left, bottom-right, top-right, top-left,
            // while the strip order 0,1,2,3 would cross the diagonal.
            GL.DrawElements(BeginMode.LineLoop, _lineIndices.Length, DrawElementsType.UnsignedInt, _lineIndices);
        }

        protected override void DrawBoundingEdges(IRenderContext rc)
        {
            // The base class's bounding edges are drawn first, then the rectangle outline.
            base.DrawBoundingEdges(rc);
            DrawEdges(rc);
        }

        public override void BoundingBox(out Vector3 boxMin, out Vector3 boxMax)
        {
            // This is the 3d bounding box, so just pick a thickness in Z of zero

            boxMin = new Vector3((float)_width * -0.5f, (float)_height * -0.5f, 0.0f);
            boxMax = new Vector3((float)_width * 0.5f, (float)_height * 0.5f, 0.0f);
        }

        public override void OnDispose()
        {
            if (_vao != null)
            {
                // Clearing _vao after disposing it means a later PreDrawGeometry creates a fresh
                // object instead of binding a disposed one.
                _vao.Dispose();
                _vao = null;
            }
        }
    }
}
