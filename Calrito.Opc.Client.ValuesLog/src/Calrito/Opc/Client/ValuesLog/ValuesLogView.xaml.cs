/*
 * Code-behind for the values log view. It sets a minimum column width while headers are dragged,
 * blocks Ctrl+A select-all, and tracks vertical scrolling of the changes list. The Loaded handler
 * finds the list's ScrollViewer and its vertical scroll bar once and stores them. The scroll
 * handler relies on those fields: it greys the scroll bar while the list grows under a
 * scrolled-away view, and restores the saved brush later.
 */
namespace Calrito.Opc.Client.ValuesLog
{
    #region Using Directives
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Controls.Primitives;
    using System.Windows.Input;
    using System.Windows.Media;
    using Calrito.Opc.Client.UIModel.MVVM;
    using Calrito.Opc.Client.Interfaces.ViewModel;
    #endregion

    public partial class ValuesLogView : BaseControlView, IView<IValuesLogViewModel>
    {
        #region Constructors

        public ValuesLogView()
        {   
            InitializeComponent();

            // The final true subscribes even to drag events already marked handled, so the width
            // clamp still sees header resizes.
            ChangesList.AddHandler(Thumb.DragDeltaEvent, new DragDeltaEventHandler(Thumb_DragDelta), true);
        }

        #endregion

        #region Event Handlers

        private void BaseControlView_Loaded(object sender, RoutedEventArgs e)
        {
            // The lookup runs once; the ScrollViewer template must already be applied for
            // PART_VerticalScrollBar to be found.
            if (_scrollViewer == null)
            {
                _scrollViewer = FindVisualChild<ScrollViewer>(ChangesList);
                _scrollBar = _scrollViewer.Template.FindName("PART_VerticalScrollBar", _scrollViewer) as ScrollBar;
                // Get default scroll background
                _originalScrollBack = _scrollBar.Background;
            }
        }

        /// <summary>
        /// Event handler for changing the size of the Headers
        /// </summary>
        /// <param name="sender">Sender that invoked the changing of size</param>
        /// <param name="e">DragDeltaEventArgs</param>
        private void Thumb_DragDelta(object sender, DragDeltaEventArgs e)
        {
            // Only drags of a thumb inside a column header template are handled; other thumbs
            // yield null and are ignored.
            GridViewColumnHeader header = (e.OriginalSource as Thumb).TemplatedParent as GridViewColumnHeader;
            if (header != null)
            {
                // Keeps columns at least 25 wide: dragging a column down to 10 resets its width to
                // 25.
                if (header.Column.ActualWidth < 25-double.Epsilon)
                {
                    header.Column.Width = 25;
                }
            }
        }
        /// <summary>
        /// The newEntriesAdded flag carries state from one scroll event to the next.
        /// </summary>
        private void ChangesList_ScrollChanged(object sender, ScrollChangedEventArgs e)
        {
            if (_scrollViewer != null)
            {
                if (e.ExtentHeightChange > 0)
                {
                    // At offset 0 nothing is shifted, so a view at the top stays at the top as
                    // content grows.
                    if (e.VerticalOffset > 0)
                    {
                        // Moves the offset by the growth, e.g. offset 100 with 40 added becomes
                        // 140. This also raises a follow-up scroll event with no extent change;
                        // the flag set next makes that event keep the gray background.
                        _scrollViewer.ScrollToVerticalOffset(e.VerticalOffset + e.ExtentHeightChange);
                        newEntriesAdded = true;
                        _scrollBar.Background = Brushes.Gray;
                        return;
                    }
                }
                else    // Extent height changed --> Its an other Item source
                {
                    if (newEntriesAdded == false)
                    {
                        // && binds tighter than ||, so the brush is restored when neither viewport
                        // dimension changed, or when the scroll bar is at 0.
                        if (e.ViewportWidthChange == 0 && e.ViewportHeightChange == 0 || _scrollBar.Value == 0)
                        {
                            _scrollBar.Background = _originalScrollBack;
                        }
                    }
                }
                // Reached on every path except the early return, so the flag lasts for exactly one
                // following event.
                newEntriesAdded = false;
            }
        }
        private void ChangesList_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            // Check if its a Ctrl + a combination
            bool isCtrl = Keyboard.IsKeyDown(Key.LeftCtrl) || Keyboard.IsKeyDown(Key.RightCtrl);
            // Ctrl+A is swallowed so the list cannot select all items at once.
            if ((e.Key == Key.A) && isCtrl)  // Prevent the full selection
            {
                e.Handled = true;
            }
        }

        #endregion

        #region Private Methods
        // Searches the visual tree for the first child of the given type
        childItem FindVisualChild<childItem>(DependencyObject obj)
            where childItem : DependencyObject
        {
            // The search is depth-first and returns the first match in pre-order.
            for (int i = 0; i < VisualTreeHelper.GetChildrenCount(obj); i++)
            {
                DependencyObject child = VisualTreeHelper.GetChild(obj, i);
                if (child != null && child is childItem)
                    return (childItem)child;
                else
                {
                    childItem childOfChild = FindVisualChild<childItem>(child);
                    if (childOfChild != null)
                        return childOfChild;
                }
            }
            // Null means no descendant of the requested type exists.
            return null;
        }
        #endregion

        #region Fields
        private ScrollViewer _scrollViewer;
        /// <summary>
        /// True only between a shifted growth event and the next scroll event.
        /// </summary>
        private bool newEntriesAdded;
        private ScrollBar _scrollBar;
        /// <summary>
        /// The scroll bar's template background, saved so the gray marker can be undone.
        /// </summary>
        private Brush _originalScrollBack;
        #endregion
    }
}
