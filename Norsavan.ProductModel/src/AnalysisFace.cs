using System;
using System.Collections.Generic;
using System.Linq;

using FenleLio.Framework;
using FenleLio.Geometry;
using FenleLio.Math;

namespace Norsavan.ProductModel
{
    /// <summary>
    /// Provides a complete description of a topological structure that supports drag and pressure 
    /// analysis.  
    /// </summary>
    public class AnalysisFace
    {
        /// <summary>
        /// Creates a new AnalysisFace with a minimal amount of internal structure.  The AnalysisFace will
        /// not do anything until it is initialized in some manner.
        /// </summary>
        public AnalysisFace()
        {
            _mesh = null;
            _vertexList = new List<int>();
            _weights = new List<double>();
            _edgeList = new List<int>();
            _area = 0.0;
            _normal = new Vector3DVal();
            _centroid = new Point3DVal();
            _momentArm = new Vector3DVal();
            _topologicalFace = -1;
        }
        internal AnalysisFace GetMirroredFaceForCopiedAnalysisMesh(AnalysisMesh mesh)
        {
            int i;
            AnalysisFace af = new AnalysisFace();
            af._mesh = mesh;
            af._topologicalFace = _topologicalFace;
            // The edge list is not copied, so the mirrored face starts with an empty edge list
            // from the constructor.
            af._vertexList = new List<int>(_vertexList.Count);
            af._weights = new List<double>(_weights.Count);
            for (i = _vertexList.Count-1; i >= 0; i--)
            {
                // Weights are reversed in step with the vertices so that each weight stays with
                // its own vertex.
                af._vertexList.Add(VertexList[i]);
                af._weights.Add(_weights[i]);
            }
            af._area = _area;
            // Mirroring across the XZ plane negates Y for points and for the normal. The vertex
            // order is reversed so the corners keep a counter-clockwise order seen from outside
            // once the face is mirrored.
            af._normal = new Vector3DVal(_normal.X, -_normal.Y, _normal.Z);
            af._centroid = new Point3DVal(_centroid.X, -_centroid.Y, _centroid.Z);
            // The moment arm is the cross product of centroid and normal; negating Y in both flips
            // the sign of its X and Z parts and keeps its Y part.
            af._momentArm = new Vector3DVal(-_momentArm.X, _momentArm.Y, -_momentArm.Z);
            return af;
        }
        internal AnalysisFace GetClonedFaceForCopiedAnalysisMesh(AnalysisMesh mesh)
        {
            return new AnalysisFace()
            {
                _mesh = mesh,
                _topologicalFace = this._topologicalFace,
                _vertexList = new List<int>(this._vertexList),
                _weights = new List<double>(this._weights),
                _area = _area,
                _normal = this._normal,
                _centroid = this._centroid,
                _momentArm = this._momentArm
            };
        }
        /// <summary>
        /// Creates a new AnalysisFace with the given VertexList but no other properties initialized.
        /// </summary>
        /// <param name="vertexList">An IList&lt;int&gt; that provides the list of vertex numbers that
        /// defines the topology of the face.</param>
        public AnalysisFace(IList<int> vertexList)
        {
            _mesh = null;
            _topologicalFace = -1;
            _vertexList = new List<int>(vertexList);
            _weights = new List<double>(vertexList.Count);
            _edgeList = new List<int>();
            _area = 0.0;
            _normal = new Vector3DVal();
            _centroid = new Point3DVal();
            _momentArm = new Vector3DVal();
        }
        /// <summary>
        /// Creates a new AnalysisFace with the given AnalysisMesh and VertexList but no other properties 
        /// initialized.
        /// </summary>
        /// <param name="mesh">An AnalysisMesh that contains the geometry for this face.</param>
        /// <param name="vertexList">An IList&lt;int&gt; that provides the list of vertex numbers that
        /// defines the topology of the face.</param>
        public AnalysisFace(AnalysisMesh mesh, IList<int> vertexList)
        {
            _mesh = mesh;
            _topologicalFace = -1;
            _vertexList = new List<int>(vertexList);
            _weights = new List<double>(vertexList.Count);
            _edgeList = new List<int>();
            _area = 0.0;
            _normal = new Vector3DVal();
            _centroid = new Point3DVal();
            _momentArm = new Vector3DVal();
        }
        /// <summary>
        /// Gets or sets a value stored with this AnalysisFace to identify which original poly face it
        /// came from.  The value is not maintained by this class and only set or retrieved on demand
        /// of the mesh.
        /// </summary>
        public int TopologicalFace
        {
            get { return _topologicalFace; }
            set { _topologicalFace = value; }
        }
        #region Analysis Computed Properties
        /// <summary>
        /// Gets or sets the area for this face.
        /// </summary>
        public double Area { get { return _area; } set { _area = value; } }
        /// <summary>
        /// Gets or sets the normal vector for this face.
        /// </summary>
        public Vector3DVal Normal
        {
            get { return _normal; }
            set 
            { 
                _normal = value;
                // The moment arm depends on both centroid and normal, so setting either one
                // recomputes it from the current value of the other.
                _momentArm = new Vector3DVal(_centroid) * _normal;
            }
        }
        /// <summary>
        /// Gets or sets the centroid of the face in body coordinates.
        /// </summary>
        public Point3DVal Centroid
        {
            get { return _centroid; }
            set 
            { 
                _centroid = value;
                _momentArm = new Vector3DVal(_centroid) * _normal;
            }
        }
        /// <summary>
        /// Gets the vector summ of the cross products of all of the vertices of the face. This product is,
        /// essentially, twice the Normal, which is useful for computing contribution of a face to the center
        /// of pressure calculation.
        /// </summary>
        public Vector3DVal MomentArm { get { return _momentArm; } }
        /// <summary>
        /// Gets or sets the AnalysisClassification for the face.  This value is computed as a result of
        /// analysis and may be null if the analysis has not been performed.
        /// </summary>
        public AnalysisClassification Classification
        {
            get { return _classification; }
            set { _classification = value; }
        }
        #endregion Analysis Computed Properties
        #region Vertex Access

