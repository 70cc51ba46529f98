/*
 * A WPF behavior that collapses its attached element whenever the element raises Loaded. Once
 * loaded, it takes no layout space, whatever Visibility markup gave it.
 */
using System.Windows;
using System.Windows.Interactivity;

namespace Calrito.Opc.Client.UIModel.Behaviors
{
    public class PluggableUiComponetBehavior : Behavior<FrameworkElement>
    {
        protected override void OnAttached()
        {
            base.OnAttached();
            AssociatedObject.Loaded += LoadedHandler;
        }

        protected override void OnDetaching()
        {
            AssociatedObject.Loaded -= LoadedHandler;
            base.OnDetaching();
        }

        private void LoadedHandler(object sender, RoutedEventArgs e)
        {
            var frameworkElement = (FrameworkElement)sender;
            // Loaded can fire again after a reload, and each time the element is collapsed afresh.
            frameworkElement.Visibility = Visibility.Collapsed;
        }
    }
}
