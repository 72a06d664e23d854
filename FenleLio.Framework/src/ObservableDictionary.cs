using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;


namespace FenleLio.Framework
{
    /// <summary>
    /// Reimplementation of observable dictionary that implements INotifyPropertyChanged and INotifyCollectionAltered and changed event system to that of CurveDictionary and ParameterDictionary
    /// </summary>
    public class ObservableDictionary<TKey, TValue> : IDictionary<TKey, TValue>, IDictionary, INotifyPropertyChanged, INotifyCollectionAltered
    {
        /// <summary>
        /// private instance pointer to base dictionary
        /// </summary>
        #region Implementation for inheritance support
        private Dictionary<TKey, TValue> _dict;
        /// <summary>
        /// Busy while an ObservableCollectionChanged handler runs. Every mutator calls
        /// CheckReentrancy first, so a handler that modifies the dictionary gets
        /// InvalidOperationException.
        /// </summary>
        protected ReentrancyBlocker _reentrancyBlocker = new ReentrancyBlocker();
        protected IDisposable BlockReentrancy()
        {
            return _reentrancyBlocker.Enter();
        }

        protected void CheckReentrancy()
        {
            if (_reentrancyBlocker.Busy)
                throw new InvalidOperationException("Cannot modify the collection while reentrancy is blocked.");
        }
        /// <summary>
        /// A nesting counter: Enter adds one and returns the blocker itself as the disposable, and
        /// Dispose subtracts one but never goes below zero.
        /// </summary>
        protected class ReentrancyBlocker : IDisposable
        {
            int refcount;

            public ReentrancyBlocker()
            {
            }

            public IDisposable Enter()
            {
                refcount++;
                return this;
            }

            public void Dispose()
            {
                if (refcount > 0)
                    refcount--;
            }

            public bool Busy
            {
                get { return refcount > 0; }
            }
        }
        /// <summary>
        /// Guards the non-generic IDictionary path: null, or a key of the wrong type, raises an
        /// argument exception before anything changes.
        /// </summary>
        protected TKey ConvertObjectToTKey(object key)
        {
            if (key == null)
                throw new ArgumentNullException("key");
            if (!(key is TKey))
                throw new ArgumentException("not of type: " + typeof(TKey).ToString(), "key");

            return (TKey)key;
        }
        /// <summary>
        /// Null is rejected even when TValue allows null, so the IDictionary members can never
        /// store a null value.
        /// </summary>
        protected TValue ConvertObjectToTValue(object value)
        {
            if (value == null)
                throw new ArgumentNullException("value");
            if (!(value is TValue))
                throw new ArgumentException("not of type: " + typeof(TValue).ToString(), "value");

            return (TValue)value;
        }
        #endregion
        #region Constructors
        /// <summary>
        /// Create an Observable Dictionary
        /// </summary>
        public ObservableDictionary()
        {
            _dict = new Dictionary<TKey, TValue>(); 
        }

        public ObservableDictionary(IDictionary<TKey, TValue> dictionary)
        {
            _dict = new Dictionary<TKey, TValue>(dictionary);
        }

        public ObservableDictionary(IEqualityComparer<TKey> comparer)
        {
            _dict = new Dictionary<TKey, TValue>(comparer);
        }

        public ObservableDictionary(int capacity)
        {
            _dict = new Dictionary<TKey, TValue>(capacity);
        }

        public ObservableDictionary(IDictionary<TKey, TValue> dictionary, IEqualityComparer<TKey> comparer)
        {
            _dict = new Dictionary<TKey, TValue>(dictionary, comparer);
        }

        public ObservableDictionary(int capacity, IEqualityComparer<TKey> comparer)
        {
            _dict = new Dictionary<TKey, TValue>(capacity, comparer);
        }
        #endregion
        #region Dictionary wrapper members
        /// <summary>
        /// Returns the equality comparison function in use.
        /// </summary>
        public IEqualityComparer<TKey> Comparer => _dict.Comparer;

        /// <summary>
        /// Returns the number of elements in the collection.
        /// </summary>
        public int Count => _dict.Count;

