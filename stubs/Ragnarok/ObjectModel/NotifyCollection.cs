// Stand-in replacement of the third-party Ragnarok library, written from the project's callers.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.ComponentModel;

namespace Ragnarok.ObjectModel
{
    /// <summary>
    /// A list that raises CollectionChanged and PropertyChanged ("Count", "Item[]").
    /// </summary>
    public class NotifyCollection<T> : IList<T>, INotifyCollectionChanged, INotifyPropertyChanged
    {
        private readonly List<T> list = new List<T>();

        public event NotifyCollectionChangedEventHandler CollectionChanged;
        public event PropertyChangedEventHandler PropertyChanged;

        public int Count
        {
            get { return list.Count; }
        }

        public bool IsReadOnly
        {
            get { return false; }
        }

        public T this[int index]
        {
            get { return list[index]; }
            set
            {
                var old = list[index];
                list[index] = value;
                OnChanged(new NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction.Replace, value, old, index), false);
            }
        }

        public void Add(T item)
        {
            Insert(list.Count, item);
        }

        public void Insert(int index, T item)
        {
            list.Insert(index, item);
            OnChanged(new NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction.Add, item, index), true);
        }

        public bool Remove(T item)
        {
            var index = list.IndexOf(item);
            if (index < 0)
                return false;
            RemoveAt(index);
            return true;
        }

        public void RemoveAt(int index)
        {
            var item = list[index];
            list.RemoveAt(index);
            OnChanged(new NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction.Remove, item, index), true);
        }

        public void Clear()
        {
            list.Clear();
            OnChanged(new NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction.Reset), true);
        }

        /// <summary>
        /// Removes every item that matches and returns how many were removed.
        /// </summary>
        public int RemoveIf(Predicate<T> match)
        {
            var count = 0;
            for (var i = list.Count - 1; i >= 0; --i)
            {
                if (match(list[i]))
                {
                    RemoveAt(i);
                    ++count;
                }
            }
            return count;
        }

        public void ForEach(Action<T> action)
        {
            list.ToArray().ForEach(action);
        }

        public int IndexOf(T item)
        {
            return list.IndexOf(item);
        }

        public bool Contains(T item)
        {
            return list.Contains(item);
        }

        public void CopyTo(T[] array, int arrayIndex)
        {
            list.CopyTo(array, arrayIndex);
        }

        public IEnumerator<T> GetEnumerator()
        {
            return list.GetEnumerator();
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }

        private void OnChanged(NotifyCollectionChangedEventArgs e, bool countChanged)
        {
            CollectionChanged?.Invoke(this, e);
            if (countChanged)
                PropertyChanged?.Invoke(this, new PropertyChangedEventArgs("Count"));
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs("Item[]"));
        }
    }
}
