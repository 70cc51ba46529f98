/*
 * Keeps the newest item at index 0 and, when a maximum size is set, trims the oldest items off the
 * end. A single Enqueue raises an Add and then a Remove for the dropped item. A range Enqueue
 * raises one Reset instead. Both overloads check reentrancy before changing the inner list and
 * raise Count and Item[] changes.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.ComponentModel;

namespace Calrito.Opc.Client.UIModel.AdvancedCollections
{
    /// <summary>
    /// Observable queue with an optional maximum size. New items are inserted at the front.
    /// </summary>
    public class ObservableQueue<T> : ObservableCollection<T>
    {
        /// <summary>
        /// Null means unbounded; a constructor argument of 0 maps to null.
        /// </summary>
        private int? _maxSize;
        public ObservableQueue(int maxSize)
        {
            if (maxSize == 0)
                _maxSize = null;
            else
                _maxSize = maxSize;
        }

        public void Enqueue(T item)
        {
            CheckReentrancy();

            var list = (this.Items as List<T>);
            list.Insert(0, item);
            object lastObject = null;
            // Only one item was added, so the count can pass the limit by exactly one. With a
            // limit of 3 and a count of 4, index 3 is dropped.
            if (_maxSize.HasValue && list.Count == _maxSize + 1)
            {
                lastObject = this[list.Count - 1];
                list.RemoveAt(list.Count - 1);

            }

            OnPropertyChanged("Count");
            OnPropertyChanged("Item[]");
            OnCollectionChanged(new NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction.Add, item));

            if (lastObject != null)
            {
                OnCollectionChanged(new NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction.Remove, lastObject));
            }
        }

        public void Enqueue(IEnumerable<T> collection)
        {
            CheckReentrancy();

            var list = (this.Items as List<T>);
            list.InsertRange(0, collection);
            // The collection keeps its own order at the front. With a limit of 3, 2 existing items
            // and 4 inserted, the count is 6 and RemoveRange(3, 3) leaves the first three inserted
            // items.
            if (_maxSize.HasValue && list.Count >= _maxSize + 1)
            {
                list.RemoveRange(_maxSize.Value, list.Count - _maxSize.Value);
            }

            OnPropertyChanged("Count");
            OnPropertyChanged("Item[]");
            // One Reset, as collection views refuse an Add or Remove of several items.
            OnCollectionChanged(new NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction.Reset));
        }

        private void OnPropertyChanged(string propertyName)
        {
            OnPropertyChanged(new PropertyChangedEventArgs(propertyName));
        }



    }
}
