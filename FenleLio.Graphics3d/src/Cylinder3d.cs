using System;
using OpenTK;
using OpenTK.Graphics.OpenGL;
using FenleLio.Framework;

namespace FenleLio.Graphics3d
{
    /// <summary>
    /// Closed cylinder whose base circle is centred on the local origin in the XY plane and whose
    /// axis runs along +Z for Length; the side is NumberDivisions flat panels.
    /// </summary>
    public class Cylinder3d : RenderGeometryBase
    {
        double _radius;
        double _length;
        int _numberDivisions;
        IVertexArrayObject _vao;
        IVertexArrayObject _vaoLines;

        public Cylinder3d() : base()
        {
        }

        public Cylinder3d(double radius, double length, int numDivs) : this()
        {
            _radius = radius;
            _length = length;
            _numberDivisions = numDivs;
        }

        /// <summary>
        /// The cylinder starts at endPoint and runs along direction for the direction's length.
        /// </summary>
        public Cylinder3d(Vector3 endPoint, Vector3 direction, double radius, int numDivs) :
            this(radius, direction.Length, numDivs)
        {
            Transformation = TransformationFromPointAndRotation(Vector3.UnitZ, endPoint, direction);
        }

        protected override Vector3 DefaultOrientation
        {
            get { return Vector3.UnitZ; }
        }

        public double Radius
        {
            get { return _radius; }
            set
            {
                _radius = value;
                UpdateGeometry();
            }
        }

        public double Length
        {
            get { return _length; }
            set
            {
                _length = value;
                UpdateGeometry();
            }
        }

        public int NumberDivisions
        {
            get { return _numberDivisions; }
            set
            {
                _numberDivisions = value;
                UpdateGeometry();
            }
        }

        /// <summary>
        /// Fewer than three divisions or a zero radius or length give no solid.
        /// </summary>
        public override bool OkToDraw => base.OkToDraw && _numberDivisions > 2 && !MathUtil.IsZero(_radius) && !MathUtil.IsZero(_length);

        /// <summary>
        /// Vertices: side rims at z = 0 (0..n-1) and z = Length (n..2n-1), the same rims again for
        /// the flat caps (2n..4n-1), then the bottom and top cap centres (4n, 4n+1).
        /// </summary>
        public override bool PreDrawGeometry(IRenderContext rc)
        {
            if (_vao == null || _isDirty)
            {
                int n = _numberDivisions;
                double[] vertices = new double[3 * (4 * n + 2)];
                double[] normals = new double[3 * (4 * n + 2)];
                for (int i = 0; n != i; i++)
                {
                    double angle = i * 2 * System.Math.PI / n;
                    double c = System.Math.Cos(angle);
                    double s = System.Math.Sin(angle);
                    for (int ring = 0; ring != 4; ring++)
                    {
                        int k = 3 * (ring * n + i);
                        vertices[k] = c * _radius;
                        vertices[k + 1] = s * _radius;
                        vertices[k + 2] = (ring % 2 == 0) ? 0.0 : _length;
                        // Side rims face outward, cap rims face down (bottom) or up (top).
                        normals[k] = ring < 2 ? c : 0.0;
                        normals[k + 1] = ring < 2 ? s : 0.0;
                        normals[k + 2] = ring < 2 ? 0.0 : (ring == 2 ? -1.0 : 1.0);
                    }
                }
                vertices[3 * 4 * n + 2] = 0.0;
                normals[3 * 4 * n + 2] = -1.0;
                vertices[3 * (4 * n + 1) + 2] = _length;
                normals[3 * (4 * n + 1) + 2] = 1.0;

                // Two side triangles and one triangle of each cap per division.
                uint[] triangles = new uint[12 * n];
                // Each rim is a closed loop of n segments.
                uint[] lines = new uint[4 * n];
                int t = 0;
                int l = 0;
                uint un = (uint)n;
                for (uint i = 0; un != i; i++)
                {
                    uint j = (i + 1) % un;
                    triangles[t++] = i; triangles[t++] = j; triangles[t++] = un + j;
                    triangles[t++] = i; triangles[t++] = un + j; triangles[t++] = un + i;
                    triangles[t++] = 4 * un; triangles[t++] = 2 * un + j; triangles[t++] = 2 * un + i;
                    triangles[t++] = 4 * un + 1; triangles[t++] = 3 * un + i; triangles[t++] = 3 * un + j;
                    lines[l++] = i; lines[l++] = j;
                    lines[l++] = un + i; lines[l++] = un + j;
                }

                if (_vao == null) _vao = rc.CreateNewVertexArrayObject();
                _vao.Bind();
                _vao.SetVertices(vertices);
                _vao.SetNormals(normals);
                // The clone shares the vertex buffers; it must be made before the triangles get
                // their own index buffer.
                if (_vaoLines == null) _vaoLines = _vao.Clone();
                _vaoLines.Bind();
                _vaoLines.SetIndices(lines);
                _vao.Bind();
                _vao.SetIndices(triangles);
                _isDirty = false;
            }
            return _vao != null && _vaoLines != null;
        }

        protected override void DrawArrays(IRenderContext rc)
        {
            _vao.Bind();
            GL.DrawElements(BeginMode.Triangles, _vao.IndexCount, DrawElementsType.UnsignedInt, IntPtr.Zero);
        }

        protected override void DrawEdges(IRenderContext rc)
        {
            _vaoLines.Bind();
            GL.DrawElements(BeginMode.Lines, _vaoLines.IndexCount, DrawElementsType.UnsignedInt, IntPtr.Zero);
        }

        protected override void DrawBoundingEdges(IRenderContext rc)
        {
            base.DrawBoundingEdges(rc);
            DrawEdges(rc);
        }

        /// <summary>
        /// The box is in local coordinates, before Transformation is applied.
        /// </summary>
        public override void BoundingBox(out Vector3 boxMin, out Vector3 boxMax)
        {
            boxMin = new Vector3((float)-_radius, (float)-_radius, 0);
            boxMax = new Vector3((float)_radius, (float)_radius, (float)_length);
        }

        public override void OnDispose()
        {
            if (_vao != null)
            {
                _vao.Dispose();
                _vao = null;
            }
            if (_vaoLines != null)
            {
                _vaoLines.Dispose();
                _vaoLines = null;
            }
        }
    }
}
