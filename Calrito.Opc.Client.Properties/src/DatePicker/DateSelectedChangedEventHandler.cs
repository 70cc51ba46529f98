/*
 * Handler signature for date-selection change notifications carrying routed event arguments.
 */
namespace Calrito.Opc.Client.Properties.DatePicker
{
    public delegate void DateSelectedChangedEventHandler(object sender, DateSelectedChangedRoutedEventArgs e);
}
