/*
 * View model for the values log document. It exposes the log entries held by the shared
 * ProjectStructure, plus a command that empties them. It passes the log's selection to the project
 * structure tree and the properties panel. The list view writes SelectedLoggedValues and calls
 * ChangeSelectionInProjectStructure on each selection change. When the window is activated, the
 * view model marks itself as the active window and replays that selection. ProjectStructure and
 * ShellViewModel must be set before any of these paths run.
 */
namespace Calrito.Opc.Client.ValuesLog
{
    #region Namespaces
    using Interfaces.ViewModel;
    using Microsoft.Practices.Prism.Commands;
    using Model.Project;
    using Model;
    using Res = Calrito.Opc.Client.ValuesLog.Resources.ResValuesLog;
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using UIModel.AdvancedCollections;
    using UIModel.MVVM;
    #endregion

    public class ValuesLogViewModel : BaseViewModel, IValuesLogViewModel
    {
        #region Constructors

        public ValuesLogViewModel()
        {
            HelpTopicId = _helpTopic;
            // Title doubles as the identity checked by IsViewActive.
            Title = Res.ValuesLogDocumentTitle;
            Name = "ValuesLogDocument";
            _selectedLoggedValues = new List<ValuesLogDisplayItem>();
        }

        #endregion

        #region Properties

        public IShellViewModel ShellViewModel
        {
            get
            {
                return _shellViewModel;
            }
            set
            {
                _shellViewModel = value;
            }
        }
        public ProjectStructure ProjectStructure
        {
            get
            {
                return _projectStructure;
            }
            set
            {
                _projectStructure = value;
                // ValuesLogCollection reads through this property but raises no notification of
                // its own when the structure is replaced.
                OnPropertyChanged("ProjectStructure");
            }
        }
        public ObservableQueue<ValuesLogDisplayItem> ValuesLogCollection
        {
            get
            {
                return ProjectStructure.ValuesLogList;
            }
        }
        /// <summary>
        /// The setter stores the reference as given; the list view passes its own working list
        /// here.
        /// </summary>
        public List<ValuesLogDisplayItem> SelectedLoggedValues
        {
            get
            {
                return _selectedLoggedValues;
            }
            set
            {
                _selectedLoggedValues = value;
            }
        }
        #endregion

        #region Commands
        public DelegateCommand<object> DeleteCommand
        {
            get
            {
                // Created on first access, so every binding shares one command instance.
                if (_deleteCommand == null)
                {
                    _deleteCommand = new DelegateCommand<object>(ExecuteDeleteCommand);
                }
                return _deleteCommand;
            }
        }
        private void ExecuteDeleteCommand(object argument)
        {
            // Empties the log list owned by the project structure, so every view of that list is
            // cleared too.
            ProjectStructure.ValuesLogList.Clear();
        }
        #endregion

        #region Methods
        /// <summary>
        /// Changes the Selection in the ProjectStructure from DevicesBase-Elements to ValuesLog-Elements
        /// </summary>
        public void ChangeSelectionInProjectStructure()
        {
            // Copies the items into a List<BaseDisplayItem>, the element type Select takes.
            List<BaseDisplayItem> items = new List<BaseDisplayItem>();
            // Cast to List of BaseDisplayItems --> import in every item that was selected in values log
            items.AddRange(SelectedLoggedValues);
            ProjectStructure.Select(this, items);
        }
        #endregion

        #region OnWindowActivated
        protected override void OnWindowActivated()
        {
            base.OnWindowActivated();
            // Setting the active title first makes IsViewActive true, so the list view starts
            // handling selection changes again.
            ProjectStructure.ActiveWindowTitle = Title;

            List<BaseDisplayItem> items = new List<BaseDisplayItem>();
            if (SelectedLoggedValues != null)
            {
                //Change the selection in the data structure tree
                items.AddRange(SelectedLoggedValues);
                // An empty selection leaves the tree's current selection untouched.
                if (items.Count > 0)
                {
                    ProjectStructure.Select(this, items);
                }
                // The selection count picks the properties mode: 1 shows Single, 2 or more show
                // MultiSelection, and 0 shows None.
                if (SelectedLoggedValues.Count == 1)
                {
                    ShellViewModel.PropertiesViewModel.ShowPropertiesVisible =
                        Calrito.Opc.Client.Model.Interfaces.ShowProperties.Single;
                }
                else if (SelectedLoggedValues.Count > 1)
                {
                    ShellViewModel.PropertiesViewModel.ShowPropertiesVisible =
                        Calrito.Opc.Client.Model.Interfaces.ShowProperties.MultiSelection;
                }
                else
                {
                    ShellViewModel.PropertiesViewModel.ShowPropertiesVisible =
                        Calrito.Opc.Client.Model.Interfaces.ShowProperties.None;
                }
            }
        }
        #endregion

        #region IsViewActive
        public bool IsViewActive
        {
            get
            {
                // Active means the project structure's last recorded active title equals this
                // document's title.
                return ProjectStructure.ActiveWindowTitle == Title;
            }
        }
        #endregion
        #region Fields
        private IShellViewModel _shellViewModel;
        private ProjectStructure _projectStructure;
        private List<ValuesLogDisplayItem> _selectedLoggedValues;
        private const string _helpTopic = "Viewing Values Log";
        private DelegateCommand<object> _deleteCommand;
        #endregion
    }
}
