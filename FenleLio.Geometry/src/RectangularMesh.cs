using System;
using System.Collections.Generic;
using FenleLio.Framework;

namespace FenleLio.Geometry
{
    /// <summary>
    /// A rectangular mesh lies in a plane on a nominally rectangular grid. The index of a vertex
    /// is determined by its row and column.
    /// </summary>
    /// <remarks>
    /// This class is a Mesh because deformations to a surface are computed with respect to
    /// neighboring nodes.
    /// </remarks>
    public class RectangularMesh : Mesh, IRectangularMesh
    {
        /// <summary>
        /// Number of rows.
        /// </summary>
        private int _rowCount;

        /// <summary>
        /// Number of columns.
        /// </summary>
        private int _colCount;

        /// <summary>
        /// Default constructor is empty.
        /// </summary>
        public RectangularMesh()
        {
        }

        /// <summary>
        /// Construct a mesh given a number of rows and columns.
        /// </summary>
        /// <param name="rowCount">Number of rows.</param>
        /// <param name="colCount">Number of columns.</param>
        /// <exception cref="ArgumentException">Row or column count is less than 0.</exception>
        /// <remarks>
        /// The mesh is initialized entirely to zeros.
        /// </remarks>
        public RectangularMesh(int rowCount, int colCount)
        {
            // A zero count is allowed and gives an empty mesh. Only negative counts are rejected.
            if ((rowCount < 0) || (colCount < 0))
            {
                throw new ArgumentException("Row and column counts must be >= 0.");
            }

            _rowCount = rowCount;
            _colCount = colCount;
            // Vertices are stored row-major, so the order of these loops must match PackedIndex.
            // For a 3x4 mesh, vertex (2,1) lands at 2*4+1 = 9.
            for (int i = 0; i < _rowCount; i++)
            {
                for (int j = 0; j < _colCount; j++)
                {
                    _vertexList.Add(new Point3DVal());
                }
            }

            // There is one quad per grid cell, so (rowCount-1)*(colCount-1) faces; a 3x4 mesh gets
            // 6. With fewer than two rows or two columns no face is made, though the vertices
            // still exist.
            for (int i = 1; i < _rowCount; i++)
            {
                for (int j = 1; j < _colCount; j++)
                {
                    // The corners go (i-1,j-1), (i-1,j), (i,j), (i,j-1), which walks around the
                    // cell rather than across it. Every face then has the same winding.
                    int index1 = PackedIndex(i - 1, j - 1);
                    int index2 = PackedIndex(i - 1, j);
                    int index3 = PackedIndex(i, j);
                    int index4 = PackedIndex(i, j - 1);
                    _faceList.Add(new int[] { index1, index2, index3, index4 });
                }
            }
        }

        /// <summary>
        /// Construct a rectangular mesh given an existing list of vertices.
        /// </summary>
        /// <param name="vertices">Matrix of vertices.</param>
        /// <exception cref="ArgumentNullException">Vertices are null.</exception>
        /// <remarks>
        /// The vertices must all be in the same plane.
        /// </remarks>
        public RectangularMesh(Point3DVal[,] vertices)
        {
            // Dimension 0 of the array is taken as rows and dimension 1 as columns. vertices[i,j]
            // becomes this[i,j].
            _rowCount = vertices.GetLength(0);
            _colCount = vertices.GetLength(1);
            for (int i = 0; i < _rowCount; i++)
            {
                for (int j = 0; j < _colCount; j++)
                {
                    _vertexList.Add(vertices[i, j]);
                }
            }

            // Faces are rebuilt from the grid shape with the same cell ordering as the count
            // constructor. Nothing is taken from the source beyond its vertices.
            for (int i = 1; i < _rowCount; i++)
            {
                for (int j = 1; j < _colCount; j++)
                {
                    int index1 = PackedIndex(i - 1, j - 1);
                    int index2 = PackedIndex(i - 1, j);
                    int index3 = PackedIndex(i, j);
                    int index4 = PackedIndex(i, j - 1);
                    _faceList.Add(new int[] { index1, index2, index3, index4 });
                }
            }
        }

