using System;
using System.Linq;
using FenleLio.Framework;
using FenleLio.Geometry;
using FenleLio.Math;
using FenleLio.ProductModel;

namespace Norsavan.ProductModel
{
    /// <summary>
    /// Represents an edge owned by an AnalysisContour
    /// </summary>
    public class AnalysisContourEdge
    {
        /// <summary>
        /// Creates a default instance of an AnalysisContourEdge
        /// </summary>
        public AnalysisContourEdge()
        {
            // Minus one marks an unset vertex index; the two-argument constructor never stores a
            // negative low or high vertex.
            _vertex1 = _vertex2 = _auxVertex = -1;
            _reverseOrder = false;
            _normal = default(Vector3DVal);
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="AnalysisContourEdge"/> class.
        /// </summary>
        /// <remarks>
        /// The vertices are identified as low and high values so that the line segment can be 
        /// directionalized independently of how the vertices are observed to have been passed to
        /// this constructor.
        /// </remarks>
        /// <param name="vertex1">The vertex1.</param>
        /// <param name="vertex2">The vertex2.</param>
        /// <param name="normal">The normal.</param>
        public AnalysisContourEdge(int vertex1, int vertex2, Vector3DVal normal)
        {
            if (vertex1 == vertex2)
            {
                throw new ArgumentException("Verticies must be distinct");
            }

            if (vertex1 < 0 || vertex2 < 0)
            {
                throw new ArgumentException("Vertex indices must be greater than or equal to zero.");
            }

            // Vertices are stored in ascending order, so two edges over the same vertex pair
            // compare equal in EdgeComparison whatever order they were passed in.
            _vertex1 = Math.Min(vertex1, vertex2);
            _vertex2 = Math.Max(vertex1, vertex2);
            _auxVertex = -1;

            // ReverseOrder keeps the caller's direction: it is true only when the first argument
            // was the higher index, e.g. (7, 3) stores low 3, high 7 and sets it.
            if (vertex1 != _vertex1)
            {
                _reverseOrder = true;
            }
            else
            {
                _reverseOrder = false;
            }

            _normal = normal;
        }

        /// <summary>
        /// Gets or sets the classification of the edge within its local environment (the owning face).
        /// </summary>
        /// <value>The classification of the field within its local environment.</value>
        public AnalysisClassification Classification
        {
            get { return this._classification; }
            set { this._classification = value; }
        }

        /// <summary>
        /// The index of the low vertex (having the lower index value) of the edge within the AnalysisMesh.
        /// </summary>
        /// <value>The low vertex.</value>
        public int LowVertex
        {
            get { return _vertex1; }
        }

        /// <summary>
        /// The index of the high vertex (having the higher index value) of the edge within the AnalysisMesh.
        /// </summary>
        /// <value>The high vertex.</value>
        public int HighVertex
        {
            get { return _vertex2; }
        }

        /// <summary>
        /// The index of the auxiliary vertex for edges classified as Mixed (edges having one vertex 
        /// each above and below the analysis environment).
        /// </summary>
        /// <value>The index of the aux vertex.</value>
        public int AuxVertex
        {
            get { return _auxVertex; }
            set
            {
                // Only a Mixed edge may hold an auxiliary vertex; a negative value can always be
                // written, so -1 clears it whatever the classification.
                if (value >= 0 && this.Classification != AnalysisClassification.Mixed)
                {
                    throw new InvalidOperationException("Cannot set auxiliary vertex on AnalysisContourEdge that is not classified as Mixed.");
                }
                else
                {
                    _auxVertex = value;
                }
            }
        }

        /// <summary>
        /// Indicates whether the order of the vertices as defined by the analysis model for this edge needs
        /// to be reversed in defining the AnalysisContour owning this edge.
        /// </summary>
        /// <value><c>true</c> if [reverse order]; otherwise, <c>false</c>.</value>
        public bool ReverseOrder
        {
            get { return _reverseOrder; }
        }

        /// <summary>
        /// The normal associated with the AnalysisMesh face that generated this AnalysisContourEdge
        /// </summary>
        /// <value>The normal.</value>
        public Vector3DVal Normal
        {
            get { return _normal; }
        }

        #region STATIC_METHODS

        /// <summary>
        /// Compares two edges by their low vertex, then by their high vertex.
        /// </summary>
        /// <param name="edge1">The edge1.</param>
        /// <param name="edge2">The edge2.</param>
        /// <returns>The int.</returns>
        public static int EdgeComparison(AnalysisContourEdge edge1, AnalysisContourEdge edge2)
        {
            // The order is undefined for null, so a null edge throws instead of sorting first or
            // last.
            if (edge1 == null || edge2 == null)
            {
                throw new ArgumentNullException("Null argument passed into EdgeComparison");
            }

            // Edges sort by low vertex and then by high vertex, so (2,9) comes before (3,4) and
            // (3,4) before (3,5).
            if (edge1.LowVertex < edge2.LowVertex)
            {
                return -1;
            }

            if (edge1.LowVertex > edge2.LowVertex)
            {
                return 1;
            }

            if (edge1.LowVertex == edge2.LowVertex)
            {
                if (edge1.HighVertex < edge2.HighVertex)
                {
                    return -1;
                }

                if (edge1.HighVertex > edge2.HighVertex)
                {
                    return 1;
                }
            }

            // Zero means both edges join the same vertex pair, whatever their direction or normal.
            return 0;
        }

        #endregion // STATIC_METHODS

        #region PRIVATE_MEMBERS

        private int _vertex1;
        private int _vertex2;
        private int _auxVertex;
        private bool _reverseOrder;
        private Vector3DVal _normal;
        private AnalysisClassification _classification;

        #endregion // PRIVATE_MEMBERS
    } // end class AnalysisContourEdge
}
