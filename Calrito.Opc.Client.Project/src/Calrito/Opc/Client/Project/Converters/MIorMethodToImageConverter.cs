namespace Calrito.Opc.Client.Project.Converters
{
    using System;
    using System.Linq;
    using System.Windows;
    using Calrito.Opc.Client.Converters;
    using Calrito.Opc.Client.Model.Project;
    using Calrito.Opc.Ua.Client;
    using global::Opc.Ua;

    /// <summary>
    /// convert from ReferenceDescriptionDisplayItem to request image
    /// </summary>
    public class MIorMethodToImageConverter : ConverterMarkupExtension<MIorMethodToImageConverter>
    {       
        /// <summary>
        /// Conver a ReferenceDescriptionDisplayItem object to request image
        /// </summary>
        /// <param name="value">ReferenceDescriptionDisplayItem object, and the property request is nodressclass</param>
        /// <param name="targetType">type of image wanted</param>
        /// <param name="parameter"></param>
        /// <param name="culture"></param>
        /// <returns></returns>
        public override object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            // A value of another type throws here rather than falling through to null.
            ReferenceDescriptionDisplayItem referenceItem = (ReferenceDescriptionDisplayItem)value;
 
            if (referenceItem != null)
            {
                // Only Method nodes get the method icon; every other node class shares the green
                // node icon.
                if (referenceItem.NodeClass == NodeClass.Method)
                {
                    return "pack://application:,,,/Calrito.Opc.Client.Images;component/ImagesForModules/Method.png";
                }

                return "pack://application:,,,/Calrito.Opc.Client.Images;component/ImagesForModules/SI_node_green.png";
            }

            // A null item yields no image source.
            return null;
        }
    }
}
