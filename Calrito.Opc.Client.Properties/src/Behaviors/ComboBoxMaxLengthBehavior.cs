/*
 * Limits how many characters can be typed into an editable ComboBox. When the box loads, the
 * behavior finds the PART_EditableTextBox template part and copies MaxLength onto it. The Loaded
 * handler is hooked on attach and removed on detach.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Interactivity;
using Infragistics.Windows;

namespace Calrito.Opc.Client.Properties.Behaviors
{
    public class ComboBoxMaxLengthBehavior : Behavior<ComboBox>
    {
        /// <summary>
        /// The default of 0 means no limit, as it does for TextBox.MaxLength.
        /// </summary>
        public int MaxLength { get; set; }

        protected override void OnAttached()
        {
            base.OnAttached();
            AssociatedObject.Loaded += AssociatedObject_Loaded;
        }

        protected override void OnDetaching()
        {
            AssociatedObject.Loaded -= AssociatedObject_Loaded;
            base.OnDetaching();
        }

        /// <summary>
        /// Template parts exist only once the control has loaded, so the lookup waits for Loaded.
        /// The value is copied once, so later MaxLength changes are not applied.
        /// </summary>
        private void AssociatedObject_Loaded(object sender, RoutedEventArgs e)
        {
            var dependencyObject = Utilities.GetDescendantFromName(AssociatedObject, "PART_EditableTextBox");
            var tb = (TextBox)dependencyObject;
            tb.MaxLength = MaxLength;
        }
    }
}
