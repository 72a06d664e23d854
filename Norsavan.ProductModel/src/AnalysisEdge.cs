/*
 * Represents one mesh edge between two vertex indices, stored in ascending order with a flag
 * recording whether the caller gave them high first, plus the face that created it and,
 * optionally, a second face sharing it. The constructor normalizes the pair so EdgeComparison can
 * order edges by low then high vertex, and Consolidate merges a matching edge's face in as the
 * other face. GetOrderedVertices rebuilds the direction each face sees: the given direction for
 * Face and its reverse for OtherFace. An index of -1 means unset.
 */
using System;

namespace Norsavan.ProductModel
{
    public class AnalysisEdge
    {
        int _vertex1;
        int _vertex2;
        int _face;
        int _otherFace;
        int _auxVertex;
        bool _reverseOrder;
        AnalysisClassification _classification;

        public AnalysisEdge()
        {
            // -1 marks each index as unset; HasOtherFace relies on this for _otherFace.
            _vertex1 = _vertex2 = _auxVertex = -1;
            _face = _otherFace = -1;
            _reverseOrder = false;
        }

        public AnalysisEdge(AnalysisEdge src)
        {
            _vertex1 = src._vertex1;
            _vertex2 = src._vertex2;
            _face = src._face;
            _otherFace = src._otherFace;
            _auxVertex = src._auxVertex;
            _reverseOrder = src._reverseOrder;
        }

        /// <summary>
        /// Same vertices and faces with ReverseOrder flipped, so GetOrderedVertices yields the
        /// opposite direction for each face; a stored 7 then 3 for Face becomes 3 then 7.
        /// </summary>
        internal AnalysisEdge GetMirroredEdgeForCopiedAnalysisEdge()
        {
            return new AnalysisEdge()
            {
                _vertex1 = this._vertex1,
                _vertex2 = this._vertex2,
                _face = this._face,
                _otherFace = this._otherFace,
                _auxVertex = this._auxVertex,
                _reverseOrder = !this._reverseOrder
            };
        }

        public AnalysisEdge(int vertex1, int vertex2, int face)
        {
            // Equal vertices leave no low/high pair to order, so they are rejected. Example: (7,
            // 3, face 2) stores low 3 and high 7 and sets ReverseOrder because the first argument
            // was not the low one.
            if (vertex1 == vertex2) throw new ArgumentException("Verticies must be distinct");
            _vertex1 = Math.Min(vertex1, vertex2);
            _vertex2 = Math.Max(vertex1, vertex2);
            _face = face;
            _auxVertex = -1;
            _otherFace = -1;
            if (vertex1 != _vertex1)
            {
                _reverseOrder = true;
            }
            else
            {
                _reverseOrder = false;
            }
        }

        public AnalysisClassification Classification
        {
            get { return _classification; }
            set { _classification = value; }
        }

        public int LowVertex
        {
            get { return _vertex1; }
        }

        public int HighVertex
        {
            get { return _vertex2; }
        }

        public int Face
        {
            get { return _face; }
        }

        public int OtherFace
        {
            get { return _otherFace; }
        }

        public bool HasOtherFace
        {
            get { return _otherFace != -1; }
        }

        public int AuxVertex
        {
            get { return _auxVertex; }
            set { _auxVertex = value; }
        }

        public bool ReverseOrder
        {
            get { return _reverseOrder; }
        }

        public void GetOrderedVertices(int context, out int firstIndex, out int secondIndex)
        {
            // For Face the given direction is restored: with (7, 3, 2), context 2 returns 7 then
            // 3. For OtherFace the direction is reversed, giving 3 then 7. Any other context, or
            // OtherFace while it is -1, throws.
            if (context == Face)
            {
                if (ReverseOrder == true)
                {
                    firstIndex = HighVertex;
                    secondIndex = LowVertex;
                }
                else
                {
                    firstIndex = LowVertex;
                    secondIndex = HighVertex;
                }
            }
            else if (context == OtherFace && OtherFace != -1)
            {
                if (ReverseOrder == true)
                {
                    firstIndex = LowVertex;
                    secondIndex = HighVertex;
                }
                else
                {
                    firstIndex = HighVertex;
                    secondIndex = LowVertex;
                }
            }
            else
            {
                throw new ArgumentException("Parameter must be one of the faces associated with this edge", "context");
            }
        }

        /// <summary>
        /// Orders by LowVertex, then HighVertex, returning -1, 1 or 0; faces and ReverseOrder are
        /// ignored, so two edges over the same vertex pair compare equal whichever direction or
        /// face they came from.
        /// </summary>
        public static int EdgeComparison(AnalysisEdge edge1, AnalysisEdge edge2)
        {
            if (edge1.LowVertex < edge2.LowVertex)
            {
                return (-1);
            }
            else if (edge1.LowVertex > edge2.LowVertex)
            {
                return (1);
            }
            else if (edge1.LowVertex == edge2.LowVertex)
            {
                if (edge1.HighVertex < edge2.HighVertex)
                {
                    return (-1);
                }
                else if (edge1.HighVertex > edge2.HighVertex)
                {
                    return (1);
                }
            }
            return (0); //edge1 == edge2
        }

        /// <summary>
        /// Add the face information from another edge.  Edges must reference the same
        /// vertices.  This edge must not have an other face defined.  Edge ordering is
        /// not affected.
        /// 
        /// It is an error to give an edge with another face defined.  This indicates self
        /// intersecting or otherwise illegal mesh.
        /// </summary>
        /// <exception cref="ArgumentException">The edges do not reference the same vertices or otherEdge
        /// contains third face use.</exception>
        public void Consolidate(AnalysisEdge otherEdge)
        {
            if (otherEdge.LowVertex != LowVertex || otherEdge.HighVertex != HighVertex)
                throw new ArgumentException("OtherEdge does not reference the same vertices.");

            // At most two faces may share an edge: the check fails if this edge already has an
            // other face or if the incoming edge carries one, which would make three.
            if (_otherFace != -1 || otherEdge.HasOtherFace)
                throw new ArgumentException("Attempt to assign 3rd face use to AnalysisEdge (eg. self-intersecting mesh)");

            // Only the other edge's Face is taken; its ReverseOrder is not consulted, because the
            // direction for OtherFace is derived as the reverse of this edge's own.
            _otherFace = otherEdge.Face;
        }
    }
}
