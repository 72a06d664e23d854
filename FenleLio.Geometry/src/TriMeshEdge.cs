namespace FenleLio.Geometry
{
    /// <summary>
    /// Represents a directed half-edge in the V3 winged-edge triangle mesh data structure.
    /// </summary>
    /// <preliminary/>
    public struct TriMeshEdge
    {
        // the vertex at the head of this half-edge - negative means unused.
        private int _headVertex;

        // the vertex at the tail of this half-edge - negative means unused.
        private int _tailVertex;

        // the adjacent edge in the face to the right - negative means no more.
        private int _nextEdge;

        // the adjacent edge in the face to the left = negative means no more.
        private int _prevEdge;

        // the face this half-edge wraps around, negative means this is a boundary edge.
        private int _face;

        // the opposite edge - negative means this is an open edge.
        private int _oppositeEdge;

        /// <summary>
        /// Represents an entirely unused TriMeshEdge (all references are &lt; 0/ negative)
        /// </summary>
        internal static TriMeshEdge Empty
        {
            // All six indices are -1, so IsUnused and IsBoundary are both true.
            get { return new TriMeshEdge(-1, -1, -1, -1, -1, -1); }
        }

        /// <summary>
        /// Copy a TriMeshEdge, setting the opposite edge.
        /// </summary>
        /// <param name="original">the edge to copy</param>
        /// <param name="oppositeEdgeIndex">the new opposite edge</param>
        /// <returns>the new triangle edge</returns>
        internal static TriMeshEdge SetOppositeEdge(TriMeshEdge original, int oppositeEdgeIndex)
        {
            // The struct is immutable, so changing the opposite link means building a new value
            // and storing it back into the mesh array.
            return new TriMeshEdge(original.HeadVertex, original.TailVertex, original.NextEdge, original.PrevEdge, original.Face, oppositeEdgeIndex);
        }

        /// <summary>
        /// Copy a triangle edge, unsetting the opposite edge.
        /// </summary>
        /// <param name="original">the edge to copy</param>
        /// <returns>the new triangle edge.</returns>
        internal static TriMeshEdge UnsetOppositeEdge(TriMeshEdge original)
        {
            return new TriMeshEdge(original.HeadVertex, original.TailVertex, original.NextEdge, original._prevEdge, original.Face, -1);
        }

        /// <summary>
        /// Opposite defaults to -1, so new edges start as boundary edges until they are paired.
        /// </summary>
        internal TriMeshEdge(int headVertex, int tailVertex, int nextEdge, int prevEdge, int face, int oppositeEdge = -1)
        {
            _headVertex = headVertex;
            _tailVertex = tailVertex;
            _nextEdge = nextEdge;
            _prevEdge = prevEdge;
            _face = face;
            _oppositeEdge = oppositeEdge;
        }

        /// <summary>
        /// Gets the index of the head vertex.
        /// </summary>
        public int HeadVertex
        {
            get { return _headVertex; }
        }

        /// <summary>
        /// Gets the index of the tail vertex.
        /// </summary>
        public int TailVertex
        {
            get
            {
                return _tailVertex;
            }
        }

        /// <summary>
        /// Gets the index of the (CCW) next edge (i.e. same head).
        /// </summary>
        public int NextEdge
        {
            get
            {
                return _nextEdge;
            }
        }

        /// <summary>
        /// Gets the index of the (CCW) next edge (i.e. same tail).
        /// </summary>
        public int PrevEdge
        {
            get
            {
                return _prevEdge;
            }
        }

        /// <summary>
        /// Gets the index of the face this edge encloses.
        /// </summary>
        public int Face
        {
            get
            {
                return _face;
            }
        }

        /// <summary>
        /// Gets the index of the edge opposite this one.
        /// </summary>
        public int OppositeEdge
        {
            get
            {
                return _oppositeEdge;
            }
        }

        /// <summary>
        /// Gets whether this edge is unused.
        /// </summary>
        public bool IsUnused
        {
            // Only the head vertex is checked; an edge counts as used as soon as it has a head.
            get { return (_headVertex < 0); }
        }

        /// <summary>
        /// Gets whether this edge is a boundary (no opposite edge).
        /// </summary>
        public bool IsBoundary
        {
            // Uses the opposite link rather than the face index, so an edge with a face but no
            // partner still counts as a boundary.
            get { return (_oppositeEdge < 0); }
        }
    }
}
