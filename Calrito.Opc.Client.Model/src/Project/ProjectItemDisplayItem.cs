using Calrito.Opc.Client.Converters;
using Calrito.Opc.Client.UIModel.MVVM;
using Calrito.Opc.Ua.Client;
using Calrito.Opc.Client.Model.Interfaces;

namespace Calrito.Opc.Client.Model.Project
{
    public class ProjectItemDisplayItem : BaseDisplayItem, IProjectItemDisplayItem
    {
        #region Private members

        /// <summary>
        /// The instance manager.
        /// </summary>
        protected BaseStateManagement _baseStateManagement;

        /// <summary>
        /// The actual state of the instance manager
        /// </summary>
        private StateDemoClient m_actualState;

        private bool _isExpanded;

        /// <summary>
        /// The flag is volatile so that reads from other threads see the latest busy value.
        /// </summary>
        private volatile bool _isBusy;

        #endregion

        #region Constructors

        /// <summary>
        /// Prevents a default instance of the <see cref="ProjectItemDisplayItem"/> class from being created.
        /// </summary>
        protected ProjectItemDisplayItem()
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="ProjectItemDisplayItem"/> class.
        /// </summary>
        /// <param name="instance">The instance.</param>
        /// <exception cref="System.ApplicationException">
        /// </exception>
        public ProjectItemDisplayItem(BaseStateManagement instance)
        {
            // A null state manager is rejected at construction, so Connect and Disconnect can call
            // it without a check. The protected constructor leaves it unset.
            if (instance == null)
            {
                throw new System.ApplicationException();
            }

            _baseStateManagement = instance;
        }
        #endregion

        #region Public Properties

        /// <summary>
        /// Gets the actual state of the instance manager
        /// </summary>
        public StateDemoClient ActualState => m_actualState;

        /// <summary>
        /// Updates the state.
        /// </summary>
        internal virtual void UpdateOnStateChanged()
        {
            // update image.
            m_actualState = StateDemoClient.Undefined;

            // Matching current and target states are shown as the state itself. The cast assumes
            // StateDemoClient shares numeric values with the client State enum.
            if (_baseStateManagement != null)
            {
                if (_baseStateManagement.CurrentState == _baseStateManagement.TargetState)
                {
                    m_actualState = (StateDemoClient)_baseStateManagement.CurrentState;
                }
                else if (_baseStateManagement.CurrentState == Calrito.Opc.Ua.Client.State.Connecting)
                {
                    // If the item is connecting while the target is Disconnected, it is shown as
                    // disconnecting. Any other target is shown as connecting.
                    switch (_baseStateManagement.TargetState)
                    {
                        case Calrito.Opc.Ua.Client.State.Disconnected:
                            m_actualState = StateDemoClient.DisconnectingRed;
                            break;
                        default: m_actualState = StateDemoClient.ConnectingYellow; break;
                    }

                }
                else if (_baseStateManagement.CurrentState == Calrito.Opc.Ua.Client.State.Disconnected)
                {
                    switch (_baseStateManagement.TargetState)
                    {
                        case Calrito.Opc.Ua.Client.State.Disconnected:
                            m_actualState = StateDemoClient.DisconnectingRed;
                            break;
                        default: m_actualState = StateDemoClient.ConnectingYellow; break;
                    }
                }
                else if (_baseStateManagement.CurrentState == Calrito.Opc.Ua.Client.State.Connected)
                {
                    // Connected but not yet at the target state, for example an active target, is
                    // shown as still connecting.
                    m_actualState = StateDemoClient.ConnectingYellow;
                }
                else
                {
                    // Any other mismatched current state is shown as disconnecting.
                    m_actualState = StateDemoClient.DisconnectingRed;
                }
            }
            // The change is raised even when there is no state manager. ActualState then reads
            // Undefined.
            OnPropertyChanged("ActualState");
        }

        /// <summary>
        /// Gets or sets a value indicating whether this instance is expanded.
        /// </summary>
        /// <value>
        ///   <c>true</c> if this instance is expanded; otherwise, <c>false</c>.
        /// </value>
        public bool IsExpanded
        {
            get => _isExpanded;
            set
            {
                if (_isExpanded != value)
                {
                    _isExpanded = value;
                    OnPropertyChanged("IsExpanded");
                }
            }
        }

        /// <summary>
        /// Disconnects the specified deep.
        /// </summary>
        /// <param name="deep">if set to <c>true</c> [deep].</param>
        public void Disconnect(bool deep)
        {
            //Skip if project is processing.
            if (IsProcessing)
            {
                return;
            }

            try
            {
                // IsBusy is set and commands are re-queried before the blocking call. This lets
                // bound commands disable themselves while it runs.
                IsBusy = true;
                ProjectCommands.RaiseCanExecuteChanged();
                _baseStateManagement.Disconnect(deep);
                ApplicationManagement.Log(TraceMasks.CalritoOpcUaClient, null, string.Format("Current state set to {0} for: {1}.", ActualState, Name), null);
            }
            finally
            {
                IsBusy = false;
                ProjectCommands.RaiseCanExecuteChanged();
                UpdateOnStateChanged();
            }
        }


        /// <summary>
        /// Connects the specified deep.
        /// </summary>
        /// <param name="deep">if set to <c>true</c> [deep].</param>
        /// <param name="active">if set to <c>true</c> [active].</param>
        public void Connect(bool deep, bool active)
        {
            //Skip if project is processing
            if (IsProcessing)
            {
                return;
            }

            try
            {
                IsBusy = true;
                ProjectCommands.RaiseCanExecuteChanged();
                _baseStateManagement.Connect(deep, active);
                ApplicationManagement.Log(TraceMasks.CalritoOpcUaClient, null, string.Format("Current state set to {0} for: {1}.", ActualState, Name), null);
            }
            finally
            {
                IsBusy = false;
                ProjectCommands.RaiseCanExecuteChanged();
                UpdateOnStateChanged();
            }
        }

        public bool IsBusy
        {
            get => _isBusy;
            set
            {
                if (value != _isBusy)
                {
                    _isBusy = value;
                    OnPropertyChanged("IsBusy");
                }

            }
        }

        #endregion

        #region IProjectItemDisplayItem Members

        bool IProjectItemDisplayItem.IsSelected
        {
            get => IsSelected;
            set { IsSelected = value; }
        }
        #endregion
    }
}
