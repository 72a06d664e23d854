using System;
using System.Collections.Generic;

namespace FenleLio.Framework
{
    public static class CollectionHelpers
    {
        /// <summary>
        /// Adds the specified collection to the list.
        /// </summary>
        /// <typeparam name="T">The type of item in the list.</typeparam>
        /// <param name="list">The list.</param>
        /// <param name="collection">The collection.</param>
        public static void AddRange<T>(this IList<T> list, IEnumerable<T> collection)
        {
            if (collection == null)
            {
                throw new ArgumentNullException("collection");
            }

            // The concrete types are tested first so their own bulk add is used; for an observable
            // list this presumably raises one change notification instead of one per item.
            if (list is List<T>)
            {
                ((List<T>)list).AddRange(collection);
            }
            else if (list is ObservableList<T>)
            {
                ((ObservableList<T>)list).AddRange(collection);
            }
            else
            {
                // Any other IList gets one Add per item, so a failure part way leaves the earlier
                // items added.
                foreach (T item in collection)
                {
                    list.Add(item);
                }
            }
        }

        /// <summary>
        /// Clears the list and adds the specified collection.
        /// </summary>
        /// <typeparam name="T">The type of item in the list.</typeparam>
        /// <param name="list">The list.</param>
        /// <param name="collection">The collection.</param>
        public static void ClearAndAddRange<T>(this IList<T> list, IEnumerable<T> collection)
        {
            if (collection == null)
            {
                throw new ArgumentNullException("collection");
            }

            // An observable array replaces its contents through SetValues rather than Clear and
            // Add; the collection is copied into a List first.
            if (list is ObservableArray<T>)
            {
                ((ObservableArray<T>)list).SetValues(new List<T>(collection));
            }
            else if (list is List<T>)
            {
                // The clear happens before the collection is enumerated, so passing the list
                // itself as the source leaves it empty.
                list.Clear();
                ((List<T>)list).AddRange(collection);
            }
            else if (list is ObservableList<T>)
            {
                ((ObservableList<T>)list).ClearAndAddRange(collection);
            }
            else
            {
                list.Clear();
                foreach (T item in collection)
                {
                    list.Add(item);
                }
            }
        }

        /// <summary>
        /// Adds the specified collection to the dictionary.
        /// </summary>
        /// <typeparam name="TKey">The type of the key.</typeparam>
        /// <typeparam name="TValue">The type of the value.</typeparam>
        /// <param name="dictionary">The dictionary.</param>
        /// <param name="collection">The collection.</param>
        public static void AddRange<TKey, TValue>(this IDictionary<TKey, TValue> dictionary, IEnumerable<KeyValuePair<TKey, TValue>> collection)
        {
            if (collection == null)
            {
                throw new ArgumentNullException("collection");
            }

            // Duplicate keys throw from Add in the fallback branch, and pairs added before the
            // duplicate stay in the dictionary.
            if (dictionary is ObservableDictionary<TKey, TValue>)
            {
                ((ObservableDictionary<TKey, TValue>)dictionary).AddRange(collection);
            }
            else
            {
                foreach (KeyValuePair<TKey, TValue> item in collection)
                {
                    dictionary.Add(item);
                }
            }
        }

        /// <summary>
        /// Clears a dictionary and then add the specified collection.
        /// </summary>
        /// <typeparam name="TKey">The type of the key.</typeparam>
        /// <typeparam name="TValue">The type of the value.</typeparam>
        /// <param name="dictionary">The dictionary.</param>
        /// <param name="collection">The collection.</param>
        public static void ClearAndAddRange<TKey, TValue>(this IDictionary<TKey, TValue> dictionary, IEnumerable<KeyValuePair<TKey, TValue>> collection)
        {
            if (collection == null)
            {
                throw new ArgumentNullException("collection");
            }

            if (dictionary is ObservableDictionary<TKey, TValue>)
            {
                ((ObservableDictionary<TKey, TValue>)dictionary).ClearAndAddRange(collection);
            }
            else
            {
                // Cleared before the new pairs are added, so a duplicate key leaves the dictionary
                // partly filled.
                dictionary.Clear();
                foreach (KeyValuePair<TKey, TValue> item in collection)
                {
                    dictionary.Add(item);
                }
            }
        }
    }
}
