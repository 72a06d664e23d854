using System;
using System.Collections;
using System.Collections.Generic;

namespace FenleLio.Framework.Business
{
    /// <summary>
    /// A grid of items with any number of dimensions, stored in row-major order (the last index
    /// changes fastest).
    /// </summary>
    /// <typeparam name="T">The item type; ICloneable items are cloned from the fill value.</typeparam>
    public class TensorCollection<T> : PersistableBase, IEnumerable<T>
    {
        private int[] _dimensions;
        private List<T> _items;
        [NoAutoInitialize]
        private readonly object _syncRoot = new object();

        public TensorCollection()
        {
            _dimensions = new int[0];
            _items = new List<T>();
        }

        /// <summary>
        /// A grid of the given dimension lengths, each cell empty (the default of T).
        /// </summary>
        public TensorCollection(IList<int> dimensions)
            : this(dimensions, default(T))
        {
        }

        /// <summary>
        /// A grid of the given dimension lengths, each cell holding its own copy of fillValue.
        /// </summary>
        public TensorCollection(IList<int> dimensions, T fillValue)
        {
            _dimensions = new int[dimensions.Count];
            int size = 1;
            for (int i = 0; i < dimensions.Count; i++)
            {
                if (dimensions[i] < 1)
                    throw new ArgumentOutOfRangeException("dimensions", "Every dimension needs at least one entry.");
                _dimensions[i] = dimensions[i];
                size *= dimensions[i];
            }
            _items = new List<T>(size);
            for (int i = 0; i < size; i++)
                _items.Add(CopyOf(fillValue));
        }

        private static T CopyOf(T value)
        {
            ICloneable cloneable = value as ICloneable;
            return (cloneable != null) ? (T)cloneable.Clone() : value;
        }

        /// <summary>
        /// Lock this while reading a consistent view of the collection.
        /// </summary>
        public object SyncRoot
        {
            get { return _syncRoot; }
        }

        /// <summary>
        /// The number of dimensions.
        /// </summary>
        public int Dimensions
        {
            get { return _dimensions.Length; }
        }

        /// <summary>
        /// The number of items (the product of the dimension lengths).
        /// </summary>
        public int Size
        {
            get { return _items.Count; }
        }

        public int GetDimensionLength(int dimension)
        {
            return _dimensions[dimension];
        }

        /// <summary>
        /// When true, reading an empty (null) cell gives a new default item of T, which is not
        /// stored; otherwise the null is returned.
        /// </summary>
        public bool ReturnTemporaryDefaultForNullItem { get; set; }

        /// <summary>
        /// The item at the indices, or null when the cell is empty, whatever
        /// <see cref="ReturnTemporaryDefaultForNullItem"/> says.
        /// </summary>
        public T GetItemNullIfEmpty(params int[] indices)
        {
            return _items[GetLinearIndex(indices)];
        }

        public T this[IList<int> indices]
        {
            get
            {
                T item = _items[GetLinearIndex(indices)];
                if (item == null && ReturnTemporaryDefaultForNullItem)
                {
                    return Activator.CreateInstance<T>();
                }
                return item;
            }
            set
            {
                _items[GetLinearIndex(indices)] = value;
                RaiseNotifyPersistableStateChanged();
            }
        }

        public T this[params int[] indices]
        {
            get { return this[(IList<int>)indices]; }
            set { this[(IList<int>)indices] = value; }
        }

        /// <summary>
        /// The position of an item in storage order; each index must be inside its dimension.
        /// </summary>
        public int GetLinearIndex(IList<int> indices)
        {
            if (indices.Count != _dimensions.Length)
                throw new ArgumentException(string.Format("Expected {0} indices, got {1}.", _dimensions.Length, indices.Count));
            int linear = 0;
            for (int i = 0; i < _dimensions.Length; i++)
            {
                if (indices[i] < 0 || indices[i] >= _dimensions[i])
                    throw new IndexOutOfRangeException(string.Format("Index {0} of dimension {1} is outside 0..{2}.", indices[i], i, _dimensions[i] - 1));
                linear = linear * _dimensions[i] + indices[i];
            }
            return linear;
        }

