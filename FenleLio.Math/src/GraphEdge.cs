/*
 * Represents a directed edge between two GraphVertex objects, with a weight that defaults to 0.0.
 * Endpoints and weight are fixed at construction. Equality, hashing and ToString all combine both
 * endpoints with the weight.
 */
using System;

namespace FenleLio.Math
{
    public class GraphEdge<TData> : IEquatable<GraphEdge<TData>>
    {
        private GraphVertex<TData> _fromVertex;
        private GraphVertex<TData> _toVertex;
        private double _weight;

        public GraphEdge(GraphEdge<TData> edge)
        {
            _fromVertex = edge.FromVertex;
            _toVertex = edge.ToVertex;
            _weight = edge.Weight;
        }
        public GraphEdge(GraphVertex<TData> fromVertex, GraphVertex<TData> toVertex)
        {
            _fromVertex = fromVertex;
            _toVertex = toVertex;
            _weight = 0.0;
        }
        public GraphEdge(GraphVertex<TData> fromVertex, GraphVertex<TData> toVertex, double weight)
        {
            _fromVertex = fromVertex;
            _toVertex = toVertex;
            _weight = weight;
        }

        public override string ToString()
        {
            return _fromVertex.Id + "=>" + _toVertex.Id + ":" + _weight;
        }

        public override int GetHashCode()
        {
            // XOR gives the same hash when the from and to vertices are swapped. Equals still
            // tells the two directions apart.
            return _fromVertex.GetHashCode() ^ _toVertex.GetHashCode() ^ _weight.GetHashCode();
        }

        public GraphVertex<TData> FromVertex
        {
            get { return _fromVertex; }
        }

        public GraphVertex<TData> ToVertex
        {
            get { return _toVertex; }
        }

        public double Weight
        {
            get { return _weight; }
        }

        public bool Equals(GraphEdge<TData> other)
        {
            // A null argument throws ArgumentNullException instead of returning false.
            if (other == null)
                throw new ArgumentNullException("Other can not be null");
            // Endpoints are compared with GraphVertex.Equals, which also requires the same Id. An
            // edge to a copied vertex is therefore never equal to one that uses the source vertex.
            return _fromVertex.Equals(other.FromVertex) && _toVertex.Equals(other.ToVertex) && _weight.Equals(other.Weight);
        }

    }
}
