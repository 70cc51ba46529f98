/*
 * Tree node, display-named with the ModelDesignerChild text, that holds one import item and one
 * export item for the model designer. Each getter creates its item on first read and hands it this
 * node's SessionDisplayItem and this node as Parent. Setters store the given item without that
 * wiring and raise change notification.
 */
#region Using Directives

using Calrito.Opc.Client.AddressSpaceModeler.ComponentModel;

#endregion

namespace Calrito.Opc.Client.Model
{
	public class NodesetPropertiesItem: ReferenceDescriptionNode
	{
		#region private members
		private ModelDesignerImportItem m_importItem;
		private ModelDesignerExportItem m_exportItem;
		#endregion

		#region constructor
		public NodesetPropertiesItem()
		{
			// The static field is initialized before any instance constructor runs, so DisplayName
			// gets the text rather than null.
			DisplayName = ModelDesignerChild;
		}
		#endregion

		#region properties

		public static readonly string ModelDesignerChild = "Model Designer Children";

		public static readonly string ModelDesigner = "Model Designer";

		/// <summary>
		/// Gets or sets the Import Item of the NodesetPropertiesItem item
		/// </summary> 
		public ModelDesignerImportItem ImportItem
		{
			get
			{
				if (m_importItem == null)
				{
					m_importItem = new ModelDesignerImportItem();

					m_importItem.SessionDisplayItem = SessionDisplayItem;
					m_importItem.Parent = this;					
				}
				return m_importItem;
			}
			set
			{ 
				// Null is accepted; the next read of ImportItem then creates a new, wired item.
				m_importItem = value;
				OnPropertyChanged("ImportItem");
			}
		}

		/// <summary>
		/// Gets or sets the Export Item of the NodesetPropertiesItem item
		/// </summary> 
		public ModelDesignerExportItem ExportItem
		{
			get
			{
				if (m_exportItem == null)
				{
					m_exportItem = new ModelDesignerExportItem();

					m_exportItem.SessionDisplayItem = SessionDisplayItem;
					m_exportItem.Parent = this;
				}
				return m_exportItem;
			}
			set
			{ 
				// Same as ImportItem: assigning null makes the next read build a new export item.
				m_exportItem = value;
				OnPropertyChanged("ExportItem");
			}
		}

		#endregion
	}
}
