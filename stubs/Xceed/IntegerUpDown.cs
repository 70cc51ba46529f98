// Stand-in for Xceed.Wpf.Toolkit.IntegerUpDown (Xceed WPF toolkit; not served by any registry), under its XAML
// namespace http://schemas.xceed.com/wpf/xaml/toolkit. A plain text box whose Value (bound two-way by default,
// as the settings view binds it) follows the text when it reads as a whole number; no spin buttons.
using System.Windows;
using System.Windows.Controls;
using System.Windows.Markup;

[assembly: XmlnsDefinition("http://schemas.xceed.com/wpf/xaml/toolkit", "Xceed.Wpf.Toolkit")]

namespace Xceed.Wpf.Toolkit
{
    public class IntegerUpDown : TextBox
    {
        public static readonly DependencyProperty ValueProperty = DependencyProperty.Register("Value", typeof(int?), typeof(IntegerUpDown),
            new FrameworkPropertyMetadata(null, FrameworkPropertyMetadataOptions.BindsTwoWayByDefault, (d, e) => ((IntegerUpDown)d).Text = e.NewValue == null ? string.Empty : e.NewValue.ToString()));

        public int? Value
        {
            get { return (int?)GetValue(ValueProperty); }
            set { SetValue(ValueProperty, value); }
        }

        protected override void OnTextChanged(TextChangedEventArgs e)
        {
            base.OnTextChanged(e);
            int value;
            if (int.TryParse(Text, out value)) Value = value;
        }
    }
}
