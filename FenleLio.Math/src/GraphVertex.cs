/*
 * Holds a named vertex with a data payload, a weight, and a Guid that each constructor generates
 * anew. That Guid decides identity: Equals needs name, data, weight and Id to all match, and
 * CompareTo orders by Id alone.
 */
using System;

namespace FenleLio.Math
{
    public class GraphVertex<TData> : IEquatable<GraphVertex<TData>>, IComparable<GraphVertex<TData>>
    {
        private string _name;
        private TData _data;
        private double _weight;
        private Guid _guid;

        // Name, data and weight must be assigned for new vertex, GUID is auto-assigned and read-only
        public GraphVertex(string name, TData data)
        {
            // Empty names are rejected as well as null ones. Equals later calls _name.Equals,
            // which needs a non-null name.
            if (string.IsNullOrEmpty(name))
                throw new ArgumentException("The vertex must have a name");
            _name = name;
            _data = data;
            _weight = 0.0;
            _guid = Guid.NewGuid();
        }

        public GraphVertex(string name, TData data, double weight)
        {
            if (string.IsNullOrEmpty(name))
                throw new ArgumentException("The vertex must have a name");
            _name = name;
            _data = data;
            _weight = weight;
            _guid = Guid.NewGuid();
        }

        // Copy constructor.  GUID doesn't apply (not copied)
        public GraphVertex(GraphVertex<TData> other)
        {
            if (other == null)
                throw new ArgumentNullException("Other can not be null");
            _name = other.Name;
            _data = other.Data;
            _weight = other.Weight;
            // Because Equals also checks Id, the copy never equals its source, even when name,
            // data and weight match.
            _guid = Guid.NewGuid();
        }

        public string Name
        {
            get { return _name; }
        }

        public double Weight
        {
            get { return _weight; }
        }

        public Guid Id
        {
            get { return _guid; }
        }
        public TData Data
        {
            get { return _data; }
        }

        public bool Equals(GraphVertex<TData> other)
        {
            // A null argument throws instead of returning false.
            if (other == null)
                throw new ArgumentNullException("Other can not be null");
            // object.Equals treats two null payloads as equal and does not throw when only one
            // side is null.
            if(_name.Equals(other.Name) && object.Equals(_data, other.Data) && _weight.Equals(other.Weight))
            {
                return _guid.Equals(other.Id);
            }

            return false;
        }

        public int CompareTo(GraphVertex<TData> other)
        {
            if (other == null)
                return 1;
            // Ordering uses only the Guid, so it ignores name and weight. The order stays stable
            // for existing vertices, and any vertex sorts after null.
            return _guid.CompareTo(other.Id);
        }

        public override string ToString()
        {
            return _name;
        }

    }
}
