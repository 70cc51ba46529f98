using System.Windows.Controls;

namespace Calrito.Opc.Client.ControlLibrary
{
    /// <summary>
    /// A button whose content is an image.
    /// </summary>
    public class ImageButton : Button
    {
    }
}
