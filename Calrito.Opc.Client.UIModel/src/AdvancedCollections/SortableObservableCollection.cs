/*
 * Sorts the items in place with Move, so bound views get one Move per step instead of a Reset. For
 * each target position k, ApplySort scans forward from k for the element equal to sorted item k
 * and moves it into place. Items before k are already placed, so the scan starts at k, and equal
 * duplicates can be swapped freely.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;

namespace Calrito.Opc.Client.UIModel.AdvancedCollections
{
    /// <summary>
    /// Sortable ObservableCollection
    /// http://stackoverflow.com/questions/2427411/wpf-datagrid-set-sortdescriptions-initialy-to-default-value
    /// </summary>
    public class SortableObservableCollection<T> : ObservableCollection<T>
    {
        public SortableObservableCollection()
        {

        }

        public void Sort<TKey>(Func<T, TKey> keySelector, ListSortDirection direction)
        {
            switch (direction)
            {
                case ListSortDirection.Ascending:
                    {
                        // A direction value that matches neither case leaves the order as it is.
                        ApplySort(Items.OrderBy(keySelector));
                        break;
                    }

                case ListSortDirection.Descending:
                    {
                        ApplySort(Items.OrderByDescending(keySelector));
                        break;
                    }
            }
        }

        private void ApplySort(IEnumerable<T> sortedItems)
        {
            // The sort is lazy over Items, so it is materialised before Move starts changing
            // Items.
            var sortedItemsList = sortedItems.ToList();

            for (int k = 0; k < sortedItemsList.Count; k++)
            {
                int from = k;
                // With [c,a,b] sorted ascending, k=0 finds a at 1 and gives [a,c,b]; k=1 finds b
                // at 2 and gives [a,b,c].
                while (!EqualityComparer<T>.Default.Equals(this[from], sortedItemsList[k]))
                {
                    from++;
                }
                Move(from, k);
            }
        }


    }
}
