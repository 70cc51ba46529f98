/*
 * View model for an address-space tree whose Nodes come from the current session, tracking the
 * selected node and offering two ways to reload it. Rebrowse reloads the selected node with the
 * session's existing browse settings. Browse options first opens a modal dialog seeded from the
 * session's BrowseDescription, and its close request triggers the same reload. The edited values
 * are copied back only when the dialog was not cancelled. Both commands are created on first
 * access.
 */
using Calrito.Opc.Client.ConfigurationBrowse.BrowseOptions;
using Calrito.Opc.Client.Interfaces.Services;
using Calrito.Opc.Client.Interfaces.ViewModel;
using Calrito.Opc.Client.Model;
using Calrito.Opc.Client.Model.Project;
using Calrito.Opc.Client.UIModel.MVVM;
using System;
using System.Windows;
using System.Windows.Input;
using Microsoft.Practices.Prism.Commands;
using System.Collections.ObjectModel;

namespace Calrito.Opc.Client.ConfigurationBrowse {
	public class AddressSpaceViewModel: BaseViewModel {
		#region Fields
		ConfigurationBrowseToolbar _toolbar;
		DelegateCommand<Object> _browseOptionsCommand;
        ICommand _rebrowseCommand;
        ReferenceDescriptionDisplayItem _selectedNode;
		#endregion

		#region commands
		public ICommand RebrowseCommand {
			get {
				if(_rebrowseCommand == null) {
					_rebrowseCommand = new DelegateCommand<Object>(ExecuteRebrowseCommand);
				}
				return _rebrowseCommand;
			}
		}
		#endregion

		#region Properties

		public ReferenceDescriptionDisplayItem SelectedNode {
			get { return _selectedNode; }
			// Only raises a property change; SelectedNodeChanged fires solely through
			// RaiseSelectedItemChanged.
			set { _selectedNode = value; OnPropertyChanged("SelectedNode"); }
		}
		public event Action<ReferenceDescriptionDisplayItem> SelectedNodeChanged;

		public ConfigurationBrowseToolbar Toolbar {
			get {
				if(_toolbar == null) {
					// Created on first read unless a toolbar was assigned through the setter
					// first.
					_toolbar = new ConfigurationToolbar();
				}
				return _toolbar;
			}
			set {
				_toolbar = value;
			}
		}
        
		public BrowseOptionsViewModel BrowseOptionsVm { get; set; }

		public SessionDisplayItem SessionDisplayItem { get; set; }

		public ProjectStructure ProjectStructure {
			get; set;
		}
		public IShellViewModel ShellViewModel {
			get;
			set;
		}
		public IBusySpinnerControlService BusySpinnerControlService {
			get;
			set;
		}
		/// <summary>
		/// Null while no SessionDisplayItem is set, so bindings see no tree until a session is
		/// attached and "Nodes" is raised.
		/// </summary>
		public ObservableCollection<ReferenceDescriptionDisplayItem> Nodes =>
			SessionDisplayItem?.AddressSpaceNodes;
		#endregion

		public void RaiseSelectedItemChanged(ReferenceDescriptionDisplayItem selectedItem) {
			if(SelectedNodeChanged != null) {
				this.SelectedNodeChanged(selectedItem);
			}
		}
		#region Command BrowseOptionsCommand
		public DelegateCommand<Object> BrowseOptionsCommand {
			get {
				if(_browseOptionsCommand == null) {
					_browseOptionsCommand = new DelegateCommand<object>(ExecuteBrowseOptionsCommand, CanExecuteBrowseOptionsCommand);
				}

				return _browseOptionsCommand;
			}
		}

		bool CanExecuteBrowseOptionsCommand(object argument) {
			// Disabled with no session or an empty tree, which also keeps SessionDisplayItem
			// non-null inside the execute handler.
			return Nodes != null && Nodes.Count > 0;
		}

