using System;
using System.Collections;
using System.Collections.Generic;
using FenleLio.Framework;
using FenleLio.Math;

namespace Norsavan.ProductModel
{
    /// <summary>
    /// Records are used to store variable overload or table data.
    /// </summary>
    /// <typeparam name="T">Type of value contained within the record.</typeparam>
    public class Record<T> : PersistableBase, IList<T> where T : class, IPersistable
    {
        #region Fields
        /// <summary>
        /// Collection of channels
        /// </summary>
        protected IList<T> _channels;
        #endregion

        #region Constructors
        /// <summary>
        /// Default 
        /// </summary>
        public Record()
        {
            _channels = new List<T>();
        }

        /// <summary>
        /// Copy
        /// </summary>
        public Record(Record<T> record) : this((IEnumerable<T>)record)
        {
        }

        /// <summary>
        /// Construction
        /// </summary>
        /// <param name="channelData">Channel Data</param>
        public Record(IEnumerable<T> channelData)
        {
            _channels = new List<T>();
            foreach (T channel in channelData)
            {
                // special case for complex type, which is not a value type but is cloneable.
                if (channel.GetType().IsValueType == false && channel.GetType().Equals(typeof(Complex)))
                {
                    T copiedQuantity = (T)Convert.ChangeType(new Complex(channel as Complex), typeof(T));
                    _channels.Add(copiedQuantity);
                }
                else if (channel.GetType().IsValueType == true)
                {
                    _channels.Add(channel); // shallow copy the valuetype
                }
                else
                {
                    // other reference types are cloned when cloneable, otherwise shared
                    ICloneable cloneable = channel as ICloneable;
                    _channels.Add(cloneable != null ? cloneable.Clone() as T : channel);
                }
            }
        }

        #endregion

        #region IList<T> Members

        /// <summary>
        /// Determines the index of an item.
        /// </summary>
        /// <param name="item">The item.</param>
        /// <returns>index of an item.</returns>
        public virtual int IndexOf(T item)
        {
            return _channels.IndexOf(item);
        }

        /// <summary>
        /// Inserts a value at the specified index.
        /// </summary>
        /// <param name="index">The index at which to insert.</param>
        /// <param name="item">The item to insert..</param>
        public virtual void Insert(int index, T item)
        {
            _channels.Insert(index, item);
            RaiseNotifyPersistableStateChanged();
        }

        /// <summary>
        /// Removes the item at the specified index.
        /// </summary>
        /// <param name="index">The index of the item to remove.</param>
        public virtual void RemoveAt(int index)
        {
            _channels.RemoveAt(index);
            RaiseNotifyPersistableStateChanged();
        }

        /// <summary>
        /// Indexer.
        /// </summary>
        /// <param name="index">index</param>
        /// <returns>The individual channel</returns>
        public virtual T this[int index]
        {
            get { return _channels[index]; }
            set
            {
                // Indices up to Count pass this check; index == Count is then rejected by the
                // inner list.
                if (_channels.Count >= index)
                {
                    _channels[index] = value;
                    RaiseNotifyPersistableStateChanged();
                    return;
                }

                throw new ArgumentOutOfRangeException("index", string.Format("Index out of range. Index = {0}", index));
            }
        }

        #endregion
        #region ICollection<T> Members

        /// <summary>
        /// Adds the specified value.
        /// </summary>
        /// <param name="item">The item to add.</param>
        public virtual void Add(T item)
        {
            // Items are stored as clones, so an item must implement ICloneable. Because of this,
            // Contains and Remove with the original reference rely on equality, not identity.
            T copiedItem = ((ICloneable)item).Clone() as T;

            _channels.Add(copiedItem);
            RaiseNotifyPersistableStateChanged();
        }

        /// <summary>
        /// Clears the collection of all values.
        /// </summary>
        public virtual void Clear()
        {
            _channels.Clear();
            RaiseNotifyPersistableStateChanged();
        }

        /// <summary>
        /// Gets a value indicating whether this instance contains the specified item.
        /// </summary>
        /// <param name="item">The item.</param>
        /// <returns>Returns true if the record contains the specified value.</returns>
        public virtual bool Contains(T item)
        {
            return _channels.Contains(item);
        }

        /// <summary>
        /// Copies to the array.
        /// </summary>
        /// <param name="array">The array.</param>
        /// <param name="arrayIndex">Index of the array.</param>
        public virtual void CopyTo(T[] array, int arrayIndex)
        {
            _channels.CopyTo(array, arrayIndex);
        }

        /// <summary>
        /// Gets the number of items in the collection.
        /// </summary>
        public virtual int Count
        {
            get { return _channels.Count; }
        }

        /// <summary>
        /// Gets a value indicating whether the collection is read-only.
        /// </summary>
        public virtual bool IsReadOnly
        {
            get { return _channels.IsReadOnly; }
        }

        /// <summary>
        /// Removes the specified value.
        /// </summary>
        /// <param name="item">The item to remove.</param>
        /// <returns>True if successfully removed.</returns>
        public virtual bool Remove(T item)
        {
            // A change is raised only when something was actually removed.
            if (_channels.Remove(item))
            {
                RaiseNotifyPersistableStateChanged();
                return true;
            }

            return false;
        }

        #endregion

        #region IEnumerable<T> Members

        public virtual IEnumerator<T> GetEnumerator()
        {
            return _channels.GetEnumerator();
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return _channels.GetEnumerator();
        }
        #endregion

        #region DataPersistability
        public override void DeserializeSimpleTypeMembers(IFenleLioSimpleTypeReader reader)
        {
            base.DeserializeSimpleTypeMembers(reader);
        }

        public override void DeserializeCompoundTypeMembers(IFenleLioCompoundTypeReader reader)
        {
            base.DeserializeCompoundTypeMembers(reader);

            IList<T> inConstants = new List<T>();

            // If reading fails, the existing channels are left unchanged.
            if (SerializationHelper.ReadGenericCollection<T>(reader, "ChannelData", inConstants))
            {
                _channels = new List<T>(inConstants);
            }
        }

        public override void SerializeSimpleTypeMembers(IFenleLioSimpleTypeWriter writer)
        {
            base.SerializeSimpleTypeMembers(writer);
        }

        public override void SerializeCompoundTypeMembers(IFenleLioCompoundTypeWriter writer)
        {
            base.SerializeCompoundTypeMembers(writer);

            SerializationHelper.WriteGenericCollection<T>(writer, "ChannelData", _channels);
        }
        #endregion
    }
}
