using System.Collections.Generic;
using Calrito.Opc.Client.UIModel.AdvancedCollections;

namespace Calrito.Opc.Client.ControlLibrary
{
    /// <summary>
    /// An observable collection that takes new entries at its beginning, newest first, and keeps at most
    /// MaxEntries of them. With paging on, one call takes at most ItemsPageSize entries; the rest are handed back.
    /// </summary>
    public class SmartObservableCollection<T> : ObservableCollectionAdv<T>
    {
        private readonly bool _isPaged;
        private int _maxEntries;

        public SmartObservableCollection(bool isPaged)
        {
            _isPaged = isPaged;
        }

        /// <summary>
        /// The most entries kept; the oldest, at the end, are dropped first. 0 keeps all.
        /// </summary>
        public int MaxEntries
        {
            get { return _maxEntries; }
            set
            {
                _maxEntries = value;
                RemoveOverflow();
            }
        }

        /// <summary>
        /// With paging on, the most entries one AddAtBegining call takes. 0 takes all.
        /// </summary>
        public int ItemsPageSize { get; set; }

        /// <summary>
        /// Puts the entries, given oldest first, at the beginning so that the newest stands first.
        /// Returns the entries not taken, oldest first, as a Queue (empty when all were taken).
        /// </summary>
        public Queue<T> AddAtBegining(IEnumerable<T> entries)
        {
            var pending = new Queue<T>(entries);
            var taken = new List<T>();
            while (pending.Count > 0 && (!_isPaged || ItemsPageSize <= 0 || taken.Count < ItemsPageSize))
            {
                taken.Add(pending.Dequeue());
            }
            if (taken.Count > 0)
            {
                taken.Reverse();
                InsertRange(0, taken);
                RemoveOverflow();
            }
            return pending;
        }

        private void RemoveOverflow()
        {
            if (_maxEntries > 0 && Count > _maxEntries)
            {
                RemoveRange(_maxEntries, Count - _maxEntries);
            }
        }
    }
}
