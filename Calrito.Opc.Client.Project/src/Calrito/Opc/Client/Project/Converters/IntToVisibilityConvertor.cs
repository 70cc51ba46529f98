/*
 * Converts a bound integer to WPF visibility so that an element shows only when the value is zero,
 * and converts visibility back to a boolean.
 */
namespace Calrito.Opc.Client.Project.Converters
{
    using System;
    using System.Windows;
    using System.Windows.Data;

    using Calrito.Opc.Client.Converters;

    /// <summary>
    /// integer value to System.Windows.Visibility convertor type
    /// </summary>
    [ValueConversion(typeof(int), typeof(Visibility))]
    public class IntToVisibilityConvertor : ConverterMarkupExtension<IntToVisibilityConvertor>
    {
        public override object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            // The unboxing cast expects a boxed int; zero gives Visible and any other value, such
            // as 3 or -1, gives Collapsed.
            return ((int)value == 0) ? Visibility.Visible : Visibility.Collapsed;          
        }

        public override object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            // Returns a bool rather than an int, so true means the element was Visible.
            return ((Visibility)value) == Visibility.Visible;
        }
    }
}
