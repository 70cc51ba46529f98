/*
 * Code-behind for the monitored-items document: it turns drops and Delete key presses on the list
 * into calls on the DataAccessDocumentViewModel held in ViewModel, and keeps grid columns from
 * being dragged narrower than a minimum width. The drop and key handlers both cast ViewModel to
 * that concrete view model type, so the view needs it as its view model.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Input;
using Calrito.Opc.Client.Model;
using Calrito.Opc.Client.UIModel.AdvancedCollections;
using Calrito.Opc.Client.Model.Project;
using Calrito.Opc.Client.DataAccessDocument.Resources;
using Calrito.Opc.Client.Interfaces.ViewModel;
using Calrito.Opc.Client.UIModel.MVVM;

namespace Calrito.Opc.Client.DataAccessDocument
{
    /// <summary>
    /// Interaction logic for DataAccessDocumentView.xaml
    /// </summary>
    public partial class DataAccessDocumentView : BaseControlView, IView<IDataAccessDocumentViewModel>
    {
        public DataAccessDocumentView()
        {
            InitializeComponent();
            // Passing true registers the handler even for drag events that are already marked
            // handled, so column-header thumb drags still reach Thumb_DragDelta.
            MonitoredItemsList.AddHandler(Thumb.DragDeltaEvent, new DragDeltaEventHandler(Thumb_DragDelta), true);
        }

        private void MonitoredItemsList_PreviewDrop(object sender, DragEventArgs e)
        {
            // This yields null for any other kind of dragged data, and CreateMonitorItem then
            // returns without adding anything.
            ReferenceDescriptionDisplayItem referenceDescriptionItem = e.Data.GetData(typeof(ReferenceDescriptionDisplayItem)) as ReferenceDescriptionDisplayItem;
            DataAccessDocumentViewModel viewModel = this.ViewModel as DataAccessDocumentViewModel;

            viewModel.CreateMonitorItem(referenceDescriptionItem);
        }

        private void MonitoredItemsList_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Delete)
            {
                DataAccessDocumentViewModel viewModel = this.ViewModel as DataAccessDocumentViewModel;
                viewModel.DeleteCommand.Execute(null);
            }
        }

        private void Thumb_DragDelta(object sender, DragDeltaEventArgs e)
        {
            GridViewColumnHeader gridViewColumnHeader = (e.OriginalSource as Thumb).TemplatedParent as GridViewColumnHeader;

            if (gridViewColumnHeader != null)
            {
                int columnIndex = ((GridView)MonitoredItemsList.View).Columns.IndexOf(gridViewColumnHeader.Column);

                // The second column has a 50 pixel floor and every other column has 25. For
                // example, dragging the second column to 30 resets its Width to 50.
                if (columnIndex == 1)
                {
                    if (gridViewColumnHeader.Column.ActualWidth < 50)
                    {
                        gridViewColumnHeader.Column.Width = 50;
                    }
                }
                else
                {
                    if (gridViewColumnHeader.Column.ActualWidth < 25)
                    {
                        gridViewColumnHeader.Column.Width = 25;
                    }
                }
            }
        }
    }
}
