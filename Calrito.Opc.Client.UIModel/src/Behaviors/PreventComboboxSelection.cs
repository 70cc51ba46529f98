using System.Windows.Controls;
using System.Windows.Interactivity;

namespace Calrito.Opc.Client.UIModel.Behaviors
{
    /// <summary>
    /// Behavior that when added to a <see cref="ComboBox"/> prevents a selection to
    /// be made on the <see cref="ComboBox"/>.
    /// </summary>
    public class PreventComboboxSelection : Behavior<ComboBox>
    {
        /// <summary>
        /// Called after the behavior is attached to an AssociatedObject.
        /// </summary>
        /// <remarks>
        /// Override this to hook up functionality to the AssociatedObject.
        /// </remarks>
        protected override void OnAttached()
        {
            base.OnAttached();

            AssociatedObject.SelectionChanged += this.SelectionChangedHandler;
        }

        /// <summary>
        /// Called when the selection is changed in the <see cref="ComboBox"/>.
        /// </summary>
        /// <param name="sender">Object that fired the event.</param>
        /// <param name="e"></param>
        private void SelectionChangedHandler(object sender, SelectionChangedEventArgs e)
        {
            // Resetting to -1 raises SelectionChanged once more. That pass finds the index already
            // at -1, so no further change happens and the handler does not loop.
            AssociatedObject.SelectedIndex = -1;
        }

        /// <summary>
        /// Called when the behavior is being detached from its AssociatedObject, but before it has actually occurred.
        /// </summary>
        /// <remarks>
        /// Override this to unhook functionality from the AssociatedObject.
        /// </remarks>
        protected override void OnDetaching()
        {
            // Unhooked before base.OnDetaching, while AssociatedObject is still set.
            AssociatedObject.SelectionChanged -= this.SelectionChangedHandler;

            base.OnDetaching();
        }
    }
}
