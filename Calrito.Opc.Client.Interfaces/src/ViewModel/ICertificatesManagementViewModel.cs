/*
 * Declares the certificate management view model. It has commands to restore, to clear the trusted
 * or rejected lists, to import the application's own or a trusted certificate, and to move a
 * certificate to the trusted or rejected list. It also holds the selected certificate and a
 * settable link to the shell view model.
 */
namespace Calrito.Opc.Client.Interfaces.ViewModel
{
    #region Using Directives

    using Calrito.Opc.Client.Model;
    using Calrito.Opc.Client.UIModel.MVVM;
    using Microsoft.Practices.Prism.Commands;
    using System.ComponentModel;
    #endregion

    public interface ICertificatesManagementViewModel : IViewModel, INotifyPropertyChanged
    {
        DelegateCommand<object> RestoreCommand { get; }
        DelegateCommand<object> DeleteTrustedListCommand { get; }
        DelegateCommand<object> DeleteRejectedListCommand { get; }
        DelegateCommand<object> ImportOwnCertificateCommand { get; }
        DelegateCommand<object> ImportTrustedCertificateCommand { get; }

        DelegateCommand<object> MoveToTrusted { get; }
        DelegateCommand<object> MoveToRejected { get; }

        CertificateInfo SelectedCertificate { get; set; }
        IShellViewModel ShellViewModel { get; set; }
    }
}
