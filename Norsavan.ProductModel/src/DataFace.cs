/*
 * A mesh face that also carries a Record of per-face data and tracks whether its centroid and
 * normal were supplied or left at defaults. Its vertex indices can be read, searched, copied and
 * overwritten in place, but their count never changes: Add, Insert, Remove, RemoveAt and Clear all
 * throw NotSupportedException. Constructors either pre-fill a given number of zero indices for
 * later assignment through the indexer or take an existing vertex list.
 */
using System.Collections.Generic;
using FenleLio.Framework;
using FenleLio.Geometry;

namespace Norsavan.ProductModel
{
    /// <summary>
    /// An ordered set of exterior vertices directed by the normal  with computed centroid
    /// with data, which can be the area for each component in the
    /// region and the corresponding $C_{wind}$ and $C_{pressure}$
    /// </summary>
    public class DataFace<TRecord> : MeshFace
        where TRecord : class, IPersistable
    {
        #region Constructors

        /// <summary>
        /// Takes the vertex list from the base constructor and sets up an empty record.
        /// </summary>
        public DataFace() : base()
        {
            this._vertexCount = 0;
            this._hasCentroid = false;
            this._hasNormal = false;
            this._channelCount = 0;
            this._data = new Record<TRecord>();
        }

        /// <summary>
        /// Fills the list with vertexCount zeros, so each slot can be assigned through the indexer
        /// and Count equals vertexCount from the start.
        /// </summary>
        public DataFace(int vertexCount) : base()
        {
            this._vertexCount = vertexCount;
            this._vertexList = new List<int>(this._vertexCount);
            for (int i = 0; i < vertexCount; i++)
            {
                this._vertexList.Add(0);
            }

            this._hasCentroid = false;
            this._hasNormal = false;
            this._channelCount = 0;
            this._data = new Record<TRecord>();
        }

        /// <summary>
        /// The data is wrapped in a new Record, but the channel count stays 0 here; only the two
        /// vertex-list constructors set it from data.Count.
        /// </summary>
        public DataFace(int vertexCount, Record<TRecord> data) : base()
        {
            this._vertexCount = vertexCount;
            this._vertexList = new List<int>(vertexCount);
            for (int i = 0; i < vertexCount; i++)
            {
                this._vertexList.Add(0);
            }

            this._hasCentroid = false;
            this._hasNormal = false;
            this._channelCount = 0;
            this._data = new Record<TRecord>(data);
        }
        /// <summary>
        /// Just a list of vertices.
        /// </summary>
        public DataFace(IList<int> vertices, Record<TRecord> data)
            : base(vertices, 0.0, new Vector3DVal(), new Point3DVal())
        {
            // The base gets area 0.0 and default normal and centroid, which is why both Has flags
            // are false.
            this._vertexCount = vertices.Count;
            this._hasCentroid = false;
            this._hasNormal = false;
            this._channelCount = data.Count;
            this._data = new Record<TRecord>(data);
        }

        /// <summary>
        /// List of vertices with pre-computed centroid and normal.
        /// </summary>
        public DataFace(IList<int> vertices, Point3DVal centroid, Vector3DVal normal, Record<TRecord> data)
            : base(vertices, 0.0, normal, centroid)
        {
            // The centroid and normal are passed to the base, so both flags are set to true.
            this._vertexCount = vertices.Count;
            this._hasCentroid = true;
            this._hasNormal = true;
            this._channelCount = data.Count;
            this._data = new Record<TRecord>(data);
        }
        #endregion

        #region Data
        public bool HasCentroid { get { return _hasCentroid; } }
        public bool HasNormal { get { return _hasNormal; } }

        public Record<TRecord> RecordData
        {
            get
            {
                return this._data;
            }
            set
            {
                // Setting wraps the value in a new Record, while getting returns the held
                // instance.
                this._data = new Record<TRecord>(value);
            }
        }
        #endregion

        #region IList<int> Members
        /// <summary>
        /// Returns the index of the specified item.
        /// </summary>
        /// <param name="item">The vertex index.</param>
        public int IndexOf(int item)
        {
            // Returns -1 when the vertex index is absent.
            return _vertexList.IndexOf(item);
        }

        public void Insert(int index, int item)
        {
            throw new System.NotSupportedException("The method or operation is not supported.");
        }
        public void RemoveAt(int index)
        {
            throw new System.NotSupportedException("The method or operation is not supported.");
        }

        /// <summary>
        /// Gets or sets the index of the vertex at the given index.
        /// </summary>
        public int this[int index]
        {
            get
            {
                return _vertexList[index];
            }
            set
            {
                // Replaces an index in place; an index outside 0..Count-1 throws, as with
                // List<int>.
                _vertexList[index] = value;
            }
        }
        #endregion


        #region ICollection<int> Members

        public void Add(int item)
        {
            throw new System.NotSupportedException("The method or operation is not supported.");
        }
        public void Clear()
        {
            throw new System.NotSupportedException("The method or operation is not supported.");
        }
        public bool Contains(int item)
        {
            return _vertexList.Contains(item);
        }
        public void CopyTo(int[] array, int arrayIndex)
        {
            _vertexList.CopyTo(array, arrayIndex);
        }
        public int Count
        {
            get { return _vertexList.Count; }
        }
        /// <summary>
        /// Reports read-only because the size is fixed, even though the indexer setter still
        /// writes.
        /// </summary>
        public bool IsReadOnly
        {
            get { return true; }
        }
        public bool Remove(int item)
        {
            throw new System.NotSupportedException("The method or operation is not supported.");
        }
        #endregion

        #region Data

        protected int _vertexCount;
        protected bool _hasCentroid;
        protected bool _hasNormal;
        /// <summary>
        /// Number of data channels, taken from the record's Count.
        /// </summary>
        protected int _channelCount;
        protected Record<TRecord> _data;
        #endregion
    }
}
