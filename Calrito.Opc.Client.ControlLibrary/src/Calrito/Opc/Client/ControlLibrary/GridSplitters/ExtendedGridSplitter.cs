using System.Linq;
using System.Windows.Controls;
using System.Windows;
using System.Windows.Input;

namespace Calrito.Opc.Client.ControlLibrary.GridSplitters
{
    /// <summary>
	/// Extends the GridSplitter, which fails to properly calculate row sizes when the window is resized.
	/// </summary>
	public class ExtendedGridSplitter : GridSplitter
	{
        /// <summary>
        /// Both values index the parent grid's RowDefinitions and default to 0, so they must be set
        /// to two valid, different rows.
        /// </summary>
        public static readonly DependencyProperty UpRowProperty = 
            DependencyProperty.Register("UpRow", typeof (int), typeof (ExtendedGridSplitter));
        public static readonly DependencyProperty DownRowProperty =
            DependencyProperty.Register("DownRow", typeof(int), typeof(ExtendedGridSplitter));

        /// <summary>
		/// Denotes the row from which height is redirected when dragging the splitter up.
		/// </summary>
        public int UpRow
        {
            get { return (int)GetValue(UpRowProperty); }
            set { SetValue(UpRowProperty, value); }
        }

        /// <summary>
		/// Denotes the row from which height is redirected when dragging the splitter down.
		/// </summary>
        public int DownRow
        {
            get { return (int)GetValue(DownRowProperty); }
            set { SetValue(DownRowProperty, value); }
        }

        /// <summary>
        /// Captures the position of the mouse pointer.
        /// </summary>
        private Point _lastPosition;

        private bool _dragging;
        /// <summary>
		/// Modify the previously placed reference on the splitter's current position.
        /// Also determines if the splitter is being dragged.
		/// </summary>
		protected override void OnPreviewMouseLeftButtonDown(MouseButtonEventArgs e)
        {
			CaptureMouse();
			// The parent must be a Grid; any other parent throws an InvalidCastException here.
			var grid = (Grid)Parent;
			_lastPosition = (e.GetPosition(grid));
			_dragging = true;
			// Marking the preview handled keeps the press from routing on to later handlers.
			e.Handled = true;
		}

        /// <summary>
        /// If the splitter is being dragged,
        /// it should be moved by the delta of the previous position and the current one.
        /// </summary>
        protected override void OnMouseMove(MouseEventArgs e)
        {
            if(_dragging)
                MoveSplitter(e);
            else
                base.OnMouseMove(e);
        }

        /// <summary>
        /// The mouse left button is up and the the splitter was being dragged.
        /// The mouse must be released and the splitter position updates.
        /// </summary>
        protected override void OnPreviewMouseLeftButtonUp(MouseButtonEventArgs e)
        {
            if (_dragging)
            {
                MoveSplitter(e);
                ReleaseMouseCapture();
                _dragging = false;
                e.Handled = true;
            }
            else
            {
                base.OnPreviewMouseLeftButtonUp(e);
            }
        }

        /// <summary>
        /// Gets and processes the delta of positions.
        /// </summary>
        private void MoveSplitter(MouseEventArgs e)
        {
            var grid = (Grid)Parent;
            var currentPosition = e.GetPosition(grid);
            // Positive when the pointer moves up: from Y 200 to 180 gives 20, so the up row
            // shrinks by 20 and the down row grows by 20.
            var deltaY = _lastPosition.Y - currentPosition.Y;
            ResizeRows(grid, deltaY);
            // Each move applies only the change since the previous event.
            _lastPosition = currentPosition;
        }

        /// <summary>
		/// Calculates and sets new row sizes, based on the delta of modification.
        /// Adjusts the heights not beyond the minimum height.
		/// </summary>
		private void ResizeRows(Grid grid, double deltaY)
        {
			grid.BeginInit();
			
			var newUpRowSize = grid.RowDefinitions[UpRow].ActualHeight - deltaY;
            var newDownRowSize = grid.RowDefinitions[DownRow].ActualHeight + deltaY;
			
			// A row that would drop below its MinHeight is pinned there, and the other row takes
			// the height left by all remaining rows.
			if(newUpRowSize < grid.RowDefinitions[UpRow].MinHeight)
            {
                newUpRowSize = grid.RowDefinitions[UpRow].MinHeight;
                newDownRowSize = ResizeARow(grid, DownRow);
            }
			if(newDownRowSize < grid.RowDefinitions[DownRow].MinHeight)
            {
                newDownRowSize = grid.RowDefinitions[DownRow].MinHeight;
                newUpRowSize = ResizeARow(grid, UpRow);
			}
           
            // Star sizes keep the pair's ratio when the window resizes: heights 100 and 300 become
            // 0.25* and 0.75*.
            grid.RowDefinitions[UpRow].Height = new GridLength(newUpRowSize / (newUpRowSize + newDownRowSize), GridUnitType.Star);
			grid.RowDefinitions[DownRow].Height = new GridLength(newDownRowSize / (newUpRowSize + newDownRowSize), GridUnitType.Star);
			
			grid.EndInit();
		}

        /// <summary>
        /// Calculates the row's new height.
        /// </summary>
        private double ResizeARow(Grid grid, int rowIndex)
        {
            // Result is the grid height minus the current heights of every other row.
            double newSize = grid.ActualHeight;
			
			for(int i = 0; i < grid.RowDefinitions.Count; ++i)
            {
                if (i != rowIndex)
                    newSize -= grid.RowDefinitions[i].ActualHeight;
            }
			
			return newSize;
		}
    }
}
