// The vehicle database's serializable list: a List<T> wrapped so that collections of items, ids and variables derive from it.
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace VehicleDatabase.DataModel
{
    [Serializable]
    public class ListWrapper<T> : IEnumerable<T>
    {
        [SerializeField]
        protected List<T> list = new List<T>();

        public int Count
        {
            get { return list.Count; }
        }

        public void Clear()
        {
            list.Clear();
        }

        public bool IsEmpty()
        {
            return list.Count == 0;
        }

        public T this[int index]
        {
            get { return list[index]; }
            set { list[index] = value; }
        }

        public void Add(T item)
        {
            list.Add(item);
        }

        public bool AddUnique(T item)
        {
            if (list.Contains(item)) return false;
            list.Add(item);
            return true;
        }

        public bool Remove(T item)
        {
            return list.Remove(item);
        }

        // Removes every element equal to the given one; answers how many went.
        public int RemoveAll(T item)
        {
            return list.RemoveAll(x => EqualityComparer<T>.Default.Equals(x, item));
        }

        public void ForEach(Action<T> action)
        {
            list.ForEach(action);
        }

        public void RemoveAt(int index)
        {
            list.RemoveAt(index);
        }

        public bool Contains(T item)
        {
            return list.Contains(item);
        }

        public int FindIndex(Predicate<T> match)
        {
            return list.FindIndex(match);
        }

        public bool IsIndexValid(int index)
        {
            return index >= 0 && index < list.Count;
        }

        public void Set(int index, T item)
        {
            list[index] = item;
        }

        // Sets the element only when no other element holds the same value.
        public bool SetUnique(int index, T item)
        {
            int found = list.IndexOf(item);
            if (found >= 0 && found != index) return false;
            list[index] = item;
            return true;
        }

        public void Swap(int indexA, int indexB)
        {
            T tmp = list[indexA];
            list[indexA] = list[indexB];
            list[indexB] = tmp;
        }

        public virtual void CopyFrom(ListWrapper<T> other)
        {
            list.Clear();
            list.AddRange(other.list);
        }

        public IEnumerator<T> GetEnumerator()
        {
            return list.GetEnumerator();
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }
    }
}
