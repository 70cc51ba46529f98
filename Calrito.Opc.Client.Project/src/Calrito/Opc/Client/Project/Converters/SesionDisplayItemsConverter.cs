/*
 * Turns a bound value into a new list of objects, copying the elements when the value is an
 * enumerable of reference-typed items and otherwise wrapping the value as the only element.
 */
namespace Calrito.Opc.Client.Project.Converters
{
    using System;
    using System.Collections.Generic;
    using System.Windows;
    using Calrito.Opc.Client.Converters;
    using Calrito.Opc.Client.Interfaces;
    using Calrito.Opc.Client.Model.Project;

    /// <summary>
    ///     IList entities to list converter
    /// </summary>
    public class SesionDisplayItemsConverter : ConverterMarkupExtension<SesionDisplayItemsConverter>
    {
        public override object Convert(object values, Type targetType, object parameter,
            System.Globalization.CultureInfo culture)
        {
            var result = new List<object>();
            var itemsSource = values as IEnumerable<object>;
            // A string or a list of ints is not an IEnumerable<object>, so it is wrapped whole; a
            // null value gives a one-element list holding null.
            if (!(values is IEnumerable<object>))
            {
                itemsSource = new List<object> { values };
            }
            var enumerable = itemsSource;
            // Copying into a fresh list keeps the result separate from the source collection.
            result.AddRange(enumerable);
            return result;
        }
    }
}
