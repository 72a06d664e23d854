using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using FenleLio.Framework;

namespace FenleLio.Math.Blossoming
{
    /// <summary>
    /// A TriArray is a multi-dimensional triangular array.    Its dimension and degree describe its overall shape and the number of 
    /// elements it can contain. Its dimension defines the number of indices for any one element.  For instance a 2 dimensional TriArray
    /// can contain elements indexed by [i, j], where 0 &lt;= i + j &lt;= degree.  Conversely, a 1-dimensional TriArray is essentially a
    /// normal array.
    /// 
    /// Internally, this structure maintains a single array of the elements in contiguous memory; but accesses it through an index mapping
    /// algorithm that computes the location of the element corresponding to a particlar index (which is essentially the coordinates
    /// of the element in the array).
    /// </summary>
    /// <typeparam name="T">The type of the elements in the TriArray.  If supplied as
    /// a reference type or struct, then each element is initialized with a new object of that type.
    /// If the type of T is supplied as a type implementing IClonable, then each element is initialized with
    /// a clone of that object, </typeparam>
    public class TriArray<T> : LightWeightPersistableBase, IEnumerable<T> where T : new()
    {
        int _dimension;
        int _degree;
        /// <summary>
        /// _array.Length always equals _indexMap.Count, since AllocateArrays rebuilds both
        /// together. Position i holds the element of the i-th multi-index in ascending order.
        /// </summary>
        T[] _array;

        /// <summary>
        /// This is a mapping from the index to the target array position (just an int).
        /// It is created whenever the arrays are allocated.
        /// </summary>
        IDictionary<MultiIndex, int> _indexMap;

        #region constructor
        /// <summary>
        /// Initilaize a d=1, p=1 TriArray
        /// </summary>
        public TriArray()
        {
            // Dimension 1, degree 1 gives two elements.
            _dimension = 1;
            _degree = 1;
            T prototype = new T();
            AllocateArrays(prototype);
        }
        /// <summary>
        /// Initialize a TriArray of dimension and degree values supplied.
        /// </summary>
        /// <param name="dimension">Dimension of mult-index space.</param>
        /// <param name="degree">Degree of polynomial.</param>
        /// <note type="important">
        /// This initializes new instances of the plug-in class (class T) using its zero-based constructor.
        /// </note>
        public TriArray(int dimension, int degree)
        {
            _dimension = dimension;
            _degree = degree;
            T prototype = new T();
            AllocateArrays(prototype);
        }
        /// <summary>
        /// Initialize a TriArray of arbitrary dimension and degree values using a prototypical element.   Unless the prototype
        /// implements ICloneable, the elements of the TriArray are references to the same object; not clones of it.
        /// </summary>
        /// <param name="dimension">Dimension of mult-index space.</param>
        /// <param name="degree">Degree of polynomial.</param>
        /// <param name="prototype">An element that serves to initialize all elements of the TriArray.</param> 
        public TriArray(int dimension, int degree, T prototype)
        {
            _dimension = dimension;
            _degree = degree;
            AllocateArrays(prototype);
        }

