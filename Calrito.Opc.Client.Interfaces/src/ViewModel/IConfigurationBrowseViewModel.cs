/*
 * Declares the configuration browse view model. It raises SelectedNodeChanged with the newly
 * selected reference item and holds a replaceable toolbar.
 */
namespace Calrito.Opc.Client.Interfaces.ViewModel
{
    #region Using Directives

    using System;
    using System.ComponentModel;
    using Calrito.Opc.Client.Model.Project;
    using Calrito.Opc.Client.UIModel.MVVM;

    #endregion

    public interface IConfigurationBrowseViewModel : IViewModel, INotifyPropertyChanged
    {
        event Action<ReferenceDescriptionDisplayItem> SelectedNodeChanged;

        ConfigurationBrowseToolbar Toolbar { get; set; }
    }
}
