using Calrito.Opc.Client.Interfaces.ViewModel;
using Calrito.Opc.Client.UIModel.MVVM;
using Microsoft.Practices.Prism.Commands;

namespace Calrito.Opc.Client.AboutBox {
   /// <summary>
   /// The about box's values: the product, its version, copyright and release date, and the location
   /// it was started from. CloseCommand closes the box.
   /// </summary>
   public class AboutBoxViewModel : BaseViewModel, IAboutBoxViewModel {
      private string _product;
      private string _version;
      private string _copyright;
      private string _releaseDate;
      private string _location;

      public AboutBoxViewModel() {
         Name = "AboutBox";
         // The command argument is ignored, so the command can be bound with any CommandParameter
         // or with none.
         CloseCommand = new DelegateCommand<object>(o => CloseView());
      }

      public DelegateCommand<object> CloseCommand { get; private set; }

      public string Product {
         get { return _product; }
         private set { _product = value; OnPropertyChanged("Product"); }
      }

      public string Version {
         get { return _version; }
         private set { _version = value; OnPropertyChanged("Version"); }
      }

      public string Copyright {
         get { return _copyright; }
         private set { _copyright = value; OnPropertyChanged("Copyright"); }
      }

      public string ReleaseDate {
         get { return _releaseDate; }
         private set { _releaseDate = value; OnPropertyChanged("ReleaseDate"); }
      }

      public string Location {
         get { return _location; }
         private set { _location = value; OnPropertyChanged("Location"); }
      }

      /// <summary>
      /// Initialize has to run before the box is shown, because until then the five properties are
      /// null. The title reuses the product name, so a product "X" gives the title "About X".
      /// </summary>
      public void Initialize(string location) {
         Title = "About " + AssemblyVersionInfo.AssemblyProduct;
         Product = AssemblyVersionInfo.AssemblyProduct;
         Version = AssemblyVersionInfo.CurrentVersion;
         Copyright = AssemblyVersionInfo.Copyright;
         ReleaseDate = AssemblyVersionInfo.ReleaseDate;
         Location = location;
      }
   }
}
