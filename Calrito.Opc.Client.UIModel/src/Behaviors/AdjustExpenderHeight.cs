using System.Windows;
using System.Windows.Controls;
using System.Windows.Interactivity;

namespace Calrito.Opc.Client.UIModel.Behaviors
{
    /// <summary>
    /// Installs a behavior that sets the height of an <see cref="Expander"/> when it is expanded
    /// and sets the height to automatic when it is collapsed.
    /// </summary>
    public class AdjustExpenderHeight : Behavior<Expander>
    {
        /// <summary>
        /// Gets/Sets the height of the <see cref="Expander"/>.
        /// </summary>
        public double Height { get; set; }

        /// <summary>
        /// Called after the behavior is attached to an AssociatedObject.
        /// </summary>
        /// <remarks>
        /// Override this to hook up functionality to the AssociatedObject.
        /// </remarks>
        protected override void OnAttached()
        {
            base.OnAttached();

            // Height is applied only through these events, never at attach time.
            AssociatedObject.Expanded += this.AssociatedObject_Expanded;
            AssociatedObject.Collapsed += this.AssociatedObject_Collapsed;
        }

        /// <summary>
        /// Called when the Expander is collapsed.
        /// </summary>
        /// <param name="sender">Object that fired the event.</param>
        /// <param name="e"></param>
        private void AssociatedObject_Collapsed(object sender, RoutedEventArgs e)
        {
            // NaN means Auto height in WPF, so the collapsed Expander shrinks back to its header.
            AssociatedObject.Height = double.NaN;
        }

        /// <summary>
        /// Called when the Expander is expanded.
        /// </summary>
        /// <param name="sender">Object that fired the event.</param>
        /// <param name="e"></param>
        private void AssociatedObject_Expanded(object sender, RoutedEventArgs e)
        {
            // Height must be set. Its default of 0 would give the expanded Expander no height.
            AssociatedObject.Height = Height;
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
            AssociatedObject.Expanded -= this.AssociatedObject_Expanded;
            AssociatedObject.Collapsed -= this.AssociatedObject_Collapsed;

            base.OnDetaching();
        }
    }
}
