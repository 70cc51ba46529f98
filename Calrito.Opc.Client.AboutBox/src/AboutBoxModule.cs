/*
 * Registers the about box view model and its view in the Unity container when Prism initializes
 * the module, so later resolves of either interface build these concrete types.
 */
using Microsoft.Practices.Prism.Modularity;
using Unity;
using Calrito.Opc.Client.Interfaces.ViewModel;
using Calrito.Opc.Client.UIModel.MVVM;

namespace Calrito.Opc.Client.AboutBox {
   public class AboutBoxModule : IModule {
      private IUnityContainer _container;

      public AboutBoxModule(IUnityContainer container) {
         _container = container;
      }

      #region IModule Members

      public void Initialize() {
         // With no lifetime manager given, Unity creates a new instance on every resolve.
         _container.RegisterType<IAboutBoxViewModel, AboutBoxViewModel>();
         _container.RegisterType<IView<IAboutBoxViewModel>, AboutBoxView>();
      }

      #endregion
   }
}
