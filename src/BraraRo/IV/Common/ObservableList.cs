/*
 * A list that tells its observers when it changes: OnCollectionChange after any add, removal or
 * clear, OnCollectionItemChange when an index is given a new item, and OnCollectionAddItem /
 * OnCollectionRemoveItem once per item that comes in or goes out (a clear removes each item).
 */
namespace BraraRo.IV.Common
{
    using System;
    using System.Collections;
    using System.Collections.Generic;

    public delegate void OnChange();

    public delegate void OnChangeWithParameter<T>(T item);

    public class ObservableList<T> : IEnumerable<T>
    {
        private readonly List<T> items = new List<T>();

        public event OnChange OnCollectionChange = () => { };
        public event OnChange OnCollectionItemChange = () => { };
        public event OnChangeWithParameter<T> OnCollectionAddItem = (o) => { };
        public event OnChangeWithParameter<T> OnCollectionRemoveItem = (o) => { };

        public int Count
        {
            get { return items.Count; }
        }

        public T this[int index]
        {
            get { return items[index]; }
            set
            {
                T old = items[index];
                items[index] = value;
                OnCollectionRemoveItem(old);
                OnCollectionAddItem(value);
                OnCollectionItemChange();
            }
        }

        public void Add(T item)
        {
            items.Add(item);
            OnCollectionAddItem(item);
            OnCollectionChange();
        }

        public void AddRange(IEnumerable<T> range)
        {
            foreach (var item in range)
            {
                items.Add(item);
                OnCollectionAddItem(item);
            }
            OnCollectionChange();
        }

        public bool Remove(T item)
        {
            if (!items.Remove(item))
            {
                return false;
            }
            OnCollectionRemoveItem(item);
            OnCollectionChange();
            return true;
        }

        public void Clear()
        {
            var removed = items.ToArray();
            items.Clear();
            foreach (var item in removed)
            {
                OnCollectionRemoveItem(item);
            }
            OnCollectionChange();
        }

        public bool Contains(T item)
        {
            return items.Contains(item);
        }

        public int IndexOf(T item)
        {
            return items.IndexOf(item);
        }

        public void ForEach(Action<T> action)
        {
            foreach (var item in items.ToArray())
            {
                action(item);
            }
        }

        public IEnumerator<T> GetEnumerator()
        {
            return items.GetEnumerator();
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return items.GetEnumerator();
        }
    }

    /// <summary>
    /// ForEach over any sequence (dictionaries give their pairs) and the copy into an ObservableList.
    /// </summary>
    public static class CollectionExtensions
    {
        public static void ForEach<T>(this IEnumerable<T> source, Action<T> action)
        {
            foreach (var item in new List<T>(source))
            {
                action(item);
            }
        }

        /// <summary>
        /// A new ObservableList holding the items in order; null items are kept only when includeNulls is true.
        /// </summary>
        public static ObservableList<T> ToObservableList<T>(this IEnumerable<T> source, bool includeNulls)
        {
            var list = new ObservableList<T>();
            foreach (var item in source)
            {
                if (includeNulls || item != null)
                {
                    list.Add(item);
                }
            }
            return list;
        }
    }
}