        /// <summary>
        /// The indices of the item at a storage position; the inverse of GetLinearIndex.
        /// </summary>
        public IList<int> GetIndices(int linearIndex)
        {
            if (linearIndex < 0 || linearIndex >= _items.Count)
                throw new ArgumentOutOfRangeException("linearIndex");
            int[] indices = new int[_dimensions.Length];
            for (int i = _dimensions.Length - 1; i >= 0; i--)
            {
                indices[i] = linearIndex % _dimensions[i];
                linearIndex /= _dimensions[i];
            }
            return indices;
        }

        /// <summary>
        /// The sub-grid the ranges select, one range per dimension. Dimensions whose range holds a
        /// single index are dropped, so selecting one index everywhere gives a collection of one
        /// item and no dimensions. The items are shared, not copied.
        /// </summary>
        public TensorCollection<T> Slice(IList<IndexRange> ranges)
        {
            if (ranges.Count != _dimensions.Length)
                throw new ArgumentException(string.Format("Expected {0} ranges, got {1}.", _dimensions.Length, ranges.Count));

            List<int> lengths = new List<int>();
            foreach (IndexRange range in ranges)
            {
                if (range.Range > 1)
                    lengths.Add(range.Range);
            }

            TensorCollection<T> result = new TensorCollection<T>();
            result._dimensions = lengths.ToArray();

            int[] indices = new int[_dimensions.Length];
            for (int i = 0; i < indices.Length; i++)
                indices[i] = ranges[i].LowerBound;
            while (true)
            {
                result._items.Add(this[(IList<int>)indices]);

                // Advance the last index first, so the slice keeps storage order.
                int d = indices.Length - 1;
                while (d >= 0)
                {
                    if (indices[d] < ranges[d].UpperBound)
                    {
                        indices[d]++;
                        break;
                    }
                    indices[d] = ranges[d].LowerBound;
                    d--;
                }
                if (d < 0)
                    break;
            }
            return result;
        }

        #region IEnumerable<T>

        public IEnumerator<T> GetEnumerator()
        {
            return _items.GetEnumerator();
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return _items.GetEnumerator();
        }

        #endregion

        #region IFenleLioSerializable

        public override void SerializeSimpleTypeMembers(IFenleLioSimpleTypeWriter writer)
        {
            base.SerializeSimpleTypeMembers(writer);
            writer.WriteValueCollection("Dimensions", _dimensions);
            if (!typeof(IFenleLioSerializable).IsAssignableFrom(typeof(T)))
                writer.WriteValueCollection<T>("Values", _items);
        }

        public override void DeserializeSimpleTypeMembers(IFenleLioSimpleTypeReader reader)
        {
            base.DeserializeSimpleTypeMembers(reader);
            List<int> dimensions = new List<int>();
            if (reader.ReadValueCollection("Dimensions", dimensions))
                _dimensions = dimensions.ToArray();
            if (!typeof(IFenleLioSerializable).IsAssignableFrom(typeof(T)))
            {
                List<T> items = new List<T>();
                if (reader.ReadValueCollection<T>("Values", items))
                    _items = items;
            }
        }

        public override void SerializeCompoundTypeMembers(IFenleLioCompoundTypeWriter writer)
        {
            base.SerializeCompoundTypeMembers(writer);
            if (typeof(IFenleLioSerializable).IsAssignableFrom(typeof(T)))
            {
                List<IFenleLioSerializable> items = new List<IFenleLioSerializable>();
                foreach (T item in _items)
                    items.Add((IFenleLioSerializable)item);
                SerializationHelper.WriteGenericCollection(writer, "Values", items);
            }
        }

        public override void DeserializeCompoundTypeMembers(IFenleLioCompoundTypeReader reader)
        {
            base.DeserializeCompoundTypeMembers(reader);
            if (typeof(IFenleLioSerializable).IsAssignableFrom(typeof(T)))
            {
                List<IFenleLioSerializable> items = new List<IFenleLioSerializable>();
                if (SerializationHelper.ReadGenericCollection(reader, "Values", items))
                {
                    _items = new List<T>();
                    foreach (IFenleLioSerializable item in items)
                        _items.Add((T)item);
                }
            }
        }

        #endregion
    }
}