		void ExecuteBrowseOptionsCommand(object argument) {
			try {
				IView browseOptionsView = new BrowseOptionsView();
				// The view's ViewModel must be a BrowseOptionsViewModel; any other type throws
				// here and is caught and logged below.
				BrowseOptionsVm = (BrowseOptionsViewModel)browseOptionsView.ViewModel;
				BrowseOptionsVm.Session = SessionDisplayItem.Session;
				// Seeds the dialog with the session's current BrowseDescription, so it opens
				// showing the settings in effect.
				BrowseOptionsVm.BrowseOptionDisplayItem.Initialize(SessionDisplayItem.Session, SessionDisplayItem.Session.BrowseDescription);

				//subscribe to the event which is raised when the browse options window is closed
				browseOptionsView.ViewModel.CloseViewRequested += ViewModel_CloseViewRequested;

				// BeginEdit runs before ShowDialog, which blocks until the window closes; the
				// close handler is attached beforehand so that close is observed.
				Window window = browseOptionsView as Window;
				BrowseOptionsVm.BeginEdit();
				window.ShowDialog();
			}
			catch(Exception ex) {
				// Any failure here is logged and not rethrown, and no dialog is shown.
				ApplicationManagement.Log(TraceMasks.Error, "AddressSpaceViewModel.ExecuteBrowseOptionsCommand error: ", ex.Message, ex);
			}
		}

		private void ViewModel_CloseViewRequested(object sender, EventArgs e) {
			// Runs on every close request, whether the user applied or cancelled;
			// RefreshBrowseOptions checks WasCancelled itself.
			RefreshBrowseOptions();
		}

		void RefreshBrowseOptions() {
			//rebrowse node after browse options have been modified
			try {
				if(SelectedNode != null) {
					if(SelectedNode.Children != null) {
						//Clear and add DummyChild
						SelectedNode.Children.Clear();
						// Children ends up holding only DummyChild, with the force flag set next.
						SelectedNode.Children.Add(SelectedNode.DummyChild);
						//Force reloading of the all the children
						SelectedNode.ForceReloadChildren = true;

						// On cancel the session settings stay unchanged, but the node is still
						// reloaded.
						if(BrowseOptionsVm != null && BrowseOptionsVm.BrowseOptionDisplayItem != null && !BrowseOptionsVm.WasCancelled) {
							SessionDisplayItem.Session.BrowseDescription.BrowseDirection = BrowseOptionsVm.BrowseOptionDisplayItem.BrowseDirection;

							SessionDisplayItem.Session.BrowseDescription.MaxReferencesReturned = BrowseOptionsVm.BrowseOptionDisplayItem.MaxReferencesReturned;
							SessionDisplayItem.Session.BrowseDescription.IncludeSubtypes = BrowseOptionsVm.BrowseOptionDisplayItem.IncludeReferenceSubTypes;
							// Always false, whatever the dialog held.
							SessionDisplayItem.Session.BrowseDescription.ContinueUntilDone = false;
							SessionDisplayItem.Session.BrowseDescription.NodeClassMask = BrowseOptionsVm.BrowseOptionDisplayItem.NodeClassMask;
							// With no reference type selected, the previous ReferenceTypeId is
							// kept.
							if(BrowseOptionsVm.BrowseOptionDisplayItem.SelectedReferenceType != null)
								SessionDisplayItem.Session.BrowseDescription.ReferenceTypeId = BrowseOptionsVm.BrowseOptionDisplayItem.SelectedReferenceType.ReferenceTypeId;

						}

						// Gives the selected node's own session the same BrowseDescription
						// instance, so its reload uses the updated settings.
						if(SessionDisplayItem != null)
							SelectedNode.SessionDisplayItem.Session.BrowseDescription = SessionDisplayItem.Session.BrowseDescription;

						// ForceReloadChildren is true only across this expansion and the Nodes
						// notification, so any reload they trigger must happen during these two
						// steps.
						SelectedNode.IsExpanded = true;

						OnPropertyChanged("Nodes");

						//After reloading, reset ForceReloadChildren to false, for now will not show the next nodes
						SelectedNode.ForceReloadChildren = false;
					}
				}
			}
			catch(Exception ex) {
				ApplicationManagement.Log(TraceMasks.Error,
					"NodeIdPickerViewModel.RefreshNodeIdPicker error: ",
					ex.Message, ex);
			}
		}

        /// <summary>
        /// Same reset and reload as RefreshBrowseOptions, but it keeps the current
        /// BrowseDescription and has no exception handling.
        /// </summary>
        void ExecuteRebrowseCommand(object obj) {
			if(SelectedNode == null || SelectedNode.Children == null)
				return;
			//Clear and add DummyChild
			SelectedNode.Children.Clear();
			SelectedNode.Children.Add(SelectedNode.DummyChild);
			//Force reloading of the all the children
			SelectedNode.ForceReloadChildren = true;

            SelectedNode.IsExpanded = true;

			OnPropertyChanged("Nodes");

			//After reloading, reset ForceReloadChildren to false, for now will not show the next nodes
			SelectedNode.ForceReloadChildren = false;
		}

		#endregion
	}
}
