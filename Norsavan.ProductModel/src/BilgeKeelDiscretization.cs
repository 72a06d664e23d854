/*
 * Holds two rectangular vertex grids, a bilge keel mesh and a hull mesh, and integrates hull
 * pressures into a total force and moment. The grid constructor builds both meshes, allocates one
 * pressure per hull vertex and precomputes one weight per face vertex from the hull geometry.
 * Pressures are then set per vertex and turned into force and moment by IntegrateForce, which
 * pairs each face's weights with its vertices' pressures. The consolidated views list bilge keel
 * data first, then hull data, with hull vertex indices shifted past the bilge keel vertices.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using FenleLio.Geometry;
using FenleLio.Framework;

namespace Norsavan.ProductModel
{
    /// <remarks>
    /// Since Bi-Linear meshes are intrinsically rectangular in parameter space, it makes
    /// sense to require the two meshes (i.e., the bilge keel and the hull) to have the
    /// *same number of vertices* -- like zones in the coloring of a plot.
    ///
    /// As such, all computational meshes (bilge keel and intersection hulls), are required to
    ///  have the same number of vertices in the same order, although the number of
    /// _panels_ may be different (again, like zones in coloring of plot).
    /// </remarks>
    public class BilgeKeelDiscretization
    {
        #region Constructors

        /// <summary>
        /// Creates only empty meshes: the pressure and weight arrays stay null, so the pressure
        /// setters and IntegrateForce need an instance from one of the other constructors.
        /// </summary>
        public BilgeKeelDiscretization()
        {
            _hullMesh = new RectangularMesh();
            _bkMesh = new RectangularMesh();
        }

        public BilgeKeelDiscretization(Point3DVal[,] bkVertices, Point3DVal[,] hullVertices, bool reverseNormals = false)
        {
            if (bkVertices == null || hullVertices == null)
            {
                throw new ArgumentNullException("Null argument passed into BilgeKeelDiscretization constructor.");
            }
            // Only the second dimension of the two grids has to match; their first dimensions may
            // differ.
            if (bkVertices.GetLength(1) != hullVertices.GetLength(1))
            {
                throw new InvalidOperationException("Hull and bilge keel vertex counts do not match.");
            }

            _bkMesh = new RectangularMesh(bkVertices);
            _hullMesh = new RectangularMesh(hullVertices);
            _reverseNormals = reverseNormals;
            // One slot per hull vertex, indexed by the mesh's packed vertex index, starting at
            // zero.
            _pressure = new double[this._hullMesh.VertexCount];
            // Must run after the hull mesh exists, because the weights are read from its faces.
            InitializeFaceWeights();
        }

        /// <summary>
        /// Copies the pressure values one by one and rebuilds the weights from the new hull mesh
        /// instead of sharing the source's weight arrays.
        /// </summary>
        public BilgeKeelDiscretization(BilgeKeelDiscretization mesh)
        {
            _bkMesh = new RectangularMesh(mesh._bkMesh);
            _hullMesh = new RectangularMesh(mesh._hullMesh);
            this._reverseNormals = mesh._reverseNormals;
            this._pressure = new double[this._hullMesh.VertexCount];
            for (int i = 0; i < this._pressure.Length; i++)
            {
                this._pressure[i] = mesh._pressure[i];
            }
            this.InitializeFaceWeights();
        }

        #endregion

        #region Data

        /// <summary>
        /// Weights are stored per hull face in the same order as that face's vertex list, so
        /// _weights[fi][j] belongs to the j-th vertex of face fi in IntegrateForce.
        /// </summary>
        private void InitializeFaceWeights()
        {
            _weights = new double[_hullMesh.FaceListCount][];
            for (int i = 0; i < _weights.Length; i++)
            {
                _weights[i] = this.ComputeVertexWeights(_hullMesh.GetMeshFace(i), this._hullMesh).ToArray(); ;
            }
        }

        public void SetHullPressure(int vi, double pressure)
        {
            _pressure[vi] = pressure;
        }

        public void SetHullPressure(int i, int j, double pressure)
        {
            // Grid position (i, j) maps to the same flat index that the single-index overload
            // takes.
            int vi = _hullMesh.PackedIndex(i, j);
            _pressure[vi] = pressure;
        }

        public double GetHullPressure(int i, int j)
        {
            int vi = _hullMesh.PackedIndex(i, j);
            return _pressure[vi];
        }

        /// <summary>
        /// Each face's pressure is the weighted sum of its vertex pressures. For example, weights
        /// 0.25, 0.25, 0.25, 0.25 with every pressure 2 give p = 2. That value scales the face
        /// normal, which is negated when _reverseNormals is set, and the results are summed into
        /// the force.
        /// </summary>
        public void IntegrateForce(out Vector3DVal force, out Vector3DVal moment)
        {
            force = new Vector3DVal();
            moment = new Vector3DVal();

            for (int fi = 0; fi < _hullMesh.FaceListCount; fi++)
            {
                MeshFace face = _hullMesh.GetMeshFace(fi);
                // Zero-area faces get all-zero weights anyway, so skipping them changes neither
                // force nor moment.
                if (MathUtil.IsZero(face.Area))
                {
                    continue;
                }

                int j = 0;
                List<int> vl = face.VertexList;
                double p = 0.0;
                foreach (int vi in vl)
                {
                    p += _weights[fi][j] * _pressure[vi];
                    ++j;
                }

                // Take care with the sign or the normals !

                Vector3DVal f = p * (this._reverseNormals ? -face.Normal : face.Normal);
                force += f;
                // The moment is taken about the coordinate origin, as the cross product of the
                // face centroid with the face force.
                moment += Vector3DVal.CrossProduct(new Vector3DVal(face.Centroid), f);
            }
        }

        /// <summary>
        /// Exports the hull with one "Pressure" value per vertex, in packed vertex order. The hull
        /// is placed by the given transformation before it becomes the zone's mesh.
        /// </summary>
        public ITecplotZone GetHullMeshData(AffineMatrix3DVal transformation)
        {
            List<IList<double>> data = new List<IList<double>>();
            for (int i = 0; i < this._pressure.Length; i++)
            {
                data.Add(new List<double>() { this._pressure[i] });
            }
            Mesh transMesh = new Mesh(this._hullMesh);
            transMesh.Place(new Axis2Placement(transformation));
            ITecplotZone zone = new TecplotFEMeshZone(transMesh, new string[] {"Pressure"}, data, double.NaN, "BKHullMesh");
            return zone;
        }

        public ITecplotZone HullMeshData
        {
                get
                {
                    return this.GetHullMeshData(AffineMatrix3DVal.Identity);
                }
        }


        public RectangularMesh HullMesh
        {
            get { return new RectangularMesh(_hullMesh); }
        }

        public RectangularMesh BilgeKeelMesh
        {
            get { return new RectangularMesh(_bkMesh); }
        }

        /// <summary>
        /// Bilge keel first, then hull, the same order used by Vertices and FaceLists.
        /// </summary>
        public IMesh ConsolidatedMesh
        {
            get
            {
                Mesh result = new Mesh();
                result.Append(_bkMesh);
                result.Append(_hullMesh);
                return result;
            }
        }

        public IEnumerable<Point3DVal> Vertices
        {
            get
            {
                List<Point3DVal> result = new List<Point3DVal>();
                result.AddRange(this._bkMesh.Vertices);
                result.AddRange(this._hullMesh.Vertices);
                return result;
            }
        }

        public int VertexCount
        {
            get
            {
                // Builds the full combined vertex list on every call just to count it.
                return this.Vertices.Count();
            }
        }

        public IEnumerable<IList<int>> BilgeKeelFaceLists
        {
            get
            {
                return this._bkMesh.FaceLists;
            }
        }

        /// <summary>
        /// Hull indices are shifted by the bilge keel vertex count so they address the combined
        /// Vertices list. With 12 bilge keel vertices, hull face [0, 1, 5, 4] becomes [12, 13, 17,
        /// 16].
        /// </summary>
        public IEnumerable <IList<int>> HullFaceLists
        {
            get
            {
                int bkVertexCount = this._bkMesh.Vertices.Count();
                IList<IList<int>> result = new List<IList<int>>();
                foreach (IList<int> faceList in this._hullMesh.FaceLists)
                {
                    List<int> newFaceList = new List<int>();
                    foreach (int vind in faceList)
                    {
                        newFaceList.Add(vind + bkVertexCount);
                    }
                    result.Add(newFaceList);
                }
                return result;
            }
        }

        public IEnumerable<IList<int>> FaceLists
        {
            get
            {
                List<IList<int>> result = new List<IList<int>>();
                result.AddRange(this.BilgeKeelFaceLists);
                result.AddRange(this.HullFaceLists);
                return result;
            }
        }

        public int BilgeKeelFaceCount
        {
            get
            {
                return this.BilgeKeelFaceLists.Count();
            }
        }

        public int HullFaceCount
        {
            get
            {
                return this.HullFaceLists.Count();
            }
        }

        #region Bilge Keel Edges

        /// <summary>
        /// The four edges are the first and last grid rows and the first and last grid columns.
        /// </summary>
        public IPolyline BilgeKeelInboardEdge
        {
            get
            {
                return _bkMesh.ExtractRow(0);
            }
        }

        public IPolyline BilgeKeelOutboardEdge
        {
            get
            {
                return _bkMesh.ExtractRow(_bkMesh.RowCount - 1);
            }
        }

        public IPolyline BilgeKeelLeadingEdge
        {
            get
            {
                return _bkMesh.ExtractCol(0);
            }
        }

        public IPolyline BilgeKeelTrailingEdge
        {
            get
            {
                return _bkMesh.ExtractCol(_bkMesh.ColCount - 1);
            }
        }
        #endregion

        #endregion

        #region Support


        /// <summary>
        /// Each vertex's weight combines two pieces. The first pairs the midpoint of the incoming
        /// edge with the vertex, the second pairs the vertex with the midpoint of the outgoing
        /// edge, and all points are taken relative to the face centroid. The two product lengths
        /// are summed and halved.
        /// </summary>
        private List<double> ComputeVertexWeights(MeshFace face, IMesh owningmesh)
        {
            List<double> result = new List<double>();

            if (MathUtil.IsZero(face.Area))
            {
                for (int i = 0; i < face.VertexList.Count; i++)
                {
                    result.Add(0.0);
                }
                return result;
            }

            // For vertex 0 the incoming edge runs from the last vertex, so the walk starts at the
            // midpoint between the first and last vertices.
            Vector3DVal prev = Point3DVal.Blend(owningmesh[face.VertexList[0]], owningmesh[face.VertexList[face.VertexList.Count - 1]], 0.5) - face.Centroid;  // center of last edge (pseudovertex)
            for (int i = 0; i < face.VertexList.Count; i++)
            {
                Vector3DVal cur = owningmesh[face.VertexList[i]] - face.Centroid;  // current vertex
                double areaelement = (prev * cur).Length;
                prev = cur;
                // The modulo wraps the last vertex onto vertex 0. For a 4-vertex face, vertex 3's
                // outgoing midpoint lies between vertices 3 and 0.
                cur = Point3DVal.Blend(owningmesh[face.VertexList[(i + 1) % face.VertexList.Count]], owningmesh[face.VertexList[i]], 0.5) - face.Centroid;
                areaelement = areaelement + (prev * cur).Length;
                result.Add(0.5 * areaelement);
                prev = cur;
            }

            return result;  // vertex area weights * 2 (from parallelogram --> includes all, but half the vertices don't contribute, but that's okay)
        }
        #endregion

        #region ITransformableGeometry
        /// <summary>
        /// Returns true for any transformation, including null.
        /// </summary>
        public bool CanTransform(ITransformation transformation)
        {
            return true;
        }

        /// <summary>
        /// The same placement is applied to both meshes so they stay aligned with each other.
        /// </summary>
        public void Place(IAxis2Placement axis2Placement)
        {
            if (axis2Placement == null)
            {
                throw new ArgumentNullException("axis2placement", "Null axis2placement");
            }
            this._bkMesh.Place(axis2Placement);
            this._hullMesh.Place(axis2Placement);
        }

        public void Transform(ITransformation transformation)
        {
            if (transformation == null)
            {
                throw new ArgumentNullException("transformation", "Null transformation");
            }
            this._bkMesh.Transform(transformation);
            this._hullMesh.Transform(transformation);
        }
        #endregion
        #region private data


        protected RectangularMesh _bkMesh;
        protected RectangularMesh _hullMesh;
        protected bool _reverseNormals;
        /// <summary>
        /// Pressures are indexed by packed hull vertex index.
        /// </summary>
        private double[] _pressure;
        /// <summary>
        /// One weight array per hull face, fixed when the object is constructed.
        /// </summary>
        private double[][] _weights;

        #endregion
    }
}
