/*
 * Builds and draws a cone whose base circle of the given radius lies in the local z = 0 plane,
 * with its apex at z = Length on the +Z axis. PreDrawGeometry fills one vertex array object with
 * three kinds of vertex: an apex, a ring of rim points and a base center. DrawArrays then renders
 * the side as a fan from the apex, and DrawElements renders the base as a fan from the center
 * through an index list. Radius, Length and NumberDivisions changes go through UpdateGeometry, the
 * buffers are rebuilt while _isDirty is set, and OnDispose releases the buffer object.
 */
using System;
using OpenTK;
using OpenTK.Graphics;
using OpenTK.Graphics.OpenGL;
using FenleLio.Framework;

namespace FenleLio.Graphics3d
{
    /// <summary>
    /// Cone represented as two triangle fans.
    /// </summary>
    public class Cone3d : RenderGeometryBase
    {
        double _radius;
        double _length;
        int _numberDivisions;

        /// <summary>
        /// Default constructor.
        /// </summary>
        public Cone3d() : base()
        {
        }

        /// <summary>
        /// Constructor that sets radius, length, and number of sides.
        /// </summary>
        /// <param name="radius">Radius at the base of the cone.</param>
        /// <param name="length">Length of the center line of the cone.</param>
        /// <param name="numDivs">Number of divisions around the radius of the cone.
        /// A prism and a pyramid can be represented.</param>
        public Cone3d(double radius, double length, int numDivs) : this()
        {
            _radius = radius;
            _length = length;
            _numberDivisions = numDivs;
        }

        /// <summary>
        /// The length comes from the magnitude of direction, and the placement is built from
        /// endPoint and direction with +Z as the reference axis of the local geometry.
        /// </summary>
        public Cone3d(Vector3 endPoint, Vector3 direction, double radius, int numDivs) :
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
                // Each setter reports the change through UpdateGeometry so the base can request a
                // rebuild of the cached arrays.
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
        /// Created on the first PreDrawGeometry and reused on later rebuilds; the draw methods bind
        /// it and expect it to exist.
        /// </summary>
        IVertexArrayObject _vao;

        protected override void DrawArrays(IRenderContext rc)
        {
            _vao.Bind();
            // Side fan: vertex 0 (the apex) followed by the NumberDivisions rim vertices,
            // NumberDivisions + 1 vertices in all; the base center stored last is not part of it.
            GL.DrawArrays(BeginMode.TriangleFan, 0, _numberDivisions + 1);
            // The base fan follows the index list, which starts at the base center (index
            // NumberDivisions + 1) and then walks the same rim vertices.
            GL.DrawElements(BeginMode.TriangleFan, _vao.IndexCount, DrawElementsType.UnsignedInt, IntPtr.Zero);
        }

        protected override void DrawEdges(IRenderContext rc)
        {
            _vao.Bind();
            // Outlines the apex and rim as one closed loop: apex, each rim vertex in turn, then
            // back to the apex.
            GL.DrawArrays(BeginMode.LineLoop, 0, _numberDivisions + 1);
        }

        protected override void DrawBoundingEdges(IRenderContext rc)
        {
            base.DrawBoundingEdges(rc);
            DrawEdges(rc);
        }

        /// <summary>
        /// A zero radius or length gives a degenerate cone, so drawing is skipped.
        /// </summary>
        public override bool OkToDraw => base.OkToDraw && !MathUtil.IsZero(_radius) && !MathUtil.IsZero(_length);

        public override bool PreDrawGeometry(IRenderContext rc)
        {
            if (_vao == null || _isDirty)
            {
                // Layout is three doubles per vertex: slot 0 is the apex, slots 1..n the rim and
                // slot n+1 the base center; the rim z values keep the array's default 0.
                double[] vertices = new double[3 * (_numberDivisions + 2)];
                double[] normals = new double[3 * (_numberDivisions + 2)];
                vertices[0] = 0;
                vertices[1] = 0;
                vertices[2] = _length;
                normals[0] = 0;
                normals[1] = 0;
                normals[2] = 1;

                uint[] indices = new uint[(_numberDivisions + 1)];
                indices[0] = (uint)_numberDivisions + 1;

                for (int i = 0; _numberDivisions != i; i++)
                {
                    // Dividing by n - 1 rather than n puts the last rim vertex at 2π, repeating
                    // the first. For n = 5 the angles are 0, π/2, π, 3π/2, 2π, giving four
                    // distinct sides and closed fans.
                    double angle = i * 2 * System.Math.PI / (_numberDivisions - 1);
                    double cosAngle = System.Math.Cos(angle) * _radius;
                    double sinAngle = System.Math.Sin(angle) * _radius;
                    // The side normal is proportional to (r cosθ, r sinθ, r²/L), a scaled form of
                    // the outward normal (L cosθ, L sinθ, r). For r = 1 and L = 1 it normalizes to
                    // (cosθ, sinθ, 1)/√2.
                    double lengthComp = _radius * _radius / _length;
                    vertices[(1 + i) * 3] = cosAngle;
                    vertices[(1 + i) * 3 + 1] = sinAngle;
                    double normFact = System.Math.Sqrt(cosAngle * cosAngle + sinAngle * sinAngle + lengthComp * lengthComp);
                    normals[(1 + i) * 3] = cosAngle / normFact;
                    normals[(1 + i) * 3 + 1] = sinAngle / normFact;
                    normals[(1 + i) * 3 + 2] = lengthComp / normFact;

                    indices[i + 1] = (uint)(i + 1);
                }

                vertices[(_numberDivisions + 1) * 3] = 0;
                vertices[(_numberDivisions + 1) * 3 + 1] = 0;
                vertices[(_numberDivisions + 1) * 3 + 2] = 0;

                normals[(_numberDivisions + 1) * 3] = 0;
                normals[(_numberDivisions + 1) * 3 + 1] = 0;
                normals[(_numberDivisions + 1) * 3 + 2] = -1;

                // The object is allocated only once; later rebuilds overwrite its vertex, normal
                // and index data.
                if (_vao == null) _vao = rc.CreateNewVertexArrayObject();
                _vao.Bind();
                _vao.SetVertices(vertices);
                _vao.SetNormals(normals);
                _vao.SetIndices(indices);
                _isDirty = false;
            }
            return _vao != null;
        }

        /// <summary>
        /// Local-space box: the base disk spans ±radius in x and y, and the apex sets the top at z
        /// = Length.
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
                // Cleared so that a later PreDrawGeometry allocates a fresh object instead of
                // binding a disposed one.
                _vao = null;
            }
        }
    }
}
