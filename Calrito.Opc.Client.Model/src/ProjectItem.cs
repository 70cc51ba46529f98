/*
 * Node of a project tree whose Value comes from ModelDisplayName<object>. Each node keeps a Parent
 * link, a child collection and slots for settings, namespaces, nodesets and address space
 * description nodes. Parent and Children are not linked by this class: adding a node to Children
 * leaves its Parent unset. GetModelDesignerSubscriptionSession reads the session from the parent's
 * Value. Of all the setters, only IsExpanded raises change notification.
 */
#region Using Directives

using System.Collections.ObjectModel;
using Calrito.Opc.Client.AddressSpaceModeler.ComponentModel;
using Calrito.Opc.Client.Model.Project;

#endregion

namespace Calrito.Opc.Client.Model
{
#region class ProjectItem

	public class ProjectItem : ModelDisplayName<object>
	{
		public ProjectItem()
		{
		}

		public SettingsDescriptionNode SettingsDescriptionNode
		{
			get
			{
				return settingsDescriptionNode;
			}
			set
			{
				settingsDescriptionNode = value;
			}
		}

		public NamespacesDescriptionNode NamespacesDescriptionNode
		{
			get
			{
				return namespacesDescriptionNode;
			}
			set
			{
				namespacesDescriptionNode = value;
			}
		}

		public NodesetsDescriptionNode NodesetsDescriptionNode
		{
			get
			{
				return nodesetsDescriptionNode;
			}
			set
			{
				nodesetsDescriptionNode = value;
			}
		}

		public AddressSpaceReferenceDescriptionNode AddressSpaceReferenceDescriptionNode
		{
			get
			{
				return addressSpaceReferenceDescriptionNode;
			}
			set
			{
				addressSpaceReferenceDescriptionNode = value;
			}
		}

		public ProjectItem Parent
		{
			get
			{
				return parent;
			}
			set
			{
				parent = value;
			}
		}

		public ObservableCollection<ProjectItem> Children
		{
			get
			{
				// Created on first read, so the getter never returns null even after Children was
				// set to null.
				if (children == null)
				{
					children = new ObservableCollection<ProjectItem>();
				}
				return children;
			}
			set
			{
				children = value;
			}
		}

		public bool IsExpanded
		{
			get
			{
				return isExpanded;
			}
			set
			{
				isExpanded = value;
				// Lets a bound tree view follow expansion changes made in code.
				OnPropertyChanged("IsExpanded");
			}
		}

		public SessionDisplayItem GetModelDesignerSubscriptionSession()
		{
			// A root node has no parent, so it has no session.
			if (Parent == null)
			{
				return null;
			}
			// Only the direct parent is checked, not nodes further up. The "as" cast yields null
			// when the parent's Value holds any other type.
			SessionDisplayItem sessionDisplayItem = Parent.Value as SessionDisplayItem;
			if (sessionDisplayItem != null)
			{
				return sessionDisplayItem;
			}
			return null;
		}

		private ObservableCollection<ProjectItem> children;

		private bool isExpanded;

		#region private members
		private SettingsDescriptionNode settingsDescriptionNode;

		private NamespacesDescriptionNode namespacesDescriptionNode;

		private NodesetsDescriptionNode nodesetsDescriptionNode;

		private AddressSpaceReferenceDescriptionNode addressSpaceReferenceDescriptionNode;

		private ProjectItem parent;

		#endregion
	}

#endregion
}
