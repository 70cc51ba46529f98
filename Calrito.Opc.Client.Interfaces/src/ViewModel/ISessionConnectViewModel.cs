/*
 * Declares the session connect view model: the resulting ClientSession plus the chosen user token
 * type and its credentials, all read-only. IDataErrorInfo supplies per-property validation errors
 * to bound fields.
 */
namespace Calrito.Opc.Client.Interfaces.ViewModel
{
    #region Using Directives

    using System.ComponentModel;
    using Calrito.Opc.Client.Model;
    using Calrito.Opc.Client.UIModel.MVVM;
    using Calrito.Opc.Ua.Client;

    using global::Opc.Ua;

    #endregion

    public interface ISessionConnectViewModel : IViewModel, INotifyPropertyChanged, IDataErrorInfo
    {
        ClientSession Session { get; }

		UserTokenType SelectedUserIdentityType { get; }

		string Certificate { get; }

        string UserName { get; }

        string Password { get; }
    }
}