        /// <summary>
        /// Copy constructor
        /// </summary>
        /// <param name="other"></param>
        public TriArray(TriArray<T> other):
            this(other.Dimension, other.Degree)
        {
            // Fresh prototypes are allocated first, then replaced by other's values in position
            // order. Reference-type elements end up shared with other, not cloned.
            int index = 0;
            foreach (T otherValue in other)
                _array[index++] = otherValue;
        }
        /// <summary>
        /// Create a TriArray of arbitrary dimension and degree with explicit values for the elements
        /// </summary>
        /// <param name="dimension">dimension</param>
        /// <param name="degree">degree</param>
        /// <param name="values">values for the elements in the array.</param>
        /// <note type="important">
        /// This constructor clones the entries in the values list; it does not simply copy references.
        /// </note>
        public TriArray(int dimension, int degree, IList<T> values):
            this(dimension, degree)
        {
            // values must hold C(dimension + degree, degree) entries in ascending multi-index
            // order, e.g. 10 for dimension 2, degree 3.
            if (values.Count != _array.Length)
                throw new ArgumentException("Dimension and degree imply a different number of values than supplied.");
            for (int i = 0; i < _array.Length; i++)
            {
                _array[i] = (values[i] is ICloneable) ? (T)((ICloneable)values[i]).Clone() : values[i];
            }
        }
        #endregion
        #region Initialization helpers
        /// <summary>
        /// Method to instantiate the array once the dimension, degree, and prototypical element, if any, are determined.
        /// </summary>
        /// <param name="prototype">The prototypical values for the elements in the TriArray</param>
        /// <note type="important">
        /// If the prototype is supplied as an ICloneable, then each value in the TriArray is initialized with a Clone of
        /// the prototype; otherwise each element in the TriArray is initialized with the same, single prototype object.
        /// </note>
        private void AllocateArrays(T prototype)
        {
            // The map is built first because the array's length is its count.
            _indexMap = MultiIndex.CreateTriArrayIndexer(_dimension, _degree);
            _array = new T[_indexMap.Count];
            for (int i = 0; i < _array.Length; i++)
            {
                // A value-type prototype is copied by assignment anyway. A reference-type
                // prototype that is not ICloneable ends up in every slot.
                _array[i] = (prototype is ICloneable) ? (T)((ICloneable)prototype).Clone() : prototype;
            }
        }
        #endregion
        #region public access
        /// <summary>
        /// Access by multi-index.
        /// </summary>
        /// <param name="index">The multi-index indexing the desired element.</param>
        /// <returns>The desired element.</returns>
        public T this[MultiIndex index]
        {
            // The key must have this array's dimension and degree, since Equals compares both.
            // Otherwise the dictionary lookup throws.
            get { return _array[_indexMap[index]]; }
            set 
            { 
                // Only assignments through the indexers raise the change notification. Changing a
                // reference-type element in place does not.
                _array[_indexMap[index]] = value; 
                RaiseNotifyPersistableStateChanged();
            }
        }
        /// <summary>
        /// Access by zero-based array position.
        /// </summary>
        /// <param name="index">The zero-based array position of the desired element.</param>
        /// <returns>The desired element.</returns>
        public T this[int index]
        {
            get { return _array[index]; }
            set
            {
                _array[index] = value;
                RaiseNotifyPersistableStateChanged();
            }
        }
        /// <summary>
        /// The number of elements in the array.
        /// </summary>
        public int Count
        {
            get { return _array.Length; }
        }
        /// <summary>
        /// The dimension of the array.
        /// </summary>
        public int Dimension
        {
            get { return _dimension; }
        }
        /// <summary>
        /// The degree of the array.
        /// </summary>
        public int Degree
        {
            get { return _degree; }
        }
        /// <summary>
        /// Obtains a sub-array of index[k] as index[k] goes from 0 through p along the k plane.
        /// </summary>
        /// <param name="index">A MultiIndex with dimension and degree at most equal this array's respective values.</param>
        /// <param name="k">0-based index of plane along the specified index is zero obtaining the sub-array</param>
        /// <returns>The sub-array as defined above.</returns>
        public TriArray<T> SubArray(MultiIndex index, int k)
        {
            if (index.Dimension != _dimension)
                throw new ArgumentException("The provided multi-index is of the wrong dimension");
            if (index.Degree > _degree)
                throw new ArgumentException("The degree of the provided multi-index must be equal or less than the TriArray's degree.");

            TriArray<T> subArray = new TriArray<T>(index.Dimension, index.Degree);
            index.FirstIndex();
            subArray[index] = this[index.PlusE(k)];
            while (!index.IsLastIndex)
            {
                index.NextIndex();
                subArray[index] = this[index.PlusE(k)];
            }
            return subArray;
        }
        #endregion

        #region IEnumerable<T> Members

        public IEnumerator<T> GetEnumerator()
        {
            for (int i = 0; i < _array.Length; i++)
                yield return _array[i];

        }

        #endregion

        #region IEnumerable Members

        IEnumerator IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }

        #endregion

        /// <summary>
        /// Throws if the object cannot be persisted.
        /// </summary>
        /// <param name="obj"></param>
        /// <param name="name"></param>
        protected void CheckItemForPersistence(object obj, string name)
        {
            // Null passes, as does a type that RoundTrip accepts or one that implements
            // IFenleLioSerializable.
            if (obj != null &&
                !(RoundTrip.CanRoundTrip(obj.GetType())) &&
                !(obj is IFenleLioSerializable))
                throw new InvalidOperationException(name + " is not persistable");                
        }

        #region IPersistable
        public override void DeserializeSimpleTypeMembers(IFenleLioSimpleTypeReader reader)
        {
            base.DeserializeSimpleTypeMembers(reader);
            int serialized;
            // Both values are read before the array is reallocated, because its size depends on
            // them. A missing value keeps the current one.
            if (reader.ReadValue("dimension", out serialized))
            {
                _dimension = serialized;
            }
            if (reader.ReadValue("degree", out serialized))
            {
                _degree = serialized;
            }

            // Initialize the array of proper size.   However, the values are garbage at this point.
            AllocateArrays(new T());     // prototype can get clones, but garbage

            // The values are not reset by AllocateArrays; they come from serialized value.
            
            if (RoundTrip.CanRoundTrip(_array[0].GetType()))
                reader.ReadValueArray<T>("array", ref _array);  // _array already has the right size so no overhead

        }
        public override void SerializeSimpleTypeMembers(IFenleLioSimpleTypeWriter writer)
        {
            base.SerializeSimpleTypeMembers(writer);
            // Names must match the ones DeserializeSimpleTypeMembers reads.
            writer.WriteValue("dimension", _dimension);
            writer.WriteValue("degree", _degree);
            CheckItemForPersistence(_array, "_array");
            // The array is written only when its first element's runtime type can round-trip.
            // Deserialization reads it under the matching check on a freshly allocated element,
            // and otherwise keeps those fresh elements. There is always at least one element,
            // because every dimension and degree yields the first index.
            if (RoundTrip.CanRoundTrip(_array[0].GetType()))
                writer.WriteValueCollection("array", _array);
        }
        public override void DeserializeCompoundTypeMembers(IFenleLioCompoundTypeReader reader)
        {
            base.DeserializeCompoundTypeMembers(reader);
        }
        public override void SerializeCompoundTypeMembers(IFenleLioCompoundTypeWriter writer)
        {
            base.SerializeCompoundTypeMembers(writer);
        }
        #endregion
    }

}
