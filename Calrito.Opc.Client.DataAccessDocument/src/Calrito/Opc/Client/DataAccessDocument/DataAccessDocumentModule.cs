/*
 * Prism module that, once initialized, registers the data access document view model and view in
 * the injected Unity container, each kept as one instance per container.
 */
using Microsoft.Practices.Prism.Modularity;
using Unity;
using Unity.Lifetime;
using Calrito.Opc.Client.Interfaces.ViewModel;
using Calrito.Opc.Client.Model;
using Calrito.Opc.Client.UIModel.MVVM;
using Calrito.Opc.Client.Interfaces.Model;
using Microsoft.Practices.Prism.Regions;

namespace Calrito.Opc.Client.DataAccessDocument
{
    public class DataAccessDocumentModule : IModule
    {

        private IUnityContainer _container;
 
        public DataAccessDocumentModule (IUnityContainer container)
        {
            _container = container;
        }


        public void Initialize()
        {
            // The container-controlled lifetime makes every resolve of this interface from this
            // container return the same view model object.
            _container.RegisterType<IDataAccessDocumentViewModel, DataAccessDocumentViewModel>(new ContainerControlledLifetimeManager());
            _container.RegisterType<IView<IDataAccessDocumentViewModel>, DataAccessDocumentView>(new ContainerControlledLifetimeManager());
        }

    }
}
