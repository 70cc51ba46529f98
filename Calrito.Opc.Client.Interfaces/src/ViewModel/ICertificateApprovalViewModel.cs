/*
 * Declares the view model for a certificate approval prompt: a message to show and the user's
 * chosen CertificateValidationOption.
 */
namespace Calrito.Opc.Client.Interfaces.ViewModel
{
    #region Using Directives

    using Calrito.Opc.Client.UIModel.MVVM;
    using Microsoft.Practices.Prism.Commands;
    using System.ComponentModel;
    #endregion


    public interface ICertificateApprovalViewModel : IViewModel, INotifyPropertyChanged
    {
        string Message { get; set; }

        CertificateValidationOption SelectedCertificateApproval { get; set; }
    }
}