        /// <summary>
        /// Construct a rectangular mesh from another one.
        /// </summary>
        /// <param name="other">Other mesh.</param>
        /// <exception cref="ArgumentNullException">other is null.</exception>
        public RectangularMesh(IRectangularMesh other)
        {
            // Vertices are read through the other mesh's row/column indexer. Its packing therefore
            // need not match this one's.
            _rowCount = other.RowCount;
            _colCount = other.ColCount;
            for (int i = 0; i < _rowCount; i++)
            {
                for (int j = 0; j < _colCount; j++)
                {
                    _vertexList.Add(other[i, j]);
                }
            }

            // Faces come from the grid shape alone, so every copy has the same regular quad
            // layout.
            for (int i = 1; i < _rowCount; i++)
            {
                for (int j = 1; j < _colCount; j++)
                {
                    int index1 = PackedIndex(i - 1, j - 1);
                    int index2 = PackedIndex(i - 1, j);
                    int index3 = PackedIndex(i, j);
                    int index4 = PackedIndex(i, j - 1);
                    _faceList.Add(new int[] { index1, index2, index3, index4 });
                }
            }
        }

        /// <summary>
        /// Return packed index from row and column.
        /// </summary>
        /// <param name="rowIndex">Row index.</param>
        /// <param name="colIndex">Column index.</param>
        /// <returns>Packed index.</returns>
        /// <exception cref="IndexOutOfRangeException">Row or column index is out of range.</exception>
        public int PackedIndex(int rowIndex, int colIndex)
        {
            // Each index is checked on its own. Without this, a column past the end could wrap
            // into the next row and still give an in-range packed index.
            if ((rowIndex < 0) || (rowIndex >= _rowCount))
            {
                throw new IndexOutOfRangeException("rowIndex");
            }

            if ((colIndex < 0) || (colIndex >= _colCount))
            {
                throw new IndexOutOfRangeException("colIndex");
            }

            // This is the row-major packing that the constructors and UnpackedIndices rely on.
            // Changing it means changing all of them together.
            return rowIndex * _colCount + colIndex;
        }

        /// <summary>
        /// Output unpacked indices given packed index.
        /// </summary>
        /// <param name="packedIndex">Packed index.</param>
        /// <param name="rowIndex">Output row index.</param>
        /// <param name="colIndex">Output column index.</param>
        /// <exception cref="IndexOutOfRangeException">Packed index is out of range.</exception>
        public void UnpackedIndices(int packedIndex, out int rowIndex, out int colIndex)
        {
            // When there are no columns the vertex list is empty, so every index is rejected here.
            // The division below is never reached with a zero column count.
            if ((packedIndex < 0) || (packedIndex >= _vertexList.Count))
            {
                throw new IndexOutOfRangeException("packedIndex");
            }

            // This is the inverse of PackedIndex. With 4 columns, packed index 9 gives row 2 and
            // column 1.
            rowIndex = packedIndex / _colCount;
            colIndex = packedIndex % _colCount;
        }

        /// <summary>
        /// Indexer based on row and column.
        /// </summary>
        /// <param name="row">Row index.</param>
        /// <param name="column">Column index.</param>
        /// <returns>Vertex at given row and column.</returns>
        public Point3DVal this[int row, int column]
        {
            // Both accessors go through PackedIndex, so out-of-range rows or columns throw instead
            // of reaching another vertex.
            get
            {
                return _vertexList[PackedIndex(row, column)];
            }
            set
            {
                _vertexList[PackedIndex(row, column)] = value;
            }
        }

        /// <summary>
        /// Iterators for rows and columns.
        /// </summary>
        private IEnumerable<Point3DVal> RowVertices(int row)
        {
            // This is an iterator, so the range check runs when the sequence is first enumerated,
            // not when RowVertices is called.
            if ((row < 0) || (row >= _rowCount))
            {
                throw new IndexOutOfRangeException("row");
            }

            for (int i = 0; i < _colCount; i++)
            {
                yield return _vertexList[PackedIndex(row, i)];
            }
        }

        /// <summary>
        /// This works like RowVertices but steps down a column. Consecutive results are colCount
        /// apart in the vertex list.
        /// </summary>
        private IEnumerable<Point3DVal> ColumnVertices(int col)
        {
            // As in RowVertices, this check runs only when enumeration starts.
            if ((col < 0) || (col >= _colCount))
            {
                throw new IndexOutOfRangeException("col");
            }

            for (int i = 0; i < _rowCount; i++)
            {
                yield return _vertexList[PackedIndex(i, col)];
            }
        }

        /// <summary>
        /// Number of rows.
        /// </summary>
        public int RowCount => _rowCount;

        /// <summary>
        /// Number of columns.
        /// </summary>
        public int ColCount => _colCount;

