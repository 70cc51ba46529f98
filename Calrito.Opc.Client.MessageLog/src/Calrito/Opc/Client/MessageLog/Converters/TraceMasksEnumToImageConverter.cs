/*
 * Maps a trace-mask value to one of four entries in an array passed as the converter parameter,
 * choosing by which bit is set in a fixed priority order. Conversion back is left to the base
 * class.
 */
using System;
using System.Windows;
using System.Windows.Markup;
using Calrito.Opc.Client.Model;
using Calrito.Opc.Client.Converters;

namespace Calrito.Opc.Client.MessageLog.Converters
{
    public class TraceMasksEnumToImageConverter : ConverterMarkupExtension<TraceMasksEnumToImageConverter>
    {
        public TraceMasksEnumToImageConverter()
            : base()
        {
        }

        public override object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            int traceMask = System.Convert.ToInt32(value);
            // The parameter must be an array with at least four elements, since any of indexes 0
            // to 3 may be read.
            Array uriSources = parameter as Array;

            // Bits are tested in the order 1, 64, 8, so a mask of 65 picks entry 0 and a mask of
            // 72 picks entry 1.
            if ((traceMask & 1) > 0)
            {
                return uriSources.GetValue(0);
            }
            else if ((traceMask & 64) > 0)
            {
                return uriSources.GetValue(1);
            }
            else if ((traceMask & 8) > 0)
            {
                return uriSources.GetValue(2);
            }

            // A mask with none of those bits set, including 0, falls through to entry 3.
            return uriSources.GetValue(3);
        }

        public override object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            return base.ConvertBack(value, targetType, parameter, culture);
        }
    }
}
