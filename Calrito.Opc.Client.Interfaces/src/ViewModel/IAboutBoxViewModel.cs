using System.ComponentModel;
using Calrito.Opc.Client.UIModel.MVVM;

namespace Calrito.Opc.Client.Interfaces.ViewModel
{
    /// <summary>
    /// Combines the view-model contract with property-change notification so bindings can observe
    /// updates.
    /// </summary>
    public interface IAboutBoxViewModel : IViewModel, INotifyPropertyChanged
    {
        void Initialize(string location);
    }
}
