namespace Calrito.Opc.Client.Properties.DatePicker {
    using System.Globalization;
    using System.Windows.Controls;

    /// <summary>
    /// YearValidation class.
    /// </summary>
    public class YearValidation : ValidationRule {
        /// <summary>
        /// Validates the specified value.
        /// </summary>
        /// <param name = "value">The value.</param>
        /// <param name = "cultureInfo">The culture info.</param>
        /// <returns>Validation result.</returns>
        public override ValidationResult Validate(object value, CultureInfo cultureInfo) {
            int year;
            // Accepts only whole years from 1 to 9999, the range DateTime supports. A null value
            // fails; a bound value that is not a string throws on the cast.
            var result = int.TryParse((string)value, out year) && (year > 0) && (year <= 9999);

            return new ValidationResult(result, null);
        }
    }
}
