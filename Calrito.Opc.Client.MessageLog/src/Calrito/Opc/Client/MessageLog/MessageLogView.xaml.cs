/*
 * Code-behind for the message log list: it blocks Ctrl+A, keeps grid columns from being dragged
 * narrower than 25, and keeps the view anchored when entries arrive while the user is scrolled
 * away from the top. On Loaded it finds the list's ScrollViewer and vertical scroll bar and
 * remembers the bar's background. The scroll handler relies on these: it tints the bar gray while
 * shifting the offset to make up for new content, and later restores the saved brush.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Media;
using System.Windows.Input;

using Calrito.Opc.Client.Interfaces.ViewModel;
using Calrito.Opc.Client.UIModel.MVVM;
using Keyboard = System.Windows.Input.Keyboard;
using Key = System.Windows.Input.Key;

namespace Calrito.Opc.Client.MessageLog
{
    /// <summary>
    /// Interaction logic for MessageLogView.xaml
    /// </summary>
    public partial class MessageLogView : BaseControlView, IView<IMessageLogViewModel>
    {
        #region Data Members

        private ScrollViewer _scrollViewer;
        /// <summary>
        /// Set when the scroll handler moved the offset itself, so the ScrollChanged event raised
        /// by that move does not restore the background; cleared on the next event.
        /// </summary>
        private bool messageLogChanged = false;
        private ScrollBar _scrollBar;
        private Brush _originalScrollBack;

        #endregion
        
        #region Constructors

        public MessageLogView()
        {
            InitializeComponent();
            // Passing true as handledEventsToo lets column header thumb drags reach
            // Thumb_DragDelta even after another handler has marked them handled.
            MsgLogEntries.AddHandler(Thumb.DragDeltaEvent, new DragDeltaEventHandler(Thumb_DragDelta), true);
        }

        public MessageLogView(IMessageLogViewModel viewModel)
            : base(viewModel)
        {
            InitializeComponent();
            MsgLogEntries.AddHandler(Thumb.DragDeltaEvent, new DragDeltaEventHandler(Thumb_DragDelta), true);
        }

        #endregion

        #region Event Handling

        private void MsgLogEntries_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            var ctrlModifier = Keyboard.IsKeyDown(Key.LeftCtrl) || Keyboard.IsKeyDown(Key.RightCtrl);

            // Marking Ctrl+A handled keeps the list from ever selecting all entries.
            if (e.Key == Key.A && ctrlModifier)
            {
                e.Handled = true;
            }
        }
        private void BaseControlView_Loaded(object sender, RoutedEventArgs e)
        {
            // Loaded can fire more than once, so the lookup runs only the first time.
            if (this._scrollViewer == null)
            {
                this._scrollViewer = this.FindVisualChild<ScrollViewer>(this.MsgLogEntries);
                this._scrollBar = _scrollViewer.Template.FindName("PART_VerticalScrollBar", _scrollViewer) as ScrollBar;
                this._originalScrollBack = this._scrollBar.Background;
            }
        }
        /// <summary>
        /// Depth-first search of the visual tree below obj, returning the first descendant of the
        /// requested type, or null if there is none; obj itself is not tested.
        /// </summary>
        private childItem FindVisualChild<childItem>(DependencyObject obj)
        where childItem : DependencyObject
        {
            for (var i = 0; i < VisualTreeHelper.GetChildrenCount(obj); i++)
            {
                var child = VisualTreeHelper.GetChild(obj, i);
                if (child != null && child is childItem)
                    return (childItem)child;
                var childOfChild = FindVisualChild<childItem>(child);
                if (childOfChild != null)
                    return childOfChild;
            }
            return null;
        }
        private void Thumb_DragDelta(object sender, DragDeltaEventArgs e)
        {
            var gridViewColumnHeader = (e.OriginalSource as Thumb).TemplatedParent as GridViewColumnHeader;

            // For example, a drag that leaves a column 10 wide snaps it back to 25.
            if (gridViewColumnHeader != null && gridViewColumnHeader.Column.ActualWidth < 25)
                gridViewColumnHeader.Column.Width = 25;
        }
        private void MsgLogEntries_ScrollChanged(object sender, ScrollChangedEventArgs e)
        {
            if (this._scrollViewer != null)
            {
                // Content grew: if the user is scrolled away from offset 0, the offset moves by
                // the growth so the same entries stay in view; offset 40 with 5 more units of
                // extent becomes 45.
                if (e.ExtentHeightChange > 0)
                {
                    if (e.VerticalOffset > 0)
                    {
                        this._scrollViewer.ScrollToVerticalOffset(e.VerticalOffset + e.ExtentHeightChange);
                        messageLogChanged = true;
                        this._scrollBar.Background = Brushes.Gray;
                        return;
                    }
                }
                else
                {
                    if (!messageLogChanged)
                    {
                        // Restores the original background on a plain scroll with no viewport
                        // resize, or once the bar is back at the top.
                        if ((e.ViewportWidthChange == 0 && e.ViewportHeightChange == 0) || _scrollBar.Value == 0)
                        {
                            this._scrollBar.Background = this._originalScrollBack;
                        }
                    }
                }
                messageLogChanged = false;
            }
        }
        #endregion
    }
}