        /// <summary>
        /// Gets the vertex list defining the face.  The vertex list is in counter-clock-wise order viewed from 
        /// outside the mesh.
        /// </summary>
        public IList<int> VertexList { get { return _vertexList; } }
        /// <summary>
        /// Gets the AnalysisData for a given vertex in this face's vertex numbering.
        /// </summary>
        /// <param name="i">The index of this vertex, which need not be in numerical order.</param>
        /// <returns>The FluidParticleState in which the pressures and drags computed for the
        /// vertex are stored.</returns>
        public FluidParticleState VertexData(int i) { return _mesh.AnalysisData[i]; }
        /// <summary>
        /// Adds a vertex to the end of the vertex list, using the PoolBlockVertexNumbering.
        /// </summary>
        /// <param name="vertex">An int representing the vertex to add.</param>
        public void AddVertex(int vertex)
        {
            _vertexList.Add(vertex);
        }
        /// <summary>
        /// Adds a collection of vertices to the end of the vertex list, using the PoolBlockVertexNumbering.
        /// </summary>
        /// <param name="vertexCollection">An IEnumerable{int} representing the vertices to add.</param>
        public void AddVertexRange(IEnumerable<int> vertexCollection)
        {
            _vertexList.AddRange(vertexCollection);
        }
        /// <summary>
        /// Inserts a vertex before a specific vertex (identified by its PoolBlockVertexNumbering), 
        /// walking the vertex list in order.
        /// </summary>
        /// <param name="upper">The int mapping within the PoolBlockVertexNumbering to the vertex for
        /// which the new vertex should be inserted before.</param>
        /// <param name="aux">The int mapping within the PoolBlockVertexNumbering to the vertex to insert.</param>
        public void InsertVertexBefore(int upper, int aux)
        {
            // Only the first matching vertex is used; if none matches, the list is left unchanged.
            for (int i = 0; i < _vertexList.Count; i++)
            {
                if (_vertexList[i] == upper)
                {
                    _vertexList.Insert(i, aux);
                    return;
                }
            }
        }
        /// <summary>
        /// Inserts a vertex after a specific vertex (identified by its PoolBlockVertexNumbering), 
        /// walking the vertex list in order.
        /// </summary>
        /// <param name="lower">The int mapping within the PoolBlockVertexNumbering to the vertex after
        /// which the new vertex should be inserted.</param>
        /// <param name="aux">The int mapping within the PoolBlockVertexNumbering to the vertex to insert.</param>
        public void InsertVertexAfter(int lower, int aux)
        {
            for (int i = 0; i < _vertexList.Count; i++)
            {
                if (_vertexList[i] == lower)
                {
                    _vertexList.Insert(i + 1, aux);
                    return;
                }
            }
        }
        /// <summary>
        /// Inserts an PoolBlockVertexNumbering vertex in-between two other PoolBlockVertexNumbering
        /// vertices.  The method walks across the vertex list (cyclically) to find a pair of contiguous vertices
        /// matching the arguments, then inserts the given vertex between them, with the same orientation as the
        /// arguments.
        /// </summary>
        /// <param name="lower">The int mapping within the PoolBlockVertexNumbering of the vertex just
        /// before the given vertex.</param>
        /// <param name="upper">The int mapping within the PoolBlockVertexNumbering of the vertex just
        /// after the given vertex.</param>
        /// <param name="aux">The int mapping within the PoolBlockVertexNumbering of the vertex to insert.</param>
        public void InsertVertex(int lower, int upper, int aux)
        {
            for (int i = 0; i < _vertexList.Count; i++)
            {
                // The modulo wraps the last vertex to the first, so the closing edge of the
                // polygon can also match.
                int j = (i + 1) % _vertexList.Count;
                // Either orientation of the pair is accepted, and the new vertex always goes
                // between the two, so the face's winding is kept.
                if (_vertexList[i] == lower && _vertexList[j] == upper)
                {
                    _vertexList.Insert(i + 1, aux);
                    return;
                }
                if (_vertexList[i] == upper && _vertexList[j] == lower)
                {
                    _vertexList.Insert(i + 1, aux);
                    return;
                }
            }
        }
        /// <summary>
        /// Removes a vertex with PoolBlockVertexNumbering value from the vertex list.
        /// </summary>
        /// <param name="vertex">The int mapping within the PoolBlockVertexNumbering of the vertex to remove.</param>
        /// <returns>True if the value was found in the vertex list and removed; false otherwise.</returns>
        public bool RemoveVertex(int vertex) { return _vertexList.Remove(vertex); }
        /// <summary>
        /// Gets the edge list containing a given vertex.
        /// </summary>
        public int[] EdgeList { get { return _edgeList.ToArray(); } }
        /// <summary>
        /// Adds the given edge to this faces list of edges.
        /// </summary>
        /// <param name="edge">An int denoting an edge (via number).</param>
        public void AddEdge(int edge)
        {
            // Duplicate edges are ignored, so each edge is listed at most once.
            if (!_edgeList.Contains(edge))
            {
                _edgeList.Add(edge);
            }
        }
        /// <summary>
        /// Clears the current edge list from this AnalysisFace.
        /// </summary>
        public void ClearEdgeList()
        {
            _edgeList.Clear();
        }
        #endregion Vertex Access
        #region Waf Analysis Support

