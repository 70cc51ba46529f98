using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.ComponentModel;
using System.Linq;

namespace Calrito.Opc.Client.UIModel.AdvancedCollections
{
    /// <summary>
    /// Adds additional functionalities to the <see cref="ObservableCollection{T}"/>.
    /// </summary>
    /// <typeparam name="T"></typeparam>
    public class ObservableCollectionAdv<T> : ObservableCollection<T>
    {
        /// <summary>
        /// Removes a range of items from the <see cref="ObservableCollectionAdv{T}"/>.
        /// </summary>
        /// <param name="index">Position of first item in the range that needs to be removed. 0 index based</param>
        /// <param name="count">Range of items that need to be removed.</param>
        public void RemoveRange(int index, int count)
        {
            // Throws InvalidOperationException if called from a CollectionChanged handler while
            // more than one handler is attached.
            CheckReentrancy();

            (this.Items as List<T>).RemoveRange(index, count);

            // A single Reset replaces one Remove per item. Index and count are checked by
            // List<T>.RemoveRange, which throws ArgumentOutOfRangeException when they are out of
            // range.
            OnReset();
        }

        /// <summary>
        /// Inserts a range of items into an <see cref="ObservableCollectionAdv{T}"/>.
        /// </summary>
        /// <param name="index">Position of first item in the range that needs to be inserted. 0 index based</param>
        /// <param name="collection">Range of items that need to be inserted.</param>
        public void InsertRange(int index, IEnumerable<T> collection)
        {
            CheckReentrancy();
            (this.Items as List<T>).InsertRange(index, collection);

            // The items change directly in the underlying List<T>, which ObservableCollection
            // creates itself. Nothing is raised per item, so this one Reset is the only
            // notification.
            OnReset();
        }

        private void OnReset()
        {
            // "Count" and "Item[]" are the property names ObservableCollection raises itself, and
            // bindings on the count or the indexer listen for them.
            OnPropertyChanged("Count");
            OnPropertyChanged("Item[]");
            OnCollectionChanged(new NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction.Reset));
        }

        /// <summary>
        /// Adds a range of items to the end of an <see cref="ObservableCollection{T}"/>.
        /// </summary>
        /// <param name="collection"></param>
        public void AddRange(IEnumerable<T> collection)
        {
            if (collection == null)
                throw (new ArgumentNullException("collection"));

            (this.Items as List<T>).InsertRange(this.Items.Count, collection);

            // One Reset, as collection views refuse an Add of several items.
            OnReset();
        }

        /// <summary>
        /// Replaces all items in an <see cref="ObservableCollectionAdv{T}"/>.
        /// </summary>
        /// <param name="collection"></param>
        public void ReplaceAllWithRange(IEnumerable<T> collection)
        {
            if (collection == null)
                throw (new ArgumentNullException("collection"));
            this.Items.Clear();
            (this.Items as List<T>).InsertRange(0, collection);

            // A Reset, so that views drop the cleared items too.
            OnReset();
        }

        /// <summary>
        /// Removes a range of items from the <see cref="ObservableCollectionAdv{T}"/>.
        /// </summary>
        /// <param name="collection">Range of items that need to be removed.</param>
        public void RemoveRange(IEnumerable<T> collection)
        {
            if (collection == null)
                throw (new ArgumentNullException("collection"));

            var thisList = (this.Items as List<T>);
            foreach (T item in collection.ToList())
                thisList.Remove(item);

            OnReset();
        }

        /// <summary>
        /// ObservableCollection only exposes the PropertyChangedEventArgs overload, and this wraps
        /// it for name strings.
        /// </summary>
        private void OnPropertyChanged(string propertyName)
        {
            OnPropertyChanged(new PropertyChangedEventArgs(propertyName));
        }
    }
}
