namespace Calrito.Opc.Client.Properties.DatePicker.Converters {
    using System;
    using System.Globalization;
    using Calrito.Opc.Client.Converters;
    using Calrito.Opc.Client.Properties.DatePicker.Helpers;

    /// <summary>
    /// MonthConverter class.
    /// </summary>
    public class MonthConverter : ConverterMarkupExtension<MonthConverter> {
        #region IValueConverter Members

        /// <summary>
        /// Converts the specified value.
        /// </summary>
        /// <param name = "value">The value.</param>
        /// <param name = "targetType">Type of the target.</param>
        /// <param name = "parameter">The parameter.</param>
        /// <param name = "culture">The culture.</param>
        /// <returns>Converted object.</returns>
        public override object Convert(object value, Type targetType, object parameter, CultureInfo culture) {
            // The value must be a Months value. The result is the enum member name, so the culture
            // is ignored and nothing is localized.
            return ((Months)value).ToString();
        }

        /// <summary>
        /// Converts the value back.
        /// </summary>
        /// <param name = "value">The value.</param>
        /// <param name = "targetType">Type of the target.</param>
        /// <param name = "parameter">The parameter.</param>
        /// <param name = "culture">The culture.</param>
        /// <returns>Converted object.</returns>
        public override object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture) {
            // Parses the member name back, case-sensitively, and returns its underlying int. An
            // unknown name throws ArgumentException, and a null value throws before parsing.
            return (int)Enum.Parse(typeof(Months), value.ToString());
        }

        #endregion
    }
}
