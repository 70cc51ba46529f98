/*
 * Base class for every node of the session connect tree, holding a serializable Name and
 * DiscoveryUrl and the expand and remove flags. Setting IsExpanded to a new value calls the
 * virtual ExpandNode, which subclasses override to load their children, so expanding in the view
 * is what starts loading. GetEndPointType sorts an endpoint description into one of the EndPoint
 * categories for display, and subclasses use it both after discovery and after loading stored
 * endpoints.
 */
namespace Calrito.Opc.Client.SessionConnect.SessionModel
{
    #region NameSpaces

    using System;
    using System.Runtime.Serialization;
    using Model;
    using Model.Interfaces;
    using UIModel.MVVM;

    #region Using Directives

    using Opc.Ua;
    using Opc.Ua.Client;
    using Resources;

    #endregion

    #endregion

    /// <summary>
    ///     Base display item of the session connect tree
    /// </summary>
    [DataContract]
    public class SessionConnectDisplayItem : BaseDisplayItem
    {
        #region Constructors

        /// <summary>
        ///     Constructor
        /// </summary>
        public SessionConnectDisplayItem()
        {
        }

        #endregion

        #region Public Members

        #region Properties

        /// <summary>
        ///     Gets/sets the name of the display item
        /// </summary>
        [DataMember]
        public override string Name
        {
            get => _name;
            set
            {
                // Notifies only on a real change.
                if (_name != value)
                {
                    _name = value;
                    OnPropertyChanged("Name");
                }
            }
        }

        /// <summary>
        ///     Gets/sets a value indicating whether the node is expanded or not
        /// </summary>
        public bool IsExpanded
        {
            get => _isExpanded;
            set
            {
                // While the node is processing, every assignment forces the flag to false and
                // skips ExpandNode and the change notification, so placeholder nodes cannot be
                // opened.
                if (IsProcessing)
                {
                    _isExpanded = false;
                    return;
                }

                // ExpandNode runs on both expand and collapse and before the PropertyChanged
                // event, so overrides must check IsExpanded themselves.
                if (_isExpanded != value)
                {
                    _isExpanded = value;
                    ExpandNode();
                    OnPropertyChanged("IsExpanded");
                }
            }
        }

        /// <summary>
        ///     Gets/sets a value indicating whether the remove is visible.
        /// </summary>
        public bool IsVisibleRemove
        {
            get => _isRemove;
            set
            {
                if (_isRemove != value)
                {
                    _isRemove = value;
                    OnPropertyChanged("IsVisibleRemove");
                }
            }
        }

        #endregion

        #endregion

        #region Private / Internal Members

        private string _name;

        #region members for disovery function

        private bool _isExpanded;
        private bool _isRemove;
        #endregion

        #region Override
        /// <summary>
        ///     Is executed when the node is expanded/collapsed.
        /// </summary>
        protected virtual void ExpandNode()
        {

        }

        #endregion

        #endregion

        #region members

        private string m_discoveryUrl;

        /// <summary>
        /// Gets or sets the discovery URL.
        /// </summary>
        /// <value>The discovery URL.</value>
        [DataMember]
        public string DiscoveryUrl
        {
            get => m_discoveryUrl;
            set
            {
                if (value != null)
                    value = value.Trim();
                m_discoveryUrl = value;
            }
        }

        protected Calrito.Opc.Client.Model.Interfaces.EndPoint GetEndPointType(EndpointDescriptionEx endpointDescription)
        {
            if (!string.IsNullOrEmpty((endpointDescription).Error))
                return Calrito.Opc.Client.Model.Interfaces.EndPoint.New_Error;
            if (endpointDescription.EndpointUrl.StartsWith("https"))
                return Calrito.Opc.Client.Model.Interfaces.EndPoint.Old_Secure;

            if (endpointDescription.SecurityPolicy.Contains("None"))
                return Calrito.Opc.Client.Model.Interfaces.EndPoint.Old_Unsecure;
            return Calrito.Opc.Client.Model.Interfaces.EndPoint.Old_Secure;
        }

        /// <summary>
        /// Overridable hook; the base version does nothing.
        /// </summary>
        public virtual void Initialize()
        {
        }

        #endregion
    }
}
