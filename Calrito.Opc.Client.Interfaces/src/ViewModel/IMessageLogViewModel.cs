/*
 * Declares the message log view model: a bindable collection of entries, the selected entry, and a
 * flag for whether the log view should close.
 */
namespace Calrito.Opc.Client.Interfaces.ViewModel
{
    #region Directives
    
	using Calrito.Opc.Client.ControlLibrary;
    using Calrito.Opc.Client.Model.Interfaces;
	using UIModel.MVVM;
	using System.ComponentModel;
	#endregion

	public interface IMessageLogViewModel : IViewModel, INotifyPropertyChanged
    {
		SmartObservableCollection<IMessageLogEntryDisplay> MessageLogEntries { get; set; } 
		

		IMessageLogEntryDisplay SelectedMessageLogEntryDisplay { get; set; }

		bool IsCloseMessageLogView { get; set; }

	}
}
