/*
 * Code-behind for the search window. It hands a new SearchViewModel to the base view, loads the
 * XAML and sets the application's main window as the owner.
 */
using Calrito.Opc.Client.Interfaces.ViewModel;
using Calrito.Opc.Client.UIModel.MVVM;
using System.Windows;

namespace Calrito.Opc.Client.ConfigurationBrowse
{
    /// <summary>
    /// Interaction logic for SearchView.xaml
    /// </summary>
    public partial class SearchView : BaseWindowView, IView<ISearchViewModel>
    {
        public SearchView() : base(new SearchViewModel())
        {
            this.InitializeComponent();
            this.Owner = Application.Current.MainWindow;
        }
    }
}
