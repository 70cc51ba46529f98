/*
 * Declares the properties panel view model, which shows attributes of Source or a
 * SessionDisplayItem and issues reads and writes. Results reach the host through callbacks the
 * host assigns. ReadWritePropertyNotificationCallback receives two strings and a
 * ValidationResultType. RequestModifyAttributes receives a string, the attribute model and a
 * continuation that takes a list of string key-value pairs.
 */
namespace Calrito.Opc.Client.Interfaces.ViewModel
{
    #region Using Directives

    using System;
    using System.Collections.Generic;
    using System.ComponentModel;
    using global::Calrito.Opc.Client.ControlLibrary.Validation;
    using global::Calrito.Opc.Client.Interfaces.ViewModel;
    using global::Calrito.Opc.Client.Model.Project;
    using global::Calrito.Opc.Client.Properties.ComponentModel;
    using global::Calrito.Opc.Client.UIModel.MVVM;
    using Microsoft.Practices.Prism.Commands;
    using global::Calrito.Opc.Client.Model;
    using global::Calrito.Opc.Client.Model.Interfaces;

    #endregion

    public interface IPropertiesViewModel : IViewModel, INotifyPropertyChanged
    {
        object Source { get; set; }

        ShowProperties ShowPropertiesVisible { get; set; }

        SessionDisplayItem SessionDisplayItem { get; set; }

        /// <summary>
        /// Title over the active window contained title of selected node ot content of Busy Spinner Header
        /// depending if the properties view is visible
        /// </summary>
        string ActiveWindowTitle { get; }

        PropertiesModelBase KnownAttributesSource { get; set; }

        Action<string, ValidationResultType, string> ReadWritePropertyNotificationCallback { get; set; }

        DelegateCommand<object> ReadCommand { get; }
        Action<string, PropertiesModelBase, Action<List<KeyValuePair<string, string>>>> RequestModifyAttributes { get; set; }

        /// <summary>
        /// Posts a status bar message tagged with a trace mask.
        /// </summary>
        void UpdateStatusBar(TraceMasks traceMask, string message);

        void ExecuteWritePropertyCommand(object obj);

        void ExecuteWriteCommand(object obj);
    }
}
