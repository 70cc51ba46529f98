/*
 * Declares a node picker. The caller sets StartNodeId and BrowseOptions, then reads the picked
 * Node with its DisplayName and NodeClass, which are read-only.
 */
namespace Calrito.Opc.Client.Interfaces.ViewModel
{
    #region References
		using System.ComponentModel;
		using global::Opc.Ua;
        using Calrito.Opc.Ua.Client;
        using UIModel.MVVM;
    
    #endregion

	public interface INodeIdPickerViewModel : IViewModel, INotifyPropertyChanged
    {
        NodeId StartNodeId { get; set; }

        NodeId Node { get; }

        LocalizedText DisplayName { get; }

        NodeClass NodeClass { get; }

        BrowseDescriptionEx BrowseOptions { get; set; }
	}
}