        /// <summary>
        /// Gets or sets a value
        /// </summary> 
        /// <param name="key">The key</param>
        /// <value>Value</value>
        public TValue this[TKey key]
        { 
            get
            {
                return _dict[key];
            }
            set
            {
                // Checked before any change, so a blocked call leaves the contents untouched.
                CheckReentrancy();

                // An existing key raises Replace, carrying the new and the old pair, and does not
                // notify Count or Keys, because neither changes.
                if (this.TryGetValue(key, out TValue oldValue))
                {
                    _dict[key] = value;
                    FireCollectionChangedEvent(this, new ObservableCollectionChangedEventArgs(ObservableCollectionChangedAction.Replace, new KeyValuePair<TKey, TValue>(key, value), new KeyValuePair<TKey, TValue>(key, oldValue)));
                    FirePropertyChangedEvent(this, new PropertyChangedEventArgs("Item[]"));
                    FirePropertyChangedEvent(this, new PropertyChangedEventArgs("Values"));
                }
                else
                {
                    _dict[key] = value;
                    FireCollectionChangedEvent(this, new ObservableCollectionChangedEventArgs(ObservableCollectionChangedAction.Add, new KeyValuePair<TKey, TValue>(key, value)));
                    FirePropertyChangedEvent(this, new PropertyChangedEventArgs("Count"));
                    FirePropertyChangedEvent(this, new PropertyChangedEventArgs("Item[]"));
                    FirePropertyChangedEvent(this, new PropertyChangedEventArgs("Keys"));
                    FirePropertyChangedEvent(this, new PropertyChangedEventArgs("Values"));
                }
            }
        }

        /// <summary>
        /// Retutns of a collection of keys
        /// </summary> 
        public Dictionary<TKey, TValue>.KeyCollection Keys => _dict.Keys;

        /// <summary>
        /// Retutns a collection of values
        /// </summary>
        public Dictionary<TKey, TValue>.ValueCollection Values => _dict.Values;

        /// <summary>
        /// Adds as element with the provided key and value.
        /// </summary>
        /// <param name="key">The object to use as the key of the element to add.</param>
        /// <param name="value">The object to use as the value of the element to add.</param>
        public void Add(TKey key, TValue value)
        {
            CheckReentrancy();

            // A duplicate key throws here, before any notification is raised.
            _dict.Add(key, value);
            FireCollectionChangedEvent(this, new ObservableCollectionChangedEventArgs(ObservableCollectionChangedAction.Add, new KeyValuePair<TKey, TValue>(key, value)));
            FirePropertyChangedEvent(this, new PropertyChangedEventArgs("Count"));
            FirePropertyChangedEvent(this, new PropertyChangedEventArgs("Item[]"));
            FirePropertyChangedEvent(this, new PropertyChangedEventArgs("Keys"));
            FirePropertyChangedEvent(this, new PropertyChangedEventArgs("Values"));
        }

        /// <summary>
        /// Clears the dictionary and adds the range of values. This operation triggers one Remove event when the dictionary was not empty and one Add event when the collection is not empty
        /// </summary>
        /// <param name="collection">The collection to add</param>
        public void ClearAndAddRange(IEnumerable<KeyValuePair<TKey, TValue>> collection)
        {
            // The clear raises a Remove event for the old pairs, then AddRange raises the Add event
            // for the new ones.
            CheckReentrancy();
            this.Clear();
            this.AddRange(collection);
        }

        /// <summary>
        /// Adds the range of values
        /// </summary>
        /// <param name="collection">The collection to add</param>
        public void AddRange(IEnumerable<KeyValuePair<TKey, TValue>> collection)
        {
            CheckReentrancy();
            // Copied so the source is enumerated once and the same pairs can go into the event. A
            // duplicate key throws partway through: pairs added before it stay, and no event is
            // raised.
            List<KeyValuePair<TKey, TValue>> lst = new List<KeyValuePair<TKey, TValue>>(collection);
            if (lst.Count > 0)
            {
                foreach (KeyValuePair<TKey, TValue> kvp in lst)
                {
                    _dict.Add(kvp.Key, kvp.Value);
                }
                // All pairs go out in one Add event, with starting index 0.
                FireCollectionChangedEvent(this, new ObservableCollectionChangedEventArgs(ObservableCollectionChangedAction.Add, lst, 0));
                FirePropertyChangedEvent(this, new PropertyChangedEventArgs("Count"));
                FirePropertyChangedEvent(this, new PropertyChangedEventArgs("Item[]"));
                FirePropertyChangedEvent(this, new PropertyChangedEventArgs("Keys"));
                FirePropertyChangedEvent(this, new PropertyChangedEventArgs("Values"));
            }
        }