        /// <summary>
        /// Gets the IList&lt;double&gt; containing the relative weight associated with each vertex, using the
        /// same indexing as VertexList.  
        /// </summary>
        /// <returns>An IList&lt;double&gt; containing the relative weights of each face vertex contribution.</returns>
        public IList<double> GetVertexWeights() { return _weights; }

        /// <summary>
        /// Computes the area, normal, and centroid of an AnalysisFace using the topology defined by
        /// its vertex list and AnalysisMesh reference (if it has one).  Provides an option for changing 
        /// the orientation of the normal.
        /// </summary>
        /// <param name="rightHandRule">If true, all of the computed normals for this AnalysisFace will
        /// be negative to what the native right-hand rule would compute.  False (default) produces that
        /// result.</param>
        /// <exception cref="InvalidOperationException">If the vertex list is empty or has 1 or 2 vertices.</exception>
        public void ComputeProperties(bool rightHandRule = false)
        {
            // A null mesh throws in the loop below; one or two vertices give zero area in the
            // overload rather than an exception.
            if (_vertexList.Count == 0)
            {
                throw new InvalidOperationException("Cannot compute AnalysisFace properties without the vertex list.");
            }
            IList<Point3DVal> vertices = new List<Point3DVal>(_vertexList.Count);
            foreach (int vert in _vertexList)
            {
                // BodyPoints is indexed by the mesh vertex number held in the list, not by the
                // position in the face.
                vertices.Add(_mesh.BodyPoints[vert]);
            }
            ComputeProperties(vertices, rightHandRule);
        }
        /// <summary>
        /// Computes the area, normal, and centroid of an AnalysisFace using the given IEnumerable{Point3DVal}, ignoring 
        /// the contents of its current vertex list.  
        /// </summary>
        /// <param name="vertices">An IEnumerable{Point3DVal} containing the ordered vertices.</param>
        /// <param name="rightHandRule">If true, the normal of the computed face properties will be computed as
        /// negative to what the right-hand rule would suggest (i.e., if the normal should face away from the 
        /// centroid of the face, as one would expect with a convex hull, then this normal will face into the face).
        /// False (default) produces a normal in that orientation.</param>
        public void ComputeProperties(IEnumerable<Point3DVal> vertices, bool rightHandRule = false)
        {
            TrapezoidalIntegrator intgX = new TrapezoidalIntegrator();
            TrapezoidalIntegrator intgY = new TrapezoidalIntegrator();
            TrapezoidalIntegrator intgZ = new TrapezoidalIntegrator();
            // The integrators start from the last vertex so the first Step closes the polygon with
            // the edge from the last vertex back to the first; an empty sequence throws here from
            // Last().
            Point3DVal lastVert = vertices.Last();
            intgX.Reset(lastVert.X, lastVert.Y);
            intgY.Reset(lastVert.Y, lastVert.Z);
            intgZ.Reset(lastVert.Z, lastVert.X);
            Vector3DVal moments;
            foreach (Point3DVal vert in vertices)
            {
                intgX.Step(vert.X, vert.Y);
                intgY.Step(vert.Y, vert.Z);
                intgZ.Step(vert.Z, vert.X);
            }
            // Each integrator measures the area projected on one coordinate plane, so the three
            // areas form a vector whose length is the face area and whose direction is the normal.
            // For a unit square in the XY plane listed counter-clockwise, intgX gives area 1 and
            // the others 0, so moments is (0, 0, 1) and the area is 1.
            moments = new Vector3DVal(intgY.Area, intgZ.Area, intgX.Area);
            _area = moments.Length;
            // A degenerate face, with collinear or repeated points, has no usable normal; the
            // normal then keeps its previous value and the centroid is reset to the origin.
            if (_area > MathUtil.EffZero)
            {
                _normal = (rightHandRule) ? (moments / (-1.0 * _area)) : (moments / _area);
                // Each centroid coordinate comes from the projection with the larger projected
                // area among the two planes that contain that axis, which avoids dividing by a
                // near-zero area. When the normal lies along the axis itself, every vertex shares
                // that coordinate, so the last vertex gives it exactly.
                _centroid = new Point3DVal(Math.Abs(Math.Abs(_normal.X) - 1.0) < MathUtil.EffZero ?
                      lastVert.X : Math.Abs(_normal.Z) > Math.Abs(_normal.Y) ? intgX.MomentY / intgX.Area :
                      intgZ.MomentX / intgZ.Area,
                      Math.Abs(Math.Abs(_normal.Y) - 1.0) < MathUtil.EffZero ? lastVert.Y :
                      Math.Abs(_normal.X) > Math.Abs(_normal.Z) ? intgY.MomentY / intgY.Area :
                      intgX.MomentX / intgX.Area,
                      Math.Abs(Math.Abs(_normal.Z) - 1.0) < MathUtil.EffZero ? lastVert.Z :
                      Math.Abs(_normal.Y) > Math.Abs(_normal.X) ? intgZ.MomentY / intgZ.Area :
                      intgY.MomentX / intgY.Area);
            }
            else
            {
                _centroid = new Point3DVal();
            }
            // The moment arm must be recomputed after both the centroid and the normal change,
            // because the property setters only update it for one value at a time.
            _momentArm = new Vector3DVal(_centroid) * _normal;
            intgX = null;
            intgY = null;
            intgZ = null;
        }

