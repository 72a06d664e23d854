using System;
using System.Collections.Generic;
using System.Linq;
using FenleLio.Geometry;

namespace Norsavan.ProductModel
{
    /// <summary>
    /// A polygon mesh (vertices and cells as lists of vertex indices) with named scalar, integer and
    /// vector channels on its vertices and on its cells, e.g. for writing to a VTK file. Adding a
    /// channel under a name already used replaces it.
    /// </summary>
    public class MeshData
    {
        private readonly List<Point3DVal> _vertices;
        private readonly List<IList<int>> _cells;

        private readonly Dictionary<string, IEnumerable<double>> _vertexScalars = new Dictionary<string, IEnumerable<double>>();
        private readonly Dictionary<string, IEnumerable<int>> _vertexIntegers = new Dictionary<string, IEnumerable<int>>();
        private readonly Dictionary<string, IEnumerable<Vector3DVal>> _vertexVectors = new Dictionary<string, IEnumerable<Vector3DVal>>();
        private readonly Dictionary<string, IEnumerable<double>> _cellScalars = new Dictionary<string, IEnumerable<double>>();
        private readonly Dictionary<string, IEnumerable<int>> _cellIntegers = new Dictionary<string, IEnumerable<int>>();
        private readonly Dictionary<string, IEnumerable<Vector3DVal>> _cellVectors = new Dictionary<string, IEnumerable<Vector3DVal>>();

        /// <summary>
        /// A mesh of the given vertices and cells; each cell lists indices into the vertices.
        /// </summary>
        public MeshData(IEnumerable<Point3DVal> vertices, IEnumerable<IList<int>> cells)
        {
            if (vertices == null) { throw new ArgumentNullException(nameof(vertices)); }
            if (cells == null) { throw new ArgumentNullException(nameof(cells)); }

            _vertices = new List<Point3DVal>(vertices);
            _cells = cells.Select(c => (IList<int>)new List<int>(c)).ToList();

            foreach (var cell in _cells)
            {
                if (cell.Any(i => i < 0 || i >= _vertices.Count))
                {
                    throw new ArgumentException("A cell refers to a vertex that is not in the vertex list.", nameof(cells));
                }
            }
        }

        /// <summary>
        /// A mesh with the vertices and faces of the given mesh and no channels.
        /// </summary>
        public MeshData(IMesh mesh)
            : this(mesh.Vertices, mesh.FaceLists)
        {
        }

        /// <summary>Gets the number of vertices.</summary>
        public int VertexCount
        {
            get { return _vertices.Count; }
        }

        /// <summary>Gets the number of cells.</summary>
        public int CellCount
        {
            get { return _cells.Count; }
        }

        /// <summary>Gets the vertices.</summary>
        public IEnumerable<Point3DVal> DisplayVertices
        {
            get { return _vertices; }
        }

        /// <summary>Gets the cells, each a list of vertex indices.</summary>
        public IEnumerable<IList<int>> DisplayCells
        {
            get { return _cells; }
        }

        /// <summary>Gets the named real channels on the vertices.</summary>
        public IDictionary<string, IEnumerable<double>> DisplayVertexScalars
        {
            get { return _vertexScalars; }
        }

        /// <summary>Gets the named integer channels on the vertices.</summary>
        public IDictionary<string, IEnumerable<int>> DisplayVertexIntegers
        {
            get { return _vertexIntegers; }
        }

        /// <summary>Gets the named vector channels on the vertices.</summary>
        public IDictionary<string, IEnumerable<Vector3DVal>> DisplayVertexVectors
        {
            get { return _vertexVectors; }
        }

        /// <summary>Gets the named real channels on the cells.</summary>
        public IDictionary<string, IEnumerable<double>> DisplayCellScalars
        {
            get { return _cellScalars; }
        }

        /// <summary>Gets the named integer channels on the cells.</summary>
        public IDictionary<string, IEnumerable<int>> DisplayCellIntegers
        {
            get { return _cellIntegers; }
        }

        /// <summary>Gets the named vector channels on the cells.</summary>
        public IDictionary<string, IEnumerable<Vector3DVal>> DisplayCellVectors
        {
            get { return _cellVectors; }
        }

        /// <summary>Adds a real channel with one value per vertex.</summary>
        public void AddVertexData(string name, IEnumerable<double> data)
        {
            _vertexScalars[name] = Checked(data, _vertices.Count, name);
        }

        /// <summary>Adds an integer channel with one value per vertex.</summary>
        public void AddVertexData(string name, IEnumerable<int> data)
        {
            _vertexIntegers[name] = Checked(data, _vertices.Count, name);
        }

        /// <summary>Adds a vector channel with one value per vertex.</summary>
        public void AddVertexData(string name, IEnumerable<Vector3DVal> data)
        {
            _vertexVectors[name] = Checked(data, _vertices.Count, name);
        }

        /// <summary>Adds a real channel with one value per cell.</summary>
        public void AddCellData(string name, IEnumerable<double> data)
        {
            _cellScalars[name] = Checked(data, _cells.Count, name);
        }

        /// <summary>Adds an integer channel with one value per cell.</summary>
        public void AddCellData(string name, IEnumerable<int> data)
        {
            _cellIntegers[name] = Checked(data, _cells.Count, name);
        }

        /// <summary>Adds a vector channel with one value per cell.</summary>
        public void AddCellData(string name, IEnumerable<Vector3DVal> data)
        {
            _cellVectors[name] = Checked(data, _cells.Count, name);
        }

        /// <summary>Removes every vertex and cell channel; the vertices and cells stay.</summary>
        public void ClearData()
        {
            _vertexScalars.Clear();
            _vertexIntegers.Clear();
            _vertexVectors.Clear();
            _cellScalars.Clear();
            _cellIntegers.Clear();
            _cellVectors.Clear();
        }

        /// <summary>
        /// Takes a copy of the values and checks there is one per vertex or cell.
        /// </summary>
        private static T[] Checked<T>(IEnumerable<T> data, int count, string name)
        {
            if (data == null) { throw new ArgumentNullException(nameof(data)); }

            var values = data.ToArray();
            if (values.Length != count)
            {
                throw new ArgumentException("Channel '" + name + "' has " + values.Length + " values for " + count + " items.", nameof(data));
            }

            return values;
        }
    }
}