        /// <summary>
        /// Clears the dictionary
        /// </summary>
        public void Clear()
        {
            CheckReentrancy();
            if (_dict.Count > 0)
            {
                // The snapshot is taken before clearing so the Remove event can carry the removed
                // pairs. An empty dictionary raises nothing.
                KeyValuePair<TKey, TValue>[] removed = _dict.ToArray();
                _dict.Clear();
                FireCollectionChangedEvent(this, new ObservableCollectionChangedEventArgs(ObservableCollectionChangedAction.Remove, removed));
                FirePropertyChangedEvent(this, new PropertyChangedEventArgs("Count"));
                FirePropertyChangedEvent(this, new PropertyChangedEventArgs("Item[]"));
                FirePropertyChangedEvent(this, new PropertyChangedEventArgs("Keys"));
                FirePropertyChangedEvent(this, new PropertyChangedEventArgs("Values"));
            }
        }

        /// <summary>
        /// Determines whether the dictionary implementation contains the requested key
        /// </summary>
        /// <param name="key">The key to test</param>
        /// <returns>True if the item is found</returns>
        public bool ContainsKey(TKey key)
        {
            return _dict.ContainsKey(key);
        }

        /// <summary>
        /// Determines whether the dictionary implementation contains the requested value
        /// </summary>
        /// <param name="value">The value to test</param>
        /// <returns>True if the item is found</returns>
        public bool ContainsValue(TValue value)
        {
            return _dict.ContainsValue(value);
        }

        /// <summary>
        /// Retutns an enumerator that iterates through a collection.
        /// </summary>
        /// <returns>An Enumerator that can be used toiterate through the collection</returns>
        public Dictionary<TKey, TValue>.Enumerator GetEnumerator()
        {
            return _dict.GetEnumerator();
        }

        /// <summary>
        /// Removes the element with the specified key
        /// </summary>
        /// <param name="key">The key of the element to remove</param>
        /// <returns>Tru if the element exists</returns>
        public bool Remove(TKey key)
        {
            CheckReentrancy();
            bool result = false;

            // The value is read first so the Remove event can carry the removed pair. A missing
            // key returns false and raises nothing.
            if (_dict.TryGetValue(key, out TValue value) && _dict.Remove(key))
            {
                FireCollectionChangedEvent(this, new ObservableCollectionChangedEventArgs(ObservableCollectionChangedAction.Remove, new KeyValuePair<TKey, TValue>(key, value)));
                FirePropertyChangedEvent(this, new PropertyChangedEventArgs("Count"));
                FirePropertyChangedEvent(this, new PropertyChangedEventArgs("Item[]"));
                FirePropertyChangedEvent(this, new PropertyChangedEventArgs("Keys"));
                FirePropertyChangedEvent(this, new PropertyChangedEventArgs("Values"));
                result = true;
            }
            return result;
        }

        /// <summary>
        /// Gets the value associated with the specified key
        /// </summary>
        /// <param name="key">The key of the value to get</param>
        /// <param name="value">When this method returns, contains the value associated with the specified key, if the key was found; otherwise, the TryGetValue method returns false.
        /// This parameter is passed uninitialized.</param> 
        /// <returns>True if the implementation contains an element that hs the requested key, otherwise it will return false</returns>
        public bool TryGetValue(TKey key, out TValue value)
        {
            return _dict.TryGetValue(key, out value);
        }
        #endregion
        #region IDictionary<TKey,TValue> Members

        ICollection<TKey> IDictionary<TKey, TValue>.Keys => this.Keys;

        ICollection<TValue> IDictionary<TKey, TValue>.Values => this.Values;

        #endregion
        #region ICollection<KeyValuePair<TKey,TValue>> Members

        /// <summary>
        /// Routed through Add so events and the reentrancy check still apply.
        /// </summary>
        void ICollection<KeyValuePair<TKey, TValue>>.Add(KeyValuePair<TKey, TValue> item)
        {
            this.Add(item.Key, item.Value);
        }

        bool ICollection<KeyValuePair<TKey, TValue>>.Contains(KeyValuePair<TKey, TValue> item)
        {
            return ((ICollection<KeyValuePair<TKey, TValue>>)_dict).Contains(item);
        }

        void ICollection<KeyValuePair<TKey, TValue>>.CopyTo(KeyValuePair<TKey, TValue>[] array, int arrayIndex)
        {
            ((ICollection<KeyValuePair<TKey, TValue>>)_dict).CopyTo(array, arrayIndex);
        }

        bool ICollection<KeyValuePair<TKey, TValue>>.IsReadOnly => ((ICollection<KeyValuePair<TKey, TValue>>)_dict).IsReadOnly;

