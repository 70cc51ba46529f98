/*
 * Code-behind for the browse options dialog. The view creates its own BrowseOptionsViewModel and
 * keeps the tree's selection in sync with it. A left click inside a tree item selects that item,
 * and the resulting selection change passes the chosen reference type to the view model.
 */
using System.CodeDom.Compiler;
using System.Windows;
using System.Windows.Input;
using System.Windows.Media;

namespace Calrito.Opc.Client.ConfigurationBrowse.BrowseOptions
{
  using Calrito.Opc.Client.Interfaces.ViewModel;
  using Calrito.Opc.Client.Model.Project;
  using Calrito.Opc.Client.UIModel.MVVM;
  using System.Windows.Controls;

  /// <summary>
  /// Interaction logic for BrowseOptionsView.xaml
  /// </summary>
  public partial class BrowseOptionsView : BaseWindowView, IView<IBrowseOptionsViewModel>
  {
    /// <summary>
    /// Creates an instance of <see cref="BrowseOptionsView"/> class.
    /// </summary>
    public BrowseOptionsView()
      : base(new BrowseOptionsViewModel())
    {
      InitializeComponent();

      // Sets the application's main window as the owner of this dialog.
      this.Owner = Application.Current.MainWindow;
    }

    private void TreeView_SelectedItemChanged(object sender, RoutedPropertyChangedEventArgs<object> e)
    {
      var viewModel = this.ViewModel as BrowseOptionsViewModel;
      if (viewModel != null)
      {
        if (viewModel.BrowseOptionDisplayItem != null)
        {
          TreeView treeView = e.Source as TreeView;
          if (treeView != null)
          {
            // Because of the "as" cast, a selected item that is not a ReferenceTypeDisplayItem
            // stores null. This clears the previous reference type instead of keeping it.
            viewModel.BrowseOptionDisplayItem.SelectedReferenceType =
                treeView.SelectedItem as ReferenceTypeDisplayItem;
          }
        }
      }
    }

    private void TreeViewSelectedItemChanged(object sender, RoutedEventArgs e)
    {
      var treeViewItem = sender as TreeViewItem;
      if (treeViewItem != null)
      {
        treeViewItem.BringIntoView();
        // Marking the routed event handled stops it from bubbling to ancestor tree items, so only
        // the newly selected item scrolls into view.
        e.Handled = true;
      }
    }

    private void TreeView_PreviewMouseLeftButtonDown(object sender, MouseButtonEventArgs e)
    {
      // Walks up from the clicked element to its enclosing TreeViewItem. A click outside any item
      // finds null, so the selection is left unchanged.
      var treeViewItem = VisualUpwardSearch(e.OriginalSource as DependencyObject);

      if (treeViewItem != null)
      {
        treeViewItem.IsSelected = true;
        treeViewItem.Focus();
      }
    }

    static TreeViewItem VisualUpwardSearch(DependencyObject source)
    {
      while (source != null && !(source is TreeViewItem))
        source = VisualTreeHelper.GetParent(source);

      return source as TreeViewItem;
    }
  }
}
