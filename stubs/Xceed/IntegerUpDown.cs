// Stand-in for Xceed.Wpf.Toolkit.IntegerUpDown (Xceed WPF toolkit; not served by any registry), under its XAML
// namespace http://schemas.xceed.com/wpf/xaml/toolkit. 005's view only places and names these controls, so this
// is a plain text box: no Value property and no spin buttons.
using System.Windows.Controls;
using System.Windows.Markup;

[assembly: XmlnsDefinition("http://schemas.xceed.com/wpf/xaml/toolkit", "Xceed.Wpf.Toolkit")]

namespace Xceed.Wpf.Toolkit
{
    public class IntegerUpDown : TextBox
    {
    }
}
