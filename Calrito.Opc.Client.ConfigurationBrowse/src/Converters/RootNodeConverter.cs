using Calrito.Opc.Client.Converters;

namespace Calrito.Opc.Client.ConfigurationBrowse.Converters
{
  using System;
  using System.Globalization;

  /// <summary>
  /// This class convert the given URI, Ip Address and server type to root node string value.
  /// </summary>
  public class RootNodeConverter : MultiValueConverterMarkupExtension<RootNodeConverter>
  {
    /// <summary>
    /// Creates an instance of <see cref="RootNodeConverter"/> class.
    /// </summary>
    public RootNodeConverter()
      : base()
    {
    }

    /// <summary>
    /// This method convert the given URI, Ip Address
    /// and server type string values to root node string value.
    /// </summary>
    /// <param name="values">Array of URI, Ip Address and server type string values</param>
    /// <param name="targetType">The type of binding target property.</param>
    /// <param name="parameter">The converter parameter to use.</param>
    /// <param name="culture">The culture to use in the converter.</param>
    /// <returns>converted value</returns>
    public override object Convert(
        object[] values,
        Type targetType,
        object parameter,
        CultureInfo culture)
    {
      // Null entries become empty strings rather than throwing, so an unset URI or address renders
      // as blank text.
      string uri = values[0] == null ? string.Empty : values[0].ToString();
      string ipAddress = values[1] == null ? string.Empty : values[1].ToString();
      string serverType = values[2] == null ? string.Empty : values[2].ToString();
      // The binding must supply at least four values; a non-null fourth value that is not a bool
      // throws on the unboxing cast.
      bool isDa3 = values[3] == null ? false : (bool)values[3];
      return isDa3 ? ipAddress + " - " + serverType : uri;
    }
  } // End of class RootNodeConverter
} // End of namespace Calrito.Opc.Client.ConfigurationBrowse.Converters
