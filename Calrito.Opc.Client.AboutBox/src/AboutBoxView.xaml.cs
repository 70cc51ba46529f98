using Calrito.Opc.Client.Interfaces.ViewModel;
using Calrito.Opc.Client.UIModel.MVVM;

namespace Calrito.Opc.Client.AboutBox {
   /// <summary>
   /// The modal about box; it closes when its view model asks.
   /// </summary>
   public partial class AboutBoxView : BaseWindowView, IView<IAboutBoxViewModel> {
      public AboutBoxView(IAboutBoxViewModel viewModel)
         : base(viewModel) {
         InitializeComponent();
      }
   }
}
