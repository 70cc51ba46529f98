namespace Calrito.Opc.Client.Properties.DatePicker.Converters {
    using System;
    using System.Globalization;
    using Calrito.Opc.Client.Converters;

    /// <summary>
    /// CellSizeConverter class.
    /// </summary>
    public class CellSizeConverter : ConverterMarkupExtension<CellSizeConverter> {
        private const int DaysToFitHorizontal = 7;
        private const double MinimumValue = 10;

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
            // The bound value must be a boxed double; any other type throws here.
            var actualWidth = (double)value;
            // A NaN width, or a missing or unknown parameter, falls through to the fixed default.
            if ((parameter != null) && !double.IsNaN(actualWidth)) {
                // A row holds seven days. A width of 350 gives 350 / 7 = 50, minus 2 = 48. A width
                // of 50 gives 7.1, which is raised to 10, minus 2 = 8.
                if (parameter.ToString() == "widthCell")
                    return Math.Max(actualWidth / DaysToFitHorizontal, MinimumValue) - 2;
                // A width of 200 gives 190. A width of 15 gives 5, which is raised to 10.
                if (parameter.ToString() == "widthCellContainer")
                    return Math.Max(actualWidth - MinimumValue, MinimumValue);
            }

            // Used for a null parameter, an unknown parameter or a NaN width.
            return 20d;
        }

        /// <summary>
        /// Converts the value back.
        /// </summary>
        /// <param name = "value">The value.</param>
        /// <param name = "targetType">Type of the target.</param>
        /// <param name = "parameter">The parameter.</param>
        /// <param name = "culture">The culture.</param>
        /// <exception cref = "T:System.NotSupportedException">
        /// This is a one-way value converter.
        /// ConvertBack method is not supported.
        /// </exception>
        /// <returns>Converted object.</returns>
        public override object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture) {
            throw new NotSupportedException(
                "This is a one-way value converter. ConvertBack method is not supported."
                );
        }

        #endregion
    }
}
