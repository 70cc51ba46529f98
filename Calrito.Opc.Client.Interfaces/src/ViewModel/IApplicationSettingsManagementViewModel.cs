/*
 * Declares the settings dialog view model, with OK, Cancel, Apply and Reset commands over an
 * editable ApplicationSettings object, and the certificate validation choice enum.
 */
namespace Calrito.Opc.Client.Interfaces.ViewModel
{
    #region Using Directives

    using Calrito.Opc.Client.Model;
    using Calrito.Opc.Client.UIModel.MVVM;
    using Microsoft.Practices.Prism.Commands;
    using System.ComponentModel;

    #endregion

    /// <summary>
    /// Reject, accept for this occurrence only, or accept permanently.
    /// </summary>
    public enum CertificateValidationOption
    {
        Reject,
        AcceptOnce,
        AcceptAlways
    }

    public interface IApplicationSettingsManagementViewModel : IViewModel, INotifyPropertyChanged
    {
        DelegateCommand<object> OkCommand { get; }
        DelegateCommand<object> CancelCommand { get; }
        DelegateCommand<object> ApplyChangesCommand { get; }
        DelegateCommand<object> ResetCommand { get; }

        ApplicationSettings ApplicationSettings { get; set; }
    }
}
