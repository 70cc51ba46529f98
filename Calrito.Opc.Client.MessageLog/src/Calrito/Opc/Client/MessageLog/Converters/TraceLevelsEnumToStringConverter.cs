namespace Calrito.Opc.Client.MessageLog.Converters
{
    using System;
    using System.Globalization;
    using Calrito.Opc.Client.Converters;
    using Calrito.Opc.Client.MessageLog.Resources;
    using Calrito.Opc.Ua.Toolkit;

    /// <summary>
    /// One-way converter that maps each trace level to its localized display text from
    /// ResMessageLog, so the text follows the resource culture rather than the culture argument.
    /// </summary>
    public class TraceLevelsEnumToStringConverter : ConverterMarkupExtension<TraceLevelsEnumToStringConverter>
    {
        public TraceLevelsEnumToStringConverter()
            : base()
        {
        }

        /// <summary>
        /// Converts a trace level to its localized display text.
        /// </summary>
        /// <param name="value">The value produced by the binding source.</param>
        /// <param name="targetType">The type of the binding target property.</param>
        /// <param name="parameter">The converter parameter to use.</param>
        /// <param name="culture">The culture to use in the converter.</param>
        /// <returns>The display text of the trace level, or an empty string.</returns>
        public override object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // The unboxing cast throws InvalidCastException when the value is null or anything
            // other than a boxed TraceLevels, so the binding source must supply that type.
            TraceLevels traceLevel = (TraceLevels)value;

            switch (traceLevel)
            {
            case TraceLevels.Debug:
                return ResMessageLog.MessageTraceLevelsDebug;
            case TraceLevels.Error:
                return ResMessageLog.MessageTraceLevelsError;
            case TraceLevels.Fatal:
                return ResMessageLog.MessageTraceLevelsFatal; 
            case TraceLevels.Information:
                return ResMessageLog.MessageTraceLevelsInformation;
            case TraceLevels.Warning:
                return ResMessageLog.MessageTraceLevelsWarning;
            // Any value without a case, including undefined numeric values cast to TraceLevels,
            // falls through to the empty string rather than throwing.
            default:
                break;
            }

            return string.Empty;
        }

        /// <summary>
        /// Delegates to the base implementation.
        /// </summary>
        /// <param name="value">The value produced by the binding source.</param>
        /// <param name="targetType">The type of the binding target property.</param>
        /// <param name="parameter">The converter parameter to use.</param>
        /// <param name="culture">The culture to use in the converter.</param>
        /// <returns>The result of the base implementation.</returns>
        public override object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // Conversion back to a trace level is left entirely to the base class.
            return base.ConvertBack(value, targetType, parameter, culture);
        }
    }
}
