namespace Calrito.Opc.Client.SessionConnect.Converters
{
    using System;
    using System.Globalization;
    using System.Windows;
    using System.Windows.Controls;
    using Model.Interfaces;
    using Converters = Calrito.Opc.Client.Converters;
    /// <summary>
    /// This converter changes the value result in the image path
    /// </summary>
    public class ValidateSessionConverter : Converters.ConverterMarkupExtension<ValidateSessionConverter>
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="ValidateSessionConverter"/> class.
        /// </summary>
        public ValidateSessionConverter()
            : base()
        {
        }

        /// <summary>
        /// Converts a value.
        /// </summary>
        /// <param name="value">The value produced by the binding source.</param>
        /// <param name="targetType">The type of the binding target property.</param>
        /// <param name="parameter">The converter parameter to use.</param>
        /// <param name="culture">The culture to use in the converter.</param>
        /// <returns>
        /// A converted value. If the method returns null, the valid null value is used.
        /// </returns>
        public override object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {

            // The value must be a boxed ValidationStates; null or any other type throws here.
            // Every other state returns null, so no image is shown.
            switch ((ValidationStates)value)
            {
                case ValidationStates.Validated:
                    return "pack://application:,,,/Calrito.Opc.Client.Images;component/ImagesForModules/accept.png";
                case ValidationStates.Error:
                    return "pack://application:,,,/Calrito.Opc.Client.Images;component/ImagesForModules/msg_error.png";
                default:
                    return null;
            }
        }
    }
}
