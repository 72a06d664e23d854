/*
 * Builds and draws the GPU buffers for a polygon mesh. GetGeometry copies the vertices, fans each
 * face of three or more vertices into triangles and outline edges, and sums per-vertex normals
 * from the face corners. It then appends one tip point per normal so normals can be drawn as line
 * segments. PreDrawGeometry rebuilds the buffers from that data when a buffer is missing or
 * _isDirty is set, and the Draw methods bind one buffer each and draw its indices. The Mesh setter
 * moves the change subscription to the new mesh, so later mesh changes call UpdateGeometry.
 */
using System;
using System.Collections.Generic;
using System.Drawing;

using FenleLio.Framework;
using FenleLio.Geometry;
using FenleLio.ProductModel;

using OpenTK;
using OpenTK.Graphics;
using OpenTK.Graphics.OpenGL;
 namespace FenleLio.Graphics3d
{
    /// <summary>
    /// This is the presenter for complex planar polygon meshes..<br/>
    /// It can draw as shaded, lines, and normal vectors.<br/>
    /// The data to be drawn is specified by instances of IMesh.
    /// </summary>
    public class Mesh3d
        : RenderGeometryBase
    {
        /// <summary>
        /// Built by PreDrawGeometry: _vaoFaces is created from the render context and holds
        /// triangle indices, while _vaoLines and _vaoNormals are cloned from it and hold line index
        /// pairs for face outlines and normal segments.
        /// </summary>
        protected IVertexArrayObject _vaoFaces, _vaoLines, _vaoNormals;

        private IMesh _mesh;
        /// <summary>
        /// Sets the provider of the geometric shape to be depicted.
        /// </summary>
        protected IMesh Mesh
        {
            get
            {
                return _mesh;
            }

            set
            {
                // The handler is detached from the old mesh first, so a mesh that is no longer
                // shown stops calling UpdateGeometry on this presenter.
                if (null != _mesh) {
                    _mesh.PersistableStateChanged -= new EventHandler(_mesh_PersistableStateChanged);
                }
                _mesh = value;
                if (null != _mesh) {
                    _mesh.PersistableStateChanged += new EventHandler(_mesh_PersistableStateChanged);
                }
                // Runs on every assignment, including null, and is the same call the change
                // handler makes.
                UpdateGeometry();
            }
        }
        /// <summary>
        /// Virtual so a subclass can supply vertices and faces itself; OkToDraw accepts non-null
        /// Vertices and Faces in place of a mesh, but these base getters read _mesh directly.
        /// </summary>
        protected virtual IEnumerable<Point3DVal> Vertices {
            get {
                return _mesh.Vertices;
            }
        }
        /// <summary>
        /// Each list holds indices into Vertices in polygon order; GetGeometry ignores lists with
        /// fewer than three entries.
        /// </summary>
        protected virtual IEnumerable<IList<Int32>> Faces {
            get {
                return _mesh.FaceLists;
            }
        }

        private void _mesh_PersistableStateChanged(object sender, EventArgs e)
        {
            UpdateGeometry();
        }

        public Mesh3d()
            : base()
        { }
        public Mesh3d(IMesh mesh)
            : this()
        {
            // A null mesh is rejected here, while the parameterless constructor leaves _mesh null.
            if (null == mesh) {
                throw new ArgumentNullException("IMesh member can not be null.");
            }
            Mesh = mesh;
        }
        public Mesh3d(IMesh mesh, Object tag)
            :this(mesh)
        {
            Tag = tag;
        }

        /// <summary>
        /// Gets the vertices, normals and index lists that PreDrawGeometry uploads and BoundingBox
        /// reads. The vertex list gains one tip point for each vertex with a non-zero normal,
        /// normals covers only the original vertices, and colors is always null here.
        /// </summary>
        protected virtual void GetGeometry(out IList<Point3DVal> vertices, out IList<Vector3DVal> normals, out IList<Color> colors, out IList<uint> faceConnectivity, out IList<uint> faceEdgeConnectivity, out IList<uint> normalConnectivity) {

            vertices = new List<Point3DVal>(Vertices);
            int nbrVertices = vertices.Count;
            // One zero vector per original vertex, so the corner contributions below can be summed
            // in place.
            normals = new List<Vector3DVal>(nbrVertices);
            for (int i = 0;nbrVertices != i;i++) {
                normals.Add(new Vector3DVal());
            }
            faceConnectivity = new List<uint>();
            faceEdgeConnectivity = new List<uint>();
            foreach (var vtxLst in Faces) {
                // Faces of one or two vertices add no triangles, no edges and no normal
                // contribution.
                if (vtxLst.Count > 2) { 
                    AppendTesselatedFace(vtxLst, faceConnectivity, faceEdgeConnectivity);
                    // Each position in the face serves once as the base vertex (i+2), paired with
                    // its neighbours i+1 and i+3. For the quad [a,b,c,d] at i=0, the base is c and
                    // the edges are b-c and d-c.
                    for (int i = 0;vtxLst.Count != i;i++) {
                        int chosenInt = vtxLst[(i + 2) % vtxLst.Count];
                        Point3DVal basePt = vertices[chosenInt];
                        Vector3DVal firstCross = vertices[vtxLst[(i + 1) % vtxLst.Count]] - basePt;
                        Vector3DVal crossProd = (vertices[vtxLst[(i + 3) % vtxLst.Count]] - basePt) * firstCross;
                        double crossProdLength = crossProd.Length;
                        // Collinear or coincident neighbours give a zero-length product and add
                        // nothing; otherwise a unit vector is added, so each face counts equally
                        // in a vertex normal whatever its size.
                        if (MathUtil.IsNotZero(crossProdLength)) {
                            normals[chosenInt] += crossProd / crossProdLength;
                        }
                    }
                }
            }
            normalConnectivity = new List<uint>();
            // The bound is nbrVertices, not vertices.Count, because tips are appended to vertices
            // inside this loop and only the original vertices have normals.
            for (int i = 0;nbrVertices != i;i++) {
                Vector3DVal normal = normals[i];
                double lengthNormal = normal.Length;
                // A vertex used by no face, or only by degenerate corners, keeps a zero normal and
                // gets no tip point and no normal line.
                if (!MathUtil.IsZero(lengthNormal)) {
                    normal=normal.ScalarMultiply(1 / lengthNormal);
                    normals[i] = normal;
                    Point3DVal cur = vertices[i];
                    // The tip lies one unit along the normal, and its index is vertices.Count - 1
                    // just after the Add. With four vertices that all have normals, the tips are 4
                    // to 7 and the pairs are (0,4), (1,5), (2,6), (3,7).
                    vertices.Add(new Point3DVal(cur.X + normal.X, cur.Y + normal.Y, cur.Z + normal.Z));
                    normalConnectivity.Add(((uint)i));
                    normalConnectivity.Add(((uint)(vertices.Count - 1)));
                }
            }
            colors = null;
        }

        public override bool OkToDraw {
            get {
                return base.OkToDraw && ((null != _mesh) || ((Faces != null) && (Vertices != null)));
            }
        }

        /// <summary>
        /// Fans the polygon from its first vertex: [a,b,c,d] gives triangles (a,b,c) and (a,c,d)
        /// and the closed outline a-b, b-c, c-d, d-a as index pairs. A two-vertex list gives only
        /// the edge there and back, and a shorter list adds nothing.
        /// </summary>
        protected static void AppendTesselatedFace(IList<Int32> face, IList<uint> faceConnectivity, IList<uint> faceEdgeConnectivity) {
            if (face.Count > 1) {
                for (int i = 1;face.Count != i;i++) {
                    faceEdgeConnectivity.Add((uint)face[i - 1]);
                    faceEdgeConnectivity.Add((uint)face[i]);
                    // At i == 1 only the first edge is added, since face[0] and face[i-1] would be
                    // the same vertex.
                    if (1 != i) {
                        faceConnectivity.Add((uint)face[0]);
                        faceConnectivity.Add((uint)face[i - 1]);
                        faceConnectivity.Add((uint)face[i]);
                    }
                }
                // Closing edge from the last vertex back to the first.
                faceEdgeConnectivity.Add((uint)face[face.Count - 1]);
                faceEdgeConnectivity.Add((uint)face[0]);

            }
        }
        /// <summary>
        /// Copies the list element by element into a new array of the same length, the form passed
        /// to SetIndices below.
        /// </summary>
        private T[] ListToArray<T>(IList<T> lst) {
            T[] ret = new T[lst.Count];
            for (int i = 0; lst.Count != i;i++) {
                ret[i] = lst[i];
            }
            return ret;
        }

        #region IRenderDraw Members

        public override bool PreDrawGeometry(IRenderContext rc)
        {
            // Any missing buffer or a set _isDirty triggers a full rebuild, recomputing
            // GetGeometry from scratch.
            if ((null == _vaoFaces) || (null == _vaoLines) || (null == _vaoNormals) || _isDirty) {
                IList<Point3DVal> vertices;
                IList<Vector3DVal> normals;
                IList<Color> colors;
                IList<uint> faceConnectivity;
                IList<uint> faceEdgeConnectivity;
                IList<uint> normalConnectivity;
                GetGeometry(out vertices, out normals, out colors, out faceConnectivity, out faceEdgeConnectivity, out normalConnectivity);

                // True only when an override returns normals without normalConnectivity, in which
                // case tips and their index pairs are built here. The base GetGeometry always
                // returns a list, so this stays false for it.
                bool multipleNormals = false;
                if ((null != normals) && (null == normalConnectivity)) {
                    multipleNormals = true;
                    normalConnectivity = new List<uint>();
                }

                int nbrPts = vertices.Count;

                // Three doubles per point. When multipleNormals is set, a second block of nbrPts
                // tip points follows the first, so tip i sits at point i + nbrPts.
                double[] vttx = new double[nbrPts * (multipleNormals ? 6 : 3)];
                for (int i = 0; nbrPts != i;i++) {
                    Point3DVal cur = vertices[i];
                    vttx[i * 3] = cur.X;
                    vttx[i * 3 + 1] = cur.Y;
                    vttx[i * 3 + 2] = cur.Z;
                    if (multipleNormals) {
                        Vector3DVal n = normals[i];
                        vttx[(nbrPts + i) * 3] = cur.X + n.X;
                        vttx[(nbrPts + i) * 3 + 1] = cur.Y + n.Y;
                        vttx[(nbrPts + i) * 3 + 2] = cur.Z + n.Z;
                        normalConnectivity.Add((uint)i);
                        normalConnectivity.Add((uint)(i + nbrPts));
                    }
                }

                double[] normalArr=null;
                if ((null != normals) && (normals.Count != 0)) {
                    normalArr = new double[normals.Count * 3];
                    for (Int32 i = 0; normals.Count != i;i++) {
                        Vector3DVal cur = normals[i];
                        normalArr[i * 3] = cur.X;
                        normalArr[i * 3 + 1] = cur.Y;
                        normalArr[i * 3 + 2] = cur.Z;
                    }
                }
                float[] colorArr=null;
                if ((null != colors) && (colors.Count != 0)) {
                    colorArr = new float[colors.Count * 4];
                    for (Int32 i = 0; colors.Count != i;i++) {
                        Color cur = colors[i];
                        // Color channels are scaled from 0-255 to 0-1 and alpha is always 1; for
                        // example, (255, 128, 0) becomes (1, about 0.502, 0, 1).
                        colorArr[i * 4] = cur.R / 255f;
                        colorArr[i * 4 + 1] = cur.G / 255f;
                        colorArr[i * 4 + 2] = cur.B / 255f;
                        colorArr[i * 4 + 3] = 1;
                    }
                }
                // _vaoFaces is created once and reused across rebuilds. Clones made on the first
                // build are taken after its vertices and any colors are set.
                if (null == _vaoFaces) {
                    _vaoFaces = rc.CreateNewVertexArrayObject();
                }
                _vaoFaces.Bind();
                _vaoFaces.SetVertices(vttx);
                if (colorArr != null) {
                    _vaoFaces.SetColors(colorArr);
                }
                // _vaoNormals exists only once there is a normal line; a mesh with no usable face
                // gets none, so PreDrawGeometry returns false and the next call rebuilds again.
                if ((null != normalConnectivity) && (normalConnectivity.Count != 0)) {
                    if (null == _vaoNormals) {
                        _vaoNormals = _vaoFaces.Clone();
                    }
                    _vaoNormals.Bind();
                    _vaoNormals.SetIndices(ListToArray<uint>(normalConnectivity));
                }
                // Rebinds _vaoFaces because _vaoNormals may have been bound last.
                if (null != normalArr) {
                    _vaoFaces.Bind();
                    _vaoFaces.SetNormals(normalArr);
                }
                // _vaoLines is created only when there is at least one triangle, and it receives
                // the outline pairs rather than the triangles.
                if ((null != faceConnectivity) && (faceConnectivity.Count != 0)) {
                    if (null == _vaoLines) {
                        _vaoLines = _vaoFaces.Clone();
                    }
                    _vaoLines.Bind();
                    _vaoLines.SetIndices(ListToArray<uint>(faceEdgeConnectivity));
                }
                // Rebinds _vaoFaces because another object may be bound last.
                _vaoFaces.Bind();
                _vaoFaces.SetIndices(ListToArray<uint>(faceConnectivity));
                // Cleared even if a buffer was not created; the null checks above still force a
                // rebuild next time.
                _isDirty = false;
            }
            // True only when all three objects exist; the Draw methods bind them without null
            // checks.
            return (null != _vaoFaces) && (null != _vaoLines) && (null != _vaoNormals);
        }

        protected override void DrawArrays(IRenderContext rc)
        {
            _vaoFaces.Bind();
            // Draws IndexCount unsigned-int indices from offset zero of the bound object, three
            // per triangle.
            GL.DrawElements(BeginMode.Triangles, _vaoFaces.IndexCount, DrawElementsType.UnsignedInt, System.IntPtr.Zero);
        }

        protected override void DrawEdges(IRenderContext rc)
        {
            _vaoLines.Bind();
            // Each consecutive pair of indices draws one segment.
            GL.DrawElements(BeginMode.Lines, _vaoLines.IndexCount, DrawElementsType.UnsignedInt, System.IntPtr.Zero);
        }
        protected override void DrawBoundingEdges(IRenderContext rc) {
            base.DrawBoundingEdges(rc);
            // Mesh3d keeps no separate border list, so this style draws every face edge on top of
            // the base drawing.
            DrawEdges(rc);
        }

        protected override void DrawNormals(IRenderContext rc)
        {
            _vaoNormals.Bind();
            GL.DrawElements(BeginMode.Lines, _vaoNormals.IndexCount, DrawElementsType.UnsignedInt, System.IntPtr.Zero);
        }

        public override void BoundingBox(out Vector3 boxMin, out Vector3 boxMax)
        {
            // The box starts inverted; if nothing can be drawn or no face exists it stays so, and
            // RenderVisitorBoundingBox then leaves its running box unchanged.
            boxMin = new Vector3(float.MaxValue, float.MaxValue, float.MaxValue);
            boxMax = new Vector3(float.MinValue, float.MinValue, float.MinValue);
            if (OkToDraw) {
                IList<Point3DVal> vertices;
                IList<Vector3DVal> normals;
                IList<Color> colors;
                IList<uint> faceConnectivity;
                IList<uint> faceEdgeConnectivity;
                IList<uint> normalConnectivity;
                // GetGeometry, including the normals, is recomputed in full each time the box is
                // requested.
                GetGeometry(out vertices, out normals, out colors, out faceConnectivity, out faceEdgeConnectivity, out normalConnectivity);
                // Only the vertices the faces use: GetGeometry appends the normal tips to the list.
                foreach (var i in faceEdgeConnectivity) {
                    var cur = vertices[(int)i];
                    VectorMin(ref boxMin, cur.X, cur.Y, cur.Z);
                    VectorMax(ref boxMax, cur.X, cur.Y, cur.Z);
                }
            }
        }
        #endregion
        public override void OnDispose() {
            // Each object is disposed and nulled, so a later PreDrawGeometry creates fresh ones.
            if (null != _vaoFaces) {
                _vaoFaces.Dispose();
                _vaoFaces = null;
            }
            if (null != _vaoLines) {
                _vaoLines.Dispose();
                _vaoLines = null;
            }
            if (null != _vaoNormals) {
                _vaoNormals.Dispose();
                _vaoNormals = null;
            }
        }
    }
}
