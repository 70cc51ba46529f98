/*
 * Tests of the edit cycle in BaseViewModel and of the observable collections. They check the
 * collections' contents and the CollectionChanged actions they raise. EditingViewModel counts
 * commits and lets a test refuse to discard changes. The queue and range tests trace exact
 * contents and event counts step by step.
 */
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.ComponentModel;
using System.Linq;
using Calrito.Opc.Client.UIModel.AdvancedCollections;
using Calrito.Opc.Client.UIModel.MVVM;
using Xunit;

namespace Calrito.Opc.Client.Tests
{
    public class UIModelTests
    {
        /// <summary>
        /// A view model as the modules write them: it enters edit mode, commits and cancels, and may refuse to drop changes.
        /// </summary>
        private class EditingViewModel : BaseViewModel
        {
            /// <summary>
            /// Counts OnEndEdit calls, so a test can tell a commit from a cancel.
            /// </summary>
            public int Commits;
            /// <summary>
            /// Returned by ConfirmCancelEdit; false makes the view model refuse to drop pending
            /// changes.
            /// </summary>
            public bool ConfirmDiscard = true;
            protected override bool OnBeginEdit() { return true; }
            protected override bool OnEndEdit() { Commits++; return true; }
            protected override bool OnCancelEdit() { return true; }
            protected override bool ConfirmCancelEdit() { return ConfirmDiscard; }
        }

        [Fact]
        public void EditCycleCommitsCancelsAndClosesTheView()
        {
            var vm = new EditingViewModel();
            var closeRequests = 0;
            vm.CloseViewRequested += (s, e) => closeRequests++;

            Assert.True(vm.BeginEdit());
            // A second BeginEdit while already editing returns false.
            Assert.False(vm.BeginEdit());
            vm.HasChanges = true;
            // EndEdit commits once through OnEndEdit and clears HasChanges.
            Assert.True(vm.EndEdit());
            Assert.Equal(1, vm.Commits);
            Assert.False(vm.HasChanges);

            Assert.True(vm.BeginEdit());
            vm.HasChanges = true;
            // CancelEdit clears HasChanges without committing, so Commits stays at one.
            Assert.True(vm.CancelEdit());
            Assert.False(vm.HasChanges);
            Assert.Equal(1, vm.Commits);

            Assert.True(vm.Close());
            // CloseView raises CloseViewRequested exactly once.
            vm.CloseView();
            Assert.Equal(1, closeRequests);
        }

        [Fact]
        public void CloseIsRefusedWhileUnconfirmedChangesArePending()
        {
            var vm = new EditingViewModel { ConfirmDiscard = false };
            vm.BeginEdit();
            vm.HasChanges = true;

            // With changes pending, Close asks ConfirmCancelEdit; a false answer keeps the view
            // open and the changes in place.
            Assert.False(vm.Close());
            Assert.True(vm.HasChanges);
            vm.ConfirmDiscard = true;
            Assert.True(vm.Close());
        }

        [Fact]
        public void ObservableQueueKeepsNewestFirstAndDropsOldestPastItsSize()
        {
            // Capacity 3: after 1, 2 and 3 the queue is full, and enqueuing 4 pushes out 1,
            // leaving 4, 3, 2.
            var queue = new ObservableQueue<int>(3);
            var actions = new List<NotifyCollectionChangedAction>();
            queue.CollectionChanged += (s, e) => actions.Add(e.Action);
            foreach (var i in new[] { 1, 2, 3, 4 })
            {
                queue.Enqueue(i);
            }
            Assert.Equal(new[] { 4, 3, 2 }, queue.ToArray());
            // One overflow tells listeners of one removal.
            Assert.Equal(1, actions.Count(a => a == NotifyCollectionChangedAction.Remove));

            // A batch is told as one Reset, which collection views take, not as ranges of items.
            queue.Enqueue(new[] { 5, 6 });
            // The batch goes in front in its own order, giving 5, 6, 4, and the overflow trims 3
            // and 2.
            Assert.Equal(new[] { 5, 6, 4 }, queue.ToArray());
            // The four single enqueues raised five events (four Adds and one Remove), so
            // everything after those is the batch's single Reset.
            Assert.Equal(NotifyCollectionChangedAction.Reset, Assert.Single(actions.Skip(5)));
        }

        [Fact]
        public void ObservableCollectionAdvRangeOperations()
        {
            var list = new ObservableCollectionAdv<int>();
            var actions = new List<NotifyCollectionChangedAction>();
            list.CollectionChanged += (s, e) => actions.Add(e.Action);
            list.AddRange(new[] { 1, 2, 3 });
            // Inserting at index 1 places 7 and 8 after 1: 1, 7, 8, 2, 3.
            list.InsertRange(1, new[] { 7, 8 });
            Assert.Equal(new[] { 1, 7, 8, 2, 3 }, list.ToArray());
            // RemoveRange with an index and a count removes 1 and 7; the overload at 237 removes
            // the given items instead.
            list.RemoveRange(0, 2);
            Assert.Equal(new[] { 8, 2, 3 }, list.ToArray());
            list.RemoveRange(new[] { 2 });
            Assert.Equal(new[] { 8, 3 }, list.ToArray());
            list.ReplaceAllWithRange(new[] { 5 });
            Assert.Equal(new[] { 5 }, list.ToArray());
            // Each range is told as one Reset, which collection views take, not as a range of items.
            Assert.All(actions, a => Assert.Equal(NotifyCollectionChangedAction.Reset, a));
        }

        [Fact]
        public void SortableObservableCollectionSortsBothWays()
        {
            // The collection initializer adds the items in the order b, c, a, and Sort reorders
            // them in place by the key selector.
            var list = new SortableObservableCollection<string> { "b", "c", "a" };
            list.Sort(s => s, ListSortDirection.Ascending);
            Assert.Equal(new[] { "a", "b", "c" }, list.ToArray());
            list.Sort(s => s, ListSortDirection.Descending);
            Assert.Equal(new[] { "c", "b", "a" }, list.ToArray());
        }
    }
}
