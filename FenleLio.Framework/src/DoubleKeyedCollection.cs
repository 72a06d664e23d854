/*
 * Extends KeyedCollection with a second key. A private dictionary maps each item's second key to
 * its primary key, and the insert, remove, replace and clear overrides keep that map in step with
 * the list. Lookups by second key go through the primary key to the item.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;

namespace FenleLio.Framework
{
    public abstract class DoubleKeyedCollection<TKey, TSecondKey, TItem> : KeyedCollection<TKey, TItem>
    {
        private Dictionary<TSecondKey, TKey> _secondKeyIndex = new Dictionary<TSecondKey, TKey> ();

        protected abstract TSecondKey GetSecondKeyForItem (TItem item);

        public TItem GetItem (TSecondKey secondKey)
        {
            // Throws KeyNotFoundException when the second key is absent, as the dictionary indexer
            // is used.
            return base[_secondKeyIndex[secondKey]];
        }
		public bool ContainsSecondKey (TSecondKey sk)
		{
			return _secondKeyIndex.ContainsKey (sk);
		}
        protected override void InsertItem (int index, TItem item)
        {
            base.InsertItem (index, item);

            // Base insert runs first, so a duplicate primary key throws before the second-key map
            // is touched; a duplicate second key throws from Dictionary.Add after the item is
            // already in the list.
            AddSecondKeyIndex (GetSecondKeyForItem (item), GetKeyForItem (item));
        }
        protected override void RemoveItem (int index)
        {
            // The outgoing item's second key must be read while it is still at index, before the
            // base call removes it.
            RemoveSecondKeyIndex (GetSecondKeyForItem (this[index]));
            base.RemoveItem (index);
        }
        protected override void SetItem (int index, TItem item)
        {
            RemoveSecondKeyIndex (GetSecondKeyForItem (this[index]));
            
            base.SetItem (index, item);
            
            AddSecondKeyIndex (GetSecondKeyForItem (item), GetKeyForItem (item));
        }
        protected override void ClearItems ()
        {
            base.ClearItems ();
            _secondKeyIndex.Clear ();
        }
        private void AddSecondKeyIndex (TSecondKey secondKey, TKey key)
        {
            _secondKeyIndex.Add (secondKey, key);
        }
        private void RemoveSecondKeyIndex (TSecondKey secondKey)
        {
            _secondKeyIndex.Remove (secondKey);
        }

	    /// <summary>
	    /// Linear scan in list order; -1 when nothing matches.
	    /// </summary>
	    public int FindIndex (Predicate<TItem> match)
	    {
		    for (int i = 0; (this.Count != i); i++)
		    {
			    if (true == match (this[i])) return i;
		    }
		    return -1;
	    }
        
	    /// <summary>
	    /// Uses Add so each item passes through InsertItem and is indexed under both keys.
	    /// </summary>
	    public void AddRange (IEnumerable<TItem> collection)
	    {
		    foreach (TItem item in collection)
		    {
			    base.Add (item);
		    }
	    }
    }
}
