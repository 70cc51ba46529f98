/*
 * Picks a packaged image for one entry of the address-space tree. A few display flags are checked
 * first, then the entry's OPC UA NodeClass, and the result is a pack URI string or null. The
 * tree's image binding uses it through the ConverterMarkupExtension base.
 */
using Calrito.Opc.Client.Converters;
using Calrito.Opc.Client.Model.Project;
using System;
using System.Globalization;
using Calrito.Opc.Client.ControlLibrary.TreeViewLoadOnDemand;
using Opc.Ua;

namespace Calrito.Opc.Client.ConfigurationBrowse.Converters
{
    /// <summary>
    /// Converts a NodeClass to an image
    /// </summary>
    public class NodeClassToImageConverter : ConverterMarkupExtension<NodeClassToImageConverter>
    {
        #region IValueConverter Members

        /// <summary>
        /// Returns a pack URI string rather than an image object, so the binding target has to turn
        /// it into an image. Null input and unmatched node classes both give null, which leaves no
        /// image.
        /// </summary>
        public override object Convert(object @value, Type targetType, object parameter, CultureInfo culture)
        {
            // A hard cast, so any value other than a ReferenceDescriptionDisplayItem throws here.
            // Only null reaches the null check below.
            var val = (ReferenceDescriptionDisplayItem)@value ;
            if (val != null)
            {
                // The flag order decides the icon. A reference-type entry, the root, a folder or a
                // property gets its own icon even when its NodeClass would match a case in the
                // switch. For example, a folder whose NodeClass is Object shows ClosedFolder.png,
                // not Object.png.
                if (val.IsAReferenceTypeDisplayItem)
                {
                    return "pack://application:,,,/Calrito.Opc.Client.Images;component/ImagesForModules/ReferenceType.png";
                }

                if (val.IsRootDisplayItem)
                {
                    return "pack://application:,,,/Calrito.Opc.Client.Images;component/ImagesForModules/Root.png";
                }

                if (val.IsFolderType)
                {
                    return "pack://application:,,,/Calrito.Opc.Client.Images;component/ImagesForModules/ClosedFolder.png";
                }

                if (val.IsPropertyType)
                {
                    return "pack://application:,,,/Calrito.Opc.Client.Images;component/ImagesForModules/Property.png";
                }

                // Reached only when none of the four flags is set.
                switch (val.NodeClass)
                {
                    // Any node class not listed below, such as Unspecified, gets no image.
                    default:
                        return null;

                    case NodeClass.Variable:
                        return "pack://application:,,,/Calrito.Opc.Client.Images;component/ImagesForModules/Variable.png";

                    case NodeClass.VariableType:
                        return "pack://application:,,,/Calrito.Opc.Client.Images;component/ImagesForModules/VariableType.png";

                    case NodeClass.Method:
                        return "pack://application:,,,/Calrito.Opc.Client.Images;component/ImagesForModules/Method.png";

                    case NodeClass.Object:
                        return "pack://application:,,,/Calrito.Opc.Client.Images;component/ImagesForModules/Object.png";

                    case NodeClass.ObjectType:
                         return "pack://application:,,,/Calrito.Opc.Client.Images;component/ImagesForModules/ObjectType.png";

                    case NodeClass.DataType:
                        return "pack://application:,,,/Calrito.Opc.Client.Images;component/ImagesForModules/DataType.png";

                    case NodeClass.View:
                        return "pack://application:,,,/Calrito.Opc.Client.Images;component/ImagesForModules/View.png";

                    case NodeClass.ReferenceType:
                        return "pack://application:,,,/Calrito.Opc.Client.Images;component/ImagesForModules/ReferenceType.png";
                }
            }

            return null;
        }
        #endregion
    }
}