        bool ICollection<KeyValuePair<TKey, TValue>>.Remove(KeyValuePair<TKey, TValue> item)
        {
            CheckReentrancy();
            // Removes only when both the key and the value match the stored pair. A key present
            // with a different value is left in place and returns false.
            if (((ICollection<KeyValuePair<TKey, TValue>>)_dict).Remove(item))
            {
                FireCollectionChangedEvent(this, new ObservableCollectionChangedEventArgs(ObservableCollectionChangedAction.Remove, item));
                FirePropertyChangedEvent(this, new PropertyChangedEventArgs("Count"));
                FirePropertyChangedEvent(this, new PropertyChangedEventArgs("Item[]"));
                FirePropertyChangedEvent(this, new PropertyChangedEventArgs("Keys"));
                FirePropertyChangedEvent(this, new PropertyChangedEventArgs("Values"));
                return true;
            }
            return false;
        }

        #endregion
        #region IEnumerable<KeyValuePair<TKey,TValue>> Members

        IEnumerator<KeyValuePair<TKey, TValue>> IEnumerable<KeyValuePair<TKey, TValue>>.GetEnumerator()
        {
            // The enumerator comes from the inner dictionary, so changing the contents while
            // enumerating throws as it does for Dictionary.
            return _dict.GetEnumerator(); // same as Generic Dictionary
        }
        #endregion
        #region IDictionary Members

        void IDictionary.Add(object key, object value)
        {
            TKey tkey = ConvertObjectToTKey(key);
            TValue tvalue = ConvertObjectToTValue(value);
            this.Add(tkey, tvalue);
        }

        bool IDictionary.Contains(object key)
        {
            return ((IDictionary)_dict).Contains(key);
        }

        IDictionaryEnumerator IDictionary.GetEnumerator()
        {
            return ((IDictionary)_dict).GetEnumerator();
        }

        bool IDictionary.IsFixedSize => ((IDictionary)_dict).IsFixedSize;

        bool IDictionary.IsReadOnly => ((IDictionary)_dict).IsReadOnly;

        ICollection IDictionary.Keys => ((IDictionary)_dict).Keys;

        void IDictionary.Remove(object key)
        {
            TKey tkey = ConvertObjectToTKey(key);
            // A missing key is a silent no-op here, since the result of Remove is discarded.
            this.Remove(tkey);
        }

        ICollection IDictionary.Values => ((IDictionary)_dict).Values;

        object IDictionary.this[object key]
        {
            get
            {
                TKey tkey = ConvertObjectToTKey(key);
                // A missing key throws KeyNotFoundException through the typed indexer instead of
                // returning null.
                return this[tkey];
            }
            set
            {
                TKey tkey = ConvertObjectToTKey(key);
                TValue tvalue = ConvertObjectToTValue(value);
                this[tkey] = tvalue;
            }
        }

        #endregion
        #region ICollection Members

        void ICollection.CopyTo(Array array, int index)
        {
            ((IDictionary)_dict).CopyTo(array, index);
        }

        bool ICollection.IsSynchronized => ((IDictionary)_dict).IsSynchronized;

        object ICollection.SyncRoot => ((IDictionary)_dict).SyncRoot;

        #endregion
        #region IEnumerable Members

        IEnumerator IEnumerable.GetEnumerator()
        {
            return ((IDictionary)_dict).GetEnumerator();
        }
        #endregion
        #region INotifyCollectionAltered Members

        public event EventHandler<ObservableCollectionChangedEventArgs> ObservableCollectionChanged;
        /// <summary>
        /// This method triggers the collection changed event
        /// </summary>
        /// <param name="sender">Originating object</param>
        /// <param name="e">Associated event</param>
        protected virtual void FireCollectionChangedEvent(object sender, ObservableCollectionChangedEventArgs e)
        {
            // Handlers run under the reentrancy block, so a change made from a handler throws.
            if (ObservableCollectionChanged != null)
            {
                using (BlockReentrancy())
                {
                    ObservableCollectionChanged(sender, e);
                }
            }
        }
        #endregion
        #region INotifyPropertyChanged Members
        public event PropertyChangedEventHandler PropertyChanged;
        protected virtual void FirePropertyChangedEvent(object sender, PropertyChangedEventArgs e)
        {
            if (PropertyChanged != null)
            {
                // PropertyChanged handlers are not blocked, so they may modify the dictionary.
                PropertyChanged(sender, e);
            }
        }
        #endregion
    }
}
