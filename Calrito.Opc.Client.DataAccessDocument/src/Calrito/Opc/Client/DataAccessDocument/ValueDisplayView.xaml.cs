using System.Windows;
using Calrito.Opc.Client.DataAccessDocument.Resources;

namespace Calrito.Opc.Client.DataAccessDocument
{
    /// <summary>
    /// Shows one value whole, for values too long for their column.
    /// </summary>
    public partial class ValueDisplayView : Window
    {
        public ValueDisplayView(string value)
        {
            InitializeComponent();
            Title = ResDataAccessDocument.ValueTxt;
            ValueText.Text = value;
        }
    }
}
