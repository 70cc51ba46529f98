/*
 * Unit tests for two control-library pieces, both driven with plain values.
 * SmartObservableCollection puts each batch at the front, and either caps its length or takes one
 * page and hands back the items left over. BaseTreeViewDisplayItem loads children on demand,
 * tested through a node whose LoadChildren counts its calls.
 */
using System.Collections.Generic;
using System.Linq;
using Calrito.Opc.Client.ControlLibrary;
using Calrito.Opc.Client.ControlLibrary.TreeViewLoadOnDemand;
using Xunit;

namespace Calrito.Opc.Client.Tests
{
    public class ControlLibraryTests
    {
        [Fact]
        public void SmartCollectionPutsNewestFirstAndKeepsMaxEntries()
        {
            var log = new SmartObservableCollection<int>(false) { MaxEntries = 3 };
            var pending = log.AddAtBegining(new Queue<int>(new[] { 1, 2 }));
            Assert.Empty(pending);
            // After 1,2 and then 3,4, newest first would give 4,3,2,1; a MaxEntries of three drops
            // the oldest, 1, which leaves 4,3,2.
            pending = log.AddAtBegining(new Queue<int>(new[] { 3, 4 }));
            Assert.Empty(pending);
            Assert.Equal(new[] { 4, 3, 2 }, log.ToArray());
        }

        [Fact]
        public void PagedSmartCollectionTakesOnePageAndHandsBackTheRest()
        {
            var children = new SmartObservableCollection<int>(true) { ItemsPageSize = 2 };
            // With a page size of two only 1 and 2 go in, ending as 2,1 because each goes to the
            // front; 3 comes back in the returned sequence for a later page.
            var pending = children.AddAtBegining(new[] { 1, 2, 3 });
            Assert.Equal(new[] { 2, 1 }, children.ToArray());
            Assert.Equal(new[] { 3 }, pending.ToArray());
        }

        /// <summary>
        /// A browse node as the model writes them: a placeholder child until LoadChildren fills the real ones.
        /// </summary>
        private class BrowseNode : BaseTreeViewDisplayItem
        {
            /// <summary>
            /// One placeholder instance is shared by every node, so HasNoChildrenLoaded can find it
            /// by reference.
            /// </summary>
            private static readonly BrowseNode Placeholder = new BrowseNode(null);
            public int Loads;

            public BrowseNode(BrowseNode parent) : base(parent, true)
            {
                Children.Add(Placeholder);
            }

            public override bool HasNoChildrenLoaded
            {
                get { return Children.Count == 0 || Children[0] == Placeholder; }
            }

            protected override void LoadChildren()
            {
                Loads++;
                Children.Clear();
                Children.Add(new BrowseNode(this) { DisplayName = "child" + Loads });
            }
        }

        [Fact]
        public void TreeNodeLoadsChildrenOnFirstExpandOnly()
        {
            var root = new BrowseNode(null);
            root.IsExpanded = true;
            Assert.Equal(1, root.Loads);
            Assert.Equal("child1", root.Children[0].DisplayName);

            // Collapsing and expanding again finds the real children already there, so
            // LoadChildren is not called a second time.
            root.IsExpanded = false;
            root.IsExpanded = true;
            Assert.Equal(1, root.Loads);

            // A refresh forces a reload although the node is already expanded.
            root.ForceReloadChildren = true;
            root.IsExpanded = true;
            Assert.Equal(2, root.Loads);
            root.ForceReloadChildren = false;

            // Expanding a child expands its parents.
            root.IsExpanded = false;
            root.Children[0].IsExpanded = true;
            Assert.True(root.IsExpanded);
        }
    }
}
