// Stand-in for Slash.Unity.DataBind.Core.Data.Collection<T>: a list that raises events when items are added, inserted, removed or cleared.
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace Slash.Unity.DataBind.Core.Data
{
    /// <summary>An item was added; a view that creates an object for it hands that object to <paramref name="onItemObjectCreated"/> (may be null).</summary>
    public delegate void ItemAddedDelegate(object item, Action<GameObject> onItemObjectCreated);

    public abstract class Collection : IEnumerable
    {
        public event ItemAddedDelegate ItemAdded;
        public event Action<object, int> ItemInserted;
        public event Action<object> ItemRemoved;
        public event Action ClearedItems;

        public abstract int Count { get; }
        protected void OnItemAdded(object item, Action<GameObject> onItemObjectCreated) => ItemAdded?.Invoke(item, onItemObjectCreated);
        protected void OnItemInserted(object item, int index) => ItemInserted?.Invoke(item, index);
        protected void OnItemRemoved(object item) => ItemRemoved?.Invoke(item);
        protected void OnCleared() => ClearedItems?.Invoke();
        IEnumerator IEnumerable.GetEnumerator() => GetItems();
        protected abstract IEnumerator GetItems();
    }

    public class Collection<T> : Collection, IEnumerable<T>
    {
        readonly List<T> items = new List<T>();

        public override int Count => items.Count;

        public T this[int index]
        {
            get => items[index];
            set
            {
                var old = items[index];
                items[index] = value;
                OnItemRemoved(old);
                OnItemInserted(value, index);
            }
        }

        public void Add(T item) => Add(item, null);

        /// <summary>Adds an item; <paramref name="onItemObjectCreated"/> gets the object a bound view creates for it.</summary>
        public void Add(T item, Action<GameObject> onItemObjectCreated)
        {
            items.Add(item);
            OnItemAdded(item, onItemObjectCreated);
        }

        public void Insert(int index, T item)
        {
            items.Insert(index, item);
            OnItemInserted(item, index);
        }

        public bool Remove(T item)
        {
            if (!items.Remove(item)) return false;
            OnItemRemoved(item);
            return true;
        }

        public void RemoveAt(int index)
        {
            var item = items[index];
            items.RemoveAt(index);
            OnItemRemoved(item);
        }

        public void Clear()
        {
            items.Clear();
            OnCleared();
        }

        public T Find(Predicate<T> match) => items.Find(match);
        public int IndexOf(T item) => items.IndexOf(item);
        public bool Contains(T item) => items.Contains(item);

        public IEnumerator<T> GetEnumerator() => items.GetEnumerator();
        protected override IEnumerator GetItems() => items.GetEnumerator();
    }
}
