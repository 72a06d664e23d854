using System;
using System.Collections.Generic;


namespace FenleLio.Framework
{
    /// <summary>
    /// Provides a <b>Counted</b>, <b>Indexable</b> circular buffer.
    /// </summary>
    public class CircularBuffer<T> : IEnumerable<T>
    {
        #region Ctor
        /// <summary>
        /// Constructor for the circular buffer.
        /// </summary>
        /// <param name="bufferLength">Length of buffer to allocate.</param>
        public CircularBuffer(int bufferLength)
        {
            // bufferLength must be positive. With zero, Get and Update divide by zero.
            _buffer = new T[bufferLength];
        }
        #endregion

        #region Members
        /// <summary>
        /// Returns the element at the specified index.
        /// </summary>
        /// <param name="n">Index to return. For example, in a buffer of 5 elements, <c>n[0]</c> is the
        /// oldest element in the buffer and <c>n[4]</c> is the most recent.</param>
        public T Get(int n)
        {
            // n is a logical index counted from the oldest slot and must be in 0..Count-1. With
            // length 5 and the oldest at slot 3, Get(0) reads slot 3 and Get(4) reads slot 2.
            return _buffer[(_currentOldestI + n) % _buffer.Length];
        }

        /// <summary>
        /// Replaces the oldest element in the buffer with the new element and advances the
        /// current element.
        /// </summary>
        /// <param name="item">The element to overwrite the oldest element with.</param>
        public void Update(T item)
        {
            // The oldest slot becomes the newest value. After the advance it is read back as
            // Get(Count - 1).
            _buffer[_currentOldestI] = item;
            AdvanceCurrentI();
        }

        /// <summary>
        /// Returns the value of the element at location [i].
        /// </summary>
        public T this[int n] { get { return Get(n); } }

        /// <summary>
        /// Returns the length of this buffer.
        /// </summary>
        public int Count { get { return _buffer.Length; } }

        /// <summary>
        /// Resets all objects in the buffer to the specified value.
        /// </summary>
        /// <param name="resetObject">Item with which to reset the buffer.</param>
        public void Reset(T resetObject)
        {
            for (int i = 0; i < _buffer.Length; i++)
                _buffer[i] = resetObject;
            // Slot 0 becomes the oldest again, so logical and physical indexes match.
            _currentOldestI = 0;
        }

        /// <summary>
        /// Returns the value of the element at location [i] from the end rather than the beginning.
        /// For example, if <see cref="Count"/>==5, then <c>Collection.Reversed(0)</c> will produce
        /// <c>Collection[4]</c>.  Conversely, <c>Collection.Reversed(4)</c> will produce 
        /// <c>Collection[0]</c>.  <c>Collection.Reversed(2)</c> will yield <c>Collection[2]</c>.
        /// </summary>
        public T Reversed(int i)
        {
            return this[this.Count - 1 - i];
        }

        /// <summary>
        /// Intializes the specified item with the passed value.
        /// </summary>
        /// <param name="index">Index at which to set <paramref name="item"/></param>
        /// <param name="item">Value to set</param>
        public void Initialize(int index, T item)
        {
            // This writes a physical slot, not a logical index. The two agree only while the
            // oldest slot is 0, that is, before any Update or right after Reset.
            _buffer[index] = item;
        }
        #endregion

        #region Private Members
        /// <summary>
        /// Buffer of items
        /// </summary>
        private T[] _buffer;
        private int _currentOldestI;

        private void AdvanceCurrentI()
        {
            // Wraps to 0 after the last slot. With length 5, slot 4 advances to 0.
            _currentOldestI = ++_currentOldestI % _buffer.Length;
        }
        #endregion

        #region IEnumerator<T>
        #region IEnumerable<T>
        public IEnumerator<T> GetEnumerator()
        {
            // Yields oldest to newest. An Update during enumeration shifts the indexes of the
            // values still to come.
            for (int i = 0; i < _buffer.Length; i++)
                yield return this[i];
        }

        System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator()
        {
            for (int i = 0; i < _buffer.Length; i++)
                yield return this[i];
        }
        #endregion
        #endregion
    }


}
