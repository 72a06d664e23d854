/*
 * Builds and draws GPU buffers for a grid of rows by columns of points. PreDrawGeometry visits the
 * points in row-major order, gets position, normal and optional color from GetPointInfo, and fills
 * flat arrays of positions with normal tips, normals, colors and texture coordinates. It also
 * fills index lists for two triangles per cell, every grid edge, the outer border and one normal
 * segment per point. These go into one vertex-array object for faces and three clones of it for
 * edges, border and normals, which the Draw methods bind and draw. RowCount, ColCount and
 * GetPointInfo are virtual, and BoundingBox walks the same grid through GetPointInfo.
 */
using System;

using FenleLio.Framework;
using FenleLio.Geometry;

using OpenTK;
using System.Drawing;
using OpenTK.Graphics;
using OpenTK.Graphics.OpenGL;
 namespace FenleLio.Graphics3d
{
    /// <summary>
    /// This is the presenter for rectangular grid meshes.<br/>
    /// It can draw as shaded, lines, bounding edges, and normal vectors.<br/>
    /// The data to be drawn is specified by instances of IRectangularMesh.
    /// </summary>
    public class RectangularMesh3d
         : RenderGeometryBase, IRenderGeometry<IRectangularMesh>
    {
        #region DislayStyle for Additional Rendering
        /// <summary>
        /// The string that is associated with a RenderAttribute object that is used
        /// for drawing Objects of this type in an additional fashion
        /// </summary>
        public const String AdditionalDisplayStyleAttributeName = "RectangularMesh3d.DisplayStyle";
        /// <summary>
        /// This is a Flags enum that can be used to set the the additional display styles on as an attribute
        /// on a render visitor.
        /// </summary>
        [Flags]
        public enum AdditionalDisplayStyle
        {
            /// <summary>
            /// The zero value, meaning no additional style; it is the only member.
            /// </summary>
            Nothing = 0x00000000,
        }
        #endregion

        /// <summary>
        /// _vaoFaces is created from the render context and the other three are cloned from it,
        /// each then given its own index list.
        /// </summary>
        protected IVertexArrayObject _vaoFaces, _vaoLines, _vaoBoundingEdges, _vaoNormals;

        private IRectangularMesh _mesh;
        /// <summary>
        /// Sets the provider of the geometric shape to be depicted.
        /// </summary>
        protected IRectangularMesh Mesh
        {
            get
            {
                return _mesh;
            }

            set
            {
                // Detaches from the old mesh so it no longer calls UpdateGeometry on this
                // presenter.
                if (null != _mesh) {
                    _mesh.PersistableStateChanged -= new EventHandler(_mesh_PersistableStateChanged);
                }
                _mesh = value;
                if (null != _mesh) {
                    _mesh.PersistableStateChanged += new EventHandler(_mesh_PersistableStateChanged);
                }
                // Runs on every assignment, including null, as does the change handler.
                UpdateGeometry();
            }
        }
        private void _mesh_PersistableStateChanged(object sender, EventArgs e)
        {
            UpdateGeometry();
        }

        public RectangularMesh3d()
            : base()
        { }
        public RectangularMesh3d(IRectangularMesh mesh)
            : this()
        {
            if (null == mesh) {
                throw new ArgumentNullException("IRectangularMesh member can not be null.");
            }
            // The argument is passed to a new RectangularMesh, and that object, not the argument,
            // is what Mesh holds and subscribes to.
            Mesh = new RectangularMesh(mesh);
        }
        public RectangularMesh3d(Vector3 endPoint, Vector3 direction, IRectangularMesh mesh)
            :this (mesh)
        {
            // Runs after the chained constructor has set Mesh, replacing Transformation with one
            // the base helper builds from Vector3.UnitZ, endPoint and direction.
            Transformation = TransformationFromPointAndRotation(Vector3.UnitZ, endPoint, direction);
        }

        #region IRenderDraw Members
        public override bool PreDrawGeometry(IRenderContext rc)
        {
            // Any missing buffer or a set _isDirty triggers a full rebuild of every array.
            if ((null == _vaoFaces) || (null == _vaoLines) || (null == _vaoNormals) || (null == _vaoBoundingEdges) || _isDirty) {
                int rowCount = RowCount;
                int colCount = ColCount;
                bool calculateNormals = false;
                bool continueColors = false;
                // Sizes for 3 rows by 4 columns: 12 points, and verts holds 72 doubles (12 points
                // plus 12 tips). faces holds 36 indices (6 cells, 12 triangles), lines holds 34
                // (17 segments), boundingLines holds 20 (10 segments) and normalLines holds 24.
                int nbrVertices = rowCount * colCount;
                double[] verts = new double[nbrVertices * 3 * 2];
                double[] normals = new double[nbrVertices * 3];
                float[] colors = new float[nbrVertices * 4];
                float[] textures = new float[nbrVertices * 2];
                uint[] faces = new uint[(rowCount - 1) * (colCount - 1) * 2 * 3];
                uint[] lines = new uint[((rowCount - 1) * colCount + rowCount * (colCount - 1)) * 2];
                uint[] boundingLines = new uint[4 * (rowCount + colCount - 2)];
                uint[] normalLines = new uint[nbrVertices * 2];
                // Texture steps put the first row and column at 0 and the last at 1; these sizes
                // and steps assume at least two rows and two columns.
                float rowPercent = 1f / (rowCount - 1);
                float colPercent = 1f / (colCount - 1);

                int iFaces = 0; int iLines = 0; int iBoundingLines = 0; int iNormalLines = 0;
                for (int iRow = 0; rowCount != iRow; iRow++) {
                    for (int iCol = 0; colCount != iCol; iCol++) {
                        // Row-major index; with 4 columns, row 1 column 2 is point 6.
                        int iPt = iCol + iRow * colCount;
                        Point3DVal thisPoint;
                        Vector3DVal thisNormal;
                        Color? thisColor;
                        GetPointInfo(iRow, iCol, out thisPoint, out thisNormal, out thisColor);
                        verts[iPt * 3] = thisPoint.X;
                        verts[iPt * 3 + 1] = thisPoint.Y;
                        verts[iPt * 3 + 2] = thisPoint.Z;
                        // Set at every point, so normals are uploaded whenever the grid has a
                        // point.
                        calculateNormals = true;
                        normals[iPt * 3] = thisNormal.X;
                        normals[iPt * 3 + 1] = thisNormal.Y;
                        normals[iPt * 3 + 2] = thisNormal.Z;
                        // The tip goes in the second half of verts at index iPt + nbrVertices, and
                        // normalLines pairs it with its point.
                        verts[(iPt + nbrVertices) * 3] = thisPoint.X + thisNormal.X;
                        verts[(iPt + nbrVertices) * 3 + 1] = thisPoint.Y + thisNormal.Y;
                        verts[(iPt + nbrVertices) * 3 + 2] = thisPoint.Z + thisNormal.Z;
                        normalLines[iNormalLines++] = (uint)iPt;
                        normalLines[iNormalLines++] = (uint)(iPt + nbrVertices);
                        textures[iPt * 2] = rowPercent * iRow;
                        textures[iPt * 2 + 1] = colPercent * iCol;
                        // Only points that return a color are written; the rest stay zero in all
                        // four channels, and one colored point is enough to upload the whole
                        // array.
                        if (thisColor.HasValue) {
                            continueColors = true;
                            colors[iPt * 4] = thisColor.Value.R / 255f;
                            colors[iPt * 4 + 1] = thisColor.Value.G / 255f;
                            colors[iPt * 4 + 2] = thisColor.Value.B / 255f;
                            colors[iPt * 4 + 3] = 1f;
                        }
                        // Each point past the first row and column closes the cell above-left of
                        // it. With 4 columns, point 5 at (1,1) adds triangles (0,1,5) and (0,5,4).
                        if (iRow != 0 && iCol != 0) {
                            faces[iFaces++] = (uint)(iCol - 1 + (iRow - 1) * colCount);
                            faces[iFaces++] = (uint)(iCol + (iRow - 1) * colCount);
                            faces[iFaces++] = (uint)iPt;
                            faces[iFaces++] = (uint)(iCol - 1 + (iRow - 1) * colCount);
                            faces[iFaces++] = (uint)iPt;
                            faces[iFaces++] = (uint)(iCol - 1 + iRow * colCount);
                        }
                        // The first row adds each horizontal segment to its right neighbour.
                        if (iRow == 0 && colCount - 1 != iCol) {
                            lines[iLines++] = (uint)iPt;
                            lines[iLines++] = (uint)(iCol + 1 + iRow * colCount);
                        }
                        // The first column adds each vertical segment to the point below.
                        if (iCol == 0 && rowCount - 1 != iRow) {
                            lines[iLines++] = (uint)iPt;
                            lines[iLines++] = (uint)(iCol + (iRow + 1) * colCount);
                        }
                        // Every other point adds segments to its left and upper neighbours, so
                        // each grid edge appears exactly once.
                        if (iRow != 0 && iCol != 0) {
                            lines[iLines++] = (uint)iPt;
                            lines[iLines++] = (uint)(iCol - 1 + iRow * colCount);
                            lines[iLines++] = (uint)iPt;
                            lines[iLines++] = (uint)(iCol + (iRow - 1) * colCount);
                        }
                    }
                }
                // Each row step adds one segment on the left column and one on the right column.
                for (int iRow = 1; rowCount != iRow; iRow++) {
                    boundingLines[iBoundingLines++] = (uint)((iRow - 1) * colCount);
                    boundingLines[iBoundingLines++] = (uint)(iRow * colCount);
                    boundingLines[iBoundingLines++] = (uint)((colCount - 1) + (iRow - 1) * colCount);
                    boundingLines[iBoundingLines++] = (uint)((colCount - 1) + iRow * colCount);
                }
                // Each column step adds one segment on the first row and one on the last row.
                for (int iCol = 1; colCount != iCol; iCol++) {
                    boundingLines[iBoundingLines++] = (uint)(iCol - 1);
                    boundingLines[iBoundingLines++] = (uint)iCol;
                    boundingLines[iBoundingLines++] = (uint)(iCol - 1 + (rowCount - 1) * colCount);
                    boundingLines[iBoundingLines++] = (uint)(iCol + (rowCount - 1) * colCount);
                }
                // Clones are taken after vertices and colors are set on _vaoFaces but before its
                // texture coordinates.
                if (null == _vaoFaces) {
                    _vaoFaces = rc.CreateNewVertexArrayObject();
                }
                _vaoFaces.Bind();
                _vaoFaces.SetVertices(verts);
                // The base GetPointInfo returns no color, so colors are uploaded only when an
                // override supplies one.
                if (continueColors) {
                    _vaoFaces.SetColors(colors);
                }
                if (null == _vaoBoundingEdges) {
                    _vaoBoundingEdges = _vaoFaces.Clone();
                }
                _vaoBoundingEdges.Bind();
                _vaoBoundingEdges.SetIndices(boundingLines);
                if (calculateNormals) {
                    if (null == _vaoNormals) {
                        _vaoNormals = _vaoFaces.Clone();
                    }
                    _vaoNormals.Bind();
                    _vaoNormals.SetIndices(normalLines);

                    // Rebinds _vaoFaces because _vaoNormals was bound last.
                    _vaoFaces.Bind();
                    _vaoFaces.SetNormals(normals);
                }
                if (null == _vaoLines) {
                    _vaoLines = _vaoFaces.Clone();
                }
                _vaoLines.Bind();
                _vaoLines.SetIndices(lines);
                // Rebinds _vaoFaces because _vaoLines was bound last.
                _vaoFaces.Bind();
                _vaoFaces.SetIndices(faces);
                _vaoFaces.SetTexCoords(textures);

                _isDirty = false;
            }
            // True once all four objects exist; the Draw methods bind them without null checks.
            return (null != _vaoFaces) && (null != _vaoLines) && (null != _vaoNormals) && (null != _vaoBoundingEdges);
        }
        public override bool OkToDraw {
            get
            {
                // Only a non-null Mesh is checked, because RowCount, ColCount and GetPointInfo all
                // read it.
                return base.OkToDraw && (Mesh != null);
            }
        }

        /// <summary>
        /// PreDrawGeometry and BoundingBox read this, but GetPointInfo tests its neighbours against
        /// Mesh.RowCount and Mesh.ColCount directly.
        /// </summary>
        protected virtual int RowCount
        {
            get
            {
                return Mesh.RowCount;
            }
        }
        protected virtual int ColCount
        {
            get
            {
                return Mesh.ColCount;
            }
        }
        /// <summary>
        /// Reads the point from Mesh and builds its normal from unit vectors pointing from each
        /// existing grid neighbour to the point. The name north is used for the row before, south
        /// for the row after, east for the column before and west for the column after.
        /// </summary>
        protected virtual void GetPointInfo(int iRow, int iCol, out Point3DVal position, out Vector3DVal normal, out Color? color)
        {
            position = (Point3DVal)Mesh[iRow, iCol];
            Vector3DVal? northVector = null;
            if (0 != iRow) {
                northVector = position - (Point3DVal)Mesh[iRow - 1, iCol];
                double northLength = northVector.Value.Length;
                // A zero-length vector, from coincident points, is kept as it is rather than
                // divided.
                if (!MathUtil.IsZero(northLength)) {
                    northVector = northVector.Value / northLength;
                }
            }
            Vector3DVal? southVector = null;
            if (Mesh.RowCount - 1 != iRow) {
                southVector = position - (Point3DVal)Mesh[iRow + 1, iCol];
                double southLength = southVector.Value.Length;
                if (!MathUtil.IsZero(southLength)) {
                    southVector = southVector.Value / southLength;
                }
            }
            Vector3DVal? eastVector = null;
            if (0 != iCol) {
                eastVector = position - (Point3DVal)Mesh[iRow, iCol - 1];
                double eastLength = eastVector.Value.Length;
                if (!MathUtil.IsZero(eastLength)) {
                    eastVector = eastVector.Value / eastLength;
                }
            }
            Vector3DVal? westVector = null;
            if (Mesh.ColCount - 1 != iCol) {
                westVector = position - (Point3DVal)Mesh[iRow, iCol + 1];
                double westLength = westVector.Value.Length;
                if (!MathUtil.IsZero(westLength)) {
                    westVector = westVector.Value / westLength;
                }
            }
            // The product of each pair of adjacent directions that both exist is summed: four
            // pairs inside the grid, two on an edge, one at a corner. Point (0,0), for example,
            // has only south and west, so only southVector * westVector counts.
            Vector3DVal ret = new Vector3DVal();
            if (westVector.HasValue && northVector.HasValue) {
                ret += westVector.Value * northVector.Value;
            }
            if (northVector.HasValue && eastVector.HasValue) {
                ret += northVector.Value * eastVector.Value;
            }
            if (eastVector.HasValue && southVector.HasValue) {
                ret += eastVector.Value * southVector.Value;
            }
            if (southVector.HasValue && westVector.HasValue) {
                ret += southVector.Value * westVector.Value;
            }
            // The sum is normalized, and the base implementation never returns a color.
            normal = Vector3DVal.Normalize(ret);
            color = null;
        }

        protected override void DrawArrays(IRenderContext rc)
        {
            _vaoFaces.Bind();
            GL.DrawElements(BeginMode.Triangles, _vaoFaces.IndexCount, DrawElementsType.UnsignedInt, System.IntPtr.Zero);
        }

        protected override void DrawEdges(IRenderContext rc)
        {
            _vaoLines.Bind();
            GL.DrawElements(BeginMode.Lines, _vaoLines.IndexCount, DrawElementsType.UnsignedInt, System.IntPtr.Zero);
        }

        protected override void DrawNormals(IRenderContext rc)
        {
            _vaoNormals.Bind();
            GL.DrawElements(BeginMode.Lines, _vaoNormals.IndexCount, DrawElementsType.UnsignedInt, System.IntPtr.Zero);
        }

        protected override void DrawBoundingEdges(IRenderContext rc)
        {
            base.DrawBoundingEdges(rc);
            // Draws the border pairs from _vaoBoundingEdges on top of the base drawing.
            _vaoBoundingEdges.Bind();
            GL.DrawElements(BeginMode.Lines, _vaoBoundingEdges.IndexCount, DrawElementsType.UnsignedInt, System.IntPtr.Zero);
        }
        public override void OnDispose()
        {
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
            if (null != _vaoBoundingEdges) {
                _vaoBoundingEdges.Dispose();
                _vaoBoundingEdges = null;
            }
        }

        #endregion
        /// <summary>
        /// Starts inverted and, when OkToDraw holds, widens the box by each grid position; the
        /// normals GetPointInfo computes are not used here.
        /// </summary>
        public override void BoundingBox(out Vector3 boxMin, out Vector3 boxMax)
        {
            boxMin = new Vector3(float.MaxValue, float.MaxValue, float.MaxValue);
            boxMax = new Vector3(float.MinValue, float.MinValue, float.MinValue);
            if (OkToDraw) {
                for (int iRow = 0; RowCount != iRow; iRow++) {
                    for (int iCol = 0; ColCount != iCol; iCol++) {
                        Point3DVal thisPoint;
                        Vector3DVal thisNormal;
                        Color? thisColor;
                        GetPointInfo(iRow, iCol, out thisPoint, out thisNormal, out thisColor);
                        VectorMin(ref boxMin, thisPoint.X, thisPoint.Y, thisPoint.Z);
                        VectorMax(ref boxMax, thisPoint.X, thisPoint.Y, thisPoint.Z);
                    }
                }
            }
        }

        public void SwapGeometry(IRectangularMesh newGeometry)
        {
            // Unlike the constructor, the argument is stored directly and may be null, which makes
            // OkToDraw false. The setter already calls UpdateGeometry, so it runs twice.
            Mesh = newGeometry;
            UpdateGeometry();
        }
    }
}
