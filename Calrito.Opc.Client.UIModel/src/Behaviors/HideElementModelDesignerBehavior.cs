/*
 * A WPF behavior that sets its attached element to Visible whenever that element raises Loaded.
 * This overrides any Visibility given in markup.
 */
using System.Windows;
using System.Windows.Interactivity;

namespace Calrito.Opc.Client.UIModel.Behaviors
{
    public class HideElementModelDesignerBehavior : Behavior<FrameworkElement>
    {
        protected override void OnAttached()
        {
            base.OnAttached();
            AssociatedObject.Loaded += LoadedHandler;
        }

        protected override void OnDetaching()
        {
            // Unhooked before base detaching, while AssociatedObject is still set.
            AssociatedObject.Loaded -= LoadedHandler;
            base.OnDetaching();
        }

        private void LoadedHandler(object sender, RoutedEventArgs e)
        {
            var frameworkElement = (FrameworkElement)sender;
            frameworkElement.Visibility = Visibility.Visible;
        }
    }
}
