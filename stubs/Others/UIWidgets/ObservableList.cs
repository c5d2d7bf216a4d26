// Stand-in for UIWidgets: ObservableList, a list that raises OnChange on every change and keeps itself sorted by Comparison
// (Sort sorts it once by another order).
using System;
using System.Collections;
using System.Collections.Generic;

namespace UIWidgets
{
    public delegate void OnChange();

    public class ObservableList<T> : IList<T>, IReadOnlyList<T>
    {
        readonly List<T> items;
        Comparison<T> comparison;

        // Whether changes inside the items are observed (kept for the callers; items here are not watched).
        public bool ObserveItems { get; }

        public event OnChange OnChange;

        public ObservableList(bool observeItems = true) : this(null, observeItems) { }

        public ObservableList(IEnumerable<T> items, bool observeItems = true)
        {
            this.items = items != null ? new List<T>(items) : new List<T>();
            ObserveItems = observeItems;
        }

        public Comparison<T> Comparison
        {
            get => comparison;
            set { comparison = value; Changed(); }
        }

        void Changed()
        {
            if (comparison != null) items.Sort(comparison);
            OnChange?.Invoke();
        }

        public T this[int index]
        {
            get => items[index];
            set { items[index] = value; Changed(); }
        }

        public int Count => items.Count;
        public bool IsReadOnly => false;

        public void Add(T item) { items.Add(item); Changed(); }
        public void AddRange(IEnumerable<T> range) { items.AddRange(range); Changed(); }
        public void Insert(int index, T item) { items.Insert(index, item); Changed(); }
        public bool Remove(T item) { bool removed = items.Remove(item); if (removed) Changed(); return removed; }
        public void RemoveAt(int index) { items.RemoveAt(index); Changed(); }
        public void Clear() { items.Clear(); Changed(); }
        public void Sort(Comparison<T> sortComparison) { items.Sort(sortComparison); OnChange?.Invoke(); }
        public bool Contains(T item) => items.Contains(item);
        public int IndexOf(T item) => items.IndexOf(item);
        public void CopyTo(T[] array, int arrayIndex) => items.CopyTo(array, arrayIndex);

        public IEnumerator<T> GetEnumerator() => items.GetEnumerator();
        IEnumerator IEnumerable.GetEnumerator() => items.GetEnumerator();
    }

    // An item view that shows one value.
    public interface IViewData<T>
    {
        void SetData(T item);
    }

    // An item whose objects the table resizes to its column widths.
    public interface IResizableItem
    {
        UnityEngine.GameObject[] ObjectsToResize { get; }
    }
}