        /// <summary>
        /// Vertices on specified row as a polyline.
        /// </summary>
        /// <param name="row">Row whose vertices are extracted.</param>
        /// <returns>Polyline of vertices on given row.</returns>
        public IPolyline ExtractRow(int row)
        {
            // The polyline is built from a lazily evaluated sequence. A bad row index surfaces as
            // an exception when that sequence is enumerated.
            return new Polyline(RowVertices(row));
        }

        /// <summary>
        /// Vertices on specified column as a polyline.
        /// </summary>
        /// <param name="col">Column whose vertices are extracted.</param>
        /// <returns>Polyline of vertices on given column.</returns>
        public IPolyline ExtractCol(int col)
        {
            return new Polyline(ColumnVertices(col));
        }

        /// <summary>
        /// Not currently supported.
        /// </summary>
        /// <param name="face">Unused.</param>
        /// <exception cref="NotImplementedException">Rectangular meshes do not allow addition of irregular faces.</exception>
        public override void AddFaceList(IList<int> face)
        {
            // Adding faces would break the one-quad-per-cell layout that the grid indexing
            // assumes.
            throw new NotImplementedException();
        }

        /// <summary>
        /// Not implemented.
        /// </summary>
        /// <param name="mesh">Unused.</param>
        public override void Append(IMesh mesh)
        {
            throw new NotImplementedException();
        }

        /// <summary>
        /// Not currently supported.
        /// </summary>
        /// <param name="vertex">Ignored.</param>
        /// <exception cref="NotImplementedException">Rectangular meshes do not allow addition of vertices.</exception>
        public override void AddVertex(Point3DVal vertex)
        {
            // Adding a vertex would leave the count unequal to RowCount*ColCount and break packed
            // indexing.
            throw new NotImplementedException();
        }

        /// <summary>
        /// Apply axis placement to produce a new geometry.
        /// </summary>
        /// <param name="axis2Placement">Axis placement.</param>
        /// <returns>New geometry.</returns>
        public override IGeometry GetPlacedGeometry(IAxis2Placement axis2Placement)
        {
            AffineMatrix3DVal transformation = axis2Placement.Value;
            // The copy is transformed and this mesh is left unchanged. Faces need no update
            // because transformation moves vertices but keeps their indices.
            IMesh mesh = new RectangularMesh(this);
            for (int i = 0; i < mesh.VertexCount; i++)
            {
                // Each vertex is used as a row vector times the placement matrix, the same as
                // AffineMatrix3DVal.TransformPoint.
                mesh[i] *= transformation;
            }

            return mesh;
        }

        /// <summary>
        /// Apply transformation to produce a new geometry.
        /// </summary>
        /// <param name="transformation">Transformation.</param>
        /// <returns>New geometry.</returns>
        public override IGeometry GetTransformedGeometry(ITransformation transformation)
        {
            // As with placement, only the copy's vertices are changed, and the face layout carries
            // over.
            IMesh mesh = new RectangularMesh(this);
            for (int i = 0; i < mesh.VertexCount; i++)
            {
                mesh[i] = transformation.TransformPoint(mesh[i]);
            }

            return mesh;
        }

        /// <summary>
        /// Not currently supported.
        /// </summary>
        /// <param name="index">Ignored.</param>
        /// <exception cref="NotImplementedException">Rectangular meshes cannot have faces removed.</exception>
        public override void RemoveFaceListAt(int index)
        {
            throw new NotImplementedException();
        }

        /// <summary>
        /// Not currently supported.
        /// </summary>
        /// <param name="index">Ignored.</param>
        /// <exception cref="NotImplementedException">Rectangular meshes cannot have vertices removed.</exception>
        public override void RemoveVertexAt(int index)
        {
            throw new NotImplementedException();
        }

        /// <summary>
        /// Serialize members.
        /// </summary>
        /// <param name="writer">Writer.</param>
        public override void SerializeSimpleTypeMembers(IFenleLioSimpleTypeWriter writer)
        {
            // The base members are written first. Deserialization reads in the same order, so the
            // two methods must change together.
            base.SerializeSimpleTypeMembers(writer);
            writer.WriteValue("RowCount", _rowCount);
            writer.WriteValue("ColCount", _colCount);
        }

        /// <summary>
        /// Deserialize members.
        /// </summary>
        /// <param name="reader">Reader.</param>
        public override void DeserializeSimpleTypeMembers(IFenleLioSimpleTypeReader reader)
        {
            base.DeserializeSimpleTypeMembers(reader);
            // The counts are read after the base data. They must match the stored vertex count for
            // PackedIndex and UnpackedIndices to agree.
            reader.ReadValue("RowCount", out _rowCount);
            reader.ReadValue("ColCount", out _colCount);
        }
    }
}