        /// <summary>
        /// Computes the vertex weights for each of the vertices of this AnalysisFace.  The vertex weights
        /// are, essentially, an estimate of the relative area per vertex, computed from the topology using
        /// the centroid and face area.
        /// </summary>
        public void ComputeVertexWeights()
        {
            // A face with no mesh has no classification data, so its weights are left as they
            // were.
            if(_mesh == null)
            {
                return;
            }
            _weights.Clear();
            int lower, upper, middle;
            bool hasdry = false;
            Vector3DVal lowerCentroidVector;    // Vector from lower to last current centroid.
            int i;
            FluidParticleState fps;
            // With zero area no vertex can carry area. One zero weight is still added per wet
            // vertex, so the weight list keeps its usual length and order.
            if(MathUtil.IsZero(Area))
            {
                // Then this is a face with repeated vertices - just give them all 0 weight.
                for (i = 0; i < VertexList.Count; i++)
                {
                    fps = _mesh.AnalysisData[_vertexList[i]];
                    if (fps.Classification != AnalysisClassification.Dry)
                    {
                        _weights.Add(0.0);
                    }
                }
                return;
            }
            lower = -1;
            upper = -1;
            middle = -1;
            // We extend the trailing edge in order to average the weights of both of those vertices when adding the
            // weights back onto the vertices at the end.
            for (i = 0; i < _vertexList.Count; i++)
            {
                // In C# the remainder of a negative number is negative, so for i = 0 this gives -1
                // and the correction below wraps it to the last index.
                int j = (i - 1) % _vertexList.Count;
                if (j < 0)
                {
                    j += _vertexList.Count;
                }
                fps = _mesh.AnalysisData[_vertexList[j]];
                if (fps.Classification == AnalysisClassification.Dry)
                {
                    hasdry = true;
                    continue;
                }
                fps = _mesh.AnalysisData[_vertexList[i]];
                if (fps.Classification != AnalysisClassification.Dry)
                {
                    lower = j;
                    upper = i;
                    break;
                }
            }
            // If no two adjacent vertices are both wet, no weights are produced and the list stays
            // empty.
            if (lower < 0)
            {
                return;
            }
            middle = upper;
            // The walk starts at the midpoint of the edge before the starting vertex, so each
            // weight covers the area between the two edge midpoints on either side of its vertex.
            lowerCentroidVector = Point3DVal.Blend(_mesh.BodyPoints[_vertexList[upper]], 
                _mesh.BodyPoints[_vertexList[lower]], 0.5) - _centroid;
            for (i = 0; i < _vertexList.Count; i++)
            {
                Vector3DVal upperCentroidVector =
                  _mesh.BodyPoints[_vertexList[upper]] - _centroid;  // Vector from upper to last current centroid.
                // Each cross product is twice the triangle area formed with the centroid. That is
                // why the sum of the two halves is multiplied by 0.5 below.
                double weight = (lowerCentroidVector * upperCentroidVector).Length;  // Trapezoidal area.
                lowerCentroidVector = upperCentroidVector;
                lower = upper;
                // Dry vertices are skipped, so the next midpoint lies on the chord to the next wet
                // vertex and a dry vertex's area goes to its wet neighbours.
                do
                {
                    upper = (upper + 1) % _vertexList.Count;
                    fps = _mesh.AnalysisData[_vertexList[upper]];
                } while (fps.Classification == AnalysisClassification.Dry);
                upperCentroidVector = Point3DVal.Blend(_mesh.BodyPoints[_vertexList[upper]],
                  _mesh.BodyPoints[_vertexList[lower]], 0.5) - _centroid;
                weight += (lowerCentroidVector * upperCentroidVector).Length;
                // Weights are added in wet-vertex order starting after the first wet pair, so a
                // weight's index matches the wet vertices in that walk order, not VertexList.
                _weights.Add(0.5 * weight);
                lowerCentroidVector = upperCentroidVector;
                lower = upper;
                // The walk ends once it returns to the starting vertex, giving one weight per wet
                // vertex. If every vertex were dry the do loop would never end, but the early
                // return above ensures at least two wet vertices.
                if (upper == middle)
                {
                    if (hasdry)
                    {
                        // We need to shift the weights so that the area associated with the dry point is back at that vertex,
                        // not the remaining vertex.
                        double w = _weights.Last();
                        _weights.RemoveAt(_weights.Count - 1);
                        _weights.Insert(0, w);
                    }
                    return;
                }
            }
        }

        #endregion Waf Analysis Support

        private AnalysisMesh _mesh;
        private List<int> _vertexList;
        private List<double> _weights;
        private List<int> _edgeList;
        private int _topologicalFace;
        private double _area;
        private Vector3DVal _normal;
        private Point3DVal _centroid;
        private Vector3DVal _momentArm;
        private AnalysisClassification _classification;
    }
}
