/*
 * Holds one entry in a tree of OPC UA reference types, built either from a ReferenceTypeNode or
 * from a bare NodeId. Each entry starts expanded and keeps its typed children in its own
 * collection.
 */
using System.ComponentModel;
using Opc.Ua;
using System.Collections.ObjectModel;
using Calrito.Opc.Client.ControlLibrary.TreeViewLoadOnDemand;

namespace Calrito.Opc.Client.Model.Project
{
    public class ReferenceTypeDisplayItem : BaseTreeViewDisplayItem
    {
        #region Constructor

        public ReferenceTypeDisplayItem( ReferenceTypeDisplayItem parent, global::Opc.Ua.ReferenceTypeNode referenceTypeNode )
            : base( parent, false )
        {
            _referenceTypeNode = referenceTypeNode;
            this.IsExpanded = true;
            Children = new ObservableCollection<ReferenceTypeDisplayItem>();
        }

         public ReferenceTypeDisplayItem( ReferenceTypeDisplayItem parent, NodeId nodeId )
            : base( parent, false )
        {
            _nodeId = nodeId;
            this.IsExpanded = true;
            Children = new ObservableCollection<ReferenceTypeDisplayItem>();
        }

        #endregion

        #region Public Props

        /// <summary>
        /// Prefers the node's NodeId and falls back to the NodeId given to the second constructor.
        /// </summary>
        public NodeId ReferenceTypeId
        {
            get
            {
                return _referenceTypeNode != null ? _referenceTypeNode.NodeId : _nodeId;
            }
        }

        public ObservableCollection<ReferenceTypeDisplayItem> Children { get; set; }

        /// <summary>
        /// When a node is present, the getter returns the node's display text and ignores any value
        /// set. The setter therefore only shows on items built from a NodeId, though it always
        /// raises the change notification.
        /// </summary>
        public override string DisplayName
        {
            get
            {
                return _referenceTypeNode != null ? _referenceTypeNode.DisplayName.Text : _displayName;
            }
            set
            {
                _displayName = value;
                OnPropertyChanged("DisplayName");
            }
        }
        #endregion

        #region Private Fields
        private ReferenceTypeNode _referenceTypeNode;

        private NodeId _nodeId;
        private string _displayName;
        #endregion
    }
}
