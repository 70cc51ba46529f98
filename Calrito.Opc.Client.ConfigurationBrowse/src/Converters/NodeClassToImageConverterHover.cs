/*
 * Maps a browse tree entry to the pack URI string of its icon in the shared images assembly; null
 * means no icon. Flags on the display item are checked first, in this order: reference type entry,
 * root, folder, property. Only an item with none of these flags reaches the switch on its OPC UA
 * node class.
 */
using Calrito.Opc.Client.Converters;
namespace Calrito.Opc.Client.ConfigurationBrowse.Converters
{
  using Calrito.Opc.Client.Model.Project;
  using System;
  using System.Globalization;
  using Uc = global::Opc.Ua.NodeClass;

  /// <summary>
  /// This class convert the given data to image object.
  /// </summary>
  public class NodeClassToImageConverterHover : ConverterMarkupExtension<NodeClassToImageConverterHover>
  {
    /// <summary>
    /// This method converts the given value to image object.
    /// </summary>
    /// <param name="value">image object value</param>
    /// <param name="targetType">Target image object type</param>
    /// <param name="parameter">image object scale parameter</param>
    /// <param name="culture">culture</param>
    /// <returns>converted image object</returns>
    public override object Convert(
        object value,
        Type targetType,
        object parameter,
        CultureInfo culture)
    {
      // A null value returns null. Because this is a direct cast and not "as", a value of any
      // other type throws InvalidCastException.
      var item = (ReferenceDescriptionDisplayItem)value;
      if (item != null)
      {
        if (item.IsAReferenceTypeDisplayItem)
        {
          return "pack://application:,,,/Calrito.Opc.Client.Images;component/ImagesForModules/ReferenceType_h.png";
        }

        // The first matching check returns, so order matters. For example, an item that is both
        // the root and a folder gets the root icon.
        if (item.IsRootDisplayItem)
        {
          return "pack://application:,,,/Calrito.Opc.Client.Images;component/ImagesForModules/Root_h.png";
        }

        if (item.IsFolderType)
        {
          return "pack://application:,,,/Calrito.Opc.Client.Images;component/ImagesForModules/ClosedFolder_h.png";
        }

        if (item.IsPropertyType)
        {
          return "pack://application:,,,/Calrito.Opc.Client.Images;component/ImagesForModules/Property_h.png";
        }

        // Node classes with no case here, such as Unspecified, fall out of the switch and return
        // null.
        switch (item.NodeClass)
        {
          case Uc.Variable:
            return "pack://application:,,,/Calrito.Opc.Client.Images;component/ImagesForModules/Variable_h.png";
          case Uc.VariableType:
            return "pack://application:,,,/Calrito.Opc.Client.Images;component/ImagesForModules/VariableType_h.png";
          case Uc.Method:
            return "pack://application:,,,/Calrito.Opc.Client.Images;component/ImagesForModules/Method_h.png";
          case Uc.Object:
            return "pack://application:,,,/Calrito.Opc.Client.Images;component/ImagesForModules/Object_h.png";
          case Uc.ObjectType:
            return "pack://application:,,,/Calrito.Opc.Client.Images;component/ImagesForModules/ObjectType_h.png";
          case Uc.DataType:
            return "pack://application:,,,/Calrito.Opc.Client.Images;component/ImagesForModules/DataType_h.png";
          case Uc.View:
            return "pack://application:,,,/Calrito.Opc.Client.Images;component/ImagesForModules/View_h.png";
          // A node whose class is ReferenceType gets the same icon as an item flagged as a
          // reference type display item above.
          case Uc.ReferenceType:
            return "pack://application:,,,/Calrito.Opc.Client.Images;component/ImagesForModules/ReferenceType_h.png";
        } // End of switch
      }

      return null;
    }
  } // End of class NodeClassToImageConverterHover
} // End of namespace Calrito.Opc.Client.ConfigurationBrowse.Converters
